/*
 * Pause popup. Show sets the pause flag, then slides each button in from the left to its first
 * recorded position. Hide deactivates the popup and its sibling Background and clears the flag.
 * Continue, Menu and Restart each call Hide first, so the game is unpaused before any notification
 * is sent.
 */
using System.Collections.Generic;
using IceEngine.Patterns;
using UnityEngine;
using IceEngine.Interfaces;
using System.Collections;
public class PauseDlg : BasePopupUI {
	public List<Transform> btns;
	/// <summary>
	/// World positions of btns, captured on the first Show; later shows tween back to these.
	/// </summary>
	private List<Vector3> originPositions;

	void Awake() {
		enabled = false;
		addShowList = false;
	}
	
	protected override bool selfEnabled {
		set {
			base.selfEnabled = value;
		}
		get {
			// Reports gameObject.active rather than the base value.
			return gameObject.active;
		}
	}
	
	public override void Show() {
		Global.m_gamePause = true;
		if (originPositions == null) {
			originPositions = new List<Vector3>();
			foreach (Transform trans in btns) {
				originPositions.Add(trans.position);
			}
		}
		int i=0;
		foreach (Transform trans in btns) {
			// Killing earlier tweens stops a quick reopen from clashing with an unfinished slide.
			Go.killAllTweensWithTarget(trans);
			Vector3 pos = originPositions[i];
			// Staggered entry: button i starts 1000 + 500*i units to the left and takes 0.3 +
			// 0.1*i s, so button 2 starts 2000 left and arrives after 0.5 s.
			pos.x -= 1000 + 500 * i;
			trans.position = pos;
			Go.to(trans, 0.3f + 0.1f * i, new GoTweenConfig().position(originPositions[i]));
			i++;
		}
		base.Show();
		// Syncs the sound toggle with the saved setting each time the popup opens.
		transform.FindChild("SoundBtn").GetComponent<SoundButton>().soundOff=LocalDB.soundOff;
	}

	public bool IsShow() {
		return gameObject && gameObject.activeSelf;
	}

	public override void Hide() {
		// Does nothing when the popup is already hidden, so the pause flag is left as it is.
		if (gameObject.active) {
			gameObject.SetActive(false);
			transform.parent.FindChild("Background").gameObject.SetActive(false);
			Global.m_gamePause = false;
		}
	}

	/// <summary>
	/// Left empty, so the back command does nothing while paused.
	/// </summary>
	protected override void _OnBackCommand()
	{
	}

	IEnumerator _Hide() {
		int i=0;

		foreach (Transform trans in btns) {
			Vector3 pos = originPositions[i];
			pos.x -= 1000;
			if (i == btns.Count-1) {
				Go.to(trans, 0.2f, new GoTweenConfig().position(pos).onComplete(c => {
					gameObject.SetActive(false);
					transform.parent.FindChild("Background").gameObject.SetActive(false);
				}));
			} else {
				Go.to(trans, 0.2f, new GoTweenConfig().position(pos));
			}
			yield return new WaitForSeconds(0.1f);
			i++;
		}
		Global.m_gamePause = false;
	}

	protected void OnClick() {
		IFacade facade = Facade.Instance;
		facade.SendNotification(Notifications.PLAY_SOUND, Global.AU_MAIN.click);
		GameObject go = UICamera.lastHit.collider.gameObject;
		switch (go.name) {
		case "Continue":
			Hide();
			break;
		case "Menu":
			Hide();
			Facade.Instance.SendNotification(Notifications.SHOW_SELECT_CAR);
			break;
		case "Restart":
			Hide();
			facade.SendNotification(Notifications.RESTART_GAME);
			break;
		}
	}
}
