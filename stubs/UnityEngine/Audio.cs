// Stand-in for Unity's audio: clips (length read from a WAV header), sources that play over game
// time with no sound out, and a mixer with its exposed volume parameters.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioType { WAV = 20 }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A clip from a WAV file's bytes; other formats give a clip of unknown (zero) length.</summary>
        internal static AudioClip FromFile(byte[] data)
        {
            var clip = new AudioClip();
            if (data.Length >= 44 && data[0] == 'R' && data[8] == 'W')
            {
                int pos = 12, byteRate = 0;
                while (pos + 8 <= data.Length)
                {
                    var id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
                    int size = BitConverter.ToInt32(data, pos + 4);
                    if (id == "fmt ") byteRate = BitConverter.ToInt32(data, pos + 16);
                    if (id == "data" && byteRate > 0) clip.length = (float)size / byteRate;
                    pos += 8 + size + (size & 1);
                }
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] float startedAt = -1;

        /// <summary>True from Play until Stop, or until a clip that does not loop has run its length.</summary>
        public bool isPlaying => startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length);
        public void Play() => startedAt = Time.time;
        public void Stop() => startedAt = -1;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [SerializeField] string[] exposedParameters = new string[0];
        [NonSerialized] readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>Sets an exposed parameter; false for a name the mixer does not expose.</summary>
        public bool SetFloat(string name, float value)
        {
            if (Array.IndexOf(exposedParameters, name) < 0) return false;
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            value = values.TryGetValue(name, out var v) ? v : 0;
            return Array.IndexOf(exposedParameters, name) >= 0;
        }
    }
}
