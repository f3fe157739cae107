/*
 * Central audio service. Awake adds a default AudioListener, creates a child MusicAudio for music
 * and a child AudioSource for voice, and creates the pool lists. Effects use pooled SoundAudio
 * components: GetSoundAudio reuses or creates one, DestorySound returns it, and PlaySound caps how
 * many are in use. LoadSound loads AudioClips through LoaderManager and caches them by URL, and
 * MusicAudio reads that cache back through GetAudioClip. While a voice plays, isVoicePlaying is
 * true and both audio classes lower their volume. Update clears the voice and fires its callback
 * once the source stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	private AudioSource voiceSource;
	private AudioClip voiceClip;

	private MusicAudio musicAudio;
	private float _soundVolume = 1f;
	private float _voiceVolume = 1f;
	/// <summary>
	/// Compared with soundUsed.Count, so at most 10 effects play at once.
	/// </summary>
	private uint maxSoundCount = 10;
	public float _musicVolume = 0.6f;
	private bool _muteSound = false;
	private List<SoundAudio> soundSourcePool;
	/// <summary>
	/// Only these instances are updated by the SoundVolume and MuteSound setters.
	/// </summary>
	private List<SoundAudio> soundUsed; //已经被使用

	private Dictionary<string, AudioClip> soundResources;

	public bool isVoicePlaying
	{
		// Requires both an assigned clip and a playing source. Once Update clears the clip this is
		// false even before the next voice starts.
		get { return voiceClip != null && voiceSource.isPlaying; }
	}

	public bool isPause = false;

	AudioListener mDefaultAudioListener;
	AudioListener mActorAudioListener;

	protected override void Awake()
	{
		base.Awake();

		// Create default listener
		mDefaultAudioListener = this.gameObject.AddComponent<AudioListener>();
		soundSourcePool = new List<SoundAudio>();
		soundUsed = new List<SoundAudio>();
		soundResources = new Dictionary<string, AudioClip>();
		CreateMusicGameObject();
		CreateSoundGameObject();
	}

	protected void ActiveCameraAudioListner()
	{
		if (mActorAudioListener != null)
		{
			mActorAudioListener.enabled = false;
		}
		mDefaultAudioListener.enabled = true;
	}

	/// <summary>
	/// Moves listening to the actor and disables the default listener. Passing null restores the
	/// default listener. A previous actor's listener is disabled only when it is on a different
	/// object.
	/// </summary>
	public void AttachAudioListener(GameObject actor)
	{
		if (actor != null)
		{
			if (mActorAudioListener != null && actor != mActorAudioListener.gameObject)
			{
				mActorAudioListener.enabled = false;
			}
			mDefaultAudioListener.enabled = false;
			mActorAudioListener = actor.GetComponent<AudioListener>();
			if (mActorAudioListener == null)
			{
				mActorAudioListener = actor.AddComponent<AudioListener>();
			}
			else
			{
				mActorAudioListener.enabled = true;
			}
		}
		else
		{
			ActiveCameraAudioListner();
		}
	}

	private void CreateMusicGameObject()
	{
		GameObject musicObject = new GameObject("BackMusic");
		musicObject.transform.SetParent(this.gameObject.transform);
		musicAudio = musicObject.AddComponent<MusicAudio>();
	}

	private void CreateSoundGameObject()
	{
		GameObject soundObject = new GameObject("Sound");
		soundObject.transform.SetParent(this.gameObject.transform);
		voiceSource = soundObject.AddComponent<AudioSource>();
	}

	public SoundAudio GetSoundAudio()
	{
		if (soundSourcePool.Count > 0)
		{
			SoundAudio soundEntity = soundSourcePool[0];
			// Sources come back disabled from DestorySound, so they are re-enabled when handed
			// out. The oldest pooled entry is taken first.
			soundEntity.soundSource.enabled = true;
			soundSourcePool.RemoveAt(0);
			soundUsed.Add(soundEntity);
			return soundEntity;
		}
		// 没有找到一个可用的播放器，new一个新的
		GameObject soundObject = new GameObject("sound");
		soundObject.transform.SetParent(this.gameObject.transform);
		SoundAudio newSoundAudio = soundObject.AddComponent(typeof(SoundAudio)) as SoundAudio;
		soundUsed.Add(newSoundAudio);
		return newSoundAudio;
	}

	/// <summary>
	/// The Contains checks keep an entry from being in the pool twice when it is released more than
	/// once.
	/// </summary>
	public void DestorySound(SoundAudio soundEntity)
	{
		if (soundUsed.Contains(soundEntity))
			soundUsed.Remove(soundEntity);

		soundEntity.soundSource.clip = null;
		soundEntity.soundSource.enabled = false;
		soundEntity.soundSource.mute = false;
		if (!soundSourcePool.Contains(soundEntity))
			soundSourcePool.Add(soundEntity);
	}


	void Update()
	{
		// Fires once per voice, because voiceClip is null afterward. This also runs after
		// StopVoice. The callback is not cleared and is replaced by the next PlayVoice.
		if (voiceClip != null && !voiceSource.isPlaying)
		{
			voiceClip = null;
			voiceSource.clip = null;

			if (onPlayVoiceEnd != null)
				onPlayVoiceEnd.Invoke();
		}
	}

	/// <summary>
	/// 播放音乐
	/// </summary>
	/// <param name="musicName"></param>
	/// <param name="loop"></param>
	/// <param name="fadeInOut"></param>
	public void PlayMusic(string musicName, bool loop = true, bool fadeInOut = true)
	{
		// While music is disabled or muted the name is remembered. Unmuting through MuteMusic
		// replays it with the default loop and fade settings.
		if (!BaseSettings.musicEnabled || MuteMusic)
		{
			cachedMusicName = musicName;
			return;
		}
		cachedMusicName = null;

		Action<AudioClip> resolveCall = (resClip) =>
		{
			if (resClip == null)
				return;
			musicAudio.musicVolume = MusicVolume;
			musicAudio.PlayMusic(musicName, loop, fadeInOut, () =>
			{
				musicAudio.audioSource.time = 0;
			});
		};

		// Loaded with caching on, so MusicAudio.PlayMusic finds the clip through GetAudioClip. A
		// failed load calls back with null and nothing plays.
		LoadSound(ResUrl.GetMousicAB(musicName), resolveCall);
	}

	public delegate void OnPlayVoiceEnd();
	private OnPlayVoiceEnd onPlayVoiceEnd;

	public void PlayVoice(byte[] voiceBytes, float volume)
	{
		// Reads 16-bit little-endian signed samples and plays them as a mono 8000 Hz clip. Bytes
		// 0x00, 0x80 give -32768, which becomes -1.0. The array must have an even length, or the
		// last read goes past its end and throws.
		var floats = new float[voiceBytes.Length / 2];
		int voiceIndex = 0;
		int index = 0;
		while (voiceIndex < voiceBytes.Length)
		{
			short srcSample = (short)((voiceBytes[voiceIndex + 1] << 8) | voiceBytes[voiceIndex]);
			float sample = ((float)srcSample) / 32768;
			floats[index] = sample;

			voiceIndex += 2;
			index++;
		}

		var audioClip = AudioClip.Create("Voice", floats.Length, 1, 8000, false);
		audioClip.SetData(floats, 0);
		// The generated clip is destroyed by the end callback that Update fires when playback
		// stops.
		SoundManager.Instance.PlayVoice(audioClip, volume, () => Destroy(audioClip));
	}

	public void PlayVoice(AudioClip clip, float volume, OnPlayVoiceEnd callback = null)
	{
		// Replaces any current voice and callback. The replaced callback is never invoked. A
		// spatialBlend of 0 plays the voice fully 2D.
		onPlayVoiceEnd = callback;
		voiceClip = clip;
		voiceSource.clip = clip;
		voiceSource.volume = volume;
		voiceSource.spatialBlend = 0;
		voiceSource.Play();
	}

	public void StopVoice()
	{
		voiceSource.Stop();
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="soundName"></param>
	/// <param name="loop"></param>
	/// <param name="delayed"></param>
	/// <param name="volumAtten"></param>
	/// <returns></returns>
	public SoundAudio PlaySound(string soundName, bool loop = false, float delayed = 0, float volumAtten = 1)
	{
		// Returns null when paused, when the name is empty, when effects are disabled, when muted,
		// or when the cap is reached. The level is the global volume times volumAtten, so 0.8 ×
		// 0.5 = 0.4.
		if (isPause || string.IsNullOrEmpty(soundName) || !BaseSettings.soundEnabled)
			return null;

		if (_muteSound && SoundVolume == 0) return null;
		if (_muteSound) return null;

		if (soundUsed.Count >= maxSoundCount)
		{
			return null;
		}

		SoundAudio soundAudio = GetSoundAudio();
		soundAudio.PlaySound(soundName, this._soundVolume * volumAtten, loop, delayed);
		return soundAudio;
	}

	public void StopMusic(bool fadeOut = true)
	{
		musicAudio.StopMusic(fadeOut);
	}

	bool muteSoundBefore = false;
	bool muteMusicBefore = false;
	public void PauseAudio()
	{
		// The guard keeps a second pause from overwriting the saved mute states, so ResumeAudio
		// restores the user's settings rather than simply unmuting.
		if (!isPause)
		{
			isPause = true;
			muteSoundBefore = MuteSound;
			muteMusicBefore = MuteMusic;
			MuteSound = true;
			MuteMusic = true;
			voiceSource.mute = true;
		}
	}

	public void ResumeAudio()
	{
		if (isPause)
		{
			isPause = false;
			MuteSound = muteSoundBefore;
			// Unmuting music here replays any track requested during the pause, through
			// cachedMusicName.
			MuteMusic = muteMusicBefore;
			voiceSource.mute = false;
		}
	}



	public float VoiceVolume
	{
		get
		{
			return this._voiceVolume;
		}
		set
		{
			if (this._voiceVolume != value)
			{
				this._voiceVolume = value;
				voiceSource.volume = this._voiceVolume;
			}
		}
	}

	/// <summary>
	/// 音效音量
	/// </summary>
	public float SoundVolume
	{
		get
		{
			return this._soundVolume;
		}
		set
		{
			if (this._soundVolume != value)
			{
				// Every active sound gets the new global value, which discards its own volumAtten.
				// Pooled sounds pick the value up on their next PlaySound.
				this._soundVolume = value;
				int count = this.soundUsed.Count;
				for (int i = 0; i < count; ++i)
				{
					SoundAudio soundEntity = soundUsed[i];
					soundEntity.soundVolume = soundEntity.soundSource.volume = this._soundVolume;
				}
			}
		}
	}


	/// <summary>
	/// 背景音乐音量
	/// </summary>
	public float MusicVolume
	{
		get
		{
			return this._musicVolume;
		}

		set
		{
			this._musicVolume = value;
			musicAudio.musicVolume = this._musicVolume;
		}
	}

	/// <summary>
	/// 静音（音效）
	/// </summary>
	public bool MuteSound
	{
		get
		{
			return this._muteSound;
		}

		set
		{
			this._muteSound = value;
			// Only active sounds are muted. Pooled ones have mute cleared by DestorySound, and
			// PlaySound refuses new sounds while muted.
			int count = this.soundUsed.Count;
			for (int i = 0; i < count; ++i)
			{
				SoundAudio soundEntity = soundUsed[i];
				soundEntity.soundSource.mute = this._muteSound;
			}
		}
	}

	/// <summary>
	/// 静音（背景音乐）
	/// </summary>
	public bool MuteMusic
	{
		get
		{
			return musicAudio.mute;
		}
		set
		{
			musicAudio.mute = value;
			// PlayMusic checks musicEnabled again, so a pending track stays pending while music is
			// disabled.
			if (!value && cachedMusicName != null)
			{
				PlayMusic(cachedMusicName);
			}
		}
	}

	////////////////////////// 内部音效资源管理区 ////////////////////////////////
	public BaseSoundAudio mainSoundAudio;

	/// <summary>
	/// Copied onto each load task that LoadSound starts.
	/// </summary>
	public bool allowLoadFromWebServer = false;

	/// <summary>
	/// 获取音效
	/// </summary>
	/// <param name="url"></param>
	/// <returns></returns>
	public AudioClip GetAudioClip(string url)
	{
		AudioClip res = null;
		soundResources.TryGetValue(url, out res);
		return res;
	}

	/// <summary>
	/// 加载音效url
	/// </summary>
	/// <param name="url"></param>
	public void LoadSound(string url, Action<AudioClip> finishCall, bool cache = true)
	{
		AudioClip res = null;
		soundResources.TryGetValue(url, out res);

		if (res != null)
		{
			if (finishCall != null)
				finishCall(res);
			return;
		}

		LoadTaskItem task = LoaderManager.Instance.Load(url, (ab, args) =>
		{
			if (ab != null && ab.isDone)
			{
				AudioClip clip = ab.GetAsset<AudioClip>();
				if (clip != null)
				{
					if (cache)
						soundResources[url] = clip;
					if (finishCall != null) finishCall(clip);
					return;
				}
			}
			// A bundle that fails or holds no clip still calls back, with null.
			if (finishCall != null) finishCall(null);
		});

		task.loadFromCacheOrWebServer = allowLoadFromWebServer;
	}

	public void ReleaseSounds()
	{
		// After this, MusicAudio.GetAudioClip returns null for every URL until the clips are
		// loaded again.
		soundResources.Clear();
	}

	/// <summary>
	/// Null when no music request is pending.
	/// </summary>
	string cachedMusicName;
}
