/*
 * Game-over popup. Show pauses the game, turns the score gained since the previous Show into gold
 * at one coin per 100 points, saves LocalDB and brings up the results panel. HighScore wraps the
 * results panel and refills its labels from GameUI whenever it is activated; SubmitScore does the
 * same for the name-entry panel. ShowSubmit and HideSubmit swap the two panels with sliding
 * tweens, and Commit stores the entered name with the score.
 */
using System;
using IceEngine.Patterns;
using UnityEngine;
using IceEngine.Interfaces;


public class OverDlg : BasePopupUI {
	private Transform highScorePanel;
	private Transform overMenuPanel;
	private HighScore high;
	private SubmitScore submit;
	/// <summary>
	/// Score at the previous Show, so gold is awarded only for points gained since then.
	/// </summary>
	public int lastRunScore = 0;

	public override void Show() {
		RiseSdk.Instance.ShowAd("passlevel");
		Global.m_gamePause = true;
		transform.parent.gameObject.SetActive(true);
		transform.gameObject.SetActive(true);
		background.SetActive(true);
		// The panels and their wrappers are looked up once, on the first Show.
		if (highScorePanel == null) {
			highScorePanel = transform.Find("HighScorePanel");
			overMenuPanel = transform.Find("OverMenuPanel");
			high = new HighScore(highScorePanel.Find("HighScore"));
			submit = new SubmitScore(highScorePanel.Find("SubmitScore"));
		}
		highScorePanel.gameObject.SetActive(true);
		overMenuPanel.gameObject.SetActive(true);
		// Integer division: a score of 1250 after a previous 300 gives 950/100 = 9 gold. Only a
		// positive result is added to the HUD and to LocalDB.
		int lastRunGold = (GameUI.Instance.score-lastRunScore)/100;
		lastRunScore= GameUI.Instance.score;
		if (lastRunGold>0) {
			GameUI.Instance.gold += lastRunGold;
			LocalDB.gold += lastRunGold;
		}
		// This also activates the results panel, which refreshes its labels.
		HideSubmit();
		LocalDB.save();
	}

    public void WatchAdDlgOnConfirm() {
        // The callback ignores the amount; it closes the popup and sends WATCHAD_RESUME_GAME.
        Global.getFreeRevive((int gold) =>
        {
            RiseSdk.Instance.Toast("You have got a life");
            Hide();
            Facade.Instance.SendNotification(Notifications.WATCHAD_RESUME_GAME);
        });
    }

    public void WatchAdDlgOnCancel()
    {
        highScorePanel.gameObject.SetActive(true);
        overMenuPanel.gameObject.SetActive(true);	
        HideSubmit();
    }

    public override void Hide() {
        base.Hide();
    }

	protected override void _OnBackCommand()
	{
		// Back first closes the name-entry panel; only from the results panel does it go to the
		// main menu.
		if (submit.active) {
			HideSubmit();
		} else {
			Facade.Instance.SendNotification(Notifications.SHOW_MAIN);
		}
	}

	public bool IsShow() {
        return gameObject && gameObject.activeSelf;
    }

	protected void OnClick() {
		IFacade facade = Facade.Instance;
		facade.SendNotification(Notifications.PLAY_SOUND, Global.AU_MAIN.click);
		GameObject go = UICamera.lastHit.collider.gameObject;
		switch (go.name) {
		case "Menu":
			Hide();
			Facade.Instance.SendNotification(Notifications.SHOW_SELECT_CAR);
			break;
		case "Restart":
			transform.gameObject.SetActive(false);
			facade.SendNotification(Notifications.RESTART_GAME);
			break;
		case "Submit":
			ShowSubmit();
			break;
		case "Yes":
			Commit();
			break;
		case "No":
			HideSubmit();
			break;
        case "Box":
            RiseSdk.Instance.ShowAd("custom");
            break;
		case "Free":
            Global.getFreeCoin((int gold) =>
            {
				if (gold>0){
                    LocalDB.gold += gold;
                    LocalDB.save();
					GameUI.Instance.gold += gold;
					// The results panel is already open, so its Gold label is updated directly.
					high.trans.FindChild("Gold").GetComponent<UILabel>().text=GameUI.Instance.gold.ToString();
					RiseSdk.Instance.Toast("You have got $"+gold+".");
				}
            });
			break;
        case "Video":
            WatchAdDlgOnConfirm();
            break;
        }
	}
	
