// Stand-in for NGUI (the UI toolkit is not here): widgets keep their values, UICamera delivers events, UIButtonMessage forwards them.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public int width = 100;
	public int height = 100;

	public Vector2 localSize { get { return new Vector2(width, height); } }

	// 没有贴图尺寸可对齐：只把位置取整到像素
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z));
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public float fillAmount = 1f;
}

public class UISlider : MonoBehaviour
{
	float _value;
	public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
	public float alpha = 1f;
}

public class UIInput : MonoBehaviour
{
	public string text = "";
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;
	public bool useTouch = true;
	public bool useMouse = true;

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick, OnSelect }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	/// <summary>
	/// Only the OnClick, OnPress, OnRelease and OnSelect triggers ever send here. NGUI's
	/// UIButtonMessage also handles hover and double click, so OnMouseOver, OnMouseOut and
	/// OnDoubleClick never fire in this stub.
	/// </summary>
	void OnClick() { if (trigger == Trigger.OnClick) Send(); }

	void OnPress(bool isPressed) { if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }

	void OnSelect(bool selected) { if (trigger == Trigger.OnSelect) Send(); }

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		if (!includeChildren) { go.SendMessage(functionName, gameObject); return; }
		foreach (Transform t in go.GetComponentsInChildren<Transform>()) t.gameObject.SendMessage(functionName, gameObject);
	}
}
