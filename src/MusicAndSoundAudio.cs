/*
 * MusicAudio plays background music on one AudioSource: PlayMusic looks the clip up in
 * SoundManager's cache, fades out any track already playing with a TweenVolume, and FadeInStart
 * then assigns the clip, plays it and fades the volume up. Tween completion is routed by method
 * name through callWhenFinished and eventReceiver, so FadeInStart, StopMusicAudio and
 * OnMusicVolumeEnd must keep their names. SoundAudio is a pooled effect player: SoundPlay asks
 * SoundManager.LoadSound for the clip, and Update detects when a non-looping clip has ended and
 * either releases it back to the pool or stops it. Both classes poll SoundManager every frame to
 * lower their volume while a voice is playing.
 */
using System;
using UnityEngine;
using XLua;

public class MusicAudio : MonoBehaviour
{
	private string m_musicName;
	private string m_lastMusicUrl;

	/// <summary>
	/// Target level for fades and for the per-frame volume in Update; it stays 0.4 until
	/// SoundManager assigns musicVolume.
	/// </summary>
	private float m_musicVolume = 0.4f;
	private bool m_musicLoop;
	public float fadeInTime = 1f;
	private bool m_fadeInOut;

	private AudioSource m_Audio;

	private AudioClip m_musicClip;

	/// <summary>
	/// Set by Pause and cleared by Play; while it is set, PlayMusic ignores requests and Update
	/// stops adjusting the volume.
	/// </summary>
	private bool m_pause;

	public delegate void ON_MUSIC_BEING();

	private ON_MUSIC_BEING OnMusicBegin;

	public void Awake()
	{
		if(m_Audio == null)
		{
			m_Audio = this.gameObject.AddComponent<AudioSource>();
		}
	}

	public AudioSource audioSource
	{
		get
		{
			return m_Audio;
		}
	}

	/// <summary>
	/// Requests made while paused or muted are dropped and not remembered here. A request for the
	/// name already playing does nothing, so repeated calls don't restart the track.
	/// </summary>
	public void PlayMusic(string musicName,bool loop = true,bool fadeInOut = true,ON_MUSIC_BEING onMusicBegin = null)
	{
		if(m_pause || m_Audio.mute)
		{
			return;
		}

		if(m_musicName != musicName)
		{
			if(!string.IsNullOrEmpty(m_musicName))
			{
                m_lastMusicUrl = ResUrl.GetMousicAB(m_musicName);
			}

			m_musicName = musicName;
			m_musicLoop = loop;
			m_fadeInOut = fadeInOut;
			OnMusicBegin = onMusicBegin;
            // GetAudioClip only returns clips already in SoundManager's cache.
            // SoundManager.PlayMusic loads the clip with caching on before calling this method, so
            // on that path the clip is found.
            OnMusicDownLoaded(SingletonMonoBehaviour<SoundManager>.Instance.GetAudioClip(ResUrl.GetMousicAB(musicName)));
        }
	}

	private void OnMusicDownLoaded(AudioClip clip)
	{
		this.m_musicClip = clip;

		if(m_Audio.isPlaying)
		{
			// Fading out takes fadeInTime + 1 seconds, which is 2 s with the default of 1. The
			// tween then calls FadeInStart by name on this GameObject, so the new clip only starts
			// once the old one is silent.
			TweenVolume tween = TweenVolume.Begin(this.gameObject,fadeInTime + 1f,0f);
			tween.callWhenFinished = "FadeInStart";
			tween.eventReceiver = this.gameObject;
		}else
		{
			this.FadeInStart();
		}
	}

	/// <summary>
	/// The unused tweener parameter lets this method serve as a tween completion target as well as
	/// a direct call.
	/// </summary>
	private void FadeInStart(UITweener tweener = null)
	{
		m_Audio.loop = this.m_musicLoop;
		m_Audio.clip = this.m_musicClip;
		m_Audio.enabled = true;
		m_Audio.Play();

		if(OnMusicBegin != null)
		{
			// SoundManager passes a callback here that rewinds the source to time 0.
			OnMusicBegin();
		}

		if(m_fadeInOut)
		{
			// Starts from silence and rises to m_musicVolume over fadeInTime seconds.
			m_Audio.volume = 0f;
			TweenVolume.Begin(this.gameObject,fadeInTime,m_musicVolume);
		}else
		{
			m_Audio.volume = m_musicVolume;
		}
	}

	public void StopMusic(bool fadeOut = true)
	{
		if(fadeOut)
		{
			TweenVolume tween = TweenVolume.Begin(this.gameObject,fadeInTime,0f);
			tween.callWhenFinished = "StopMusicAudio";
			tween.eventReceiver = this.gameObject;
		}else
		{
			StopMusicAudio();
		}
	}

