// Stand-in for the Unity engine (UnityEngine.dll): the microphone, a device that can't be had here.
// The WAV file that the environment variable MICROPHONE_WAV names is heard as it plays in engine time.
using System;
using System.Collections.Generic;
using NAudio.Wave;

namespace UnityEngine
{
    public static class Microphone
    {
        static string path;
        static float[] sound;
        static int rate;
        static AudioClip recording;

        /// <summary>One device while a WAV file is set, none otherwise.</summary>
        public static string[] devices
        {
            get { return Load() ? new[] { path } : new string[0]; }
        }

        /// <summary>Zero and zero: the device records at any rate.</summary>
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = maxFreq = 0;
        }

        /// <summary>A looping clip of lengthSec seconds that fills with the file, at the clip's rate, from now on (silence after its end).</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = Load() ? new AudioClip(sound, rate, frequency, lengthSec * frequency) : null;
            return recording;
        }

        /// <summary>The write head in the clip.</summary>
        public static int GetPosition(string deviceName)
        {
            return recording == null ? 0 : recording.Fill();
        }

        static bool Load()
        {
            string file = Environment.GetEnvironmentVariable("MICROPHONE_WAV");
            if (string.IsNullOrEmpty(file))
            {
                return false;
            }
            if (file != path)
            {
                using (var reader = new WaveFileReader(file))
                {
                    var samples = reader.ToSampleProvider();
                    if (samples.WaveFormat.Channels == 2)
                    {
                        samples = samples.ToMono();
                    }
                    var all = new List<float>();
                    var buffer = new float[4096];
                    for (int n; (n = samples.Read(buffer)) > 0;)
                    {
                        all.AddRange(new ArraySegment<float>(buffer, 0, n));
                    }
                    sound = all.ToArray();
                    rate = reader.WaveFormat.SampleRate;
                }
                path = file;
            }
            return true;
        }
    }

    public sealed class AudioClip : Object
    {
        readonly float[] sound;
        readonly float[] data;
        readonly int rate;
        readonly int frequency;
        readonly double start = Engine.now;
        long written;

        internal AudioClip(float[] sound, int rate, int frequency, int samples)
        {
            this.sound = sound;
            this.rate = rate;
            this.frequency = frequency;
            data = new float[samples];
        }

        public int samples { get { return data.Length; } }

        /// <summary>Copies the samples from offsetSamples on into data, wrapping around the clip's end.</summary>
        public bool GetData(float[] buffer, int offsetSamples)
        {
            Fill();
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = data[(offsetSamples + i) % data.Length];
            }
            return true;
        }

        /// <summary>Writes what the device heard up to now; returns the write head.</summary>
        internal int Fill()
        {
            for (long heard = (long) ((Engine.now - start) * frequency); written < heard; written++)
            {
                long at = written * rate / frequency;
                data[written % data.Length] = at < sound.Length ? sound[at] : 0;
            }
            return (int) (written % data.Length);
        }
    }
}
