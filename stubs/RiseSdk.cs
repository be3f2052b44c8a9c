// Stand-in for RiseSdk (the ad/notification SDK is not here): each call prints "RiseSdk: <Call> <args>"; a rewarded video is always watched to the end.
using System;

public class RiseSdk
{
	public const int REWARD_GOLD = 100;

	static RiseSdk instance;
	public static RiseSdk Instance { get { return instance ?? (instance = new RiseSdk()); } }

	static void Print(string call, params object[] args)
	{
		Console.Out.WriteLine("RiseSdk: " + call + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
	}

	public void Init() { Print("Init"); }
	public void ScheduleNotifAt(string title, int beginTime, int durationTime, string content, string desc, string tag) { Print("ScheduleNotifAt", title, beginTime, durationTime, content, desc, tag); }
	public void ShowBanner(string tag) { Print("ShowBanner", tag); }
	public void CloseBanner() { Print("CloseBanner"); }
	public void ShowAd(string tag) { Print("ShowAd", tag); }
	public void ShowMore() { Print("ShowMore"); }
	public void Toast(string msg) { Print("Toast", msg); }
	public void Toast(string msg, bool longTime) { Print("Toast", msg, longTime); }
	public void OnExit() { Print("OnExit"); }

	// 激励视频：看完即发奖励
	public void ShowRewardAd(int rewardId, Action<int> reward)
	{
		Print("ShowRewardAd", rewardId);
		if (reward != null) reward(REWARD_GOLD);
	}
}

public static class RiseSdkConf
{
	public static bool voteOn = true;
	public static string voteUrl = "market://details?id=com.roadracer";
}
