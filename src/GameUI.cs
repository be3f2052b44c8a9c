/*
 * Drives the in-race HUD: score, gold, time, speed gauge, life bar, nitro bar, power-up icons, and
 * short-lived hit, warning and score-popup effects. Start caches child objects by name, hides the
 * pooled popups and effects, then registers a GameMediator with the Facade. Reset and StartGame
 * each tween speed up to the base car speed. Score and gold are stored only as label text, while
 * speed, time and life keep backing fields. Other objects reach it through the static Instance.
 * Update blinks the player car while flashingCar is set, which HideGod raises and ShowGod or the
 * god hide timer clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IceEngine.Patterns;
using IceEngine.Utils;
using IceEngine.Core;

using UnityEngine;
using Object = UnityEngine.Object;

public class GameUI : MonoBehaviour 
{
    /// <summary>
    /// While true, Update calls flashCar every frame.
    /// </summary>
    public bool flashingCar = false;
    /// <summary>
    /// Assigned in Start; Instance falls back to a scene search if it is read before then.
    /// </summary>
    private static GameUI _instance = null;
    public GameObject hitRoadSideEffect;

    public UILabel scoreTxt;
    public UILabel scoreTimesTxt;
    public UILabel goldTxt;
    public UILabel timeTxt;
    public UILabel speedTxt;
    public UISprite accSprite;
    public GameObject dieEffect;

	
    /// <summary>
    /// Index into Global.MAX_CAR_SPEED, read from LocalDB in StartGame; a negative value makes the
    /// speed setter ignore all writes.
    /// </summary>
    private int selectCar;
    private Transform _life;
    private Transform attentionSprite;
    private Transform speedUpSprite;
    private UISprite magnet;
    private UISprite god;
    private int _timeNum;
    private int _lifeNum;
    private float _speedNum;
    /// <summary>
    /// Pixel width of one life unit: a quarter of the Life sprite's starting width, because life is
    /// clamped to 0..4.
    /// </summary>
    private float _lifeDeltaW;
    
    private UISlider nitroBar;
    private Animation nitroAnim;
    /// <summary>
    /// Pool of the three popup labels used by ShowAddScoreTxt; an inactive entry counts as free.
    /// </summary>
    private List<Transform> addScoreTxtList = new List<Transform>();
    
    void Start() 
    {
        _instance = this;

        BaseUI.ClearShowList();

        Transform trans = transform;
        _life = trans.FindChild("Life");
        _lifeDeltaW = _life.GetComponent<UISprite>().localSize.x / 4;
        addScoreTxtList.Add(trans.Find("AddScoreTxt1"));
        addScoreTxtList.Add(trans.Find("AddScoreTxt2"));
        addScoreTxtList.Add(trans.Find("AddScoreTxt3"));
        // Popups start hidden so ShowAddScoreTxt sees all three as free.
        for (int i = 0; i < addScoreTxtList.Count; i++)
        {
            addScoreTxtList[i].gameObject.SetActive(false);
        }
        attentionSprite = trans.Find("Attention");
        attentionSprite.gameObject.SetActive(false);
        speedUpSprite = trans.Find("SpeedUp");
        speedUpSprite.gameObject.SetActive(false);

        magnet = trans.FindChild("IconMagnet").GetComponent<UISprite>();
        god = trans.FindChild("IconSuper").GetComponent<UISprite>();

        nitroBar = trans.Find("Nos").GetComponent<UISlider>();
        nitroAnim = nitroBar.GetComponent<Animation>();
        // The pulse on a full nitro bar is started only by updateNitroBarValue.
        nitroAnim.Stop();

        hideDieEffect();
        // Registered last, after every child reference above has been resolved.
        Facade.Instance.RegisterMediator(new GameMediator());
    }

    void Update()
    {
        if (flashingCar)
        {
            flashCar();
        }
    }

    public void Reset(bool resetAll = true)
    {
        hideDieEffect();

        Global.isShowMagnet = false;
        magnet.gameObject.SetActive(false);
        Global.isShowGod = false;
        god.gameObject.SetActive(false);
        
        scoreTimes = 1;
        ShowBlood(0);
        ShowAttentionSprite(0, false);       
        // With resetAll false, time, score and gold are kept, while effects, power-up flags and
        // speed still return to their starting state.
        if (resetAll) {
            time = 0;
            score = 0;
            gold = 0;
        }
        speed = 0;
        // Go tweens the property by its string name, so renaming speed breaks this tween; the
        // setter clamps each step to the selected car's maximum.
        Go.to(this, 2f, new GoTweenConfig().floatProp("speed", Game.Instance.baseCarSpeed.z));
    }

    public void StartGame()
    {
        selectCar = LocalDB.selectCar;
        Go.to(this, 2f, new GoTweenConfig().floatProp("speed", Game.Instance.baseCarSpeed.z));
    }

    public void ShowBlood(float alpha = 1)
    {
        if (hitRoadSideEffect == null)
        {
            return;
        }
        // A positive alpha activates the roadside overlay and applies that alpha to every child
        // sprite; zero or below deactivates it if it is showing.
        if (alpha > 0)
        {
            if (!hitRoadSideEffect.active)
            {
                hitRoadSideEffect.SetActiveRecursively(true);
            }
            UISprite[] roadSides = hitRoadSideEffect.GetComponentsInChildren<UISprite>();
            for (int i = roadSides.Length - 1; i >= 0; i--)
            {
                roadSides[i].alpha = alpha;
            }
        }
        else if (hitRoadSideEffect.active)
        {
            hitRoadSideEffect.SetActiveRecursively(false);
        }
    }
    
    public void ShowAddScoreTxt(float targetX) 
    {
        // Uses the first free label in the pool; if all three are still animating, the call shows
        // nothing.
        for (int i = 0; i < addScoreTxtList.Count; i++)
        {
            if (!addScoreTxtList[i].gameObject.activeSelf)
            {
                addScoreTxtList[i].position = new Vector3(targetX * 50, -30, 0);
                addScoreTxtList[i].gameObject.SetActive(true);
                // Moves 100 units the other way from the start x: targetX 1 starts at 50 and ends
                // at -50, targetX -2 starts at -100 and ends at 0, and 0 stays at 0.
                float targetXPose;
                if (targetX > 0) {
                    targetXPose = targetX * 50 - 100;
                } else if (targetX < 0) {
                    targetXPose = targetX * 50 + 100;
                } else {
                    targetXPose = 0;
                }
                // The label goes back to the pool when its half-second tween completes; the
                // captured i still names this slot because the loop breaks right after.
                Go.to(addScoreTxtList[i], 0.5f, new GoTweenConfig().localPosition(new Vector3(targetXPose, 0, 0)).setEaseType(GoEaseType.BackOut).onComplete(c => {
                    addScoreTxtList[i].gameObject.SetActive(false);
                }));
                break;
            }
        }
    }
    
    public void ShowAttentionSprite(float targetX, bool value)
    {
        if (value == false)
        {
            attentionSprite.gameObject.SetActive(false);
        }
        else
        {
            // The sign picks the slot: positive uses entry 2, negative entry 0 and zero entry 1,
            // so ATTENTION_SPRITE_POSITION needs at least three entries.
            if (targetX > 0)
            {
                attentionSprite.localPosition = Global.ATTENTION_SPRITE_POSITION[2];
            }
            else if (targetX < 0)
            {
                attentionSprite.localPosition = Global.ATTENTION_SPRITE_POSITION[0];
            }
            else
            {
                attentionSprite.localPosition = Global.ATTENTION_SPRITE_POSITION[1];
            }
            attentionSprite.gameObject.SetActive(true);
            Animation attentionSpriteAnimation = attentionSprite.GetComponent<Animation>();
            if (attentionSpriteAnimation != null)
            {
                // Rewinding to time 0 before PlayNow restarts the warning animation even when it
                // is mid-play.
                attentionSpriteAnimation[attentionSpriteAnimation.clip.name].normalizedTime = 0;
                attentionSpriteAnimation.PlayQueued(attentionSpriteAnimation.clip.name, QueueMode.PlayNow, PlayMode.StopAll);
            }
        }
    }
    
    public void ShowSpeedUpSprite(bool value)
    {
        speedUpSprite.gameObject.SetActive(value);
        // The coroutine switches the sprite off again three seconds later.
        StartCoroutine(WaitForSecondsSetFalse(3f, speedUpSprite.gameObject));
    }

    IEnumerator WaitForSecondsSetFalse(float second, GameObject targetGameObject)
    {
        yield return new WaitForSeconds(second);
        targetGameObject.SetActive(false);
    }

    /// <summary>
    /// Blinks the sprite off and on every half second until the coroutine is stopped.
    /// </summary>
    IEnumerator FlashSprite(UISprite targeSprite)
    {
        while(true)
        {
            targeSprite.enabled = false;
            yield return new WaitForSeconds(0.5f);
            targeSprite.enabled = true;
            yield return new WaitForSeconds(0.5f);
        }
    }

    /**
     * score
     */
    public int score
    {
        get
        {
            // The label text is the only store for the score, so it must hold an integer or
            // int.Parse throws.
            return int.Parse(scoreTxt.text);
        }
        set
        {
            scoreTxt.text = value.ToString();
        }
    }
    
    /**
     * score times
     */
    public int scoreTimes
    {
        get
        {
            return 1;
        }
        set {
        }
    }
    
    /**
     * gold
     */
    public int gold
    {
        get
        {
            // Like score, gold lives only in the label text.
            return int.Parse(goldTxt.text);
        }
        set
        {
            goldTxt.text = value.ToString();
        }
    }
    
    /**
     * speed
     */
    public float speed
    {
        get
        {
            return _speedNum;
        }
        set
        {
            if (_speedNum == value || selectCar < 0)
            {
                return;
            }
            float selectCarMaxSpeed = Global.MAX_CAR_SPEED[selectCar];
            // With a maximum of 200, a value of 250 stores 200 and fills the gauge fully, while
            // 100 shows 100 and fills it to 0.5.
            _speedNum = value > selectCarMaxSpeed ? selectCarMaxSpeed : value;
            speedTxt.text = ((int)_speedNum).ToString();
            accSprite.fillAmount = (_speedNum / selectCarMaxSpeed);
        }
    }
    
    /**
     * time
     */
    public int time
    {
        get
        {
            return _timeNum;
        }
        set
        {
            if (_timeNum == value)
            {
                return;
            }
            _timeNum = value;
            // The value is formatted by TimeUtil.FormatMilliSecondsToString; timeStr returns that
            // formatted text.
            timeTxt.text = TimeUtil.FormatMilliSecondsToString(_timeNum);
        }
    }

    public string timeStr
    {
        get
        {
            return timeTxt.text;
        }
    }
    
    /**
     * life
     */
    public int life
    {
        get
        {
            return _lifeNum;
        }
        set
        {
            if (_lifeNum == value)
            {
                return;
            }
            // Clamped to 0..4. With a 200-pixel Life sprite each unit is 50 pixels, so life 3 sets
            // the width to 150.
            _lifeNum = value > 4 ? 4 : (value < 0 ? 0 : value);
            
            _life.GetComponent<UISprite>().width = _lifeNum * (int)_lifeDeltaW;
        }
    }
    
    public void nitroPress()
    {
        Game.Instance.updateSpeedUpState(true);
    }
    
    public void nitroRelease()
    {
        Game.Instance.updateSpeedUpState(false);
    }

    public void OnClickPause()
    {
        // The early return stops a second ad and a second PAUSE_GAME while the game is already
        // paused.
        if (Global.m_gamePause)
        {
            return;
        }
        RiseSdk.Instance.ShowAd("pause");
        Facade.Instance.SendNotification(Notifications.PAUSE_GAME);
    }
    
    public void ShowMagnet()
    {
        // Killing the pending timer from an earlier HideMagnet keeps the icon on when the power-up
        // is picked up again.
        Go.killAllTweensWithTarget(magnet.gameObject);
        Animation anim = magnet.GetComponent<Animation>();
        
        if (anim != null)
        {
            anim.Stop();
        }
        
        magnet.MakePixelPerfect();
        magnet.alpha = 1;
        magnet.gameObject.SetActiveRecursively(true);
        Global.isShowMagnet = true;
    }
    
    public void HideMagnet(float duration)
    {
        Animation anim = magnet.GetComponent<Animation>();

        if (anim != null)
        {		
            anim[anim.clip.name].normalizedTime = 0;
            anim.PlayQueued(anim.clip.name, QueueMode.PlayNow, PlayMode.StopAll);
        }
        
        // The empty tween works as a timer: after duration seconds the icon switches off and
        // Global.isShowMagnet is cleared.
        Go.to(magnet.gameObject, duration, new GoTweenConfig()).setOnCompleteHandler(c => 
		{
		    magnet.gameObject.SetActiveRecursively(false);
		    Global.isShowMagnet = false;
		});
    }
    
    public void ShowGod()
    {
        Go.killAllTweensWithTarget(god.gameObject);
        Animation anim = god.GetComponent<Animation>();
        
        if (anim != null)
        {
            anim.Stop();
        }
        god.MakePixelPerfect();
        god.alpha = 1;
        god.gameObject.SetActiveRecursively(true);
        Global.isShowGod = true;
        // Stops any blinking started by HideGod and leaves the car visible.
        flashingCar = false;
        Game.Instance.mycarTrans.gameObject.SetActive(true);
    }
    
    public void HideGod(float duration, Action callback)
    {
        Animation anim = god.GetComponent<Animation>();
        if (anim != null)
        {
            anim[anim.clip.name].normalizedTime = 0;
            anim.PlayQueued(anim.clip.name, QueueMode.PlayNow, PlayMode.StopAll);
        }
        // The car blinks for as long as the god icon's hide timer runs.
        flashingCar = true;

        Go.to(god.gameObject, duration, new GoTweenConfig()).setOnCompleteHandler(c => 
		{
		    god.gameObject.SetActiveRecursively(false);
		    Global.isShowGod = false;
		    flashingCar = false;
		    
		    // flashCar may have left the car inactive, so it is switched back on before the
		    // callback runs.
		    Game.Instance.mycarTrans.gameObject.SetActive(true);
		    if (callback != null)
		    {
			callback();
		    }
		});
        
    }

    /// <summary>
    /// Starts at the threshold, so the first flashCar call toggles the car at once; after that it
    /// toggles each time more than 0.2 s has built up.
    /// </summary>
    private float flashInterval = 0.2f;
    private void flashCar()
    {
        flashInterval += Time.deltaTime;
        if (flashInterval > 0.2f)
        {
            flashInterval = 0;
            Game.Instance.mycarTrans.gameObject.SetActive(!Game.Instance.mycarTrans.gameObject.activeSelf);
        }
    }

    public static GameUI Instance
    {
        get
        {
            if (_instance == null)
            {
                // The lazy lookup covers callers that run before this component's Start.
                _instance = FindObjectOfType(typeof(GameUI)) as GameUI;
            }
            return _instance;
        }
    }

    public void showDieEffect(){
        dieEffect.SetActive(true);
    }

    public void hideDieEffect(){
        dieEffect.SetActive(false);
    }

    public void updateNitroBarValue(float num){
        nitroBar.value = num;
        // At 0.99 or more the bar counts as full and its animation plays; the isPlaying checks
        // keep it from being restarted or stopped again on every call.
        if(num >= 0.99f)
        {
            if(!nitroAnim.isPlaying)
            {
                nitroAnim.PlayQueued(nitroAnim.clip.name, QueueMode.PlayNow, PlayMode.StopAll);
            }
        }
        else if(nitroAnim.isPlaying)
        {
            nitroAnim.Stop();
        }
    }

    /// <summary>
    /// True shows the bar at full alpha; false dims it to 0.2.
    /// </summary>
    public void updateNitroBarState(bool state){
        if(state){
            nitroBar.alpha = 1f;
        }else{
            nitroBar.alpha = 0.2f;
        }
    }
}
