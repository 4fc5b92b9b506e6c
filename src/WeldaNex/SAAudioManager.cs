/*
 * Plays and stops pooled audio players by resource ID, and applies per-type volume and ducking to
 * them. Play reuses a stopped player registered under the ID, or else loads the prefab (cached in
 * _audioPrefabTable), instantiates it under the manager and registers it, then runs PlayRoutine as
 * a coroutine. Stop, StopAllAtType and StopAll run StopRoutine on registered players.
 * _audioPlayerTable is shared with SAAudioPlayer, whose Awake and destroy hook call Registration
 * and ReleaseRegistration. Only one BGM player is current at a time, and starting another stops or
 * fades out the previous one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

namespace WeldaNex
{
	public class SAAudioManager : SAManagerBase<SAAudioManager>
	{
		/// <summary>
		/// Per-player volume state kept by the manager; UpdateDucking multiplies its two factors by
		/// the type volume to get the player's MixedVolumeFactor.
		/// </summary>
		public class AudioData
		{
			public SAAudioPlayer _audioPlayer;
			/// <summary>
			/// Moves toward DuckingVolumeFactor while ducking is on for the player's type, and back
			/// toward 1 otherwise.
			/// </summary>
			public float _duckingFactor = 1f;
			public float _mixerFactor = 1f;

			public AudioData(SAAudioPlayer audioPlayer)
			{
				this._audioPlayer = audioPlayer;
				this._duckingFactor = 1f;
				this._mixerFactor = 1f;
			}
		}

		public const float DefaultFadeTime = 2f;
		/// <summary>
		/// Serves both as the ducking target and as the step fraction in UpdateDucking's Lerp.
		/// </summary>
		public const float DuckingVolumeFactor = 0.2f;

		/// <summary>
		/// Set by PlayRoutine for a BGM and cleared when StopRoutine stops that player, after which
		/// GetCurrentBGMResID returns an empty string.
		/// </summary>
		SAAudioPlayer _currentBGMPlayer;

		/// <summary>
		/// Loaded prefabs keyed by resource ID; LoadAudioPlayer fills it and ReleaseCache replaces
		/// it with an empty table.
		/// </summary>
		Dictionary<string, Object> _audioPrefabTable;
		/// <summary>
		/// Every registered player, grouped by resource ID; ReleaseRegistration never removes a
		/// key, so a list can stay empty.
		/// </summary>
		Dictionary<string, List<AudioData>> _audioPlayerTable;

		/// <summary>
		/// Filled lazily: UpdateDucking stores false for any type it has not seen yet.
		/// </summary>
		Dictionary<AUDIO_TYPE, bool> _audioDuckingTable;
		Dictionary<AUDIO_TYPE, float> _typeVolumeTable;

		public SAAudioManager()
		{
			_audioPrefabTable = new Dictionary<string, Object>();
			_audioPlayerTable = new Dictionary<string, List<AudioData>>();

			_audioDuckingTable = new Dictionary<AUDIO_TYPE, bool>();
			_typeVolumeTable = new Dictionary<AUDIO_TYPE, float>()
			{
				{AUDIO_TYPE.BGM   , 1f},
				{AUDIO_TYPE.SE    , 1f},
				{AUDIO_TYPE.VOICE , 1f},
			};
		}

		/// <summary>
		/// Calling Update right away pushes the new MixedVolumeFactor to registered players; it
		/// also moves every ducking factor one step.
		/// </summary>
		public static void SetVolumeAtType(AUDIO_TYPE type, float volume)
		{
			SAAudioManager.Instance._typeVolumeTable[type] = volume;
			SAAudioManager.Instance.Update();
		}

		public static string GetCurrentBGMResID()
		{
			return (SAAudioManager.Instance._currentBGMPlayer == null)
				? string.Empty
					:SAAudioManager.Instance._currentBGMPlayer.ResID;
		}

		public static SAAudioPlayer GetCurrentBGMPlayer()
		{
			return (SAAudioManager.Instance._currentBGMPlayer);
		}

		/// <summary>
		/// Adds the player under resID only once, and a repeat call returns the existing AudioData
		/// with its ducking factor intact. A newly instantiated player can be registered by both
		/// its Awake and CreateAudioPlayer, and when both use the same ID the second call finds the
		/// first entry.
		/// </summary>
		public static AudioData Registration(string resID, SAAudioPlayer audioPlayer)
		{
			if(!SAAudioManager.Instance._audioPlayerTable.Keys.Contains(resID))
			{
				SAAudioManager.Instance._audioPlayerTable.Add(resID, new List<AudioData>());
			}

			if(!SAAudioManager.Instance._audioPlayerTable[resID].Select(d => {return d._audioPlayer;}).Contains(audioPlayer))
			{
				AudioData newAudioData = new AudioData(audioPlayer);
				SAAudioManager.Instance._audioPlayerTable[resID].Add(newAudioData);

				return (newAudioData);
			}
			else
			{
				return (SAAudioManager.Instance._audioPlayerTable[resID].FirstOrDefault(d => {return d._audioPlayer.Equals(audioPlayer);}));
			}
		}

		/// <summary>
		/// Removes only the first entry for the player, and leaves the list in the table even when
		/// it becomes empty.
		/// </summary>
		public static void ReleaseRegistration(string resID, SAAudioPlayer audioPlayer)
		{
			if(!SAAudioManager.Instance._audioPlayerTable.Keys.Contains(resID))
			{ return; }

			for(int index = 0; index < SAAudioManager.Instance._audioPlayerTable[resID].Count ; index++)
			{
				AudioData data = SAAudioManager.Instance._audioPlayerTable[resID].ElementAt(index);
				if(data._audioPlayer.Equals(audioPlayer))
				{
					SAAudioManager.Instance._audioPlayerTable[resID].RemoveAt(index);
					break;
				}
			}
		}

		/// <summary>
		/// Does nothing when resID matches the current BGM's ID, whatever the sound's type.
		/// Otherwise PlayRoutine starts once a player is ready, which can be later if the prefab
		/// first has to load.
		/// </summary>
		public static void Play(string resID, bool useFade = false, float fadeTime = DefaultFadeTime)
		{
			if( GetCurrentBGMResID() != resID )
			{
				SAAudioManager.Instance.CreateAudioPlayer( resID,
					( id, player ) =>
					{
						SAAudioManager.Instance.StartCoroutine(
							SAAudioManager.Instance.PlayRoutine( player, useFade, fadeTime ) );
					}
				);
			}
		}

		/// <summary>
		/// Starts a stop routine for every player under resID; StopRoutine returns at once for
		/// players that are already stopped.
		/// </summary>
		public static void Stop(string resID, bool useFade = false, float fadeTime = DefaultFadeTime)
		{
			if( !SAAudioManager.Instance._audioPlayerTable.Keys.Contains(resID) )
			{ return; }

			foreach(AudioData data in SAAudioManager.Instance._audioPlayerTable[resID])
			{
				SAAudioManager.Instance.StartCoroutine(
					SAAudioManager.Instance.StopRoutine( data._audioPlayer, useFade, fadeTime ) );
			}
		}

		public static void StopAllAtType(AUDIO_TYPE type, bool useFade = false, float fadeTime = DefaultFadeTime)
		{
			foreach(KeyValuePair<string, List<AudioData>> pair in SAAudioManager.Instance._audioPlayerTable)
			{
				// The first player in a group decides the group's type, and empty groups left by
				// ReleaseRegistration are skipped.
				AudioData head = pair.Value.FirstOrDefault();
				if( head == null )
				{
					continue;
				}
				if( head._audioPlayer.Type != type )
				{
					continue;
				}

				foreach(SAAudioPlayer audioPlayer in pair.Value.Select(p =>{return p._audioPlayer;}).ToList())
				{
					SAAudioManager.Instance.StartCoroutine(
						SAAudioManager.Instance
							.StopRoutine( audioPlayer, useFade, fadeTime ) );
				}
			}
		}

		public static void StopAll(bool useFade = false, float fadeTime = DefaultFadeTime)
		{
			foreach(List<AudioData> playerList in SAAudioManager.Instance._audioPlayerTable.Values)
			{
				foreach(SAAudioPlayer audioPlayer in playerList.Select(p =>{return p._audioPlayer;}).ToList())
				{
					SAAudioManager.Instance.StartCoroutine(
						SAAudioManager.Instance
							.StopRoutine( audioPlayer, useFade, fadeTime ) );
				}
			}
		}

		/// <summary>
		/// Uses the global listener volume, so muting overrides type volumes and ducking without
		/// changing them.
		/// </summary>
		public static void MuteOn()
		{
			AudioListener.volume = 0f;
		}

		public static void MuteOff()
		{
			AudioListener.volume = 1f;
		}

		/// <summary>
		/// Only sets the flag; volumes follow as each Update moves the ducking factors.
		/// </summary>
		public static void DuckingOn(AUDIO_TYPE type)
		{
			SAAudioManager.Instance._audioDuckingTable[type] = true;
		}

		public static void DuckingOff(AUDIO_TYPE type)
		{
			SAAudioManager.Instance._audioDuckingTable[type] = false;
		}

		/// <summary>
		/// Empties the prefab cache and destroys every player in STOP state; players that are
		/// playing, paused or fading stay registered.
		/// </summary>
		public static void ReleaseCache()
		{
			SAAudioManager.Instance._audioPrefabTable = new Dictionary<string, Object>();

			// Targets are collected first, because removing from a list inside its own foreach
			// would invalidate the enumerator.
			List<KeyValuePair<string, AudioData>> releaseTargetList = new List<KeyValuePair<string, AudioData>>();
			foreach(KeyValuePair<string, List<AudioData>> pair in SAAudioManager.Instance._audioPlayerTable)
			{
				foreach(AudioData audioData in pair.Value)
				{
					if( audioData._audioPlayer.States != AUDIO_STATAS.STOP )
					{ continue; }

					releaseTargetList.Add( new KeyValuePair<string, AudioData>( pair.Key, audioData ) );
				}
			}
			foreach(KeyValuePair<string, AudioData> releasePair in releaseTargetList)
			{
				SAAudioManager.ReleaseRegistration( releasePair.Key, releasePair.Value._audioPlayer );
				// The player's whole object goes, with its AudioSource.
				Object.Destroy( releasePair.Value._audioPlayer.gameObject );
			}
		}

		/// <summary>
		/// There is no yield before the end, so the whole body runs inside the StartCoroutine call.
		/// </summary>
		IEnumerator PlayRoutine(SAAudioPlayer audioPlayer, bool useFade, float fadeTime)
		{
			// Refreshes every player's MixedVolumeFactor before playback starts.
			this.Update();

			switch(audioPlayer.Type)
			{
			case AUDIO_TYPE.BGM:
				// A BGM whose ID is already current is left alone.
				if( audioPlayer.ResID != GetCurrentBGMResID() )
				{
					if( _currentBGMPlayer != null )
					{
						SAAudioPlayer oldBGMPlayer = GetCurrentBGMPlayer();
						if( useFade == true )
						{
							// With a fade, the old BGM keeps sounding under its fade-out while the
							// new one fades in.
							oldBGMPlayer.FadeOut( fadeTime );
						}
						else
						{
							oldBGMPlayer.Stop();
						}
					}

					_currentBGMPlayer = audioPlayer;

					if( useFade == true )
					{
						audioPlayer.FadeIn( fadeTime );
					}
					else
					{
						audioPlayer.Play();
					}
				}
				break;

			case AUDIO_TYPE.SE:
			case AUDIO_TYPE.VOICE:
			default:
				if( useFade == true )
				{
					audioPlayer.FadeIn( fadeTime );
				}
				else
				{
					audioPlayer.Play();
				}
				break;
			}

			yield break;
		}

		/// <summary>
		/// Runs up to its first yield inside StartCoroutine; with a fade, it then continues once
		/// per frame until the player reports STOP.
		/// </summary>
		IEnumerator StopRoutine(SAAudioPlayer audioPlayer, bool useFade, float fadeTime)
		{
			this.Update();

			if( audioPlayer.States == AUDIO_STATAS.STOP )
			{ yield break; }

			// The music is no longer current from the stop on, so a Play of it during a fade-out
			// starts it again.
			if(audioPlayer == SAAudioManager.Instance._currentBGMPlayer)
			{
				SAAudioManager.Instance._currentBGMPlayer = null;
			}
			if( useFade == true )
			{
				audioPlayer.FadeOut( fadeTime );

				// Waits one frame per iteration until the fade-out sets STOP.
				while( audioPlayer.States != AUDIO_STATAS.STOP )
				{ yield return 0; }
			}
			else
			{
				audioPlayer.Stop();
			}
		}

		/// <summary>
		/// A reused player is the first one under resID in STOP state, and the callback then runs
		/// synchronously. Otherwise the callback runs after LoadAudioPlayer delivers the prefab.
		/// </summary>
		void CreateAudioPlayer(string resID, Action<string, SAAudioPlayer> callback)
		{
			if( SAAudioManager.Instance._audioPlayerTable.Keys.Contains(resID) )
			{
				AudioData result = SAAudioManager.Instance._audioPlayerTable[resID].FirstOrDefault(a=>{ return a._audioPlayer.States == AUDIO_STATAS.STOP; });

				if( result != null )
				{
					SAAudioPlayer player = result._audioPlayer;
					if( player != null )
					{
						if( callback != null )
						{ callback( resID, player ); }

						return;
					}
				}
			}

			LoadAudioPlayer( resID,
				( id, resource ) =>
				{
					// Reads the prefab from the cache, which LoadAudioPlayer fills before it
					// invokes this callback.
					GameObject prefab = GameObject.Instantiate( SAAudioManager.Instance._audioPrefabTable[resID] ) as GameObject;
					SAAudioPlayer audioPlayer = prefab.GetComponent<SAAudioPlayer>();
					audioPlayer.CacheTransform.parent = SAAudioManager.Instance.CacheTransform;

					// Registering the new player lets later Play calls reuse it once it stops.
					SAAudioManager.Registration( resID, audioPlayer );

					if( callback != null )
					{ callback( resID, audioPlayer ); }
				}
			);
		}

		void LoadAudioPlayer(string resID, Action<string, Object> callback)
		{
			if( SAAudioManager.Instance._audioPrefabTable.Keys.Contains(resID) )
			{
				if( callback != null )
				{ callback( resID, SAAudioManager.Instance._audioPrefabTable[resID] ); }
			}
			else
			{
				SAResourceManager.GetObject( resID, typeof(GameObject), ( id, newObj ) =>
				{
					// If two loads for the same ID overlap, the object stored first stays cached.
					if( ! SAAudioManager.Instance._audioPrefabTable.Keys.Contains( resID ) )
					{
						SAAudioManager.Instance._audioPrefabTable.Add( resID, (Object)newObj );
					}

					if( callback != null )
					{ callback( resID, (Object)newObj ); }
				});
			}
		}

		void Update()
		{
			this.UpdateDucking();
		}

		/// <summary>
		/// Each call moves every ducking factor 20% of the way to its target. With ducking on, a
		/// factor of 1 becomes 0.84, then 0.712; with ducking off, 0.2 becomes 0.36. The factor
		/// times the mixer factor and the type volume becomes MixedVolumeFactor, for example 0.84 ×
		/// 1 × 0.5 = 0.42, and UpdateVolume applies it.
		/// </summary>
		void UpdateDucking()
		{
			foreach(List<AudioData> playerList in SAAudioManager.Instance._audioPlayerTable.Values)
			{
				foreach(AudioData audioData in playerList)
				{
					if( ! _audioDuckingTable.Keys.Contains(audioData._audioPlayer.Type) )
					{
						_audioDuckingTable[audioData._audioPlayer.Type] = false;
					}

					if( _audioDuckingTable[audioData._audioPlayer.Type] )
					{
						audioData._duckingFactor = Mathf.Lerp( audioData._duckingFactor, DuckingVolumeFactor, DuckingVolumeFactor );
					}
					else
					{
						audioData._duckingFactor = Mathf.Lerp( audioData._duckingFactor, 1f, DuckingVolumeFactor );
					}

					audioData._audioPlayer.MixedVolumeFactor = audioData._duckingFactor * audioData._mixerFactor * _typeVolumeTable[audioData._audioPlayer.Type];

					audioData._audioPlayer.UpdateVolume();
				}
			}
		}

		/// <summary>
		/// Editor setup entry that creates the manager instance and logs its object name.
		/// </summary>
		[WeldaNexEditorSetup("各Managerの作成")]
		static void Setup()
		{
			SAAudioManager.CreateInstance();
			Debug.Log( SAAudioManager.Instance.name );
		}
	}
}
