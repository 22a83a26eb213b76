/// <summary>
/// Outcome codes for a connection or login attempt; OK has the value 0.
/// </summary>
[System.Serializable]
public enum ConnectionResponse
{
    OK,
    LOGIN_ERROR,
    LICENSE_ERROR,
    CONNECTION_OFFLINE,
}
