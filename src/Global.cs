/*
 * Holds tuning tables read by car index, NPC index, lane and sound id. It also keeps mutable
 * static run state shared by other scripts and wraps the two rewarded-ad requests.
 */
using System;
using UnityEngine;

// 全局配置（调校数值）与共享的游戏状态
public static class Global
{
    // 四辆车，0 号免费
    public static readonly string[] CAR_NAME = { "Roadster", "Muscle", "Sport", "Super" };
    /// <summary>
    /// The per-car arrays share index 0 to 3 with CAR_NAME, so a new car needs an entry in each of
    /// them.
    /// </summary>
    public static readonly int[] CAR_PRICE = { 0, 300, 1000, 2500 };
    public static readonly float[] MAX_CAR_SPEED = { 70f, 80f, 90f, 100f };   // 条: /400
    public static readonly Vector3[] CAR_ACCS = { new Vector3(0, 0, 8f), new Vector3(0, 0, 10f), new Vector3(0, 0, 12f), new Vector3(0, 0, 15f) }; // 条: z/30
    public static readonly float[] CAR_HANDLE = { 2f, 2.5f, 3f, 4f };        // 条: /5
    public static readonly int[] CAR_LIFE = { 1, 2, 3, 4 };                   // GameUI 最多显示 4 条命
    public static readonly float[] MY_CAR_MASS = { 1f, 1.2f, 1.4f, 1.6f };
    public static readonly float[] MY_CAR_DRAG = { 1f, 1f, 1f, 1f };
    public static readonly float[] SCORE_MULTI_STEP = { 10f, 10f, 12f, 15f };

    // 每帧 1/30 秒：最快相对速度 (100+3*5-15)/30 < 一个车长，碰撞不会被跳过
    public static Vector3 START_CAR_SPEED = new Vector3(0, 0, 40f);
    public static readonly float[] NPC_CAR_SPEED = { 15f, 25f };             // min, max
    public static readonly float[] NPC_CAR_MASS = { 1.5f, 1.5f, 2f, 3f, 2f }; // 4 种 NPC + 警车(4)
    public static readonly float[] NPC_CAR_DRAG = { 1f, 1f, 1f, 1f, 1f };
    public static float NPC_CAR_ALARM_DIS = 20f;
    /// <summary>
    /// GameScene.GenerateAllItems puts each item group on one of these x values, chosen at random.
    /// </summary>
    public static readonly float[] RANDOM_OBJ_POSX = { -4.5f, 0f, 4.5f };    // 三条车道，路边在 +-8
    public static int maxNpcCarNum = 7;

    // 每 30 秒提速一次，最多 3 次
    public const int SPEED_UP_DELAY_TIME = 30;
    public const int SPEED_UP_NUM = 3;
    /// <summary>
    /// Three increases of 5 add at most 15; for example, 100 becomes 115.
    /// </summary>
    public const float SPEED_UP_ADD = 5f;

    public static readonly Vector3[] ATTENTION_SPRITE_POSITION = { new Vector3(-200f, 120f, 0), new Vector3(0, 120f, 0), new Vector3(200f, 120f, 0) };

    // 本地提醒：一天后，每天一次
    public const int SCHEDULE_NOTIFY_BEGIN_TIME = 86400;
    public const int SCHEDULE_NOTIFY_DURATION_TIME = 86400;
    public const string SCHEDULE_NOTIFY_DURATION_DESC = "Your car is waiting, come back and race!";

    public static bool m_gamePause;
    public static float m_score;
    public static float m_distance;
    public static int m_scoreMultiFactor = 1;
    public static bool isShowMagnet;
    public static bool isShowGod;

    public class AU_MAIN
    {
        public const int click = 0;
    }

    public class AU_GAME
    {
        /// <summary>
        /// These are indices into IceAudio.clips, in the order given to Scenes' Audio call for the
        /// game scene.
        /// </summary>
        public const int start = 0, coins = 1, passcar = 2, run = 3, collision = 4, music = 5;
    }

    /// <summary>
    /// The two ids passed to ShowRewardAd tell the rewards apart.
    /// </summary>
    const int REWARD_COIN = 1, REWARD_REVIVE = 2;

    // 看激励视频得金币
    public static void getFreeCoin(Action<int> onReward)
    {
        // onReward goes to the SDK singleton unchanged.
        RiseSdk.Instance.ShowRewardAd(REWARD_COIN, onReward);
    }

    // 看激励视频复活
    public static void getFreeRevive(Action<int> onReward)
    {
        RiseSdk.Instance.ShowRewardAd(REWARD_REVIVE, onReward);
    }
}
