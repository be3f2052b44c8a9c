/*
 * Simulates traffic vehicles on lanes. Each Car stores its original rotation and height in static
 * dictionaries keyed by transform name, and joins a shared static list when it is activated. Unity
 * does not drive the cars: UpdateActiveCars calls each car's Update, which moves the car along z
 * by Speed. In the normal state a car that finds another car close ahead in its lane changes state
 * to steer toward a lane x from Global.RANDOM_OBJ_POSX. Turn tilts the body while it steers, and
 * the state reverts once that x is reached. HitTestWithActiveCars stops a car that is hit and
 * gives every active car a Rigidbody.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary> 交通工具类，包含 汽车，摩托，火车。 </summary>
public abstract class Car : DeObject
{
    public enum TURN_DIR : int{ NORMAL, LEFT, RIGHT, }
	/// <summary>
	/// The x offset applied once per Update call during a lane change; it is not multiplied by
	/// Time.deltaTime.
	/// </summary>
	protected static readonly Vector3 alarmSpeed = new Vector3(0.1f, 0f, 0f);
    /// <summary>
    /// Keyed by transform name, so every car sharing a name shares the rotation recorded by the
    /// first one; Turn and SetActiveRecursively restore from it.
    /// </summary>
    protected static readonly Dictionary<string, Vector3> originRotation = new Dictionary<string, Vector3>();
    protected static readonly Dictionary<string, float> originPosY = new Dictionary<string, float>();
    /// <summary>
    /// Cars enter through SetActiveRecursively(true) and leave when they pass outSign, when they
    /// are cleared, or when a loop finds them null or without a transform.
    /// </summary>
    protected static readonly List<Car> activeCars = new List<Car>();
    /// <summary> 车道状况改变时，变道索引，用于创建 或 更新 车辆。 </summary>
    protected int turnIdx;
    protected const byte ST_NORMAL = 0;
    protected const byte ST_TURN_LEFT = 1;
    protected const byte ST_TURN_RIGHT = 2;

    /// <summary> 转动方向：直行，左，右。 </summary>
    protected TURN_DIR dir;
    /// <summary>
    /// _preState keeps the value held before the last change, and Update restores it when a lane
    /// change finishes.
    /// </summary>
    protected byte _state, _preState;

    /// <summary> 记录 当前帧位置，便于变道。 </summary>
    protected Vector3 CurPos;
	
	/// <summary>
	/// Set by HitTestWithActiveCars; while true, Update leaves the car where it is.
	/// </summary>
	public bool IsCollider;
	/// <summary> 车身碰撞体，车辆隐藏时禁用。 </summary>
	public new BoxCollider collider;
	/// <summary> 车的运动速度，发生碰撞后为0。 </summary>
	public float Speed;
    /// <summary> 类型，火车为5。 </summary>
    public int Type;
    /// <summary> 是否超车。 </summary> 
    public bool isOvertaked;


    /// <summary> 此类型目标，全局状态管理。 </summary>
    public Car(int type, Transform trans)
        : base(trans)
    {
        // Only the first instance with a given name records its values; later instances reuse
        // them.
        if (!originRotation.ContainsKey(trans.name))
        {
            originRotation.Add(trans.name, trans.eulerAngles);
        }
        if (!originPosY.ContainsKey(trans.name))
        {
            originPosY.Add(trans.name, trans.position.y);
        }

        Type = type;
        IsCollider = false;
        collider = trans.GetComponent<BoxCollider>();
        // _state already starts as ST_NORMAL, so the setter returns early and Speed stays 0 until
        // the first Update picks a random speed.
        state = ST_NORMAL;
        SetActiveRecursively(true);
        SetY(originPosY[trans.name]);
    }

	/// <summary> 变道时转动车身。 </summary>
	protected void Turn(TURN_DIR dir)
	{
		// Asking for the current direction again does not restart the tween.
		if (this.dir == dir) return;
		
		this.dir = dir;

		switch (dir)
		{
			case TURN_DIR.NORMAL:
				Go.to(transform, 0.3f, new GoTweenConfig().rotation(originRotation[transform.name], false));
				break;
			case TURN_DIR.LEFT:
                Vector3 tmp = originRotation[transform.name];
                // Type 5 turns by 5 degrees around y and other types by 5 degrees around z, in
                // both cases measured from the recorded rotation.
                if (Type == 5) tmp.y -= 5;
                else tmp.z -= 5;
				Go.to(transform, 0.3f, new GoTweenConfig().rotation(tmp, false));
				break;
			default:
                tmp = originRotation[transform.name];
                if (Type == 5) tmp.y += 5;
                else tmp.z += 5;
				Go.to(transform, 0.3f, new GoTweenConfig().rotation(tmp, false));
				break;
		}
	}

    /// <summary> 置 本身 车状态 </summary>
    public virtual byte state
    {
        get
        {
            return _state;
        }
        set
        {
            // Setting the current value does nothing, so _preState only records real changes.
            if (_state == value) return;

            _preState = _state;

            switch (value)
            {
                case ST_TURN_LEFT:
                    Turn(TURN_DIR.LEFT);
                    break;
                case ST_TURN_RIGHT:
                    Turn(TURN_DIR.RIGHT);
                    break;
                default:
                    // Every return to a non-turning state picks a new random speed between
                    // NPC_CAR_SPEED[0] and NPC_CAR_SPEED[1].
                    Speed = Random.Range(Global.NPC_CAR_SPEED[0], Global.NPC_CAR_SPEED[1]);
                    Turn(TURN_DIR.NORMAL);
                    break;
            }

            _state = value;
        }
    }

    /// <summary> 主循环 更新。 </summary>
    protected virtual void Update ()
    {
        if (!active || IsCollider) return;

        // A speed of zero or less is replaced, for example the 0 left by the constructor or by a
        // collision once IsCollider is cleared.
        Speed = Speed <= 0 ? Random.Range(Global.NPC_CAR_SPEED[0], Global.NPC_CAR_SPEED[1]) : Speed;
        float[] randomPosX = Global.RANDOM_OBJ_POSX;
		
		CurPos = transform.position;
		CurPos.z += Speed * Time.deltaTime;

        switch (_state)
        {
            case ST_TURN_LEFT:
                // The car slows by 2% each update while changing lanes, for example 10 → 9.8 →
                // 9.604.
                Speed *= 0.98f;
                CurPos -= alarmSpeed;
				// The x is clamped to the target lane and _preState, normally ST_NORMAL, is
				// restored, which also resets rotation and speed.
				if (CurPos.x <= randomPosX[turnIdx])
				{
					CurPos = new Vector3 (randomPosX [turnIdx], CurPos.y, CurPos.z);
					state = _preState;
				}
                break;
            case ST_TURN_RIGHT:
                Speed *= 0.98f;
                CurPos += alarmSpeed;
				if (CurPos.x >= randomPosX[turnIdx])
				{
					CurPos = new Vector3 (randomPosX [turnIdx], CurPos.y, CurPos.z);
					state = _preState;
				}
                break;
            default :
                // A car only looks for obstacles when it is not already changing lanes.
                CheckDodge();
                break;
        }

		transform.position = CurPos;
    }

	/// <summary> 安全距离内，车道内有车距离不足 则主动变道。 </summary>
	protected bool CheckDodge()
	{
        float x = GetX(false);
        Car tmp = null;

        // Iterating backwards lets RemoveAt drop dead entries without skipping any.
        for (int i = activeCars.Count - 1; i >= 0; i--)
        {
            tmp = activeCars[i];
            if (tmp == null || tmp.transform == null)
            {
                activeCars.RemoveAt(i);
                continue;
            }
            if (tmp == this || tmp.state != ST_NORMAL) continue;

            float dis = tmp.GetX(false) - x;
            // Same lane means exactly equal x, which depends on lane changes snapping x to a
            // RANDOM_OBJ_POSX value.
            if (dis == 0)
            {
                dis = tmp.GetZ(false) - GetZ(false);
                // Only a car ahead, within NPC_CAR_ALARM_DIS, triggers a dodge.
                if (dis <= Global.NPC_CAR_ALARM_DIS && dis > 0)
                {
                    // Index 1 is the middle lane. A car to its right moves left onto it, a car to
                    // its left moves right onto it, and a car on it picks lane 0 or 2 at random.
                    dis = x - Global.RANDOM_OBJ_POSX[1];
                    if (dis > 0)
                    {
                        turnIdx = 1; // 下次变道 C
                        state = ST_TURN_LEFT;
                    }
                    else if (dis < 0)
                    {
                        turnIdx = 1; // 下次变道 C
                        state = ST_TURN_RIGHT;
                    }
                    else
                    {
                        if (Random.Range(0.0f, 1.0f) < 0.5f)
                        {
                            turnIdx = 0; // 下次变道 L
                            state = ST_TURN_LEFT;
                        }
                        else
                        {
                            turnIdx = 2; // 下次变道 R
                            state = ST_TURN_RIGHT;
                        }
                    }
                    // Returns after the first threat, so the remaining cars are not checked this
                    // frame.
                    return true;
                }
            }
        }
		return false;
	}
	
	/// <summary>
	/// Hides the car and removes any Rigidbody added after a crash. Clearing transform lets later
	/// loops purge the entry, but Dispose itself does not remove the car from activeCars.
	/// </summary>
	public override void Dispose()
	{
        if (transform)
        {
            SetActiveRecursively(false);
            IsCollider = false;

            Rigidbody rigid = transform.GetComponent<Rigidbody>();
            if (rigid != null)
            {
                GameObject.Destroy(rigid);
            }

            transform = null;
        }
		
	}

    public override void SetActiveRecursively(bool value, bool recursively = true)
    {
        base.SetActiveRecursively(value);
        // Resets rotation to the recorded original, undoing any lane-change tilt.
        transform.eulerAngles = originRotation[transform.name];
		transform.GetComponent<BoxCollider>().enabled = value;
        // Reactivating a car that is already listed does not add it twice.
        if (value && !activeCars.Contains(this))
        {
            activeCars.Add(this);
        }
    }

    public static bool HitTestWithActiveCars(Collider collider)
    {
        Car tmp = null;

        for (int i = activeCars.Count - 1; i >= 0; i--)
        {
            tmp = activeCars[i];
            if (tmp == null || tmp.transform == null)
            {
                activeCars.RemoveAt(i);
                continue;
            }

            if (tmp.collider.bounds.Intersects(collider.bounds))
            {
                // For Type 5, a box overlap only counts when the car's z minus the collider's z
                // lies between -4.8 and 6, so a car 7 units ahead is ignored.
                if (tmp.Type == 5)
                {
                    float dis = tmp.GetZ(false) - collider.transform.position.z;
                    if (dis > 6 || dis < -4.8f)
                    {
                        continue;
                    }
                }
                   
                tmp.IsCollider = true;
                tmp.Speed = 0;
                // The first valid hit turns every active car into a physics body and ends the
                // search.
                AddRigidOnActiveCars();
                return true;
            }
        } 

        return false;
    }

    /// <summary>
    /// Returns the first listed car, scanning from the end, that myCar has passed and that has not
    /// yet been flagged. Flagging it means each car is reported at most once.
    /// </summary>
    public static Transform IsOvertake(Transform myCar)
    {
        Car tmp = null;

        for (int i = activeCars.Count - 1; i >= 0; i--)
        {
            tmp = activeCars[i];
            if (tmp == null || tmp.transform == null)
            {
                activeCars.RemoveAt(i);
                continue;
            }

            if (myCar.position.z > tmp.transform.position.z && tmp.isOvertaked == false)
            {
                tmp.isOvertaked = true;
                return tmp.transform;
            }
        }

        return null;
    }

    public static void AddRigidOnActiveCars()
    {
        Car tmp = null;

        for (int i = activeCars.Count - 1; i >= 0; i--)
        {
            tmp = activeCars[i];
            if (tmp == null || tmp.transform == null)
            {
                activeCars.RemoveAt(i);
                continue;
            }

            AddRigidOnCar(tmp);
        }
    }

    public static Rigidbody AddRigidOnCar(Car car)
    {
        if (car == null || car.transform == null) return null;
        
        Rigidbody rigid = car.transform.GetComponent<Rigidbody>();
        if (rigid == null)
        {
            rigid = car.transform.gameObject.AddComponent<Rigidbody>();
        }

        // Mass and drag are indexed by Type, so Type must be a valid index into both arrays.
        rigid.mass = Global.NPC_CAR_MASS[car.Type];
        rigid.drag = Global.NPC_CAR_DRAG[car.Type];

        return rigid;
    }

	/// <summary> 回收已越过 outSign 的车辆，更新其余车辆。 </summary>
	public static void UpdateActiveCars(float outSign)
	{
	    Car tmp = null;

		for (int i = activeCars.Count - 1; i >= 0; i--)
		{
            tmp = activeCars[i];
            if (tmp == null || tmp.transform == null)
            {
                activeCars.RemoveAt(i);
                continue;
            }

			// Cars at or behind outSign on z are recycled, and the rest take one movement step.
			if (tmp.transform.position.z <= outSign)
			{
				tmp.Dispose();
				activeCars.RemoveAt(i);
			}
			else
			{
				tmp.Update ();
			}
		}
	}
	
	/// <summary> 清空所有活动车辆。 </summary>
	public static void ClearActiveCars()
	{
        Car tmp = null;

		for (int i = activeCars.Count - 1; i >= 0; i--)
		{
		    tmp = activeCars[i];
		    if (tmp == null || tmp.transform == null)
		    {
		        activeCars.RemoveAt(i);
		        continue;
		    }
			tmp.Dispose();
		}
		// Clearing after disposing also drops entries removed by the loop.
		activeCars.Clear();
	}
}
