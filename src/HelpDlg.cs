/*
 * Help screen. Every click plays a sound, and a click on backBtn sends SHOW_MAIN and hides the
 * screen. The back command runs the base handling and also sends SHOW_MAIN.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System;

using IceEngine.Patterns;
using IceEngine.Interfaces;

public class HelpDlg : BaseUI {
    protected void OnClick() {
        IFacade facade = Facade.Instance;
        facade.SendNotification(Notifications.PLAY_SOUND, Global.AU_MAIN.click);
        GameObject go = UICamera.lastHit.collider.gameObject;
        switch (go.name) {
            case "backBtn":
                facade.SendNotification(Notifications.SHOW_MAIN);
                Hide();
                break;
        }
    }

    protected override void _OnBackCommand()
    {
        base._OnBackCommand();
        Facade.Instance.SendNotification(Notifications.SHOW_MAIN);

    }
}
