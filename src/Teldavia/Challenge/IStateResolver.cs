/*
 * Contract that reports the current state as a string and also lists every possible state.
 */
namespace Teldavia.Challenge
{
    public interface IStateResolver
    {
        string GetState();
        string[] GetAllStates();
    }
}
