/*
 * Reads and writes save data straight through PlayerPrefs, except the leaderboard. The leaderboard
 * is loaded into a cached list on first use and written back as rankCount plus indexed rankName
 * and rankScore keys.
 */
using System.Collections.Generic;
using UnityEngine;

// 本地存档（PlayerPrefs）：金币、已解锁车辆、所选车辆、声音、排行榜
public static class LocalDB
{
    const int MAX_RANK = 10;
    static List<RankObj> _rankList;

    public static int gold
    {
        get { return PlayerPrefs.GetInt("gold", 0); }
        set { PlayerPrefs.SetInt("gold", value); }
    }

    // 已解锁车辆的位掩码，首次运行 0 号车已解锁
    public static byte unlockCar
    {
        // The byte cast keeps only the low eight bits of the stored int.
        get { return (byte)PlayerPrefs.GetInt("unlockCar", 1); }
        set { PlayerPrefs.SetInt("unlockCar", value); }
    }

    public static int selectCar
    {
        get { return PlayerPrefs.GetInt("selectCar", 0); }
        set { PlayerPrefs.SetInt("selectCar", value); }
    }

    // 声音开关一改就存盘
    public static bool soundOff
    {
        get { return PlayerPrefs.GetInt("soundOff", 0) != 0; }
        set { PlayerPrefs.SetInt("soundOff", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    // 从 PlayerPrefs 重新读取排行榜
    public static void Init()
    {
        _rankList = new List<RankObj>();
        int n = PlayerPrefs.GetInt("rankCount", 0);
        for (int i = 0; i < n; i++)
            _rankList.Add(new RankObj(PlayerPrefs.GetString("rankName" + i, ""), PlayerPrefs.GetInt("rankScore" + i, 0)));
    }

    public static List<RankObj> rankList
    {
        get
        {
            if (_rankList == null) Init();
            return _rankList;
        }
    }

    public static void save()
    {
        List<RankObj> list = rankList;
        PlayerPrefs.SetInt("rankCount", list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            PlayerPrefs.SetString("rankName" + i, list[i].name);
            PlayerPrefs.SetInt("rankScore" + i, list[i].score);
        }
        PlayerPrefs.Save();
    }

    // 按分数从高到低插入，最多保留 MAX_RANK 条
    public static void addScore(string name, int score)
    {
        List<RankObj> list = rankList;
        // Ties rank after equal scores: with 90, 80, 80 stored, a new 80 goes to index 3. With ten
        // scores that are all at least the new one, i reaches 10 and nothing changes or is saved.
        int i = 0;
        while (i < list.Count && list[i].score >= score) i++;
        if (i >= MAX_RANK) return;
        list.Insert(i, new RankObj(name, score));
        // A full list holds eleven entries after the insert, so the lowest one, now at index 10,
        // is dropped.
        if (list.Count > MAX_RANK) list.RemoveAt(MAX_RANK);
        save();
    }
}
