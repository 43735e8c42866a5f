// Stand-in for irrKlang.NET (namespace IrrKlang): a sound device that plays nothing. A sound lasts as long as its
// WAV data says (one second for other formats), then finishes and tells its stop receiver on the engine's next Update.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace IrrKlang
{
	public enum SoundOutputDriver
	{
		AutoDetect
	}

	[Flags]
	public enum SoundEngineOptionFlag
	{
		MuteIfNotFocused = 2,
		LoadPlugins = 4,
		Use3DBuffers = 8
	}

	public enum StopEventCause
	{
		SoundFinishedPlaying,
		SoundStoppedByUser
	}

	public interface ISoundStopEventReceiver
	{
		void OnSoundStopped(ISound sound, StopEventCause reason, object userData);
	}

	/// <summary>Nothing is placed in space, so the coordinates are not kept.</summary>
	public class Vector3D
	{
		public Vector3D(float x, float y, float z) { }
	}

	public class ISoundEngine
	{
		#region Fields

		private Dictionary<string, TimeSpan> mMemorySources = new Dictionary<string, TimeSpan>();
		private List<ISound> mSounds = new List<ISound>();

		#endregion

		public ISoundEngine(SoundOutputDriver driver, SoundEngineOptionFlag options) { }

		public void Dispose() { }

		public float Default3DSoundMinDistance { set { } }
		public float SoundVolume { set { } }

		public void SetRolloffFactor(float rolloff) { }

		public void SetListenerPosition(float posX, float posY, float posZ, float lookX, float lookY, float lookZ,
			float velX, float velY, float velZ, float upX, float upY, float upZ) { }

		/// <summary>
		/// Registers a name that Play2D/Play3D then accept in place of a file.
		/// </summary>
		public void AddSoundSourceFromMemory(byte[] data, string name)
		{
			using (var stream = new MemoryStream(data ?? new byte[0]))
				mMemorySources[name] = Length(stream);
		}

		public void RemoveAllSoundSources()
		{
			mMemorySources.Clear();
		}

		/// <summary>
		/// Null when the name is neither a registered source nor an existing file.
		/// </summary>
		public ISound Play2D(string name)
		{
			TimeSpan length;
			if (!mMemorySources.TryGetValue(name, out length))
			{
				string path = File.Exists(name) ? name : name.Replace('\\', Path.DirectorySeparatorChar);
				if (!File.Exists(path)) return null;
				using (var stream = File.OpenRead(path))
					length = Length(stream);
			}
			var sound = new ISound(length);
			mSounds.Add(sound);
			return sound;
		}

		public ISound Play3D(string name, float posX, float posY, float posZ)
		{
			return Play2D(name);
		}

		public void StopAllSounds()
		{
			foreach (var sound in mSounds)
				sound.mStopped = true;
		}

		/// <summary>
		/// Drops the finished sounds, then tells their receivers (which may start new sounds).
		/// </summary>
		public void Update()
		{
			var finished = mSounds.FindAll(s => s.Finished);
			mSounds.RemoveAll(s => s.Finished);
			foreach (var sound in finished)
				if (sound.mReceiver != null)
					sound.mReceiver.OnSoundStopped(sound,
						sound.mStopped ? StopEventCause.SoundStoppedByUser : StopEventCause.SoundFinishedPlaying, null);
		}

		/// <summary>
		/// Playing time of RIFF WAVE data (data chunk size / byte rate); one second for anything else.
		/// </summary>
		private static TimeSpan Length(Stream stream)
		{
			try
			{
				var reader = new BinaryReader(stream);
				if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF") return TimeSpan.FromSeconds(1);
				reader.ReadBytes(8);
				int byteRate = 0;
				while (stream.Position + 8 <= stream.Length)
				{
					string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
					int size = reader.ReadInt32();
					if (id == "data" && byteRate > 0) return TimeSpan.FromSeconds((double)size / byteRate);
					long next = stream.Position + size + (size & 1);
					if (id == "fmt ") { reader.ReadBytes(8); byteRate = reader.ReadInt32(); }
					stream.Position = next;
				}
			}
			catch (Exception) { }
			return TimeSpan.FromSeconds(1);
		}
	}

	public class ISound : IDisposable
	{
		#region Fields

		private TimeSpan mLength;
		private Stopwatch mClock = Stopwatch.StartNew();
		internal bool mStopped;
		internal ISoundStopEventReceiver mReceiver;

		#endregion

		internal ISound(TimeSpan length) { mLength = length; }

		public float Volume { set { } }
		public Vector3D Velocity { set { } }

		/// <summary>
		/// A paused sound does not advance towards its end.
		/// </summary>
		public bool Paused
		{
			get { return !mClock.IsRunning; }
			set { if (value) mClock.Stop(); else mClock.Start(); }
		}

		public bool Finished
		{
			get { return mStopped || mClock.Elapsed >= mLength; }
		}

		public void setSoundStopEventReceiver(ISoundStopEventReceiver receiver)
		{
			mReceiver = receiver;
		}

		/// <summary>
		/// Ends the sound; its receiver hears of it at the engine's next Update.
		/// </summary>
		public void Stop()
		{
			mStopped = true;
		}

		/// <summary>
		/// Releases this handle only: the sound plays on to its end.
		/// </summary>
		public void Dispose() { }
	}
}
