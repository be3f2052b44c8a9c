/*
 * Deactivates its GameObject once it has stayed active longer than delayHideTime seconds. OnEnable
 * restarts the timer on each activation.
 */
using UnityEngine;

public class AutoHide : MonoBehaviour {
    private float time = 0;
    public float delayHideTime = 1f;
    void Start() {

    }
	void OnEnable () {
        time = 0;
	}
	void Update () {
        time += Time.deltaTime;
        if (time > delayHideTime) {
            time = 0;
            gameObject.SetActive(false);
        }
	}
}
