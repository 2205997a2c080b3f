/*
 * Plays music and sound effects through one object that is built on first use, carries the
 * AudioListener and follows the main player each physics step. Music runs on a BGM channel that
 * alternates two sources and schedules clips ahead on the DSP clock. Effects go through a single
 * SFX source with cached clips. Both channels are created lazily and muted from the player's
 * settings, which UpdateBGMStats and UpdateAudioStats reapply later.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AudioManager : iMono
{
	private static AudioManager __instance;
	static AudioManager _instance
	{
		get {
			if(__instance == null)
			{
				__instance = Game.CreateSystemComponent<AudioManager>( "[AudioManager]" );
				__instance.gameObject.AddComponent<AudioListener>();
			}
			return __instance;
		}
	}
	BGM _bgm = null;
	public static BGM bgm
	{
		get
		{
			if(_instance._bgm == null) 
			{
				// The channel is stored before UpdateBGMStats runs, because that method reads bgm
				// again; in the other order each access would build a new channel endlessly.
				_instance._bgm = new BGM(_instance, "BGM", "BGM/", false, 1f);
				AudioManager.UpdateBGMStats();
			}
			return _instance._bgm;
		}
	}
	
	SFX _sfx = null;
	public static SFX sfx
	{
		get 
		{
			if(_instance._sfx == null) 
			{
				_instance._sfx = new SFX("SFX", "SFX/", false, 1f);
				AudioManager.UpdateAudioStats();
			}
			return _instance._sfx;
		}
	}
	
	static AudioSource AddChannel( string name )
	{
		var go = new GameObject( name );
		go.transform.parent = _instance.transform;
		go.transform.localPosition = Vector3.zero;
		var audioSource = go.AddComponent<AudioSource>();
		return audioSource;
	}
	
	public static void UpdateBGMStats ()
	{
		bgm.Mute( !PPs.baseData.playerSetting_IsMusicOn );
	}
	
	public static void UpdateAudioStats ()
	{
		sfx.Mute( !PPs.baseData.playerSetting_IsAudioOn );
	}
	
	void Update()
	{
		bgm.Update();
	}

	void FixedUpdate ()
	{
		if(Game.GetActivity ().playgroundControl != null && Game.GetActivity ().playgroundControl.mainPlayerControl != null)
		{
			// Keeps the listener on the player's physics body, so sounds are heard from the
			// player's position.
			transform.position = Game.GetActivity ().playgroundControl.mainPlayerControl.physicsControl.transform.position;
		}
	}
	
	public static AudioClip GetAudio(BgmIds id)
	{
		return Resources.Load("BGM/" + id, typeof(AudioClip)) as AudioClip;
	}
	
	public Dictionary<SfxIds, AudioClip> cachedSfx;
	/// <summary>
	/// Each effect clip is loaded once and kept in cachedSfx, whereas music clips are loaded afresh
	/// on every call.
	/// </summary>
	public static AudioClip GetAudio(SfxIds id)
	{
		if (_instance.cachedSfx == null)
		{
			_instance.cachedSfx = new Dictionary<SfxIds, AudioClip>();
		}
		if (_instance.cachedSfx.ContainsKey(id))
		{
			return _instance.cachedSfx[id];
		}
		_instance.cachedSfx.Add(id, Resources.Load("SFX/" + id, typeof(AudioClip)) as AudioClip);
		return _instance.cachedSfx[id];
	}
	
	public abstract class Channel
	{
		protected AudioSource _audioSource;
		private string path;
		protected float defaultValue;
		
		public Channel(string channelName, string path, bool isMute, float defaultValue)
		{
			this.path = path;
			this.defaultValue = defaultValue;
		}
		
		public void Mute ( bool isMute )
		{
			if(isMute) _Mute();
			else _UnMute();
		}
		
		protected abstract void _Mute ();
		protected abstract void _UnMute ();
	}

	public class BGM : Channel
	{
		public AudioManager audioManager;
		
		public AudioClip[] clips = new AudioClip[0];
		AudioSource[] audioSources = new AudioSource[0];
		double nextEventTime;
		int flip = 0;
		int source = 0;
		float gapness;
		string channelName = string.Empty;
		
		public BGM(AudioManager audioManager, string channelName, string path, bool isMute, float defaultValue) : base(channelName, path, isMute, defaultValue)
		{
			this.channelName = channelName;
			this.audioManager = audioManager;
		}
		
		BgmIds lastBgmId;
		/// <summary>
		/// Restarts only for a new, non-NONE id, so playing the same id again leaves the loop
		/// running. NONE fades out the sources and clears the clips and lastBgmId.
		/// </summary>
		public void Play (BgmIds id, float gapness = 0f)
		{
			if (lastBgmId != id && id != BgmIds.NONE)
			{
				this.gapness = gapness;
				lastBgmId = id;
				DestroyAndCreateAS();
				clips = new[]{GetAudio(id)};
				flip = 0;
				source = 0;
				// The first clip is due one second from now; Update schedules it once the DSP
				// clock is within half a second of that time.
				nextEventTime = AudioSettings.dspTime + 1.0;
			}

			if( id == BgmIds.NONE ) 
			{
				lastBgmId = BgmIds.NONE;
				clips = new AudioClip[0];
				DestroyAndCreateAS();
			}
		}

		public void Play (BgmIds id, BgmIds id2, float gapness = 0f)
		{
			this.gapness = gapness;
			
			// Clearing lastBgmId means a later single-id Play always restarts, even for an id used
			// in this pair.
			lastBgmId = BgmIds.NONE;
			DestroyAndCreateAS();
			clips = new[]{GetAudio(id), GetAudio(id2)};
			flip = 0;
			source = 0;
			nextEventTime = AudioSettings.dspTime + 1.0;
		}

		/// <summary>
		/// Old sources fade to silence over one second and are then destroyed. A fresh pair, muted
		/// if music is off, is created at once, so the next track can start during the fade.
		/// </summary>
		public void DestroyAndCreateAS ()
		{
			if(audioSources != null) 
			{
				audioSources.ToList().ForEach(audioSource => {
					float volFrom = audioSource.volume;
					float volTo = 0f;
					Common.iTweenChange(audioSource.gameObject, 1f, offset => {
						audioSource.volume = Easing.Linear(volFrom, volTo, offset);
					},
					() => {
						GameObject.DestroyObject( audioSource.gameObject );
					});
				});
			}
			audioSources = new AudioSource[2];
			for( int i = 0 ; i < 2 ; i++ )
			{
				audioSources[i] = AudioManager.AddChannel(this.channelName + " #" + i);
				audioSources[i].mute = !PPs.baseData.playerSetting_IsMusicOn;
			}
		}
		
		public void Update()
		{
			if(clips.Length == 0 || clips[flip] == null) return;
			
			double dspTime = AudioSettings.dspTime;
			if(dspTime + 0.5 > nextEventTime)
			{
				audioSources[source].clip = clips[flip];
				audioSources[source].PlayScheduled(nextEventTime);
				
				// Each clip is queued gapness seconds before the previous one ends: a 30 s clip
				// with gapness 0.5 puts the next start 29.5 s later. The two alternating sources
				// let the clips overlap without cutting each other off.
				nextEventTime += clips[flip].length - gapness;
				
				// flip stops at the last clip. With two clips the first plays once and the second
				// then repeats; with one clip, that clip simply loops.
				flip = Mathf.Clamp(flip + 1, 0, clips.Length - 1);
				source = 1 - source;
			}
		}
		
		protected override void _Mute () 
		{
			foreach (var item in audioSources) 
			{
				item.mute = true;
			}
		}
		
		protected override void _UnMute ()
		{
			foreach (var item in audioSources) 
			{
				item.mute = false;
			}
		}
		
		/// <summary>
		/// Tweens the pitch of both sources from 1 down to 0 over 0.1 s; Resume ramps it back from
		/// 0 to 1.
		/// </summary>
		public void Pause ()
		{
			Common.iTweenChange(audioManager.gameObject, 0.1f, offset => SetPitch(1f - offset), null);
		}
		
		public void Resume ()
		{
			Common.iTweenChange(audioManager.gameObject, 0.1f, offset => SetPitch(offset), null);
		}

		void SetPitch(float pitch)
		{
			foreach (var item in audioSources) 
			{
				item.pitch = pitch;
			}
		}
	}
	
	public class SFX : Channel
	{
		public SFX(string channelName, string path, bool isMute, float defaultValue) : base(channelName, path, isMute, defaultValue)
		{
			this._audioSource = AudioManager.AddChannel(channelName);
			this._audioSource.mute = isMute;
			this._audioSource.playOnAwake = false;
		}
		
		/// <summary>
		/// NONE plays nothing. Other ids use PlayOneShot, so several effects can overlap on the
		/// single source.
		/// </summary>
		public void Play(SfxIds id)
		{
			if (id == SfxIds.NONE) return;
			Play(GetAudio(id));
		}

		void Play(AudioClip audioClip)
		{
			_audioSource.PlayOneShot(audioClip);
		}
		
		protected override void _Mute ()
		{
			_audioSource.mute = true;
		}

		protected override void _UnMute ()
		{
			_audioSource.mute = false;
		}
	}
}