	protected void OnStartEnter() {
		submit.ClearEnterField();
	}

	void ShowSubmit() {
		submit.active = true;
		// The results slide off past the left edge and deactivate when done, while the entry panel
		// slides in after a 0.2 s delay.
		Go.to(high.trans, 0.3f, new GoTweenConfig().localPosition(new Vector3(-Screen.width - 100, 0, 0)).setEaseType(GoEaseType.BackIn)).setOnCompleteHandler(c =>
		{
			high.active = false;
		});
		Go.to(submit.trans, 0.3f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.BackOut).setDelay(0.2f));
	}

	void HideSubmit() {
		high.active = true;
		Go.to(high.trans, 0.3f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.BackOut).setDelay(0.2f));
		// Mirrors ShowSubmit: the results come back after 0.2 s, and the entry panel leaves to the
		// right and deactivates when done.
		Go.to(submit.trans, 0.3f, new GoTweenConfig().localPosition(new Vector3(Screen.width + 100, 0, 0)).setEaseType(GoEaseType.BackIn)).setOnCompleteHandler(c =>
		{
			submit.active = false;
		});
	}

	void Commit() {
		HideSubmit();
		String name = submit.name;
		
		// The placeholder text or an empty name is saved as Player1.
		LocalDB.addScore((name == "ENTER NAME" || name == string.Empty || name == null)?"Player1":name, GameUI.Instance.score);
	}
}

/// <summary>
/// Wraps a panel transform. Activating it refills Distance, Score, Time and Gold from Global and
/// GameUI, so the labels show the current run.
/// </summary>
class HighScore {
	public Transform trans;
	public HighScore(Transform trans) {
		this.trans = trans;
	}

	public virtual bool active {
		get {
			return trans.gameObject.activeSelf;
		}
		set {
			trans.gameObject.SetActive(value);
			if (value) {
				GameUI game = GameUI.Instance;
				trans.FindChild("Distance").GetComponent<UILabel>().text = ((int)Global.m_distance).ToString();
				trans.FindChild("Score").GetComponent<UILabel>().text = game.score.ToString();
				trans.FindChild("Time").GetComponent<UILabel>().text = game.timeStr;
				trans.FindChild("Gold").GetComponent<UILabel>().text = game.gold.ToString();
			}
		}
	}

	public Vector3 position {
		get {
			return trans.position;
		}
		set {
			trans.position = value;
		}
	}
}

class SubmitScore : HighScore {
	public SubmitScore(Transform trans) : base(trans) {
	}

	/// <summary>
	/// Overrides only the setter, so the getter still reads activeSelf. Activating shows the
	/// current score and restores the ENTER NAME placeholder, which Commit treats as no name.
	/// </summary>
	public override bool active {
		set {
			trans.gameObject.SetActive(value);
			if (value) {
				trans.FindChild("YOUscore/Score").GetComponent<UILabel>().text = GameUI.Instance.score.ToString();
				trans.FindChild("EnterName").GetComponent<UIInput>().text = "ENTER NAME";
			}
		}
	}

	/// <summary>
	/// Called from OnStartEnter so the placeholder is not kept in the typed name.
	/// </summary>
	public void ClearEnterField() {
		trans.FindChild("EnterName").GetComponent<UIInput>().text = string.Empty;
	}

	public string name {
		get {
			return trans.FindChild("EnterName").GetComponent<UIInput>().text;
		}
	}
}
