/*
 * Pre-game countdown popup. After the hint slides in, a tap slides it away, and then each object
 * in nums drops in and fades out in turn. After the last number, Hide closes the popup and either
 * starts the game or ends the ad-resume flow, depending on Game.Instance.isWatchAdResume.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountDownShow : BasePopupUI {
	private bool isTouchToGo = false;
    private int idxNum = 0;
    private Transform hint;
    public List<GameObject> nums;
    private bool startCountDown = false;
    public override void Show() {
        base.Show();
		// Update stays off until the hint tween finishes, so taps during the slide-in are ignored.
		enabled = false;
		Transform trans = transform;
		hint = trans.FindChild("Hint");
		hint.localPosition = new Vector3(1000, 0, 0);
		Go.to(hint, 0.4f, new GoTweenConfig().localPosition(Vector3.zero, false).setEaseType(GoEaseType.BackOut).onComplete((c=>{
			enabled = true;
		})));
		// 隐藏所有数字
		foreach (GameObject g in nums) {
			g.SetActive(false);
		}
    }
	
	public override void Hide() {
		isTouchToGo = false;
		gameObject.SetActive(false);
		enabled = false;
		if (addShowList && _showList.Contains(this)) {
			_showList.Remove(this);
		}
		if(Game.Instance.isWatchAdResume == false)
		{
			IceEngine.Patterns.Facade.Instance.SendNotification(Notifications.START_GAME);
		}else if(Game.Instance.isWatchAdResume == true)
		{
			Game.Instance.WatchAdEnd();
		}
	}

	void Update() {
		if (!parentEnabled) {
			parentEnabled = true;
		}
		// isTouchToGo limits this to the first tap. While the game is paused, the start sound is
		// stopped every frame instead.
		if (!Global.m_gamePause && !isTouchToGo && Input.GetMouseButtonDown(0)) {
			StartCountDown();
			idxNum = 0;
		} else if (!Global.m_gamePause && startCountDown) {
			ShowNum();
		}else if(Global.m_gamePause)
		{
			IceEngine.Patterns.Facade.Instance.SendNotification(Notifications.STOP_SOUND, Global.AU_GAME.start);
		}
	}

	void StartCountDown() {
		isTouchToGo = true;
		Go.to(hint, 0.3f, new GoTweenConfig().localPosition(new Vector3(-2000, 0, 0), false).setEaseType(GoEaseType.BackIn).onComplete(c=>{
			startCountDown = true;
		}));
    }

    void ShowNum() {
        GameObject num = nums[idxNum];
        IceEngine.Patterns.Facade.Instance.SendNotification(Notifications.PLAY_SOUND, Global.AU_GAME.start);
		// Cleared while this number animates, so Update does not call ShowNum again until the fade
		// completes.
		startCountDown = false;
        num.SetActive(true);
        Transform trans = num.transform;
        trans.localPosition = new Vector3(0, 1000, 0);
        UISprite sp = num.GetComponent<UISprite>();
        sp.alpha = 1;
        Go.to(trans, 0.6f, new GoTweenConfig().localPosition(new Vector3(0, 0, 0), false).setEaseType(GoEaseType.BounceOut).onComplete((c => {
            Go.to(sp, 0.3f, new GoTweenConfig().floatProp("alpha", 0f, false).onComplete((cc=>{
                num.SetActive(false);
				startCountDown = true;
                idxNum++;
				// With three numbers, the third fade leaves idxNum at 3, which closes the popup.
				if (idxNum >= nums.Count) {
					startCountDown = false;
					Hide();
				}
			})));
			})));
	}
}
