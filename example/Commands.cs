/*
 * Turns one text command into simulated UI and input events, advances the game by frames through
 * Host, and returns any error or report text. Run splits the line and routes on the verb. Verbs
 * that break out of the switch end with one extra Host.Frame so the game reacts before the next
 * command; key, tilt, wait, show and quit return early without it. Find and Show both walk the
 * active hierarchy with Collect, so command targets and the printed report use the same
 * slash-joined paths. A bad number throws FormatException out of Run instead of giving an error
 * string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

// 把一行命令变成触摸、点击、按键，跑帧，或打印屏幕
public static class Commands
{
	public static string Run(string line)
	{
		// At most three parts: the verb, the argument, and the rest of the line with its inner
		// spaces, so "type EnterName Ann Lee" types "Ann Lee".
		string[] a = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		string arg = a.Length > 1 ? a[1] : null;
		string err = "";
		switch (a[0])
		{
		case "show":
			return Show();
		case "click":
		case "press":
		case "release":
			GameObject b = Find(arg, Clickable);
			if (b == null) { err = "no button " + arg; break; }
			// Set before Notify so that code reading UICamera.lastHit during the event sees this
			// button's collider.
			UICamera.lastHit = new RaycastHit { collider = b.GetComponent<Collider>() };
			// click sends OnClick alone, with no press pair; press sends OnPress true and release
			// sends OnPress false.
			if (a[0] == "click") UICamera.Notify(b, "OnClick", null);
			else UICamera.Notify(b, "OnPress", a[0] == "press");
			break;
		case "type":
			GameObject input = Find(arg, g => g.GetComponent<UIInput>() != null);
			if (input == null || a.Length < 3) { err = "no input " + arg; break; }
			UICamera.lastHit = new RaycastHit { collider = input.GetComponent<Collider>() };
			UICamera.Notify(input, "OnSelect", true);
			// One frame between selecting and typing lets the input react to OnSelect first; the
			// text is then appended to what is already there, not put in its place.
			Host.Frame();
			input.GetComponent<UIInput>().text += a[2];
			break;
		case "tap":
			Input.PressMouseButton(0);
			break;
		case "key":
			KeyCode key;
			if (!Enum.TryParse(arg, true, out key)) { err = "no key " + arg; break; }
			// The hold time is in seconds and defaults to one frame, so "key D 0.5" holds D for 15
			// frames.
			int keyFrames = FramesOf(a.Length > 2 ? a[2] : null);
			// PressKey and then SetKey keep the key held through these frames; no frame runs after
			// the release, so "key D" alone takes one frame.
			Input.PressKey(key);
			Input.SetKey(key, true);
			Host.Frames(keyFrames);
			Input.SetKey(key, false);
			return "";
		case "tilt":
			// The frame count is computed before acceleration is set, so a bad duration throws
			// before any tilt is applied; a missing tilt value also throws through Num.
			int tiltFrames = FramesOf(a.Length > 2 ? a[2] : null);
			Input.acceleration = new Vector3(Num(arg), 0f, 0f);
			Host.Frames(tiltFrames);
			Input.acceleration = Vector3.zero;
			return "";
		case "drag":
			GameObject region = Find(arg, g => g.GetComponent<EventTrigger>() != null);
			if (region == null || a.Length < 3) { err = "no drag region " + arg; break; }
			EventTrigger et = region.GetComponent<EventTrigger>();
			// Parsed before OnBeginDrag, so a bad distance starts no drag. "drag R 200" sends five
			// deltas of 40 one frame apart; with the frame before OnEndDrag and the closing frame,
			// the command takes seven frames.
			float dx = Num(a[2]);
			et.OnBeginDrag(new PointerEventData(null));
			for (int i = 0; i < 5; i++)
			{
				Host.Frame();
				et.OnDrag(new PointerEventData(null) { delta = new Vector2(dx / 5, 0f) });
			}
			Host.Frame();
			et.OnEndDrag(new PointerEventData(null));
			break;
		case "back":
			BaseUI.OnBackCommand();
			break;
		case "wait":
			// With no argument, wait runs a single frame.
			Host.Frames(FramesOf(arg));
			return "";
		case "quit":
			// Program stops its loop on "quit" before it would reach Run.
			return "";
		default:
			err = "unknown command " + a[0];
			break;
		}
		// Every command that breaks out of the switch, errors included, advances one frame.
		Host.Frame();
		return err;
	}

	// 不是数时抛 FormatException，由 Program 报出来
	static float Num(string s)
	{
		float v;
		// The invariant culture makes "0.5" read as a half whatever the machine's locale.
		if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) throw new FormatException("not a number: " + (s ?? "(none)"));
		return v;
	}

	// 秒数换成帧数（每秒 30 帧），至少一帧
	static int FramesOf(string sec)
	{
		// 0.5 s gives 15 frames; 0.01 s rounds to 0 and is raised to 1, as is any negative time.
		return sec == null ? 1 : Math.Max(1, (int)Math.Round(Num(sec) * 30));
	}

	static bool Clickable(GameObject g)
	{
		Collider c = g.GetComponent<Collider>();
		// The same test decides which objects click, press and release can find and which ones
		// Show lists as buttons.
		return c != null && c.enabled && g.GetComponent<UIButtonMessage>() != null;
	}

	// NAME 是物体名或路径的末尾；取激活的、符合条件的第一个
	static GameObject Find(string name, Func<GameObject, bool> ok)
	{
		if (name == null) return null;
		List<KeyValuePair<string, GameObject>> all = new List<KeyValuePair<string, GameObject>>();
		foreach (GameObject r in Host.Roots) Collect(r.transform, r.name, all);
		// A match is the whole path or a tail after a slash, so "Nitro" matches
		// "UIRoot/Camera/Anchor/GameUI/Nitro" but not "XNitro", and a name with slashes matches a
		// path tail. The first match in depth-first order wins.
		foreach (KeyValuePair<string, GameObject> p in all)
			if ((p.Key == name || p.Key.EndsWith("/" + name)) && ok(p.Value)) return p.Value;
		return null;
	}

	static void Collect(Transform t, string path, List<KeyValuePair<string, GameObject>> all)
	{
		// An inactive object is skipped together with its whole subtree, so neither commands nor
		// Show reach the children of a hidden parent.
		if (!t.gameObject.activeSelf) return;
		all.Add(new KeyValuePair<string, GameObject>(path, t.gameObject));
		for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), path + "/" + t.GetChild(i).name, all);
	}

	static string F(float v)
	{
		// Up to two decimals with no trailing zeros: 0.5 gives "0.5", 1 gives "1", 0.333 gives
		// "0.33".
		return v.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("scene ").Append(Application.loadedLevelName).Append('\n');
		List<KeyValuePair<string, GameObject>> all = new List<KeyValuePair<string, GameObject>>();
		foreach (GameObject r in Host.Roots) Collect(r.transform, r.name, all);
		foreach (KeyValuePair<string, GameObject> p in all)
		{
			GameObject g = p.Value;
			UILabel l = g.GetComponent<UILabel>();
			if (l != null && l.enabled) sb.AppendFormat("label {0} = \"{1}\"\n", p.Key, l.text);
			UIInput inp = g.GetComponent<UIInput>();
			// Input text is printed with the label prefix too, whether or not the component is
			// enabled.
			if (inp != null) sb.AppendFormat("label {0} = \"{1}\"\n", p.Key, inp.text);
			UISprite s = g.GetComponent<UISprite>();
			if (s != null && s.enabled) sb.AppendFormat("sprite {0} width={1} fill={2} alpha={3}\n", p.Key, s.width, F(s.fillAmount), F(s.alpha));
			UISlider sl = g.GetComponent<UISlider>();
			if (sl != null) sb.AppendFormat("slider {0} value={1}\n", p.Key, F(sl.value));
			if (Clickable(g)) sb.AppendFormat("button {0}\n", p.Key);
			// Only playing sources are listed, by clip name with loop and mute flags, e.g. "audio
			// music loop mute".
			foreach (AudioSource au in g.GetComponents<AudioSource>())
				if (au.isPlaying) sb.AppendFormat("audio {0}{1}{2}\n", au.clip.name, au.loop ? " loop" : "", au.mute ? " mute" : "");
		}
		// The last newline is dropped so that Program's WriteLine adds no blank line.
		return sb.ToString().TrimEnd('\n');
	}
}
