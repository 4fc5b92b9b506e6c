/*
 * Wraps one AudioSource as a sound with a state (play, pause, stop, fade in, fade out), which
 * SAAudioManager reads to pick reusable players and to wait on stops. The volume is DefaultVolume
 * × MixedVolumeFactor (set by the manager) × FadeVolumeFactor (driven by the fade coroutines).
 * Every public play, pause, stop or fade call first cancels any running fade, so only one fade
 * drives the volume. The player registers with the manager in Awake under its ResID and
 * unregisters in OnDestroySafety.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WeldaNex
{
	[RequireComponent (typeof(AudioSource))]
	public class SAAudioPlayer : SACustomBehaviour
	{
		[SerializeField] [Tooltip("AudioClip")]
		private AudioClip _mainClip;

		[Tooltip("BGM, SE, VOICEの種別")]
		[SerializeField] private AUDIO_TYPE _type;

		bool _is3DSound;
		AUDIO_STATAS _states;

		IEnumerator fadeInIEnumerator;
		IEnumerator fadeOutIEnumerator;

		AudioSource _cachedAudioSource;

		[Range(0f,1f)]
		[Tooltip("デフォルト音量")]
		[SerializeField] float _defaultVolume = 1f;
		float _fadeVolumeFactor = 1f;
		float _mixedVolumeFactor = 1f;

		public bool Is3DSound
		{
			get{ return (_is3DSound); }
		}

		/// <summary>
		/// Strips the "(Clone)" suffix Unity adds to instantiated objects, so an instance looks up
		/// the same ID as its prefab's name.
		/// </summary>
		public string ResID
		{
			get{ return (SAResourceManager.GetResIDAtResName( this.CacheGameObject.name.Replace( "(Clone)", string.Empty ) ) ); }
		}

		public AudioClip MainClip
		{
			get { return _mainClip; }
			set { _mainClip = value; }
		}

		public AUDIO_TYPE Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public AUDIO_STATAS States
		{
			get { return _states; }
			set { _states = value; }
		}

		public float DefaultVolume
		{
			get { return _defaultVolume; }
			set { _defaultVolume = value; }
		}

		public float FadeVolumeFactor
		{
			get { return _fadeVolumeFactor; }
			set { _fadeVolumeFactor = value; }
		}

		public float MixedVolumeFactor
		{
			get { return _mixedVolumeFactor; }
			set { _mixedVolumeFactor = value; }
		}

		/// <summary>
		/// Fetched with GetComponent on first use and reused afterwards; RequireComponent ensures
		/// the source exists.
		/// </summary>
		protected AudioSource CachedAudioSource
		{
			get
			{
				return ( _cachedAudioSource == null )
					? ( _cachedAudioSource = this.GetComponent<AudioSource>() )
					:(_cachedAudioSource);
			}
		}

		public virtual void UpdateVolume()
		{
			this.CachedAudioSource.volume = this.DefaultVolume * this.MixedVolumeFactor * this.FadeVolumeFactor;
		}

		/// <summary>
		/// The delay is passed to AudioSource.Play, which counts it in samples.
		/// </summary>
		public virtual void Play(ulong delay = 0)
		{
			this.StopFadeCorutine();
			this.PlayRoutine( delay );
		}

		public virtual void Pause()
		{
			this.StopFadeCorutine();
			this.PauseRoutine();
		}

		public virtual void Stop()
		{
			this.StopFadeCorutine();
			this.StopRoutine();
		}

		public virtual void FadeIn(float fadeTime)
		{
			this.StopFadeCorutine();
			fadeInIEnumerator = FadeInRoutine( fadeTime );
			this.StartCoroutine( fadeInIEnumerator );
		}

		public virtual void FadeOut(float fadeTime)
		{
			this.StopFadeCorutine();
			fadeOutIEnumerator = FadeOutRoutine( fadeTime );
			this.StartCoroutine( fadeOutIEnumerator );
		}

		void Awake()
		{
			SAAudioManager.Registration( this.ResID, this );
		}

		/// <summary>
		/// Detects a clip ending: when the source stops while the state is PLAY, the state becomes
		/// STOP, so the manager may reuse the player. States such as FADEIN are not checked here.
		/// </summary>
		void Update()
		{
			switch( this.States )
			{
			case AUDIO_STATAS.PLAY:
				if( ! this.CachedAudioSource.isPlaying )
				{ this.StopRoutine(); }
				break;
			}
		}

		/// <summary>
		/// The fields are nulled so that a later call does not stop a finished or replaced
		/// coroutine.
		/// </summary>
		void StopFadeCorutine()
		{
			if(fadeInIEnumerator != null)
			{
				this.StopCoroutine( fadeInIEnumerator );
				fadeInIEnumerator = null;
			}
			if(fadeOutIEnumerator != null)
			{
				this.StopCoroutine( fadeOutIEnumerator );
				fadeOutIEnumerator = null;
			}
		}

		/// <summary>
		/// Only an empty clip is filled, so a clip already set on the source wins over _mainClip.
		/// The fade factor is reset to full volume.
		/// </summary>
		void PlayRoutine(ulong delay = 0)
		{
			if( this.CachedAudioSource.clip == null )
			{
				this.CachedAudioSource.clip = _mainClip;
			}
			_fadeVolumeFactor = 1f;
			this.UpdateVolume();

			switch(this.Type)
			{
			// In AudioSource, lower numbers mean higher priority, so when voices run short BGM is
			// dropped last and SE first.
			case AUDIO_TYPE.BGM: this.CachedAudioSource.priority =  10; break;

			case AUDIO_TYPE.VOICE: this.CachedAudioSource.priority = 100; break;

			default: this.CachedAudioSource.priority = 200; break;

			}

			this.CachedAudioSource.Play(delay);
			this.States = AUDIO_STATAS.PLAY;
		}

		void PauseRoutine()
		{
			this.CachedAudioSource.Pause();
			this.States = AUDIO_STATAS.PAUSE;
		}

		void StopRoutine()
		{
			this.CachedAudioSource.Stop();
			this.States = AUDIO_STATAS.STOP;
		}

		/// <summary>
		/// PlayRoutine sets PLAY, and the state is then overwritten with FADEIN until the ramp
		/// ends. For example, with fadeTime 2 at 60 fps, progress grows by about 0.0083 per frame,
		/// so the ramp takes about 120 frames; Lerp clamps the final overshoot.
		/// </summary>
		IEnumerator FadeInRoutine(float fadeTime)
		{
			this.PlayRoutine();
			this.States = AUDIO_STATAS.FADEIN;

			float progress = 0f;
			this.FadeVolumeFactor = 0f;
			this.UpdateVolume();

			while( progress < 1f )
			{
				// With fadeTime 0 and a positive deltaTime, the step is infinite, so the loop ends
				// after one pass at full volume.
				progress += Time.deltaTime / fadeTime;
				FadeVolumeFactor = Mathf.Lerp( 0f, 1f, progress );
				this.UpdateVolume();

				yield return 0;
			}

			FadeVolumeFactor = 1f;
			this.UpdateVolume();

			this.States = AUDIO_STATAS.PLAY;

			fadeInIEnumerator = null;
		}

		/// <summary>
		/// A source that is not playing is marked STOP at once, which also releases a manager
		/// StopRoutine waiting on this player.
		/// </summary>
		IEnumerator FadeOutRoutine(float fadeTime)
		{
			if( ! this.CachedAudioSource.isPlaying )
			{
				this.States = AUDIO_STATAS.STOP;
				yield break;
			}

			this.States = AUDIO_STATAS.FADEOUT;

			float progress = 0f;
			this.FadeVolumeFactor = 1f;
			this.UpdateVolume();

			while( progress < 1f )
			{
				progress += Time.deltaTime / fadeTime;
				FadeVolumeFactor = Mathf.Lerp( 1f, 0f, progress );
				this.UpdateVolume();

				yield return 0;
			}

			FadeVolumeFactor = 0f;
			this.UpdateVolume();

			// The manager's stop routine waits for the STOP state that is set here.
			this.StopRoutine();
			this.States = AUDIO_STATAS.STOP;

			fadeOutIEnumerator = null;
		}

		protected override void OnDestroySafety ()
		{
			SAAudioManager.ReleaseRegistration( this.ResID, this );
		}
	}
}