	private void StopMusicAudio(UITweener tweener = null)
	{
		// Resetting the name to "" makes the next PlayMusic with any real name count as a change,
		// and IsNullOrEmpty then skips recording a previous URL.
		this.m_musicClip = null;
		this.m_musicName = "";
		m_Audio.Stop();
		m_Audio.clip = null;
	}

	/// <summary>
	/// The target is stored before tweening, so Update keeps the new level after the fade ends.
	/// Fading to 0 stops the music in OnMusicVolumeEnd.
	/// </summary>
	public void FadeInVolume(float volume)
	{
		m_musicVolume = volume;
		TweenVolume tween = TweenVolume.Begin(this.gameObject,fadeInTime,volume);
		tween.callWhenFinished = "OnMusicVolumeEnd";
		tween.eventReceiver = this.gameObject;
	}

	private void OnMusicVolumeEnd(UITweener tweener = null)
	{
		// This uses an exact comparison, so only a tween that reached exactly 0 stops the music.
		if(m_Audio.volume == 0f)
		{
			this.StopMusic(false);
		}
	}

	public AudioSource musicAudio
	{
		get
		{
			return m_Audio;
		}
	}

	public float musicVolume
	{
		get
		{
			return m_musicVolume;
		}
		set
		{
			m_musicVolume = value;
			m_Audio.volume = m_musicVolume;
		}
	}

	public bool mute
	{
		get
		{
			return this.m_Audio.mute;
		}
		set
		{
			this.m_Audio.mute = value;
		}
	}

	public bool isPause
	{
		get
		{
			return m_pause;
		}
	}

	public void Pause()
	{
		m_pause = true;
		m_Audio.Pause();
	}

	/// <summary>
	/// After StopMusicAudio the clip is null, so Play only clears the pause flag and nothing
	/// resumes.
	/// </summary>
	public void Play()
	{
		m_pause = false;
		if(m_Audio.clip != null)
		{
			m_Audio.Play();
		}
	}

	private void Update()
	{
		// While a TweenVolume on this object is enabled, Update leaves the volume alone so it does
		// not fight the fade.
		TweenVolume tween = GetComponent<TweenVolume>();
		if(m_Audio != null && m_Audio.isPlaying && !isPause && (tween == null || !tween.enabled))
		{
			if(SingletonMonoBehaviour<SoundManager>.Instance.isVoicePlaying)
			{
				// Volume is reassigned every frame while playing, not paused and not fading; during
				// voice it drops to 60%, e.g. 0.4 becomes 0.24.
				m_Audio.volume = m_musicVolume * 0.6f;
			}else
			{
				m_Audio.volume = m_musicVolume;
			}
		}
	}
}

public class BaseSoundAudio : MonoBehaviour
{
	public BaseSoundAudio()
	{

	}

}

public class SoundAudio : BaseSoundAudio
{
	private float speed = 1f;

	public AudioSource soundSource;

	private bool m_isStop;

	/// <summary>
	/// Set when a play is requested or resumed and cleared by Stop. Update only treats a silent
	/// source as finished while this is set.
	/// </summary>
	private bool m_isStart;

	private bool m_isPlaying;

	private bool m_isPause;

	/// <summary>
	/// Lets a load that finishes after Release discard its clip instead of playing it on a pooled
	/// object.
	/// </summary>
	private bool m_isRelease;

	/// <summary>
	/// True between SoundPlay and the load callback. During that time the clip is null and the
	/// source is silent, and this flag stops Update from taking that for the end of playback.
	/// </summary>
	private bool m_isLoading;

	private GameObject m_parent;

	private string soundURL;

	/// <summary>
	/// The unducked base level. It is internal so that SoundManager.SoundVolume can overwrite it.
	/// </summary>
	internal float soundVolume;

	private bool loop;

	private float delayed;

	[CSharpCallLua]
	public Action<SoundAudio> OnPlaySoundEnd;

	public bool autoRelease = true;

