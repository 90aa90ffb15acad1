using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the game's music (looping clips) and sounds (one-shot clips) through AudioSources under one kept object.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    public bool onMusic = true;
    public bool onSound = true;
    public AudioClip startClip, UIMenuBackgroundClip, pipeidaojishi, comeonClip, resultClip, races, idleClip;
    public AudioClip time_ready, time_go, jiasuban, useenergy, longjuanfeng, switchSpeedFail, prizeOpen, prizeGet;
    public AudioClip gameCityBg, gameCityBtn, gameCityStart, gameCityGet, gameCityGet1, gameCityWin;
    public AudioClip[] npcClips = new AudioClip[0];
    private List<AudioSource> m_listSources = new List<AudioSource>();
    private float m_fVolumeScale = 1f;

    public static AudioManager GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    /// <summary>Gives every clip the game names a (silent) clip, and the npc voices up to the highest id used; takes the
    /// saved music and sound switches.</summary>
    public void Initialize()
    {
        onMusic = APP.AppConfig.g_pInfo.IsMusicOn();
        onSound = APP.AppConfig.g_pInfo.IsEffectOn();
        foreach (FieldInfo f in GetType().GetFields())
        {
            if (f.FieldType == typeof(AudioClip) && f.GetValue(this) == null)
                f.SetValue(this, new AudioClip { name = f.Name });
        }
        if (npcClips.Length == 0)
        {
            npcClips = new AudioClip[68];
            for (int i = 0; i < npcClips.Length; i++)
                npcClips[i] = new AudioClip { name = "npc" + i };
        }
    }

    /// <summary>A looping clip is music, a one-shot clip a sound; each plays only while its switch is on.</summary>
    public AudioSource Play(AudioClip clip, Vector3 pos, bool loop = false, float delay = 0f, float volume = 1f)
    {
        if (clip == null || (loop ? !onMusic : !onSound))
            return null;
        GameObject go = new GameObject(clip.name);
        go.transform.parent = transform;
        go.transform.position = pos;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.volume = volume * m_fVolumeScale;
        source.Play();
        m_listSources.Add(source);
        if (!loop)
            Destroy(go, delay + Mathf.Max(clip.length, 0.1f));
        return source;
    }

    public void StopPlay(AudioClip clip)
    {
        foreach (AudioSource source in m_listSources.ToArray())
        {
            if (source == null)
                m_listSources.Remove(source);
            else if (source.clip == clip)
            {
                source.Stop();
                m_listSources.Remove(source);
                Destroy(source.gameObject);
            }
        }
    }

    public void PlayNpcClip(int nId)
    {
        if (nId >= 0 && nId < npcClips.Length)
            Play(npcClips[nId], Vector3.zero, false);
    }

    public void StopPlayNpcClip(int nId)
    {
        if (nId >= 0 && nId < npcClips.Length)
            StopPlay(npcClips[nId]);
    }

    /// <summary>Lowers what plays, e.g. while a voice speaks.</summary>
    public void ChangeSoundVolume(float fScale)
    {
        foreach (AudioSource source in m_listSources)
        {
            if (source != null)
                source.volume = source.volume / m_fVolumeScale * fScale;
        }
        m_fVolumeScale = fScale;
    }

    public void ResetSoundVolume()
    {
        ChangeSoundVolume(1f);
    }
}
