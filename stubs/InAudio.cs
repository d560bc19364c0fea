// Stand-in for the InAudio audio middleware (global namespace): sounds are printed, music groups keep playing state and volume, and fades really move the volume.
using UnityEngine;
using InAudioLeanTween;

public class InAudioNode : MonoBehaviour { }

public class AudioParameters
{
    public float Volume;
    /// <summary>
    /// Only the volume is kept here; the pitch and the other arguments are dropped, where InAudio's
    /// parameters keep them.
    /// </summary>
    public AudioParameters(float volume, float pitch, float a, float b, object c) { Volume = volume; }
}

public class InMusicGroup : MonoBehaviour
{
    internal bool playing, stopAtEnd, fading;
    internal float volume, from, to, duration, elapsed;
    public float Volume => volume; // host/test side: the group's current volume

    internal void Fade(float target, float time, bool stop)
    {
        from = volume; to = target; duration = time; elapsed = 0; stopAtEnd = stop; fading = true;
        if (time <= 0) Step(0);
    }

    void Update() { if (fading) Step(Time.deltaTime); }

    void Step(float dt)
    {
        elapsed += dt;
        float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        volume = from + (to - from) * t;
        if (t < 1) return;
        fading = false;
        if (stopAtEnd) { playing = false; Engine.Print("Music: " + gameObject.name + " stopped"); }
    }
}

public static class InAudio
{
    public static void Play(GameObject go, InAudioNode node, AudioParameters p)
    {
        Engine.Print("Audio: play " + node.gameObject.name + " on " + go.name + " volume=" + p.Volume.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    public static class Music
    {
        public static void PlayWithFadeIn(InMusicGroup g, float targetVolume, float duration, LeanTweenType ease)
        {
            if (!g.playing) { g.playing = true; g.volume = 0; Engine.Print("Music: " + g.gameObject.name + " started"); }
            g.Fade(targetVolume, duration, false);
        }

        public static void FadeAndStop(InMusicGroup g, float targetVolume, float duration, LeanTweenType ease)
        {
            if (g.playing) g.Fade(targetVolume, duration, true);
        }

        public static void SetVolume(InMusicGroup g, float volume)
        {
            g.volume = volume;
            if (!g.stopAtEnd) g.fading = false;
        }

        public static bool IsPlaying(InMusicGroup g) => g.playing;
    }
}
