// SoundEnums
// search for all enums for changes
// SFXManager -> fillSFXLists

public enum SFX {

    //GRAB SFX
    GRAB_INIT,
    /// <summary>
    /// Implicit numbering starts with GRAB_INIT as 0, so this member is 1. Adding a member anywhere
    /// above PLAYER_ATTACK_SUSTAIN shifts the values of every member after it.
    /// </summary>
    GRAB_SUSTAIN,
    GRAB_DROP_ANYWHERE,
    GRAB_DROP_CORRECT,
    GRAB_DROP_NOT_ALLOWED,

    //Manual Question SFX
    TABLET_OPEN,

    COLLECT,
    ZORG_CHASE_START,
    ZORG_MOVE_SUSTAIN,
    ZORG_CHASE_END,
    ZORG_ATTACK_01,
    ZORG_ATTACK_02,
    ZORG_HIT,
    ZORG_DIE,
    ZORG_DIE_2,
    PLAYER_HIT,
    /// <summary>
    /// The implicit run ends here at 16, below TRACK_GAME's 50. C# accepts duplicate enum values
    /// without complaint, so a run that reached 50 would silently alias TRACK_GAME.
    /// </summary>
    PLAYER_ATTACK_SUSTAIN,

    /***
     Track SFX should NOT surpass 100
     Track start with 50
     ***/

    // Menu Tracks
    TRACK_GAME = 50,
    TRACK_CHALLENGE = 51,
    TRACK_COMBAT = 52,

    TRACK_LOGIN = 53,
    TRACK_MAP = 54,

    VIGNETTE_VICTORY = 60,
    VIGNETTE_EPISODE = 61, //mesmo que 60ss

    BIZONHO_1 = 70,
    BIZONHO_2 = 71,

    COCORONIS_1 = 80,
    COCORONIS_2 = 81,

    PIG1 = 85,
    PIG2 = 86,

    /// <summary>
    /// The dialogue UI sounds begin at exactly 100.
    /// </summary>
    UI_OPEN_DIALOGUE  = 100,
    UI_CLICK_NEXT = 101,
    UI_CLOSE_DIALOGUE  = 102,

    //-----Tablet-----
    UI_TABLET_CLICK_SELECTION = 103,

    UI_TABLET_CONFIRM = 104,
    UI_TABLET_CLEAR = 105,
    UI_TABLET_HELP = 106,
    UI_TABLET_STAR_COUNTER = 107, //3.5s
    UI_TABLET_TEXT_FOCUS = 108,
    UI_TABLET_TEXT_TYPE = 109,
    UI_TABLET_INVALID = 110,

    //-----Menu de Login-----
    UI_LOGIN_ACCEPTED = 120,

    //-----Maquinas------
    OBJ_LEVER = 200,
    RIVER = 210,

    LIGHTNING_BLOCKER_ON = 230,
    LIGHTNING_BLOCKER_OFF = 231,

    FURAFURA_IDLE = 240,
    FURAFURA_DRILLING = 241,
    FURAFURA_STARTING_ENGINES = 242,
    FURAFURA_STOP_ENGINES = 243,

    GATE_OPENING = 250,
    GATE_CLOSING = 251,

    MACHINE_DOOR_OPENING = 255,
    BRIDGE_TILE_ON = 257,
    THORN_TRAP = 258,
    STONEWALL = 260,

    COMPUTER_ON = 265,
    COMPUTER_OFF = 266,

    MAP_TEC_INIT = 270,

    NAVE_ZORGUE_DEPARTURE = 280,
    NAVE_ZORGUE_LANDING = 281,

    ZORIA_HOLOGRAM_FADE_IN = 290,

    //-----Efeitos------

    FOLIAGE = 300,
    EARTHQUAKE = 310,
    TELEPORT = 311,

    //-----Trovoes------
    THUNDER = 320,

    // Fogo
    FIRE = 330,
}
