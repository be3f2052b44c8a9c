/*
 * Confirmation popup shown over a given parent: it disables every BoxCollider under that parent
 * and slides in from above. Hiding slides it back up and only then runs RemoveSelf, which turns
 * the colliders back on and forgets the parent.
 */
using UnityEngine;
using IceEngine.Interfaces;
using IceEngine.Patterns;

public class ConfirmDlg : BasePopupUI {
	private GameObject parent;
    public virtual void ShowOn(GameObject parent) {
        base.Show();
		// The parent must be stored before SetParentBtnEnabled runs, since that method does
		// nothing while parent is null.
		this.parent = parent;

        SetParentBtnEnabled(false);

        transform.localPosition = new Vector3(0f, 1200f, -1f);
        Go.to(transform, 0.3f, new GoTweenConfig().localPosition(new Vector3(0f, 0f, -1f), false).setEaseType(GoEaseType.BackOut));
	}

    public override void Hide()
    {
        Go.to(transform, 0.2f, new GoTweenConfig().localPosition(new Vector3(0f, 1200f, -1f), false).onComplete((c=>{
            RemoveSelf();
        })));
    }

	public virtual void OnBtnClick() {
		Facade.Instance.SendNotification(Notifications.PLAY_SOUND, Global.AU_MAIN.click);
		// Chooses the action by the name of the collider UICamera last hit; any other name only
		// plays the click sound.
		switch (UICamera.lastHit.collider.gameObject.name) {
			case "confirmBtn":
			OnConfirm();
			break;
			case "cancelBtn":
			Debug.Log("cancel");
			OnCancel();
			break;
		}
	}

	private void SetParentBtnEnabled(bool value) {
		if (parent == null) {
			return;
		}
		BoxCollider[] colliders = parent.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider c in colliders) {
			c.enabled = value;
		}
	}

	public override void RemoveSelf() {
		base.RemoveSelf();
		SetParentBtnEnabled(true);
		parent = null;
	}
	
	protected virtual void OnConfirm() {
	}
	
	protected virtual void OnCancel() {
		Hide();
	}
}
