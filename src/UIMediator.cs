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
		
		mainUI = root.FindChild("/Popup/Camera/Anchor/Panel");
		loading = mainUI.FindChild("Loading").GetComponent<Loading>();
		quitDlg = mainUI.FindChild("QuitDlg").GetComponent<QuitDlg>();
		notEnoughGoldDlg = mainUI.FindChild("NotEnoughGoldDlg").GetComponent<NotEnoughGoldDlg>();
		rateDlg = mainUI.FindChild("RateDlg").GetComponent<RateDlg>();
		
		help.RemoveSelf();
		rank.RemoveSelf();
		selectCar.RemoveSelf();
		quitDlg.RemoveSelf();
		notEnoughGoldDlg.RemoveSelf();
		rateDlg.RemoveSelf();
		
		audio = UnityEngine.Object.FindObjectOfType(typeof(IceAudio)) as IceAudio;
	}
	
	public override IList<int> ListNotificationInterests ()
	{
		List<int>list = new List<int>();
		list.Add(Notices.PLAY_SOUND);
		list.Add(Notices.PLAY_SOUND_LOOP);
		list.Add(Notices.SHOW_MAIN_MENU);
		list.Add(Notices.HIDE_MAIN_MENU);
		list.Add(Notices.SHOW_HELP);
		list.Add(Notices.HIDE_HELP);
		list.Add(Notices.SHOW_SELECT_CAR);
		list.Add(Notices.HIDE_SELECT_CAR);
		list.Add(Notices.NO_GOLD);
		list.Add(16);
		list.Add(Notices.SOUND_CHANGED);
		
		list.Add(Notices.START_LOADING_GAME);
		list.Add(Notices.EXIT_GAME);

		list.Add(Notices.SHOW_RANK);
		list.Add(Notices.RATE);
		return list;
	}

	public override void HandleNotification (IceEngine.Interfaces.INotification notification)
	{
		object body = notification.Body;
		int name = notification.Name;
		switch(name)
		{
	    case Notices.PLAY_SOUND:
			if (audio != null)
				audio.Play((int)body, false);
			break;
		
		case Notices.PLAY_SOUND_LOOP:
			if (audio != null)
				audio.Play((int)body, true);
			break;
		
		case Notices.SHOW_MAIN_MENU:
			main.Show();
			break;
		
		case Notices.HIDE_MAIN_MENU:
			main.Hide();
			break;
		
		case Notices.SHOW_HELP:
			help.Show();
			break;
		
		case Notices.HIDE_HELP:
			help.Hide();
			break;

		case Notices.SHOW_SELECT_CAR:
			selectCar.Show();
			break;
		
		case Notices.HIDE_SELECT_CAR:
			selectCar.Hide();
			break;
		
		case Notices.SOUND_CHANGED:
			if (audio != null)
				audio.SoundOff = (bool)body;
			break;
		
		case Notices.START_LOADING_GAME:
			selectCar.Hide();
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load(body.ToString());
			break;
		
		case Notices.SHOW_RANK:
			rank.Show();
			break;
		
		case Notices.NO_GOLD:
			notEnoughGoldDlg.ShowOn(body as GameObject);
			break;
		
		case Notices.EXIT_GAME:
			RiseSdk.Instance.OnExit();
			break;

        case Notices.RATE:
            rateDlg.ShowOn(body as GameObject);
            break;
		}
	}
}
