/*
 * Pins selected world Euler angles to the values the object had at Awake. It reapplies them every
 * Update, so rotations from other code are undone on those axes.
 */
using UnityEngine;

public class FixedAxis : MonoBehaviour {
    public bool fixAll = false;
    public bool fixX = false;
    public bool fixY = false;
    public bool fixZ = false;

    private Transform trans;
	private Vector3 originAngle = Vector3.zero;

	void Awake() {
        trans = transform;
		originAngle = trans.eulerAngles;
	}
    void Update() {
        // fixAll overrides the per-axis flags.
        if (fixAll) {
            trans.eulerAngles = originAngle;
        } else {
            Vector3 angle = trans.eulerAngles;
            if (fixX) {
                angle.x = originAngle.x;
            }
            if (fixY) {
                angle.y = originAngle.y;
            }
            if (fixZ) {
                angle.z = originAngle.z;
            }
            trans.eulerAngles = angle;
        }
    }
}
