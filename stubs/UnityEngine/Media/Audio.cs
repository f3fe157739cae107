// Stand-in for Unity's audio: clips keep their samples, an AudioSource plays by time (read from Time.time when asked) and makes no sound.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Copy(this.data, offsetSamples * channels, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        // A clip from a file's bytes: 16-bit or 8-bit PCM WAV keeps its samples; anything else is an empty clip.
        internal static AudioClip FromBytes(string name, byte[] d)
        {
            int channels = 1, rate = 0, bits = 16;
            for (int i = 12; d.Length >= 12 && d[0] == 'R' && d[1] == 'I' && d[2] == 'F' && d[3] == 'F' && i + 8 <= d.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(d, i, 4);
                int len = BitConverter.ToInt32(d, i + 4);
                if (id == "fmt ")
                {
                    channels = Math.Max(1, (int)BitConverter.ToInt16(d, i + 10));
                    rate = BitConverter.ToInt32(d, i + 12);
                    bits = BitConverter.ToInt16(d, i + 22);
                }
                else if (id == "data" && rate > 0 && bits > 0)
                {
                    len = Math.Min(len, d.Length - i - 8);
                    int bytes = bits / 8, count = len / (bytes * channels);
                    AudioClip clip = Create(name, count, channels, rate, false);
                    for (int s = 0; s < count * channels && (bits == 8 || bits == 16); s++)
                    {
                        int o = i + 8 + s * bytes;
                        clip.data[s] = bits == 16 ? BitConverter.ToInt16(d, o) / 32768f : (d[o] - 128) / 128f;
                    }
                    return clip;
                }
                i += 8 + len + (len & 1);
            }
            return Create(name, 0, 1, 44100, false);
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip clipRaw;
        bool playing, paused;
        float startTime, startPos, pausedPos, pitchRaw = 1f, oneShotEnd;

        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        static float Now { get { return Time.time; } }
        float Length { get { return clipRaw != null ? clipRaw.length : 0f; } }

        public AudioClip clip
        {
            get { return clipRaw; }
            set
            {
                if (!ReferenceEquals(value, clipRaw))
                {
                    Stop();
                }
                clipRaw = value;
            }
        }

        public float pitch
        {
            get { return pitchRaw; }
            set
            {
                float t = Position();
                pitchRaw = value;
                if (playing && !paused)
                {
                    Begin(t, 0f);
                }
            }
        }

        float Position()
        {
            if (!playing)
            {
                return pausedPos;
            }
            if (paused)
            {
                return startPos;
            }
            float t = startPos + Math.Max(0f, Now - startTime) * pitchRaw;
            if (loop && Length > 0f)
            {
                return t % Length;
            }
            if (t >= Length)
            {
                playing = false;
                pausedPos = 0f;
                return 0f;
            }
            return t;
        }

        public bool isPlaying { get { Position(); return (playing && !paused) || Now < oneShotEnd; } }

        public float time
        {
            get { return Position(); }
            set
            {
                if (playing && !paused)
                {
                    Begin(value, 0f);
                }
                else if (playing)
                {
                    startPos = value;
                }
                else
                {
                    pausedPos = value;
                }
            }
        }

        void Begin(float pos, float delay)
        {
            playing = clipRaw != null;
            paused = false;
            startPos = pos;
            startTime = Now + delay;
        }

        public void Play() { Begin(paused && playing ? startPos : pausedPos, 0f); pausedPos = 0f; }
        public void PlayDelayed(float delay) { Begin(pausedPos, delay); pausedPos = 0f; }

        /// <summary>
        /// volumeScale is ignored and nothing is mixed. The clip only keeps isPlaying true for its
        /// length divided by the absolute pitch, which is floored at 0.01, whereas Unity plays the
        /// clip at that volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                oneShotEnd = Math.Max(oneShotEnd, Now + clip.length / Math.Max(0.01f, Math.Abs(pitchRaw)));
            }
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                startPos = Position();
                paused = playing;
            }
        }

        public void Stop()
        {
            playing = paused = false;
            pausedPos = 0f;
            oneShotEnd = 0f;
        }

        void OnEnable()
        {
            if (playOnAwake && clipRaw != null)
            {
                Play();
            }
        }

        void OnDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
