/// <summary>
/// Ways an episode can be blocked or allowed; implicit values start with BLOCK_BY_CONCEPT as 0.
/// </summary>
[System.Serializable]
public enum EpisodeLiberationTypes
{
    BLOCK_BY_CONCEPT,
    ALLOW_BY_CONCEPT,
    ALLOW_BY_TEACHER,
    ALLOW_BY_FIRST_ACCESS,
    ALLOW_FOR_TEACHER,
    BLOCK_BY_TEACHER,
}
