/*
 * Mediator that routes UI notifications to the menu dialogs and to audio. OnRegister finds each
 * dialog under fixed scene paths and calls RemoveSelf on the secondary ones.
 * ListNotificationInterests names the notifications it receives, and HandleNotification acts on
 * them. Audio calls are skipped when no IceAudio exists in the scene. LOAD_GAME hides car
 * selection, unregisters this mediator and starts loading the scene named in the body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using IceEngine.Interfaces;
using IceEngine.Patterns;

public class UIMediator : IceEngine.Patterns.Mediator 
{
	private IceAudio audio;
	private Loading loading;
	
	private RankDlg rank;
	private SelectCarDlg selectCar;
	private HelpDlg help;
	private MainMenu main;
	private NotEnoughGoldDlg notEnoughGoldDlg;
	private QuitDlg quitDlg;
	private RateDlg rateDlg;
	
	public override void OnRegister ()
	{
		Transform root = GameObject.Find("/UIRoot/Camera/Anchor").transform;
		Transform mainUI = root.FindChild("MainUI");
		main = mainUI.FindChild("MainMenu").GetComponent<MainMenu>();
		help = mainUI.FindChild("HelpDlg").GetComponent<HelpDlg>();
		rank = mainUI.FindChild("RankDlg").GetComponent<RankDlg>();
		selectCar = mainUI.FindChild("SelectCarDlg").GetComponent<SelectCarDlg>();
		
		// mainUI is reused to hold the popup panel, which parents the loading and popup dialogs.
		mainUI = root.FindChild("/Popup/Camera/Anchor/Panel");
		loading = mainUI.FindChild("Loading").GetComponent<Loading>();
		quitDlg = mainUI.FindChild("QuitDlg").GetComponent<QuitDlg>();
		notEnoughGoldDlg = mainUI.FindChild("NotEnoughGoldDlg").GetComponent<NotEnoughGoldDlg>();
		rateDlg = mainUI.FindChild("RateDlg").GetComponent<RateDlg>();
		
		// MainMenu and Loading are left out of these RemoveSelf calls.
		help.RemoveSelf();
		rank.RemoveSelf();
		selectCar.RemoveSelf();
		quitDlg.RemoveSelf();
		notEnoughGoldDlg.RemoveSelf();
		rateDlg.RemoveSelf();
		
		// May be null; every audio case checks for null first.
		audio = UnityEngine.Object.FindObjectOfType(typeof(IceAudio)) as IceAudio;
	}
	
	public override IList<int> ListNotificationInterests ()
	{
		List<int>list = new List<int>();
		list.Add(Notifications.PLAY_SOUND);
		list.Add(Notifications.PLAY_MUSIC);
		list.Add(Notifications.SHOW_MAIN);
		list.Add(Notifications.HIDE_MAIN);
		list.Add(Notifications.SHOW_HELP);
		list.Add(Notifications.HIDE_HELP);
		list.Add(Notifications.SHOW_SELECT_CAR);
		list.Add(Notifications.HIDE_SELECT_CAR);
		list.Add(Notifications.SHOW_NOT_ENOUGH_GOLD);
		list.Add(Notifications.START_GAME);
		list.Add(Notifications.SOUND_OFF);
		
		list.Add(Notifications.LOAD_GAME);
		list.Add(Notifications.SHOW_EXIT);

		list.Add(Notifications.SHOW_RANK);
		list.Add(Notifications.SHOW_RATE);
		return list;
	}

	public override void HandleNotification (IceEngine.Interfaces.INotification notification)
	{
		object body = notification.Body;
		int name = notification.Name;
		switch(name)
		{
	    // The body must be an int; sounds and music differ only in the second argument to Play.
	    case Notifications.PLAY_SOUND:
			if (audio != null)
				audio.Play((int)body, false);
			break;
		
		case Notifications.PLAY_MUSIC:
			if (audio != null)
				audio.Play((int)body, true);
			break;
		
		case Notifications.SHOW_MAIN:
			main.Show();
			break;
		
		case Notifications.HIDE_MAIN:
			main.Hide();
			break;
		
		case Notifications.SHOW_HELP:
			help.Show();
			break;
		
		case Notifications.HIDE_HELP:
			help.Hide();
			break;

		case Notifications.SHOW_SELECT_CAR:
			selectCar.Show();
			break;
		
		case Notifications.HIDE_SELECT_CAR:
			selectCar.Hide();
			break;
		
		// The body is the bool that SoundButton sends.
		case Notifications.SOUND_OFF:
			if (audio != null)
				audio.SoundOff = (bool)body;
			break;
		
		case Notifications.LOAD_GAME:
			// The mediator removes itself, so it handles no further UI notifications while the
			// game loads.
			selectCar.Hide();
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load(body.ToString());
			break;
		
		case Notifications.SHOW_RANK:
			rank.Show();
			break;
		
		case Notifications.SHOW_NOT_ENOUGH_GOLD:
			// The dialog is shown over the GameObject in the body; a body of any other type gives
			// null.
			notEnoughGoldDlg.ShowOn(body as GameObject);
			break;
		
		case Notifications.SHOW_EXIT:
			// The quit dialog opens over the main menu, and the SDK's exit hook is also called.
			quitDlg.ShowOn(main.gameObject);
			RiseSdk.Instance.OnExit();
			break;

        case Notifications.SHOW_RATE:
            rateDlg.ShowOn(body as GameObject);
            break;
		}
	}
}
