/*
 * Runs an endless lane-driving game from one MonoBehaviour whose own transform is the camera. Each
 * frame, an integer state machine in Update chooses the work: full gameplay (steering, speed,
 * traffic and item collisions, scoring, camera follow), the run-up where the car overtakes the
 * camera, a physics-driven skid after a crash, or a camera rewind before a reset. FirstStart must
 * run first: it caches the camera, UI and scene singletons, then InitGame loads the chosen car,
 * resets the shared Global counters and enters the countdown. The state setter applies each
 * transition's speed and side effects. The moveSpeed and carLife setters clamp their values and
 * push them to the UI, and much of the speed and pose data is static.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using IceEngine.Patterns;
using IceEngine.Utils;

public class Game : MonoBehaviour {
    #region GAME_STATE
    /// <summary>
    /// Values held in _curState through the state property. Update has cases for START, RUN,
    /// MAGNETIC, GOD, AFTER_COLLIDE, COUNTDOWN, DEMO and RESET; in any other state a frame only
    /// calls scene.UpdateItems.
    /// </summary>
    public const int ST_START = 0;
    public const int ST_RUN = 1;
    public const int ST_OVER = 2;

    public const int ST_ANIMATION = 4;

    public const int ST_AFTER_COLLIDE = 5;//碰撞后，刹车中

    public const int ST_PAUSE = 6;
    public const int ST_RESET = 7;

    public const int ST_MAGNETIC = 8;
    public const int ST_GOD = 9;
    public const int ST_COUNTDOWN = 10;
    public const int ST_DEMO = 11;

    #endregion

    #region 车道ID
    const int FORWARD = 0;
    const int LEFT = 1;
    const int RIGHT = 2;
    #endregion

    /// <summary>
    /// Seconds of play accumulated by UpdateTime and sent to the UI in milliseconds. Only
    /// RestartGame sets it back to zero.
    /// </summary>
    private float gameTime = 0f;

    /// <summary>
    /// Set true by WatchAdResume and false by WatchAdEnd.
    /// </summary>
    public bool isWatchAdResume;

    /// <summary>
    /// Per-second acceleration. The moveAcc getter reloads it from the selected car's Global entry
    /// whenever its z is not positive.
    /// </summary>
    static Vector3 _moveAcc;
    /// <summary>
    /// Per-second car velocity; z is forward speed. The state setter and ShowMyCar write it
    /// directly, which bypasses the clamp and UI update done in the moveSpeed setter.
    /// </summary>
    static Vector3 _moveSpeed;

    [System.Serializable]
    public class CameraSet {
        public bool followX = true;
        public Vector3 angle = Vector3.zero;
        public float height = 5f;
        public float normalDistance = 7f;
        public float nitroDistance = 8f;
        public float followSpeed = 4f;
        public float normalFOV = 60f;
        public float nitroFOV = 75f;
    }

    public CameraSet cameraSet;

    public GameObject[] myCarPrefabs;
    public GameObject[] npcCarPrefabs;
    public Transform policeCar;
    public PoliceCar police;
    public Transform[] weather;

    /// <summary>
    /// Cruising velocity that NORMAL speed eases toward. InitGame resets it from
    /// Global.START_CAR_SPEED, and UpdateCarSpeed raises its z step by step during play.
    /// </summary>
    public Vector3 baseCarSpeed;
    public static Vector3 cameraInitialPos;

    /// <summary>
    /// Forward-speed cap used by the moveSpeed setter and by nitro boost. LoadMyCar loads it per
    /// car, and it rises together with baseCarSpeed.
    /// </summary>
    public static float maxSpeed;

    /// <summary>
    /// Steering input applied in the most recent UpdateMyCarByGravitySense call.
    /// </summary>
    public static float acc_DirX;

    /// <summary>
    /// 自身外壳的Transform
    /// </summary>
    [HideInInspector]
    public Transform mycarTrans;

    static Game _instance;

    GameObject mycar;
    /// <summary>
    /// The spawn pose is read from the freshly instantiated prefab in LoadMyCar; Reset restores its
    /// x, y and rotation after a crash.
    /// </summary>
    static Vector3 mycarInitialPos;
    static Vector3 mycarInitAngle;
    static Quaternion mycarInitRotation;

    Collider mycarCollider;

    Transform cameraTrans;
    static Vector3 cameraMove;
    static Vector3 cameraInitOffset;

    /// <summary>
    /// Amount subtracted from forward speed on every frame of ST_AFTER_COLLIDE, not per second. For
    /// example, at a speed of 30 it takes two frames: 30, then 10, then -10, which is clamped to 0.
    /// </summary>
    float speed_after_collide = 0f;

    /// <summary>
    /// Set to Time.time on pickup. Once the effect expires it becomes float.MaxValue, so Time.time
    /// minus it is negative and the expiry check cannot fire again until the next pickup.
    /// </summary>
    private float last_magnetic_time = 0f;
    private float last_god_time = 0f;

    /// <summary>
    /// Looked up by name in FirstStart. SetCarHiding uses alphaColor_shader.
    /// </summary>
    private Shader alphaColor_shader;
    private Shader solid_shader;
    private Shader alpha_shader;

    List<Material> mycar_solidShader_materials = new List<Material>();
    List<Material> mycar_alphaShader_materials = new List<Material>();
    /// <summary>
    /// mycarAllMaterials and mycarOriginShaders are parallel lists filled together by
    /// checkCarMaterial; SetCarUnHiding relies on index i of one matching index i of the other.
    /// </summary>
    List<Material> mycarAllMaterials = new List<Material>();
    List<Shader> mycarOriginShaders = new List<Shader>();//原始的shader

    /// <summary>
    /// Index into the per-car Global arrays (speed, life, mass, drag, acceleration, score step),
    /// copied from LocalDB in LoadMyCar.
    /// </summary>
    static int selectCar;

    /// <summary>
    /// 游戏状态对象
    /// </summary>
    int _curState = -1;

    GameUI ui;
    GameScene scene;

    /// <summary>
    /// Forward gap between the car prefab's spawn point and the camera's scene position, computed
    /// in LoadMyCar.
    /// </summary>
    public static float cameraCarInitDistance = 0;

    /// <summary>
    /// Caps the frame rate at 30, keeps the screen awake, schedules a notification and shows the
    /// banner, then enables exactly one weather object.
    /// </summary>
    void Awake() {
        Application.targetFrameRate = 30;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = false;

        RiseSdk.Instance.ScheduleNotifAt(Application.productName, Global.SCHEDULE_NOTIFY_BEGIN_TIME, Global.SCHEDULE_NOTIFY_DURATION_TIME, Application.productName, Global.SCHEDULE_NOTIFY_DURATION_DESC, "tip");
        ShowBanner();

        if (weather != null) {
            // Integer Random.Range excludes its upper bound, so the index lies between 0 and
            // Length-1 and the loop activates exactly one entry. With an empty array the loop does
            // not run.
            int random_index = UnityEngine.Random.Range(0, weather.Length);
            for (int i = 0; i < weather.Length; ++i) {
                if (i == random_index) {
                    weather[i].gameObject.SetActive(true);
                }else
                    weather[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// InitGame puts the camera at this z while the car sits at z 0, so the car starts behind the
    /// camera and the run-up drives it past.
    /// </summary>
    float camStartZ = 30f;

    void Update() {

        // Escape pauses once, shows the pause ad and notifies listeners. While Global.m_gamePause
        // stays set, every later frame returns at the check below.
        if (!Global.m_gamePause && Input.GetKeyDown(KeyCode.Escape)) {
            Global.m_gamePause = true;
			RiseSdk.Instance.ShowAd("pause");

            Facade.Instance.SendNotification(Notifications.PAUSE_GAME);
            return;
        }

        // scene is assigned only in FirstStart, so Update does nothing before that call.
        if (scene == null || Global.m_gamePause) return;

        scene.UpdateItems();
        switch (_curState) {
            // All three states share the gameplay path. Magnet and god power-ups are tracked by
            // Global flags and pickup timers, not by these states.
            case ST_RUN:
            case ST_MAGNETIC:
            case ST_GOD:
                //更新道具效果
                if (Global.isShowMagnet && Time.time - last_magnetic_time > 13f) {
                    last_magnetic_time = float.MaxValue;
                    ui.HideMagnet(3f);
                }
                if (Global.isShowGod && Time.time - last_god_time > 7f) {
                    last_god_time = float.MaxValue;
                    ui.HideGod(3f, SetCarUnHiding);
                }

                // A state change made by these calls, such as a crash, takes effect on the next
                // frame; the rest of this case still runs for the current one.
                UpdateCar();
                #region 更新车的方向和位置

                UpdateMyCarByGravitySense();
                #endregion

                #region 碰撞检测
                UpdateDetectCollisionWithCars();
                #endregion

                CheckMyCarOvertake();
                UpdateCarSpeed();

                // New items are generated every fifth frame rather than every frame.
                if (Time.frameCount % 5 == 0) {
                    scene.GenerateAllItems();
                }
                UpdateScore();

                #region 更新速度
                UpdateTime();
                // The car moves after the speed and score updates, and the camera follows
                // afterwards, so it frames the car's new position.
                mycarTrans.position = mycarTrans.position + _moveSpeed * Time.deltaTime;
                #endregion

                if (_curSpeedState == SPEED_STATE.SPEED_UP)
                    camNitroFollow();
                else
                    camNormalFollow();

                #region 道具碰撞检测
                DetectCollisionWithItems();
                #endregion
                scene.UpdateGround();
                break;

            // The crash skid. A Rigidbody is added once with per-car mass and drag, and a forward
            // push plus a random yaw torque (0 to 359) is applied every frame while forward speed
            // drains.
            case ST_AFTER_COLLIDE:
                ShowCarGas(false);

                Rigidbody rigidbody = mycar.GetComponent<Rigidbody>();
                if (rigidbody == null) {
                    rigidbody = mycar.AddComponent<Rigidbody>();
                }
                rigidbody.mass = Global.MY_CAR_MASS[selectCar];
                rigidbody.drag = Global.MY_CAR_DRAG[selectCar];
                rigidbody.AddRelativeForce(new Vector3(0f, 0, 10));
                rigidbody.AddTorque(new Vector3(0f, UnityEngine.Random.Range(0, 360), 0f));

                _moveSpeed.z -= speed_after_collide;

                #region 
                // The camera does not move in this state, so the car only advances while it is
                // less than 50 units ahead of the camera.
                if (mycarTrans.position.z < cameraTrans.position.z + 50f) {
                    mycarTrans.position = mycarTrans.position + _moveSpeed * Time.deltaTime;
                }
                // Once stopped, the game ends if no lives remain; otherwise ST_RESET rewinds the
                // camera to the car.
                if (_moveSpeed.z <= 0) {
                    _moveSpeed.z = 0f;
                    if (carLife <= 0) {
                        state = ST_OVER;
                    } else {
                        state = ST_RESET;
                    }
                }
                #endregion
                break;

            // Run-up before play, during which items, traffic, time and score already update. Play
            // begins once the car is normalDistance ahead of the camera.
            case ST_START:
                if (mycarTrans.position.z >= cameraTrans.position.z + cameraSet.normalDistance) {
                    state = ST_RUN;
                } else {
                    ShowMyCar();
                    scene.GenerateAllItems();
                    UpdateTime();
                    UpdateScore();
                    UpdateCar();
                }
                break;

            // The same run-up but without items or score. It ends in ST_DEMO, where car and camera
            // cruise with no steering until StartGame switches to ST_RUN.
            case ST_COUNTDOWN:
                if (mycarTrans.position.z >= cameraTrans.position.z + cameraSet.normalDistance) {
                    state = ST_DEMO;
                } else {
                    ShowMyCar();
                }
                break;

            case ST_DEMO:
                #region 更新速度
                mycarTrans.position = mycarTrans.position + _moveSpeed * Time.deltaTime;
                #endregion
                camNormalFollow();
                scene.UpdateGround();
                break;

            // The car stays put while camMoveForwardSelf carries the camera forward at the speed
            // the setter gave. Once the camera reaches the car's z, Reset restores the car and
            // ST_START plays the run-up again.
            case ST_RESET:
                if (mycarTrans.position.z <= cameraTrans.position.z) {
                    Reset();
                    state = ST_START;
                } else {
                    camMoveForwardSelf();
                    UpdateCar();
                    scene.UpdateGround();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Restores the original shaders on the car's material instances before the singleton reference
    /// is cleared.
    /// </summary>
    void OnDestroy() {
        SetCarUnHiding();
        _instance = null;
    }

    #region 私有变量

    #region 汽车相关属性

    /// <summary>
    /// Lazily finds the scene's Game. The static moveSpeed setter and GetCoin use _instance
    /// directly, so they depend on FirstStart having set it.
    /// </summary>
    public static Game Instance {
        get {
            if (_instance == null) {
                _instance = (Game)FindObjectOfType(typeof(Game));
            }
            return _instance;
        }
    }

    /// <summary>
    /// Forwards only to the police car, which FirstStart creates; before that the value is dropped.
    /// </summary>
    public bool SoundOff {
        set {
            if (police != null) {
                police.soundOff = value;
            }
        }
    }

    float last_sense_time;
    float last_sense_x;

    /// <summary>
    /// Steers from device tilt, scaled by deltaTime*60 so lateral motion stays steady at any frame
    /// rate; at 30 fps a tilt of 0.5 moves about 1 unit per frame. Holding A or D replaces the tilt
    /// with ±0.2 per frame. The method then checks the road edges, advances the speed state and
    /// updates nitro.
    /// </summary>
    void UpdateMyCarByGravitySense() {
        if (Global.m_gamePause) return;

        float x = Input.acceleration.x * Time.deltaTime * 60;
		if(Input.GetKey(KeyCode.A)){
			x = -0.2f;
		}
		if(Input.GetKey(KeyCode.D)){
			x = 0.2f;
		}

        if (Mathf.Abs(x) >= 0.1f && last_sense_time != 0 && Time.time - last_sense_time <= 0.1f && Mathf.Abs(x - last_sense_x) >= 0.02f) {
            last_sense_time = Time.time;
            last_sense_x = x;
        }

        acc_DirX = x;

        float DeltaAccX = x;

        // Dead zone for the visual tilt only, which shrinks the magnitude by 0.01: 0.2 becomes
        // 0.19 and -0.05 becomes -0.04. Values under 0.01 pass unchanged, and the position below
        // still uses the raw x.
        float Devid = 0.01f;

        if (Mathf.Abs(DeltaAccX) >= Devid) {
            if (DeltaAccX > 0f) {
                DeltaAccX -= Devid;
                if (DeltaAccX < 0f) DeltaAccX = 0f;
            } else if (DeltaAccX <= 0f) {
                DeltaAccX += Devid;
                if (DeltaAccX > 0f) DeltaAccX = 0f;
            }
        }

        // Eases yaw toward 10 times and roll toward -60 times the input, moving 10% per frame.
        // With D held (0.19), the targets are 1.9° yaw and -11.4° roll. LerpAngle handles the
        // 0/360 wrap.
        float curDeltaY = Mathf.LerpAngle(mycarTrans.eulerAngles.y, DeltaAccX * 10, 0.1f);
        float curDeltaZ = Mathf.LerpAngle(mycarTrans.eulerAngles.z, -DeltaAccX * 60, 0.1f);

        mycarTrans.localEulerAngles = new Vector3(mycarInitAngle.x, mycarInitAngle.y + curDeltaY, curDeltaZ);
        mycarTrans.position += new Vector3(x, 0, 0);

        last_sense_time = Time.time;
        last_sense_x = x;

        #region 碰撞path2d
        Vector3 pos = mycarTrans.position;
        // Distance left before |x| reaches 8. Within 2 units the blood overlay gets 1.2 - disX/2
        // (0.2 at 2, 0.7 at 1, 1.2 at 0). At the edge the car crashes, and the return skips this
        // frame's speed and nitro updates.
        float disX = 8f - (pos.x > 0f ? pos.x : -pos.x);
        if (disX <= 2f) {
            ui.ShowBlood(1.2f - disX / 2);
            if (disX <= 0f) {
                state = ST_AFTER_COLLIDE;
                speed_after_collide = 20f;
                return;
            }
        }
        #endregion
        // NORMAL eases to baseCarSpeed at 3x acceleration; SPEED_UP accelerates up to maxSpeed;
        // SLOW_DOWN decelerates at 2x until it drops below base; BRAKE decelerates at 4x until it
        // is under 30% of base, then schedules ResetSpeed after 3.5 s.
        switch (_curSpeedState) {
            case SPEED_STATE.NORMAL:
                #region 向目标速度水平

                // The band is one frame's acceleration step. With base 50, acceleration 10 and
                // deltaTime 0.033, any speed within 0.33 of 50 snaps straight to 50 instead of
                // oscillating.
                if (_moveSpeed.z < baseCarSpeed.z - moveAcc.z * Time.deltaTime) {
                    moveSpeed += moveAcc * Time.deltaTime * 3f;
                } else if (_moveSpeed.z > baseCarSpeed.z + moveAcc.z * Time.deltaTime) {
                    moveSpeed -= moveAcc * Time.deltaTime * 3f;
                } else {
                    moveSpeed = baseCarSpeed;
                }
                #endregion
                break;

            case SPEED_STATE.SPEED_UP:
                if (_moveSpeed.z >= maxSpeed) {
                    _moveSpeed.z = maxSpeed;
                } else {
                    moveSpeed += moveAcc * Time.deltaTime;
                }
                break;
            case SPEED_STATE.SLOW_DOWN:
                #region 加速，如果达到速度要求，立即使用正常速度发车
                if (_moveSpeed.z < baseCarSpeed.z) {
                    moveSpeed = baseCarSpeed;
                    curSpeedState = SPEED_STATE.NORMAL;
                } else
                    moveSpeed -= moveAcc * Time.deltaTime * 2f;
                #endregion
                break;
            case SPEED_STATE.BRAKE:
                #region 减速状态
                if (_moveSpeed.z < baseCarSpeed.z * 0.3) {
                    Invoke("ResetSpeed", 3.5f);
                } else {

                    moveSpeed -= moveAcc * Time.deltaTime * 4f;

                }
                #endregion
                break;
            default:
                break;
        }

        //控制氮气的速度
        if (_curSpeedState == SPEED_STATE.SPEED_UP) {
            curNitro += -7f * Time.deltaTime;
        } else {
            curNitro += 3f * Time.deltaTime;
			GameUI.Instance.updateNitroBarState(curNitro > 10);
        }

        if (curNitro > 100) {
            curNitro = 100f;
        } else if (curNitro < 0) {
            curNitro = 0f;
            // An empty tank during boost forces SLOW_DOWN and turns off the nitro flame.
            if (_curSpeedState == SPEED_STATE.SPEED_UP) {
                curSpeedState = SPEED_STATE.SLOW_DOWN;
                ShowCarGas(false);
            }
        }

        GameUI.Instance.updateNitroBarValue(curNitro / 100);

    }

    /// <summary>
    /// Boost input handler. Pressing starts boost only outside the listed states and with more than
    /// 10 nitro. Releasing always selects SLOW_DOWN, which returns to NORMAL once speed is below
    /// base.
    /// </summary>
    public void updateSpeedUpState(bool speedUp) {

		if(speedUp){

			if (_curState == ST_COUNTDOWN || _curState ==ST_DEMO || _curState==ST_AFTER_COLLIDE|| _curState == ST_OVER|| _curState == ST_PAUSE) {
				return;
			}

			if(curNitro >10){
				curSpeedState = SPEED_STATE.SPEED_UP;
				ShowCarGas(true);
				
			}
			
		}else{
			curSpeedState = SPEED_STATE.SLOW_DOWN;
			ShowCarGas(false);

		}
			
	}
    #region camera

    float curCamDis = 0;
    /// <summary>
    /// Chase camera. Distance eases toward normalDistance, and with followX the x lerp rate is
    /// deltaTime*50, above 1 at 30 fps (1.67), so it snaps to the car because Lerp clamps t.
    /// Otherwise x drifts back to 0.
    /// </summary>
    void camNormalFollow() {
        curCamDis = Mathf.Lerp(curCamDis, cameraSet.normalDistance, Time.deltaTime * cameraSet.followSpeed);

        cameraMove = mycarTrans.position;

        if (cameraSet.followX) {
            cameraMove.x = Mathf.Lerp(cameraTrans.position.x, cameraMove.x, Time.deltaTime * 50);
        } else {
            cameraMove.x = Mathf.Lerp(cameraTrans.position.x, 0, Time.deltaTime * cameraSet.followSpeed);
        }

        cameraMove.y += cameraSet.height;
        cameraMove.z -= curCamDis;

        cameraTrans.position = cameraMove;
        cameraTrans.eulerAngles = cameraSet.angle;
        mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, cameraSet.normalFOV, Time.deltaTime);
    }

    /// <summary>
    /// Same as camNormalFollow but with nitroDistance and nitroFOV, so entering or leaving boost
    /// pulls the camera back and widens the view gradually.
    /// </summary>
    void camNitroFollow() {
        curCamDis = Mathf.Lerp(curCamDis, cameraSet.nitroDistance, Time.deltaTime * cameraSet.followSpeed);

        cameraMove = mycarTrans.position;

        if (cameraSet.followX) {
            cameraMove.x = Mathf.Lerp(cameraTrans.position.x, cameraMove.x, Time.deltaTime * 50);
        } else {
            cameraMove.x = Mathf.Lerp(cameraTrans.position.x, 0, Time.deltaTime * cameraSet.followSpeed);
        }

        cameraMove.y += cameraSet.height;
        cameraMove.z -= curCamDis;

        cameraTrans.position = cameraMove;
        cameraTrans.eulerAngles = cameraSet.angle;
        mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, cameraSet.nitroFOV, Time.deltaTime);
    }

    /// <summary>
    /// Moves the camera on its own at the car's forward speed, centring x and keeping its height
    /// relative to the car. Used in the run-up, the demo lead-in and the reset rewind.
    /// </summary>
    void camMoveForwardSelf() {
        cameraMove = cameraTrans.position;
        cameraMove.x = Mathf.Lerp(cameraMove.x, 0, Time.deltaTime * cameraSet.followSpeed);
        cameraMove.y = mycarTrans.position.y + cameraSet.height;
        cameraMove.z += _moveSpeed.z * Time.deltaTime;
        cameraTrans.position = cameraMove;
        cameraTrans.eulerAngles = cameraSet.angle;

        mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, cameraSet.normalFOV, Time.deltaTime * cameraSet.followSpeed);
    }
    /// <summary>
    /// 开始游戏前，车冲向镜头的动画
    /// </summary>
    void ShowMyCar() {
        // Adds 10 per frame until base speed is reached. This write skips the moveSpeed clamp, so
        // speed can pass base by up to 10.
        if (_moveSpeed.z < baseCarSpeed.z) {
            _moveSpeed.z += 10f;
        }

        // The car moves at 1.2 times the speed while the camera moves at 1 times, so it gains 0.2x
        // per second; at a speed of 50 that is 10 units per second.
        mycarTrans.position += _moveSpeed * 1.2f * Time.deltaTime;

        camMoveForwardSelf();
        scene.UpdateGround();
    }

    /// <summary>
    /// Moves cameraMove.x toward pos.x by at most 0.06 per call, and snaps it when within 0.06.
    /// </summary>
    void ReviseCameraX(Vector3 pos) {
        float disX = cameraMove.x - pos.x;

        if (disX > 0.06f) {
            cameraMove.x -= 0.06f;
        } else if (disX < -0.06f) {
            cameraMove.x += 0.06f;
        } else {
            cameraMove.x = pos.x;
        }
    }

    #endregion

    //车复活
    public void Revival() {
        // Refills lives to the car's maximum and restarts the run-up from the current position
        // without calling Reset.
        carLife = Global.CAR_LIFE[selectCar];
        state = ST_START;
    }

    //时间刷新
    public void UpdateTime() {
        gameTime += Time.deltaTime;
        ui.time = (int)(gameTime * 1000);
    }

    /// <summary>
    /// 道具碰撞监测
    /// </summary>
    public void DetectCollisionWithItems() {
        // Backward iteration lets Remove run without skipping entries. The loop handles at most
        // one hit per frame because of the break.
        if (scene.list_items.Count == 0) return;
        // Each magnet pull starts only for coins within 30 units that are not already moving.
        if (Global.isShowMagnet) {//检查是否需要吸引道具
            List<Item> coinItems = scene.GetItem(ITEM.TYPE_COIN);
            Vector3 mycarPos = mycarTrans.position;

            foreach (Item i in coinItems) {

                if (i.isMoving) continue;
                if (Vector3.Distance(mycarPos, i.transform.position) < 30f) {
                    i.MoveTo(mycarTrans);
                }
            }
        }

        for (int i = scene.list_items.Count - 1; i >= 0; i--) {
            Item _traffic = scene.list_items[i];

            if (_traffic == null) continue;

            if (_traffic.HitTest(mycarCollider.bounds)) {

                switch (_traffic.Type) {
                    case ITEM.TYPE_COIN:
                        GetCoin(_traffic);

                        // Stopping earlier tweens keeps an old completion handler from hiding the
                        // effect mid-replay. The 0.5 s tween with an empty config only serves to
                        // fire the handler that hides it.
                        Go.killAllTweensWithTarget(goldEffect);
                        goldEffect.time = 0f;
                        goldEffect.Play();
                        goldEffect.gameObject.SetActive(true);
                        GoTweenConfig config = new GoTweenConfig();
                        Go.to(goldEffect, 0.5f, config).setOnCompleteHandler(
                            (AbstractGoTween c) => {
                                if (goldEffect != null) {
                                    goldEffect.gameObject.SetActive(false);
                                }
                            });
                        break;

                    case ITEM.TYPE_MAGNET:
                        last_magnetic_time = Time.time;
                        ui.ShowMagnet();

                        Go.killAllTweensWithTarget(toolEffect);
                        toolEffect.time = 0f;
                        toolEffect.Play();
                        toolEffect.gameObject.SetActive(true);
                        Go.to(toolEffect, 0.5f, new GoTweenConfig()).setOnCompleteHandler(
                            (AbstractGoTween c) => {
                                if (toolEffect != null) {
                                    toolEffect.gameObject.SetActive(false);
                                }
                            });

                        break;

                    case ITEM.TYPE_GOD:
                        last_god_time = Time.time;
                        SetCarHiding();
                        ui.ShowGod();

                        Go.killAllTweensWithTarget(toolEffect);
                        toolEffect.gameObject.SetActive(true);
                        toolEffect.time = 0f;
                        toolEffect.Play();
                        Go.to(toolEffect, 0.5f, new GoTweenConfig()).setOnCompleteHandler(
                            (AbstractGoTween c) => {
                                if (toolEffect != null) {
                                    toolEffect.gameObject.SetActive(false);
                                }
                            });

                        break;

                    // The carLife setter clamps this to the car's maximum.
                    case ITEM.TYPE_LIFE_ADD:
                        carLife++;
                        break;

					case ITEM.TYPE_BLOCKTRAFFIC:
						if(!Global.isShowGod){
							state = ST_AFTER_COLLIDE;
						}
						break;
                }

                // Coins are removed in GetCoin, and blocking traffic stays on the road; every
                // other item type is consumed here. The coin sound is sent for every item hit.
                if (_traffic.Type != ITEM.TYPE_COIN && _traffic.Type != ITEM.TYPE_BLOCKTRAFFIC) {
                    _traffic.Dispose();
                    scene.list_items.Remove(_traffic);
                }

                Facade.Instance.SendNotification(Notifications.PLAY_SOUND, Global.AU_GAME.coins);
                break;
            } else {
                // Items more than 30 units behind the camera are disposed.
                if (_traffic.transform.position.z <= cameraTrans.position.z - 30f) {
                    _traffic.Dispose();
                    scene.list_items.Remove(_traffic);
                }
            }
        }
    }

    /// <summary>
    /// 设置车辆半透明
    /// </summary>
    public void SetCarHiding() {

        // Ghost look while god mode is active: every car material gets the alpha shader with a
        // tint alpha of 0.2. The originals remain in mycarOriginShaders.
        for (int i = mycarAllMaterials.Count - 1; i >= 0; --i) {
            if (mycarAllMaterials[i] != null) {
                mycarAllMaterials[i].shader = alphaColor_shader;
                mycarAllMaterials[i].SetColor("_TintColor", new Color(1f, 1f, 1f, 0.2f));
            }
        }
    }
    /// <summary>
    /// 还原车辆颜色
    /// </summary>
    public void SetCarUnHiding() {
        // Restores each material's shader by index from the parallel list.
        for (int i = mycarAllMaterials.Count - 1; i >= 0; --i) {
            if (mycarAllMaterials[i] != null) {
                mycarAllMaterials[i].shader = mycarOriginShaders[i];
            }
        }
    }

    void UpdateDetectCollisionWithCars() {
        // God mode makes the car pass through traffic.
        if (Global.isShowGod) return;

        if (Car.HitTestWithActiveCars(mycarCollider)) {
            state = ST_AFTER_COLLIDE;
        }
    }

    void CheckMyCarOvertake() {
        // Each overtaken car gives 10 points, and the popup appears at that car's x position.
        Transform passCar = Car.IsOvertake(mycar.transform);
        if (passCar != null) {
            Facade.Instance.SendNotification(Notifications.PLAY_SOUND, Global.AU_GAME.passcar);
            ui.ShowAddScoreTxt(passCar.position.x);
            Global.m_score += 10;
            ui.score = (int)Global.m_score;
        }
    }

    /// <summary>
    /// 加速：
    ///     车速度到达一定时间点的阶段性增加baseSpeed、maxSpeed；
    ///     施行次数有上限，上限达到则不再增加；
    ///     重新开始游戏，从新计算时间；
    /// </summary>
    void UpdateCarSpeed() {

        // With a delay of 30, the bump happens at 30 s (index 1), 60 s, and so on, up to
        // SPEED_UP_NUM bumps. The isUpdateCarSpeed latch stops repeat bumps on the other frames of
        // the same whole second and clears once that second passes.
        int tmpTime = ui.time / 1000;//ms --> 秒
        int index = tmpTime / Global.SPEED_UP_DELAY_TIME;

        if (index != 0 && tmpTime % Global.SPEED_UP_DELAY_TIME == 0 && index <= Global.SPEED_UP_NUM) {
            if (!isUpdateCarSpeed) {
                baseCarSpeed.z += Global.SPEED_UP_ADD;
                maxSpeed += Global.SPEED_UP_ADD;
                ui.ShowSpeedUpSprite(true);
                isUpdateCarSpeed = true;
            }

        } else {
            isUpdateCarSpeed = false;
        }
    }

    bool isUpdateCarSpeed = false;


    void UpdateScore() {
        // Distance grows by forward speed times deltaTime. The NPC cap is 7 plus 0.002 per unit
        // travelled: 9 at 1000 units, and 15, the limit, from 4000.
        float dis = Time.deltaTime * _moveSpeed.z;
        Global.m_distance += dis;
        Global.maxNpcCarNum = 7 + (int)(Global.m_distance * 0.002f);

        if (Global.maxNpcCarNum > 15) {
            Global.maxNpcCarNum = 15;
        }

        // Score grows by the current multiplier times the distance covered.
        Global.m_score += Global.m_scoreMultiFactor * dis;

        ui.score = (int)Global.m_score;
    }

    void UpdateCar() {
        // Passes a z 30 units behind the camera. Police and NPC spawning run only every tenth
        // frame.
        Car.UpdateActiveCars(cameraTrans.position.z - 30f);
        if (Time.frameCount % 10 == 0) {
            police.Active();
            NpcCar.GenerateNpcCars();
        }
    }

    /// <summary>
    /// Returns the point hit by a ray from the main camera through the mouse within 10000 units, or
    /// Vector3.zero on a miss.
    /// </summary>
    public Vector3 GetPhyWorldPoint() {
        Vector3 pos = Vector3.zero;

        Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit point = new RaycastHit();
        if (Physics.Raycast(ray, out point, 10000)) {
            pos = point.point;
        }
        return pos;
    }

    /// <summary>
    /// Checks x and z only, with inclusive edges, and ignores y.
    /// </summary>
    public bool IsPointInBounds(Bounds _bounds, Vector3 _point) {
        bool isIn = false;
        Vector3 tmpV = _bounds.min;
        Vector3 tmpV2 = _bounds.max;
        if (_point.x >= tmpV.x && _point.x <= tmpV2.x && _point.z >= tmpV.z && _point.z <= tmpV2.z) {
            isIn = true;
        }
        return isIn;
    }

    Vector3 GetScreenPoint(Vector3 worldPoint) {
        return UnityEngine.Camera.main.WorldToScreenPoint(worldPoint);
    }

    #region help functions

    public static Vector3 moveSpeed {
        get {
            return _moveSpeed;
        }
        set {
            // An unchanged z returns early, so x or y changes alone are ignored. z is then clamped
            // to the range 0 to maxSpeed.
            if (_moveSpeed.z == value.z) return;

            float maxSpeed = Game.maxSpeed;
            value.z = value.z > maxSpeed ? maxSpeed : value.z < 0 ? 0 : value.z;

            _moveSpeed = value;
            //Updating The Score Multiplier
            float vz = _moveSpeed.z;
            _instance.ui.speed = vz;
            float startZ = Global.START_CAR_SPEED.z;
            // Multiplier = whole steps above the start speed, at least 1. With start 40, step 10
            // and speed 65 it is 2. At or below the start speed, the previous multiplier is kept.
            if (vz > startZ) {
                int t = (int)((vz - startZ) / Global.SCORE_MULTI_STEP[selectCar]);
                if (t < 1) t = 1;
                if (t != Global.m_scoreMultiFactor) {
                    _instance.ui.scoreTimes = t;
                    Global.m_scoreMultiFactor = t;
                }
            }
        }
    }

    public int carLife {
        get {
            // Lives are stored on the UI. The setter clamps them to between 0 and the selected
            // car's CAR_LIFE.
            return ui.life;
        }
        set {
            value = value > Global.CAR_LIFE[selectCar] ? Global.CAR_LIFE[selectCar] : value < 0 ? 0 : value;
            ui.life = value;
        }
    }

    /// <summary>
    /// Each coin adds 5 gold to both the UI and LocalDB, then the item is disposed and removed from
    /// the scene list.
    /// </summary>
    static void GetCoin(Item item, bool destroyFlag = true) {
        _instance.ui.gold += 5;
        LocalDB.gold += 5;

        item.transform.parent = UnityEngine.Camera.main.transform;

        item.Dispose();
        _instance.scene.list_items.Remove(item);
    }



    public Vector3 moveAcc {
        get {
            if (_moveAcc.z <= 0)
                _moveAcc = Global.CAR_ACCS[selectCar];
            return _moveAcc;
        }
        set {
            _moveAcc = value;
        }
    }

    public enum SPEED_STATE {
        NORMAL, SPEED_UP, SLOW_DOWN, BRAKE
    }

    SPEED_STATE _curSpeedState;

    void ResetSpeed() {
        // Called by name through Invoke from the BRAKE case.
        curSpeedState = SPEED_STATE
            .NORMAL;
    }

    /// <summary>
    /// Write-only. Repeated values are ignored, so the run music starts and stops only on real
    /// changes.
    /// </summary>
    public SPEED_STATE curSpeedState {
        set {
            if (_curSpeedState == value) return;
            _curSpeedState = value;
            if (value == SPEED_STATE.SPEED_UP) {
                Facade.Instance.SendNotification(Notifications.PLAY_MUSIC, Global.AU_GAME.run);
            } else {
                Facade.Instance.SendNotification(Notifications.STOP_SOUND, Global.AU_GAME.run);
            }
        }
    }

    /// <summary>
    /// Scheduled by FirstStart every 30 s after a 50 s delay; flushes the object pool.
    /// </summary>
    void GC() {
        Debug.Log("CALL GC");
        SafeObjPool<GameObject>.GC();
    }

    #endregion
    #endregion
    #endregion

    GameObject nitroEffect;
    GameObject stopNitroEffect;
    Transform carEffects;
    ParticleSystem goldEffect;
    ParticleSystem toolEffect;
    float curNitro;

    /// <summary>
    /// Exactly one of the nitro flame and the normal exhaust is active.
    /// </summary>
    void ShowCarGas(bool state) {
        nitroEffect.SetActive(state);
        stopNitroEffect.SetActive(!state);
    }
    #region carLoader

    Car myCarIns;
    Camera mainCam;

    /// <summary>
    /// Replaces any previous car with the prefab for LocalDB.selectCar and records its spawn pose
    /// and camera offset. The prefab must contain Meshes and Gas/Nos and Gas/ExhaustFire children.
    /// It also attaches the shared effect prefab at the mesh position.
    /// </summary>
    void LoadMyCar() {
        if (mycar != null)
            Destroy(mycar);
        selectCar = LocalDB.selectCar;
        maxSpeed = Global.MAX_CAR_SPEED[selectCar];
        mycar = Instantiate(myCarPrefabs[selectCar]);
        mycar.name = "mycar";
        mycarTrans = mycar.transform;
        mycarCollider = mycarTrans.Find("Meshes").GetComponent<Collider>();
        mycarInitialPos = mycarTrans.position;
        mycarInitAngle = mycarTrans.localEulerAngles;
        mycarInitRotation = mycarTrans.rotation;
        cameraCarInitDistance = mycarInitialPos.z - cameraInitialPos.z;
        cameraInitOffset = new Vector3(cameraInitialPos.x, cameraInitialPos.y, -cameraCarInitDistance);
        cameraMove = Vector3.zero;

        Transform mycarGas = mycarTrans.Find("Gas");
        this.nitroEffect = mycarGas.Find("Nos").gameObject;
        this.stopNitroEffect = mycarGas.Find("ExhaustFire").gameObject;

		carEffects = Instantiate(Resources.Load<Transform>("Effects/CarEffect"));
        carEffects.parent = mycarTrans;
        carEffects.localPosition = mycarTrans.Find("Meshes").transform.localPosition;
        carEffects.localEulerAngles = Vector3.zero;
		carEffects.localScale = Vector3.one;
        goldEffect = carEffects.Find("Gold").GetComponent<ParticleSystem>();
        goldEffect.gameObject.SetActive(false);
        toolEffect = carEffects.Find("Item").GetComponent<ParticleSystem>();
        toolEffect.gameObject.SetActive(false);

        // Renderer.material creates a per-renderer copy, so the old car's copies are destroyed.
        // Both lists are cleared together to keep their indices paired.
        foreach (Material m in mycarAllMaterials) Destroy(m);
        mycarAllMaterials.Clear();
        mycarOriginShaders.Clear();
        checkCarMaterial(mycarTrans.Find("Meshes"));
        // Both child names are scanned; checkCarMaterial returns on a missing child.
        checkCarMaterial(mycarTrans.Find("Whells"));
        checkCarMaterial(mycarTrans.Find("Wheels"));

        SetCarUnHiding();
    }

    /// <summary>
    /// Walks the subtree depth-first, children last to first, recording each renderer's material
    /// instance and original shader at the same index.
    /// </summary>
    void checkCarMaterial(Transform obj) {
        if (obj == null) return;
        Renderer render = obj.GetComponent<Renderer>();

        if (render != null) {
            Material meshMat = render.material;
            mycarAllMaterials.Add(meshMat);
            mycarOriginShaders.Add(meshMat.shader);
        }

        for (int i = obj.childCount - 1; i >= 0; --i) {
            checkCarMaterial(obj.GetChild(i));
        }
    }

    /// <summary>
    /// Full new-run setup. Base speed is set before LoadMyCar resets maxSpeed; the car starts at z
    /// 0 behind a camera at camStartZ. Globals and the scene are reset before StartCountDown, which
    /// gives half base speed. Nitro is refilled last.
    /// </summary>
    public void InitGame() {
        baseCarSpeed = Global.START_CAR_SPEED;
        cameraMove = Vector3.zero;
        LoadMyCar();

        Vector3 pos = mycarInitialPos;
        pos.z = 0f;
        mycarTrans.position = pos;
        cameraMove = Vector3.zero;
        cameraMove.y = pos.y + cameraSet.height;
        cameraMove.z = camStartZ;
        cameraTrans.position = cameraMove;
        cameraTrans.eulerAngles = cameraSet.angle;


        ShowCarGas(false);
        curSpeedState = SPEED_STATE.NORMAL;
        ui.Reset(true);
        ui.StartGame();



        Global.m_gamePause = false;
        Global.maxNpcCarNum = 7;
        Global.m_score = 0f;
        Global.m_distance = 0f;
        scene.InitScene();


        _moveAcc = Global.CAR_ACCS[selectCar];
        // Needs selectCar from LoadMyCar and ui from FirstStart.
        carLife = Global.CAR_LIFE[selectCar];
        StartCountDown();

        //重置氮气
        curNitro = 100f;
        GameUI.Instance.updateNitroBarValue(curNitro);
    }

    #endregion

    /// <summary>
    /// Entry point that must run before Update does anything. It caches the camera, UI and scene,
    /// schedules pool flushing, looks up shaders and creates the police car before starting the
    /// first game.
    /// </summary>
    public void FirstStart() {

        _instance = this;

        curCamDis = cameraSet.normalDistance;

        cameraTrans = transform;
        mainCam = cameraTrans.GetComponent<Camera>();
        cameraInitialPos = cameraTrans.position;
        ui = GameUI.Instance;
        scene = GameScene.Instance;

        InvokeRepeating("GC", 50f, 30f);

		alphaColor_shader = Shader.Find("iPhone/AlphaBlend_Color");

		alpha_shader = Shader.Find("iPhone/AlphaBlend");
		solid_shader = Shader.Find("iPhone/SolidTexture");

        police = new PoliceCar(policeCar);
        InitGame();
    }


    #region 当前状态管理

    /// <summary>
    /// COUNTDOWN sets half base speed; the notification shows the countdown UI.
    /// </summary>
    public void StartCountDown() {
        state = ST_COUNTDOWN;
        SetCarUnHiding();
        Facade.Instance.SendNotification(Notifications.SHOW_COUNTDOWN);
    }

    /// <summary>
    /// Clears the scene and traffic, then rebuilds everything, including reloading the car.
    /// </summary>
    public void RestartGame() {
        gameTime = 0;
        Dispose();
        InitGame();
    }
    public void Dispose() {
        scene.DestroyGameScene();
        Car.ClearActiveCars();
    }
    /// <summary>
    /// 撞车后的还原工作
    /// </summary>
    public void Reset() {
        Global.m_gamePause = false;
        curSpeedState = SPEED_STATE.NORMAL;
        ui.Reset(false);
        ShowCarGas(false);
        SetCarUnHiding();

        Car.ClearActiveCars();
        scene.ClearRoadItem();
        Rigidbody rigidbody = mycar.GetComponent<Rigidbody>();
        if (rigidbody != null) {
            Destroy(rigidbody);
        }
        mycarTrans.position = new Vector3(mycarInitialPos.x, mycarInitialPos.y, mycarTrans.position.z);
        mycarTrans.rotation = mycarInitRotation;
    }

    /// <summary>
    /// Switches to live play and starts the background music.
    /// </summary>
    public void StartGame() {
        state = ST_RUN;
        ui.StartGame();
        Facade.Instance.SendNotification(Notifications.PLAY_BGMUSIC);
    }

    public void WatchAdResume() {
        // Grants an extra life (clamped to the maximum), clears the crash and reruns the
        // countdown.
        carLife++;
        isWatchAdResume = true;
        Reset();
        StartCountDown();
    }

    public void WatchAdEnd() {
        isWatchAdResume = false;
        state = ST_START;
    }

    public int state {
        get {
            return _curState;
        }
        // Applies each target state's side effects before storing it. Speed is written straight to
        // _moveSpeed, bypassing the clamp and UI update in moveSpeed.
        set {

            #region 设置初始值惯量
            switch (value) {
                case ST_RUN:
                    cameraMove = Vector3.zero;
                    break;

                case ST_START:
                case ST_COUNTDOWN:
                    _moveSpeed = baseCarSpeed * 0.5f;
                    break;
                case ST_DEMO:
                    _moveSpeed = baseCarSpeed;
                    cameraMove = Vector3.zero;
                    break;
                case ST_RESET:
                    Global.m_gamePause = false;
                    _moveSpeed = baseCarSpeed * 0.6f;
                    break;

                case ST_OVER:
                    Global.m_gamePause = false;
                    curSpeedState = SPEED_STATE.NORMAL;
                    // While the GAME_OVER notification is handled, state reads -1; it becomes
                    // ST_OVER when the setter finishes.
                    _curState = -1;
                    Facade.Instance.SendNotification(Notifications.GAME_OVER);
                    break;

                case ST_AFTER_COLLIDE:
                    // Stops a second crash in the same frame, such as hitting the edge and a car
                    // together, from costing another life.
                    if (_curState == ST_AFTER_COLLIDE) break;
                    Facade.Instance.SendNotification(Notifications.PLAY_SOUND, Global.AU_GAME.collision);
                    speed_after_collide = 20f;
                    scene.RemoveItemCollider();

                    _moveSpeed = baseCarSpeed * 0.5f;
                    // Clamped at 0. When the skid stops with 0 lives, Update moves to ST_OVER.
                    carLife--;
                    

                    GameUI.Instance.showDieEffect();
                    break;

                default:
                    break;
            }
            #endregion
            _curState = value;
        }
    }

    #endregion

    #region sdk

    delegate void Callback();
	/// <summary>
	/// Called from Awake.
	/// </summary>
	public void ShowBanner(){
		RiseSdk.Instance.ShowBanner("MB");
	}
    #endregion
}
