// Stand-in of the Unity engine (UnityEngine.AudioSource, AudioClip, AudioListener), written from the callers in src/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Plays no sound: the clip length comes from the WAV header, and a source's time and isPlaying
	// advance with the frames (EngineLoop.AdvanceAudio).
	public sealed class AudioClip : Object
	{
		internal int m_Samples, m_Frequency = 44100, m_Channels = 1;

		AudioClip() { }

		public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

		public bool UnloadAudioData() => true;

		// AssetBundle's .wav entries: channels, frequency and sample count from the RIFF header
		internal static AudioClip FromWav(string name, byte[] wav)
		{
			var c = new AudioClip();
			c.name = name;
			if (wav == null || wav.Length < 12 || wav[0] != 'R' || wav[1] != 'I' || wav[2] != 'F' || wav[3] != 'F') return c;
			int bits = 16, pos = 12;
			while (pos + 8 <= wav.Length)
			{
				string id = System.Text.Encoding.ASCII.GetString(wav, pos, 4);
				int size = BitConverter.ToInt32(wav, pos + 4);
				int body = pos + 8;
				if (id == "fmt " && body + 16 <= wav.Length)
				{
					c.m_Channels = Math.Max(1, (int)BitConverter.ToUInt16(wav, body + 2));
					c.m_Frequency = BitConverter.ToInt32(wav, body + 4);
					bits = BitConverter.ToUInt16(wav, body + 14);
				}
				else if (id == "data")
				{
					long bytes = Math.Min((long)(uint)size, wav.Length - body);
					int frame = c.m_Channels * Math.Max(1, bits / 8);
					c.m_Samples = (int)(bytes / frame);
				}
				if (size < 0) break;
				pos = body + size + (size & 1);
			}
			return c;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		internal AudioClip m_Clip;
		internal float m_Volume = 1f;
		internal bool m_Loop;
		internal float m_Time;
		internal bool m_TimeSet;     // time was set since the last Play: Play starts there
		internal bool m_Playing, m_Paused;
		internal List<float> m_OneShots = new List<float>();   // seconds left of each PlayOneShot

		static readonly List<AudioSource> s_Sounding = new List<AudioSource>();

		public AudioClip clip
		{
			get => m_Clip;
			set
			{
				if (ReferenceEquals(m_Clip, value)) return;
				m_Clip = value;
				m_Time = 0f;
				m_TimeSet = false;
			}
		}

		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public bool loop { get => m_Loop; set => m_Loop = value; }

		public float time
		{
			get => m_Time;
			set
			{
				float len = m_Clip != null ? m_Clip.length : 0f;
				m_Time = Mathf.Clamp(value, 0f, len);
				m_TimeSet = true;
			}
		}

		// (a clone of a sounding source is silent until played)
		public bool isPlaying => !m_Paused && (m_Playing || m_OneShots.Count > 0) && isActiveAndEnabled && s_Sounding.Contains(this);

		public void Play()
		{
			if (m_Clip == null || !isActiveAndEnabled) return;
			if (!m_TimeSet) m_Time = 0f;
			m_TimeSet = false;
			m_Playing = true;
			m_Paused = false;
			Sound(this);
		}

		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !isActiveAndEnabled) return;
			m_OneShots.Add(clip.length);
			Sound(this);
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
			m_TimeSet = false;
			m_OneShots.Clear();
		}

		public void Pause()
		{
			if (m_Playing || m_OneShots.Count > 0) m_Paused = true;
		}

		public void UnPause() => m_Paused = false;

		static void Sound(AudioSource s)
		{
			if (!s_Sounding.Contains(s)) s_Sounding.Add(s);
		}

		// advances every sounding source by dt seconds of unscaled time
		internal static void Advance(float dt)
		{
			foreach (var s in s_Sounding.ToArray())
			{
				if (s.m_Destroyed || !s.isActiveAndEnabled)
				{
					// a disabled source or inactive object stops, as in Unity
					s.m_Playing = false;
					s.m_Paused = false;
					s.m_OneShots.Clear();
				}
				if (!s.m_Playing && s.m_OneShots.Count == 0)
				{
					s_Sounding.Remove(s);
					continue;
				}
				if (s.m_Paused) continue;
				for (int i = s.m_OneShots.Count - 1; i >= 0; i--)
				{
					s.m_OneShots[i] -= dt;
					if (s.m_OneShots[i] <= 0f) s.m_OneShots.RemoveAt(i);
				}
				if (!s.m_Playing) continue;
				float len = s.m_Clip != null ? s.m_Clip.length : 0f;
				s.m_Time += dt;
				if (s.m_Time >= len)
				{
					if (s.m_Loop && len > 0f) s.m_Time %= len;
					else if (s.m_Loop) s.m_Time = 0f;
					else
					{
						s.m_Playing = false;
						s.m_Time = 0f;
					}
				}
			}
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
