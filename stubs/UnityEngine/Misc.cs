// Stand-in for UnityEngine (Unity's engine is not here): renderers and materials, particle systems, legacy Animation, audio sources and clips.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] Material instance;

		// 第一次取时复制一份共享材质，之后只改这份（同 Unity）
		public Material material
		{
			get
			{
				if (instance == null && sharedMaterial != null) sharedMaterial = instance = new Material(sharedMaterial);
				return instance;
			}
			set { sharedMaterial = instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			Shader s;
			// Any name gives a shader here, since an unknown name is created and cached on first
			// call, whereas Unity's Shader.Find returns null when no shader by that name exists.
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name + " (Instance)";
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color color) { colors[name] = color; }
		public Color GetColor(string name)
		{
			Color c;
			return colors.TryGetValue(name, out c) ? c : Color.white;
		}
	}

	public class ParticleSystem : Component
	{
		public float time;
		bool playing;
		public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }
		/// <summary>
		/// withChildren is ignored and only this system's flag is set, while Unity also plays the
		/// child particle systems when it is true.
		/// </summary>
		public void Play(bool withChildren = true) { playing = true; }
		public void Stop(bool withChildren = true) { playing = false; }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public float normalizedTime;
	}

	public enum QueueMode { CompleteOthers, PlayNow = 2 }
	public enum PlayMode { StopSameLayer, StopAll = 4 }

	// 旧版 Animation：按名字存片段；播放状态只记开/停（没有曲线可走）
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public List<AnimationClip> clips = new List<AnimationClip>();
		public List<string> names = new List<string>();
		[NonSerialized] Dictionary<string, AnimationState> states;
		string playing;

		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			names.Add(newName);
		}

		public AnimationState this[string name]
		{
			get
			{
				if (states == null) states = new Dictionary<string, AnimationState>();
				AnimationState s;
				if (!states.TryGetValue(name, out s) && (names.Contains(name) || (clip != null && clip.name == name)))
					states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool isPlaying { get { return playing != null && isActiveAndEnabled; } }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			if (this[animation] == null) return false;
			playing = animation;
			return true;
		}
		/// <summary>
		/// queue and mode are ignored and the clip starts at once, whereas Unity with
		/// CompleteOthers waits for the other animations to finish before starting it.
		/// </summary>
		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			Play(animation);
			return this[animation];
		}
		public void Stop() { playing = null; }
	}

	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return (float)samples / frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	// 播放中按帧推进；不循环的放完 clip.length 秒就停；物体停用时停下
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float time;
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing && isActiveAndEnabled; } }
		public void Play()
		{
			playing = clip != null;
			time = 0f;
		}
		public void Stop() { playing = false; }

		internal override void Switched(bool on) { if (!on) playing = false; }

		internal void Step(float dt)
		{
			if (!isPlaying) return;
			time += dt;
			if (time < clip.length) return;
			if (loop) time -= clip.length; else Stop();
		}
	}
}
