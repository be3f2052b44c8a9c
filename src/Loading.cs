/*
 * Shows a loading popup, starts an asynchronous level load and writes its progress each frame as a
 * whole percentage. Awake disables the component so that Update cannot run before Load has found
 * the Num label.
 */
using IceEngine.Core;
using IceEngine.Utils;
using UnityEngine;

public class Loading : BasePopupUI {
    private UILabel num;
    private const string MAX_PROGRESS = "100%";

    void Awake() {
        enabled = false;
        addShowList = false;
    }
	
    public void Load(string level) {
        Show();
        IceEngineCore.InitBehaviour(this);
        num = transform.FindChild("Num").GetComponent<UILabel>();
        enabled = true;
        AsyncUtil.AsyncLoadLevel(level);
    }

    void Update() {
        num.text = string.Format("{0}%", (int)(AsyncUtil.async.progress * 100));
    }
}
