using UnityEngine;

public class InitTaltetix : MonoBehaviour {
	// Use this for initialization
    void Awake () {
        // Runs in Awake so the SDK is set up before any Start.
        RiseSdk.Instance.Init();
	}
}
