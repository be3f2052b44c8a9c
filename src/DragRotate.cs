/*
 * Spins a Rigidbody about one chosen axis. While dragging, pointer movement sets the rotation
 * directly and each event's angular speed is sampled. On release, the average of the recent
 * samples becomes the body's angular velocity, and FixedUpdate keeps it spinning no slower than
 * minAngularSpeed. manualRot is the shared switch: drags and RotateToEulerAngle set it to suspend
 * that floor, while DragEnd and the AngularSpeed setter clear it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag rotate.遵循理论正确,手感优先原则
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class DragRotate : MonoBehaviour {
    public enum Axis {
        X, Y, Z,
    }
    public Axis axis = Axis.Y;

    public EventTrigger dragRegion;
	[HideInInspector]
	public bool manualRot = false;

	#region   角速度设置

	/// <summary>
	/// The minimal angular speed in radians.避免接近0速度旋转不明显情况
	/// </summary>
	public float minAngularSpeed = 10;
    /// <summary>
    /// The drag sensitivity. Angle in euler corresponding to drag distance one screen.
    /// </summary>
    public float dragSensitivity = 0.3f;

	#endregion

    private Rigidbody rigid;

	/// <summary>
	/// 上次记录每帧角速度用
	/// </summary>
	CircleQueue<float> lastAngularSpeeds = new CircleQueue<float>(5);

    public float AngularSpeed {
        get {
            switch (axis) {
                case Axis.X:
                    return rigid.angularVelocity.x;
                case Axis.Y:
                    return rigid.angularVelocity.y;
                case Axis.Z:
                    return rigid.angularVelocity.z;
                default:
                    throw new System.InvalidProgramException();
            }
        }
        // Assigning a speed also returns control to FixedUpdate and zeroes the other two axes.
        set {
            manualRot = false;

            switch (axis) {
                case Axis.X:
                    rigid.angularVelocity = new Vector3(value, 0f, 0f);
                    break;
                case Axis.Y:
                    rigid.angularVelocity = new Vector3(0, value, 0f);
                    break;
                case Axis.Z:
                    rigid.angularVelocity = new Vector3(0f, 0f, value);
                    break;
            }
        }
    }

	private float lastDragTime;
	private Vector3 originAngle;

    void Start() {
		originAngle = transform.localEulerAngles;

		rigid = GetComponent<Rigidbody>();
		// Gravity is off and the centre of mass sits at the pivot, so the body spins in place
		// without falling.
		rigid.useGravity = false;
		rigid.centerOfMass = Vector3.zero;
		
		// Registers the three drag handlers on dragRegion, which must be assigned before Start.
		UnityEngine.EventSystems.EventTrigger.Entry entry_DragStart = new UnityEngine.EventSystems.EventTrigger.Entry();
		entry_DragStart.eventID = EventTriggerType.BeginDrag;
		entry_DragStart.callback = new EventTrigger.TriggerEvent();
		entry_DragStart.callback.AddListener(DragBegin);
		dragRegion.delegates.Add(entry_DragStart);

		UnityEngine.EventSystems.EventTrigger.Entry entry_Drag = new UnityEngine.EventSystems.EventTrigger.Entry();
		entry_Drag.eventID = EventTriggerType.Drag;
		entry_Drag.callback = new EventTrigger.TriggerEvent();
		entry_Drag.callback.AddListener(Drag);
		dragRegion.delegates.Add(entry_Drag);

		UnityEngine.EventSystems.EventTrigger.Entry entry_DragEnd = new UnityEngine.EventSystems.EventTrigger.Entry();
		entry_DragEnd.eventID = EventTriggerType.EndDrag;
		entry_DragEnd.callback = new EventTrigger.TriggerEvent();
		entry_DragEnd.callback.AddListener(DragEnd);
		dragRegion.delegates.Add(entry_DragEnd);
	}

	void FixedUpdate() {
		if (manualRot) {
			return;
		}
		switch (axis) {
			case Axis.X:
				// Keeps the speed's sign but raises its magnitude. With minAngularSpeed 10, 3
				// becomes 10, -3 becomes -10, and exactly 0 becomes 10.
				if (rigid.angularVelocity.x >= 0) {
					if (rigid.angularVelocity.x < minAngularSpeed) {
						rigid.angularVelocity = new Vector3(minAngularSpeed, 0f, 0f);
					}
				} else if (rigid.angularVelocity.x <= 0) {
					if (rigid.angularVelocity.x > -minAngularSpeed) {
						rigid.angularVelocity = new Vector3(-minAngularSpeed, 0f, 0f);
					}
				}
				break;
			case Axis.Y:
				if (rigid.angularVelocity.y >= 0) {
					if (rigid.angularVelocity.y < minAngularSpeed) {
						rigid.angularVelocity = new Vector3(0, minAngularSpeed, 0f);
					}
				} else if (rigid.angularVelocity.y <= 0) {
					if (rigid.angularVelocity.y > -minAngularSpeed) {
						rigid.angularVelocity = new Vector3(0, -minAngularSpeed, 0f);
					}
				}
				break;
			case Axis.Z:
				if (rigid.angularVelocity.z >= 0) {
					if (rigid.angularVelocity.z < minAngularSpeed) {
						rigid.angularVelocity = new Vector3(0, 0, minAngularSpeed);
					}
				} else if (rigid.angularVelocity.z <= 0) {
					if (rigid.angularVelocity.z > -minAngularSpeed) {
						rigid.angularVelocity = new Vector3(0, 0, -minAngularSpeed);
					}
				}
				break;
		}
	}

	#region EventTrigger 事件

	public void DragBegin(BaseEventData eventData) {
		// 开始拖拽后停止转盘的自动旋转
		manualRot = true;
		// 初始角速度为0
		rigid.angularVelocity = Vector3.zero;
		// 记录时间
		lastDragTime = Time.time;
		// 清掉上次拖拽的角速度
		while (lastAngularSpeeds.Count > 0) lastAngularSpeeds.Pop();
	}

	public void Drag(BaseEventData eventData) {
		PointerEventData pointData = eventData as PointerEventData;
		float angle;
		switch (axis) {
			// 欧拉角计算，注意重力因素
			case Axis.X:
				// Vertical pointer movement turns about X; the other axes are held at their
				// starting angles.
				angle = -pointData.delta.y * dragSensitivity;
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x + angle, originAngle.y, originAngle.z);
				break;
			case Axis.Y:
				// Example: a delta.x of 20 pixels at sensitivity 0.3 gives -6 degrees.
				angle = -pointData.delta.x * dragSensitivity;
				transform.localEulerAngles = new Vector3(originAngle.x, transform.localEulerAngles.y + angle, originAngle.z);
				break;
			case Axis.Z:
			default:
				// Drags on Axis.Z throw, so this component is only dragged on X or Y.
				throw new System.NotImplementedException();
		}
		// 刷新时间
		float deltaTime = Time.time - lastDragTime;
		lastDragTime = Time.time;
		
		// 计算角速度,单位 度/s
		lastAngularSpeeds.Push(angle / deltaTime);
	}

    /// <summary>
    ///  切换为自动旋转状态.在Drag开始时，会关闭自动旋转状态.
    /// </summary>
    public void DragEnd(BaseEventData eventData) {
		manualRot = false;
		// 求角速度平均
		float aSum = 0f;
		int count = 0;
		for (int i = 0; i < lastAngularSpeeds.Count; i++) {
			if (float.IsInfinity(lastAngularSpeeds[i]) || float.IsNaN(lastAngularSpeeds[i])) {
				continue;
			}
			aSum += lastAngularSpeeds[i];
			count++;
		}
		float avgAngularSpeed = 0;
		// With no usable samples, the body is released at 0, which FixedUpdate then raises to
		// minAngularSpeed.
		if (count > 0) {
			avgAngularSpeed = aSum / count;
			// Converts degrees to radians per second for Rigidbody.angularVelocity, so -300
			// becomes about -5.24.
			avgAngularSpeed = avgAngularSpeed * 2 * Mathf.PI / 360;
		}

		// 立即开始旋转
		AngularSpeed = avgAngularSpeed;
	}

	#endregion

	/// <summary>
	/// 旋转到指定欧拉角处停下来
	/// </summary>
	public void RotateToEulerAngle(float angle) {
		// Keeps FixedUpdate from reimposing the minimum speed while iTween turns the object over
		// 0.5 s; the other axes return to their starting angles.
		manualRot = true;
		switch (axis) {
			case Axis.X:
				rigid.angularVelocity = Vector3.zero;
				iTween.RotateTo(gameObject, new Vector3(angle, originAngle.y, originAngle.z), 0.5f);
				break;
			case Axis.Y:
				rigid.angularVelocity = Vector3.zero;
				iTween.RotateTo(gameObject, new Vector3(originAngle.x, angle, originAngle.z), 0.5f);
				break;
			case Axis.Z:
				rigid.angularVelocity = Vector3.zero;
				iTween.RotateTo(gameObject, new Vector3(originAngle.x, originAngle.y, angle), 0.5f);
				break;
		}
	}
}
