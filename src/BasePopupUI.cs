/*
 * Popup base that adds to BaseUI's show list by also switching its parent node and a Background
 * object on and off. While the popup is up, it turns off touch and mouse input on the UICamera
 * found at /UIRoot/Camera.
 */
using UnityEngine;

public abstract class BasePopupUI : BaseUI{

    public bool enabledBackground = true;
    
    public override void Show()
    {
        // The parent goes active before base.Show activates this object.
        parentEnabled = true;
        base.Show();
    }

    public override void RemoveSelf()
    {
        base.RemoveSelf();
        parentEnabled = false;
    }

    /// <summary>
    /// 父节点状态
    /// </summary>
    protected bool parentEnabled
    {
        get
        {
            return transform.parent.gameObject.active;
        }
        set { 
            GameObject parent = transform.parent.gameObject;
            // 关闭注入主相机的事件
            GameObject camera = GameObject.Find("/UIRoot/Camera");
            if (camera != null) {
                camera.GetComponent<UICamera>().useTouch = !value;
                camera.GetComponent<UICamera>().useMouse = !value;
            }
            parent.active = value;
            background.active = value && enabledBackground;
        }
    }
    //背景节点
    protected GameObject background
    {
        get {
            if (_back == null) {
                _back = transform.parent.FindChild("Background").gameObject;
            }
            return _back;
        }
    }
    /// <summary>
    /// Static, so the Background first found under any popup's parent is reused by every popup.
    /// </summary>
    static GameObject _back;
}
