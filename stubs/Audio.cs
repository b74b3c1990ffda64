// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener) and the imported-only UnityEngine.Audio and
// UnityEngine.Serialization namespaces; not a sound device. A source plays for its clip's length, or until stopped
// when looping; one-shots are kept where a run can see them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public float maxDistance { get; set; } = 500f;
        public float spatialBlend { get; set; }
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying => playing && clip != null && isActiveAndEnabled && (loop || Time.unscaledTime - startedAt < clip.length);

        /// <summary>A disabled source or one on an inactive object does not play.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled) return;
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (isActiveAndEnabled && clip != null) oneShots.Add(clip);
        }

        /// <summary>A one-shot source at that point, removed when the clip is over.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
