/// <summary>
/// Integer message IDs passed to Facade.SendNotification throughout the UI. Each of the 23 names
/// has a distinct value from 0 to 22, so any new ID needs an unused value. The sealed class holds
/// only these constants.
/// </summary>
public sealed class Notifications {

    public const int
        SHOW_COUNTDOWN          = 0,
        PLAY_SOUND              = 1,
        STOP_SOUND              = 2,
        PLAY_MUSIC              = 3,
        PLAY_BGMUSIC            = 4,
        SHOW_MAIN               = 5,
        HIDE_MAIN               = 6,
        SHOW_HELP               = 7,
        HIDE_HELP               = 8,
        SHOW_RANK               = 9,
        SHOW_RATE               = 10,
        LOAD_GAME               = 11,
        SHOW_SELECT_CAR         = 12,
        HIDE_SELECT_CAR         = 13,
        SHOW_NOT_ENOUGH_GOLD    = 14,
        SHOW_EXIT               = 15,
        START_GAME              = 16,
        RESTART_GAME            = 17,
        PAUSE_GAME              = 18,
        GAME_OVER               = 19,
        RESUME_GAME             = 20,
        WATCHAD_RESUME_GAME     = 21,
        SOUND_OFF               = 22;
}
