/*
 * Main menu, which also sets up the app. Awake fixes frame rate, sleep and background settings and
 * initializes the SDK; Start loads LocalDB and registers the UIMediator. Only the first entry in
 * an app run shows the menu, and later scene loads go straight to car selection. Clicks are routed
 * by the name of the collider last hit.
 */
using System;
using System.Collections.Generic;
using IceEngine.Core;
using IceEngine.Patterns;
using UnityEngine;
using Object = UnityEngine.Object;
using IceEngine.Interfaces;
using IceEngine.Utils;

using Random = UnityEngine.Random;

public class MainMenu : BaseUI {
    private string[] btnNames = {"play", "help", "more", "rank"};
    private List<Transform> btns;
    private Transform wheel;
    private Vector3 rotate = new Vector3(0, 0, -30);
    /// <summary>
    /// Static, so it survives scene reloads and only the first Start shows the menu.
    /// </summary>
    static private bool firstEnter = true;

    void Awake() {
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = false;
        RiseSdk.Instance.Init();
    }

    void FixedUpdate() {
        if (wheel != null) {
            // Turns the wheel by -30 degrees about z on each fixed step, if a wheel is set.
            wheel.localEulerAngles += rotate;
        }
    }

    void Start() {        
        LocalDB.Init();
        
        BaseUI.ClearShowList();
        Facade.Instance.RegisterMediator(new UIMediator());
        if (firstEnter) {
            firstEnter = false;
            Show();
        }
        else {
            Facade.Instance.SendNotification(Notifications.SHOW_SELECT_CAR);
            RiseSdk.Instance.ShowBanner("MB");
            Hide();
        }
    }

    protected override void _OnBackCommand()
    {
        Facade.Instance.SendNotification(Notifications.SHOW_EXIT);
    }

    public override void Show() {
        base.Show();
        // The banner is closed whenever the menu is visible and shown again on the way to car
        // selection.
        RiseSdk.Instance.CloseBanner();
    }

    protected void OnClick() {
        IFacade facade = Facade.Instance;
        facade.SendNotification(Notifications.PLAY_SOUND, Global.AU_MAIN.click);
        GameObject go = UICamera.lastHit.collider.gameObject;
        // Play, help and rank hide the menu, while more and rate leave it up.
        switch (go.name) {
            case "play":
                facade.SendNotification(Notifications.SHOW_SELECT_CAR);
                RiseSdk.Instance.ShowBanner("MB");
                Hide();
                break;
            case "help":
                facade.SendNotification(Notifications.SHOW_HELP);
                RiseSdk.Instance.CloseBanner();
                Hide();
                break;
            case "more":
                RiseSdk.Instance.ShowMore();
                break;
            case "rank":
                facade.SendNotification(Notifications.SHOW_RANK);
                RiseSdk.Instance.CloseBanner();
                Hide();
                break;
            case "rate":
                facade.SendNotification(Notifications.SHOW_RATE, gameObject);
                break;
        }
    }
}
