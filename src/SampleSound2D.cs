using System.Collections.Generic;
using UnityEngine;

/// <summary> Resolves a sound key to its clip, start delay, volume and loop flag. </summary>
public delegate AudioClip Key2Audio(string key, out float delay, out float volume, out bool loop);

/// <summary> Resolves a sound key to its clip only. </summary>
public delegate AudioClip Key2AudioNoParam(string key);

/// <summary>
/// Plays 2D sound effects by key on AudioSources of a hidden object kept across scenes. The key is
/// resolved by OnKey2Audio, or by OnKey2AudioNoParam with delay 0, full volume and no loop.
/// </summary>
public class SampleSound2D : MonoBehaviour
{
    public static Key2Audio OnKey2Audio;
    public static Key2AudioNoParam OnKey2AudioNoParam;

    private static SampleSound2D sPlayer;
    private List<AudioSource> mLis_Source = new List<AudioSource>();

    public static void PlayEffect(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        AudioClip clip = null;
        float delay = 0f, volume = 1f;
        bool loop = false;
        if (OnKey2Audio != null)
        {
            clip = OnKey2Audio(key, out delay, out volume, out loop);
        }
        else if (OnKey2AudioNoParam != null)
        {
            clip = OnKey2AudioNoParam(key);
        }
        if (clip == null)
        {
            Debug.LogWarning("SampleSound2D: no sound for key " + key);
            return;
        }
        if (sPlayer == null)
        {
            GameObject go = new GameObject("[SampleSound2D]");
            DontDestroyOnLoad(go);
            sPlayer = go.AddComponent<SampleSound2D>();
        }
        sPlayer.Play(clip, delay, volume, loop);
    }

    private void Play(AudioClip clip, float delay, float volume, bool loop)
    {
        // A source that has finished is reused; otherwise another one is added.
        AudioSource source = mLis_Source.Find(s => s != null && !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.spatialBlend = 0f;
            mLis_Source.Add(source);
        }
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        if (delay > 0f)
        {
            source.PlayDelayed(delay);
        }
        else
        {
            source.Play();
        }
    }
}

/// <summary>
/// The game's key lookup for SampleSound2D: a SoundTemplate row gives the clip path under
/// Resources, the delay, the volume and the loop flag.
/// </summary>
public static class Sound2DKey2AudioProxy
{
    public static AudioClip OnKey2Audio(string key, out float delay, out float volume, out bool loop)
    {
        SoundTemplate temp = SoundTemplate.Tem(key);
        delay = 0f;
        volume = 1f;
        loop = false;
        if (temp == null)
        {
            return null;
        }
        delay = temp.Delay;
        volume = temp.volume;
        loop = temp.IsLoop;
        return Resources.Load<AudioClip>(temp.ClipPath);
    }

    public static AudioClip OnKey2AudioNoParam(string key)
    {
        float delay, volume;
        bool loop;
        return OnKey2Audio(key, out delay, out volume, out loop);
    }
}