	private void Awake()
	{
		this.soundSource = this.gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Volume is reassigned every frame while playing and not paused. With a voice playing it is
	/// 60% of soundVolume (0.8 becomes 0.48). When another SoundAudio is the main sound it is 50%
	/// (0.8 becomes 0.4).
	/// </summary>
	private void Update()
	{
		if(this.m_isPlaying && !this.m_isPause)
		{
			if(this.m_isStart && !this.soundSource.loop && !this.soundSource.isPlaying && !m_isLoading)
			{
				// The volume code below still runs in this same frame, because only the outer
				// check reads m_isPlaying.
				m_isPlaying = false;
				if(this.autoRelease)
				{
					this.Release();
				}else
				{
					this.Stop();
				}
				
			}
			if(SingletonMonoBehaviour<SoundManager>.Instance.isVoicePlaying)
			{
				soundSource.volume = soundVolume * 0.6f;
			}else
			{
				if(SingletonMonoBehaviour<SoundManager>.Instance.mainSoundAudio != null)
				{
					SoundAudio audio = SingletonMonoBehaviour<SoundManager>.Instance.mainSoundAudio as SoundAudio;
					if(audio != null && audio != this)
					{
						soundSource.volume = soundVolume * 0.5f;
					}else
					{
						soundSource.volume = soundVolume;
					}
				}else
				{
					if(soundSource.volume != soundVolume)
					{
						soundSource.volume = soundVolume;
					}
				}
			}
		}
	}

	/// <summary>
	/// Effects map their name to a bundle URL through ResUrl.GetSoundAB, while PlayVoice passes its
	/// argument through as the URL with no delay.
	/// </summary>
	public void PlaySound(string soundName,float soundVolume,bool loop = false,float delayed = 0f,float speed = 1f)
	{
        SoundPlay(ResUrl.GetSoundAB(soundName), soundVolume, loop, delayed, speed);
    }

	public void PlayVoice(string soundName,float soundVolume,bool loop = false,float speed = 1f)
	{
		SoundPlay(soundName,soundVolume,loop,0f,speed);
	}

	private void SoundPlay(string url,float soundVolume,bool loop = false,float delayed = 0f,float speed = 1f)
	{
		this.soundURL = url;
		this.soundVolume = soundVolume;
		this.loop = loop;
		this.delayed = delayed;
		this.speed = speed;

		m_isStop = false;
		m_isStart = true;
		m_isLoading = true;
		m_isRelease = false;

		soundSource.loop = loop;
		// Clearing the clip before loading keeps the previous sound from replaying if the source
		// is resumed during the load.
		this.soundSource.clip = null;
		SingletonMonoBehaviour<SoundManager>.Instance.LoadSound(soundURL,delegate(AudioClip clip)
			{
				m_isLoading = false;
				if(m_isRelease)
				{
					return;
				}

				soundSource.volume = soundVolume;
				soundSource.clip = clip;
				// Pitch is clamped to 0..3, so a speed of 5 plays at 3. The Speed setter writes
				// the pitch without this clamp.
				soundSource.pitch = Mathf.Clamp(speed, 0f, 3f);
				soundSource.loop = loop;

				// If the sound was paused while loading, the clip is assigned but not started, and
				// Resume plays it because the clip is then non-null.
				if(!m_isPause)
				{
					if(!soundSource.enabled)
					{
						soundSource.enabled = true;
					}
					soundSource.PlayDelayed(delayed);
				}

				// Set even when paused, so Update starts its end-of-clip checks once the load has
				// finished.
				m_isPlaying = true;

			},true);
	}

	/// <summary>
	/// Stop also releases the main-sound slot if this instance holds it, then notifies the
	/// OnPlaySoundEnd listener.
	/// </summary>
	public void Stop()
	{
		soundSource.Stop();

		soundSource.clip = null;

		m_isStop = true;
		m_isStart = false;
		m_isPause = false;
		m_isLoading = false;

		if(SingletonMonoBehaviour<SoundManager>.Instance.mainSoundAudio == this)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.mainSoundAudio = null;
		}
		if(OnPlaySoundEnd != null)
		{
			OnPlaySoundEnd(this);
		}
	}

	public void Release()
	{
		// Set before Stop so that a load still in flight drops its clip. The listener is cleared
		// after Stop has fired it, so a pooled instance handed out again does not carry the old
		// listener.
		this.m_isRelease = true;
		this.Stop();
		soundSource.mute = false;
		this.OnPlaySoundEnd = null;
		SingletonMonoBehaviour<SoundManager>.Instance.DestorySound(this);
	}

	public float Speed
	{
		get
		{
			return speed;
		}
		set
		{
			speed = value;
			if(soundSource != null)
			{
				soundSource.pitch = value;
			}
		}
	}

	public void Pause()
	{
		m_isPause = true;
		soundSource.Pause();
	}

	/// <summary>
	/// Resuming with no clip assigned only clears the pause flag.
	/// </summary>
	public void Resume()
	{
		m_isPause = false;
		if(soundSource.clip != null)
		{
			m_isStart = true;
			soundSource.Play();
		}
	}
}
