/*
 * Exit dialog, routed by the clicked collider's name after a click sound. Confirm hides the dialog
 * and, when RiseSdkConf.voteOn is set, opens the vote URL. Exit closes the banner and quits the
 * app. Cancel goes to OnCancel, and more opens the SDK's more page.
 */
using IceEngine.Patterns;
using UnityEngine;
using IceEngine.Interfaces;

public class QuitDlg : ConfirmDlg {

    protected override void OnConfirm() {
        Hide();
        if(RiseSdkConf.voteOn){
            Application.OpenURL(RiseSdkConf.voteUrl);
        }
    }

    protected void OnExit() {
        RiseSdk.Instance.CloseBanner();
        Application.Quit();
    }

    public override void OnBtnClick() {
        Facade.Instance.SendNotification(Notifications.PLAY_SOUND, Global.AU_MAIN.click);
        switch (UICamera.lastHit.collider.gameObject.name) {
            case "confirmBtn":
                OnConfirm();
                break;
            case "cancelBtn":
                OnCancel();
                break;
            case "exitBtn":
                OnExit();
                break;
            case "moreBtn":
                RiseSdk.Instance.ShowMore();
                break;
        }
    }
}
