/*
 * Names the game's scenes and its two editions. TeldaviaScene members take implicit values in
 * order: Login is 0, Map 1, _Intro 2 and E0 3, so En has the value n + 3.
 */
namespace Teldavia
{
    public enum TeldaviaScene
    {
        Login,
        Map,

        _Intro,

        E0,
        E1,
        E2,
        E3,
        E4,
        E5,
        E6,
        E7,
        E8,
        E9,
        E10,
        E11,
        E12,
        E13,
        E14,
        E15,
        E16,
        E17,
        E18,
        E19,
        E20,
        E21,
        E22,
        E23,
        E24,
        E25,
        E26,
        E27,
        E28,
        E29,
        E30,
        E31,
        E32,
    }
    public enum Game
    {
        Teldavia4,
        Teldavia5,
        Undefined
    }

}
