/*
 * Connects the game scene's popups, its IceAudio and the Game singleton to the notification
 * system. On registration it finds CountDownShow, PauseDlg and OverDlg under the Popup panel and
 * starts the first run. After that, each listed notification is routed to a dialog, a Game method
 * or an IceAudio call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using IceEngine.Interfaces;
using IceEngine.Patterns;

/// <summary> 游戏场景的中介：弹窗、音效与游戏流程。 </summary>
public class GameMediator : IceEngine.Patterns.Mediator
{
	/// <summary>
	/// The key in View's mediator map; a second mediator registered under 1 is ignored.
	/// </summary>
	public const int NAME = 1;

	private IceAudio audio;
	private CountDownShow countDown;
	private PauseDlg pauseDlg;
	private OverDlg overDlg;

	public GameMediator() : base(NAME)
	{
	}

	/// <summary>
	/// View calls this after registering observers for every interest, so notifications sent from
	/// FirstStart already reach this mediator.
	/// </summary>
	public override void OnRegister ()
	{
		Transform panel = GameUI.Instance.transform.FindChild("/Popup/Camera/Anchor/Panel");
		countDown = panel.FindChild("CountDownShow").GetComponent<CountDownShow>();
		pauseDlg = panel.FindChild("PauseDlg").GetComponent<PauseDlg>();
		overDlg = panel.FindChild("OverDlg").GetComponent<OverDlg>();
		audio = UnityEngine.Object.FindObjectOfType(typeof(IceAudio)) as IceAudio;

		countDown.RemoveSelf();
		pauseDlg.RemoveSelf();
		overDlg.RemoveSelf();

		Game.Instance.FirstStart();
	}

	/// <summary>
	/// View calls this again on removal to unregister the same ids, so the list must not change in
	/// between.
	/// </summary>
	public override IList<int> ListNotificationInterests ()
	{
		return new List<int> {
			Notifications.SHOW_COUNTDOWN, Notifications.START_GAME, Notifications.PAUSE_GAME,
			Notifications.GAME_OVER, Notifications.RESTART_GAME, Notifications.WATCHAD_RESUME_GAME,
			Notifications.SHOW_SELECT_CAR, Notifications.SHOW_MAIN,
			Notifications.PLAY_SOUND, Notifications.STOP_SOUND, Notifications.PLAY_MUSIC,
			Notifications.PLAY_BGMUSIC, Notifications.SOUND_OFF,
		};
	}

	public override void HandleNotification (INotification notification)
	{
		object body = notification.Body;
		switch (notification.Name)
		{
		case Notifications.SHOW_COUNTDOWN:
			countDown.Show();
			break;
		case Notifications.START_GAME:
			Game.Instance.StartGame();
			break;
		case Notifications.PAUSE_GAME:
			pauseDlg.Show();
			break;
		case Notifications.GAME_OVER:
			overDlg.Show();
			break;
		case Notifications.RESTART_GAME:
			overDlg.lastRunScore = 0;	// 新的一局：上局已结算的分数清零
			Game.Instance.RestartGame();
			break;
		case Notifications.WATCHAD_RESUME_GAME:
			Game.Instance.WatchAdResume();
			break;
		case Notifications.SHOW_SELECT_CAR:
		case Notifications.SHOW_MAIN:
			// Removing first drops this mediator's observers before the level loads; the current
			// dispatch goes on over View's copied list.
			Facade.Instance.RemoveMediator(MediatorName);
			Application.LoadLevel("Menu");
			break;
		case Notifications.PLAY_SOUND:
			// Body must be a boxed int clip index from Global.AU_GAME, for example coins = 1; the
			// sound plays once, without looping.
			audio.Play((int)body, false);
			break;
		case Notifications.STOP_SOUND:
			audio.Stop((int)body);
			break;
		case Notifications.PLAY_MUSIC:
			audio.Play((int)body, true);
			break;
		case Notifications.PLAY_BGMUSIC:
			audio.Play(Global.AU_GAME.music, true);
			break;
		case Notifications.SOUND_OFF:
			// Body is a bool; IceAudio mutes its existing sources at once, and Game keeps the flag
			// as well.
			audio.SoundOff = (bool)body;
			Game.Instance.SoundOff = (bool)body;
			break;
		}
	}
}
