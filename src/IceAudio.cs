/*
 * Plays clips from the clips array by index. It reuses the AudioSource that holds a clip or adds
 * one on first Play, and applies one mute flag to every source.
 */
using UnityEngine;

// 按编号播放音效：每个 clip 一个 AudioSource（用到时才创建），SoundOff 时全部静音
public class IceAudio : MonoBehaviour
{
    public AudioClip[] clips;
    private bool soundOff;

    void Awake()
    {
        soundOff = LocalDB.soundOff;
    }

    AudioSource Source(int id, bool create)
    {
        // A missing array or an id out of range gives null, so Play and Stop then do nothing.
        if (clips == null || id < 0 || id >= clips.Length) return null;
        foreach (AudioSource s in GetComponents<AudioSource>())
            if (s.clip == clips[id]) return s;
        // Stop passes false, so stopping a clip that never played adds no source.
        if (!create) return null;
        AudioSource src = gameObject.AddComponent<AudioSource>();
        src.clip = clips[id];
        return src;
    }

    public void Play(int id, bool loop)
    {
        AudioSource s = Source(id, true);
        if (s == null) return;
        s.loop = loop;
        // Setting mute on each play means newly added sources follow the current flag.
        s.mute = soundOff;
        s.Play();
    }

    public void Stop(int id)
    {
        AudioSource s = Source(id, false);
        if (s != null) s.Stop();
    }

    public bool SoundOff
    {
        set
        {
            soundOff = value;
            foreach (AudioSource s in GetComponents<AudioSource>())
                s.mute = value;
        }
    }
}
