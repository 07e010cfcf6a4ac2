// Stand-in for Unity's audio: nothing is heard; a played sound prints "[sound] NAME".

namespace UnityEngine
{
    /// <summary>A sound asset: only its name matters here.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>Plays clips by printing their names.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play()
        {
            if (clip != null) Debug.Log("[sound] " + clip.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            Debug.Log("[sound] " + clip.name);
        }
    }

    /// <summary>The ears of the scene; volume is the master volume.</summary>
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
