/*
 * Plays game audio: short 2D effects from clip dictionaries preloaded per sound type, and looping
 * background music that crossfades between two audio channels. SoundMgr builds a child object
 * holding one Sound2D and one SoundBGM in Awake. CoPreLoad fills the per-type dictionaries from
 * asset bundles, and the effect lookups find nothing until it has loaded that type. Effect
 * playback is throttled per clip by its last start time and a fraction of its length. Music is
 * loaded per track through GameMgr.Resource, and SoundBGM keeps each channel's loaded handle,
 * recycling it when that channel is stopped or faded out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Sound2D : MonoBehaviour
{
	public AudioSource	m_AudioSource;

	/// <summary>
	/// Adds a fresh AudioSource and keeps it in m_AudioSource; every later call uses this one, so
	/// Awake must have run before Play, SetVolume or SetMute.
	/// </summary>
	void Awake()
	{
		m_AudioSource	 = gameObject.AddComponent<AudioSource>();
		m_AudioSource.loop = false;
	}
	
	/// <summary>
	/// Returns true whatever happens; clips started with PlayOneShot overlap on the one source
	/// instead of replacing each other.
	/// </summary>
	public bool Play(AudioClip clip)
	{	
		m_AudioSource.PlayOneShot(clip);

		return true;
	}
	
	public void SetVolume(float volume)
	{
		m_AudioSource.volume = volume;
	}
	
	public void SetMute(bool mute)
	{
		m_AudioSource.mute = mute;
	}
}

/// <summary>
/// Two-channel music player: a new track fades in on one channel while the other fades to silence.
/// Each slot of the four arrays describes the same channel index, 0 or 1.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundBGM : MonoBehaviour
{
	private const int				MAX_BGM_SOURCE = 2;	//BGM이 바뀔 때만 증가함, UI사운드는 여기 포함 하지 않음.
	private AudioSource[]			m_AudioSourceChannel = new AudioSource [MAX_BGM_SOURCE];
	/// <summary>
	/// True for the channel most recently chosen to fade in; Play reads it to pick which channel to
	/// reuse when both hold clips. The direct first-play path leaves it false.
	/// </summary>
	private bool[]					m_bIsPlaying = new bool [MAX_BGM_SOURCE];
	/// <summary>
	/// Resource handle behind each channel's clip; recycled when the channel is stopped, replaced
	/// while held, or finishes fading out.
	/// </summary>
	private ResourceMgr.LoadedSound[]	m_LoadedSound = new ResourceMgr.LoadedSound [MAX_BGM_SOURCE];

	/// <summary>
	/// Running fade per channel, kept so Play or Stop can halt it before the channel is reused.
	/// </summary>
	private Coroutine[]				m_CoFadeBGM = new Coroutine [MAX_BGM_SOURCE];

	void Awake()
	{
		for (int i = 0; i < MAX_BGM_SOURCE; ++i)
		{
			m_AudioSourceChannel[i]	 = gameObject.AddComponent<AudioSource>();
			m_bIsPlaying[i] = false;
			m_LoadedSound[i] = null;
		}
	}

	void OnDestroy()
	{
		Debug.Log("SoundBGM::OnDestroy()");
	}

	/// <summary>
	/// Silences and empties both channels without halting fades or recycling the loaded handles,
	/// unlike Stop.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < MAX_BGM_SOURCE; ++i)
		{
			if (m_AudioSourceChannel[i].isPlaying == true)
			{
				m_AudioSourceChannel[i].Stop();
			}

			m_AudioSourceChannel[i].clip = null;
		}
	}

	/// <summary>
	/// Starts looping music from an already loaded sound; a null load or an asset that yields no
	/// clip does nothing. With both channels empty, channel 0 plays at once; otherwise the new clip
	/// fades in over 3 seconds on one channel while the other fades out.
	/// </summary>
	public void Play(ResourceMgr.LoadedSound load)
	{
		if (load == null)
		{
			return;
		}

		AudioClip kClip = GameMgr.Resource.GetAsset<AudioClip>(load.m_AssetBundleProxyHandle, load.m_AssetRequestHandle, false);
		if (kClip)
		{
			/// 음악끼리 페이드 되도록 FadeIn, FadeOut 사용
			if (m_AudioSourceChannel[0].clip != null || m_AudioSourceChannel[1].clip != null)
			{
				// The channel with no clip takes the new music; if both hold clips, the channel
				// already fading out is released and takes the new clip.
				bool bBothHeld = m_AudioSourceChannel[0].clip != null && m_AudioSourceChannel[1].clip != null;
				// Example: after a first track on channel 0, the next call sees channel 1 empty,
				// so nAnotherIndex is 1 and channel 0 fades out. A third call before that fade
				// ends finds both held with m_bIsPlaying[0] false, so channel 0 is cut, recycled
				// and reused while channel 1 fades out.
				int nAnotherIndex = bBothHeld ? (m_bIsPlaying[0] ? 1 : 0) : (m_AudioSourceChannel[0].clip == null ? 0 : 1);
				int nCurrIndex = 1 - nAnotherIndex;

				if (bBothHeld)
				{
					m_AudioSourceChannel[nAnotherIndex].Stop();
					m_LoadedSound[nAnotherIndex].Recycle();
				}
				m_bIsPlaying[nAnotherIndex] = true;
				m_bIsPlaying[nCurrIndex] = false;

				m_LoadedSound[nAnotherIndex] = load;
				m_AudioSourceChannel[nAnotherIndex].clip = kClip;
				m_AudioSourceChannel[nAnotherIndex].loop = true;

				// 이안에서 다시 셋팅해서 Stop 추가함
				for (int i = 0; i < MAX_BGM_SOURCE; ++i)
				{
					// Every running fade is halted before the new pair starts, because the reused
					// channel may still have a fade running from the previous switch.
					if (m_CoFadeBGM[i] != null)
					{
						StopCoroutine(m_CoFadeBGM[i]);
						m_CoFadeBGM[i] = null;
					}
				}

				// Fadeout ends by stopping the channel and recycling its handle; Fadein calls Play
				// itself, so the new channel is not started here.
				m_CoFadeBGM[nCurrIndex] = StartCoroutine(Fadeout(nCurrIndex, 3.0f));
				m_CoFadeBGM[nAnotherIndex] = StartCoroutine(Fadein(nAnotherIndex, 3.0f));
			}
			else
			{
				// No channel holds a clip: play immediately on channel 0 at its current volume,
				// with no fade.
				m_LoadedSound[0] = load;
				m_AudioSourceChannel[0].Stop();
				m_AudioSourceChannel[0].clip = kClip;
				m_AudioSourceChannel[0].loop = true;
				m_AudioSourceChannel[0].Play();
			}
		}
	}

	/// <summary>
	/// Ends all music: halts fades, then for each channel still holding a clip stops it, empties it
	/// and recycles its handle. Channels already emptied by a finished fade-out are skipped, so
	/// their handle is not recycled twice.
	/// </summary>
	public void Stop()
	{
		for (int i = 0; i < MAX_BGM_SOURCE; ++i)
		{
			if (m_CoFadeBGM[i] != null)
			{
				StopCoroutine(m_CoFadeBGM[i]);
				m_CoFadeBGM[i] = null;
			}

			if (m_AudioSourceChannel[i].clip != null)
			{
				m_AudioSourceChannel[i].Stop();
				m_AudioSourceChannel[i].clip = null;

				m_LoadedSound[i].Recycle();
			}
		}
	}

	/// <summary>
	/// Lowers a channel's volume linearly from its current level to zero over fDuration seconds,
	/// then stops the channel, clears its clip and recycles its handle. Example: start volume 1,
	/// duration 3 and 0.5 s frames give 0.83, 0.67 and so on down to 0.
	/// </summary>
	public IEnumerator Fadeout(int nCurrIndex, float fDuration)
	{
		float fTime = 0.0f;
		float fStartVolume = m_AudioSourceChannel[nCurrIndex].volume;
		float fCurVolume = 0.0f;
		// Captured so the fade can tell whether Play has since given this channel a new sound; the
		// loop and the final cleanup both stop acting once the slot holds something else or the
		// clip was cleared.
		ResourceMgr.LoadedSound kLoad = m_LoadedSound[nCurrIndex];

		while (fTime < fDuration && m_LoadedSound[nCurrIndex] == kLoad && m_AudioSourceChannel[nCurrIndex].clip != null)
		{
			fTime += Time.deltaTime;

			// Mathf.Lerp clamps the fraction to 1, so the last frame, where fTime overshoots
			// fDuration, still lands on exactly 0.
			fCurVolume = Mathf.Lerp(fStartVolume, 0.0f, fTime / fDuration);

			m_AudioSourceChannel[nCurrIndex].volume = fCurVolume;

			yield return null;
		}

		if (m_LoadedSound[nCurrIndex] == kLoad && m_AudioSourceChannel[nCurrIndex].clip != null)
		{
			m_AudioSourceChannel[nCurrIndex].Stop();
			m_AudioSourceChannel[nCurrIndex].clip = null;
			m_LoadedSound[nCurrIndex].Recycle();

			m_CoFadeBGM[nCurrIndex] = null;
		}
	}

	/// <summary>
	/// Starts the channel and raises its volume from 0 to the level it had when the fade began, so
	/// a SetVolume made before Play sets the target.
	/// </summary>
	IEnumerator Fadein(int nCurrIndex, float fDuration)
	{
		float fTime = 0.0f;
		float fStartVolume = m_AudioSourceChannel[nCurrIndex].volume;
		float fCurVolume = 0.0f;

		m_AudioSourceChannel[nCurrIndex].Play();

		while (fTime < fDuration)
		{
			fTime += Time.deltaTime;

			fCurVolume = Mathf.Lerp(0.0f, fStartVolume, fTime / fDuration);

			m_AudioSourceChannel[nCurrIndex].volume = fCurVolume;

			yield return null;
		}

		// Cleared only when the fade runs to its end; a fade halted by StopCoroutine is cleared by
		// its caller.
		m_CoFadeBGM[nCurrIndex] = null;
	}

	/// <summary>
	/// The bool test on each source skips a channel whose AudioSource has been destroyed.
	/// </summary>
	public void Mute(bool bMute)
	{
		for (int i = 0; i < MAX_BGM_SOURCE; ++i)
		{
			if (m_AudioSourceChannel[i])
			{
				m_AudioSourceChannel[i].mute = bMute;
			}
		}
	}

	/// <summary>
	/// Sets both channels at once; a running fade overwrites its channel's volume on the next
	/// frame.
	/// </summary>
	public void SetVolume(float fVolume)
	{
		for (int i = 0; i < MAX_BGM_SOURCE; ++i)
		{
			if (m_AudioSourceChannel[i])
			{
				m_AudioSourceChannel[i].volume = fVolume;
			}
		}
	}

	/// <summary>
	/// True when the slot holds a handle, which stays set after the channel is stopped or faded
	/// out; an index other than 0 or 1 throws.
	/// </summary>
	public bool IsLoadedSound(int index)
	{
		return (m_LoadedSound[index] == null) ? false : true;
	}

	/// <summary>
	/// Returns the channel whose handle has exactly this case-sensitive m_Name, or -1 when none
	/// matches.
	/// </summary>
	public int GetIndexLoadedSound(string name)
	{
		return Array.FindIndex(m_LoadedSound, e => e != null && e.m_Name == name);
	}
}

public class SoundMgr : MonoBehaviour
{
	//* @define.Login.s
	public const string			s_LoginBGMName		= "bgm_intro_sound";
	//* @define.Login.e  

	//* @define.Sound.s
	public enum Type : int
	{
		/// <summary>
		/// Each value indexes m_dicAudioClip and, lowercased, names its bundle, e.g. Creature is
		/// loaded from sound_creature; Max is the array length.
		/// </summary>
		UI,
		Creature,
		Structure,
		Skill,
		BGM,
		Max
	}
    
    /// <summary>
    /// Lowercased after the ui_ prefix to form the clip key, e.g. ButtonClick looks up
    /// ui_buttonclick, so a new kind needs a clip of that name in the UI bundle.
    /// </summary>
    public enum SoundUIKind : byte
	{
		WndOpen,
		WndClose,
		ButtonClick,
		GushExp,
		GushGold,
		GushWood,
		GushStone,
		GushRune,
		GushJewel,
		GetExp,
		GetGold,
		GetWood,
		GetStone,
		GetRune,
		GetJewel,
		HeroStart,
		Success,
		Fail,
		Levelup,
		Loading,
		BattleWin,
		BattleLose,
		GetMana,
		Reward,
		Stamp,
		HeroRevival,
		OccupationWin,
		OccupationOpen,
		GuildWarReadyStep,
		GuildWarBattleStep,
		GuildRaidEnter,
		PVPReflesh,
		ShopReflesh,
		Attendance,
		VictoryReward,
		HeroLvUp,
		UpgradeBuff,
		UpgradeRaceSkill,
		UpgradeUnit,
		DefendTowerSetting,
		GetPost,
		OtherBattle,
		DefendOpen,
		PVPWin,
		Message,
		Notice,
		Max
	}

	/// <summary>
	/// Track names for GetBGMName.
	/// </summary>
	public enum BGMName : byte
	{
		Title,
		Intro,
		Scout,
		Max
	}

	/// <summary>
	/// A preloaded clip plus the time it last started, used to throttle repeats; starting at 0 lets
	/// the first play through once the clock passes the clip's interval.
	/// </summary>
	public class AudioClipPlay
	{
		public					AudioClip	m_AudioClip = null;
		public					float		m_PlayTime;

		public	AudioClipPlay(
								AudioClip	clip
			)
		{
			m_AudioClip = clip;
			m_PlayTime = 0.0f;
		}
	}

	/// <summary>
	/// Stored mute and volume settings; m_fVolume2D is the fallback volume for PlaySound2D, the 3D
	/// pair is read by CoPlaySound3D, and m_bMuteBGM is applied to the music player.
	/// </summary>
	public class Option
	{
		public					bool		m_bMute2D = false;
		public					bool		m_bMute3D = false;
		public					bool		m_bMuteBGM = false;

		public					float		m_fVolume2D = 1.0f;
		public					float		m_fVolume3D = 1.0f;
		public					float		m_fVolumeBGM = 1.0f;
	}
    

	public const string			s_UISoundPrefix					= "ui_";

	public const string			s_CreatureSoundFire				= "Fire";
	public const string			s_CreatureSoundHit				= "Hit";
	public const string			s_CreatureSoundBeat				= "Beat";
	public const string			s_CreatureSoundDie				= "Die";
	public const string			s_CreatureSoundSkill			= "Skill";
	public const string			s_CreatureSoundSelect			= "Select";
	public const string			s_CreatureSoundVoice			= "Voice";
	public const string			s_CreatureSoundAction1			= "Action1";
	public const string			s_CreatureSoundAction2			= "Action2";

	public const string			s_StructureSoundCreate			= "Create";
	public const string			s_StructureSoundComplete		= "Complete";
	public const string			s_StructureSoundDestroy			= "Destroy";
	public const string			s_StructureSoundSelect			= "Select";
	public const string			s_StructureSoundRemove			= "Remove";
	public const string			s_StructureSoundFire			= "Fire";
	public const string			s_StructureSoundHit				= "Hit";
	public const string			s_StructureSoundResource		= "Resource";

	public const string			s_RaceSkillSoundFire			= "Fire";
	public const string			s_RaceSkillSoundHit				= "Hit";
	//* @define.Sound.e

	public bool					m_bPreLoaded = false;

	private GameObject			m_goSoundMgr						= null;
	private SoundBGM				m_SoundBGM							= null;
	private Sound2D				m_Sound2D							= null;

	/// <summary>
	/// One dictionary per Type, keyed by lowercased clip name; created in Awake and filled by
	/// CoLoadSound.
	/// </summary>
	private Dictionary<string, AudioClipPlay>[]			m_dicAudioClip = new Dictionary<string, AudioClipPlay>[(int)Type.Max];

	public	Option				m_Option							= new Option();

	private const float			LIMIT_PLAY_SAMETIME = 2.0f; // 동일 타입 플레이 하지 않는 시간

	/// <summary>
	/// Fraction of a clip's length PlaySound2D waits before replaying it, e.g. a 1.2 s clip can
	/// replay after 0.6 s.
	/// </summary>
	private float				m_LimitTime = 0.5f;

	/// <summary>
	/// Creates the child object holding the music and effect players, and the per-type dictionaries
	/// that CoLoadSound fills; both must exist before any load or play call.
	/// </summary>
	private void Awake() 
	{
		m_goSoundMgr = new GameObject("SoundMgr");
		m_goSoundMgr.transform.parent = gameObject.transform;
		m_SoundBGM     = m_goSoundMgr.AddComponent<SoundBGM>();
		m_Sound2D      = m_goSoundMgr.AddComponent<Sound2D>();

		for (int i = 0; i < (int)Type.Max; ++i)
		{
			m_dicAudioClip[i] = new Dictionary<string, AudioClipPlay>();
		}
	}

	public void Clear()
	{
		StopBGM();       	
	}

	/// <summary>
	/// Loads the four effect types one after another, each waiting for its bundle, and only then
	/// sets m_bPreLoaded; music is not preloaded here but loaded per track by CoPlayBGM.
	/// </summary>
	public IEnumerator CoPreLoad()
	{
		//* @define.Attach.s
		yield return StartCoroutine(CoLoadSound(Type.UI));
		yield return StartCoroutine(CoLoadSound(Type.Creature));
        yield return StartCoroutine(CoLoadSound(Type.Structure));
        yield return StartCoroutine(CoLoadSound(Type.Skill));
		//* @define.Attach.e

		m_bPreLoaded = true;
	}

	/// <summary>
	/// Loads the type's bundle and registers every clip in it under its lowercased name.
	/// Dictionary.Add throws if two clips share a name differing only in case, or if the same type
	/// is loaded twice.
	/// </summary>
	private IEnumerator CoLoadSound(Type type)
	{
		string typename = "sound_" + type.ToString().ToLower();
		string path = GameMgr.Resource.GetPath(typename);

		AssetBundleProxy assetBundleDefine = GameMgr.Resource.PreLoadAssetBundleProxy(typename, path, false);

        IEnumerator ret2 = assetBundleDefine.CoLoadAssetBundle();
        // Steps the bundle loader by hand and passes each yielded value on to Unity so its waits
        // still happen; its last yielded value is then read as the loaded AssetBundle.
        while (ret2.MoveNext())
		{
			yield return ret2.Current;
		}
        AssetBundle assetBundle = ret2.Current as AssetBundle;
        AudioClip[] clips = assetBundle.LoadAllAssets<AudioClip>();

		for (int i = 0; i < clips.Length; ++i)
		{
			m_dicAudioClip[(int)type].Add(clips[i].name.ToLower(), new AudioClipPlay(clips[i])); 
		}
	}

	/// <summary>
	/// Plays a UI clip unless the option flag m_EFM is off or the clip started too recently; a
	/// missing clip is ignored. Example: a 2 s clip with the default offset 0.1 cannot restart
	/// within 0.2 s.
	/// </summary>
	public void PlaySoundUI(SoundUIKind eUIKind, float timeLimitOffset = 0.1f)
	{
		if(false == GameMgr.InGameOption.m_EFM)
		{
			return;
		}

		string strName = string.Format("{0}{1}", s_UISoundPrefix, eUIKind.ToString().ToLower());

		AudioClipPlay pAudioClip;
		if (m_dicAudioClip[(int)Type.UI].TryGetValue(strName, out pAudioClip))
		{
			float limitTime = pAudioClip.m_AudioClip.length * timeLimitOffset;

			if (Time.time >= (pAudioClip.m_PlayTime + limitTime))
			{
				pAudioClip.m_PlayTime = Time.time;
				m_Sound2D.Play(pAudioClip.m_AudioClip);
			}
		}
	}

	/// <summary>
	/// Same throttling as PlaySoundUI but for any type, using m_LimitTime and Time.fixedTime, and
	/// it also returns early when InGameOption is null.
	/// </summary>
	public void PlaySound2D(Type type, string strName, float volume = 1.0f)
	{
		if (GameMgr.InGameOption == null || false == GameMgr.InGameOption.m_EFM)
		{
			return;
		}

		string strNameLower = strName.ToLower();

		AudioClipPlay pAudioClip;
		if (m_dicAudioClip[(int)type].TryGetValue(strNameLower, out pAudioClip))
		{
			float limitTime = pAudioClip.m_AudioClip.length * m_LimitTime;
						
			if (Time.fixedTime >= (pAudioClip.m_PlayTime + limitTime))
			{
				pAudioClip.m_PlayTime = Time.fixedTime;

				// A volume of exactly 0 means use the stored 2D option volume, not silence.
				if (volume == 0.0f)
				{
					volume = m_Option.m_fVolume2D;
				}

				// Sets the shared 2D source, so this volume also governs the following one-shots
				// until changed.
				m_Sound2D.SetVolume(volume);
				m_Sound2D.Play(pAudioClip.m_AudioClip);
			}
		}
	}

	public void PlaySound3D(GameObject goParent, string strName, float fMin, float fMax)
	{
		AudioSource audio = UtilGameObject.GetComponentForce<AudioSource>(goParent);
	}

	public string GetBGMName(BGMName eSoundBGM)
	{
		// Example: BGMName.Intro gives intro_sound.
		string name = string.Format("{0}_sound", eSoundBGM.ToString());
		return name.ToLower();
	}

	/// <summary>
	/// Loading is asynchronous, so music starts only after CoPlayBGM finishes loading, and a second
	/// call before then starts its own load.
	/// </summary>
	public void PlayBGM(string strBGM, float volume = 1.0f)
	{
		StartCoroutine(CoPlayBGM(strBGM, true, volume));
	}

	public void StopBGM()
	{
		m_SoundBGM.Stop();
	}
	
	/// <summary>
	/// Fades out the channel playing the named track. This coroutine runs on the manager and is not
	/// kept in SoundBGM's fade slots, so SoundBGM.Stop cannot halt it; the checks inside Fadeout
	/// end it once that channel is cleared or reassigned.
	/// </summary>
	public void FadeOut(string name, float duration)
	{
		int index = m_SoundBGM.GetIndexLoadedSound(name);
		if (index < 0)
		{
			return;
		}
		StartCoroutine(m_SoundBGM.Fadeout(index, duration));
	}


	/// <summary>
	/// Pauses all audio through the global listener, not only sounds from this manager.
	/// </summary>
	public void Pause(bool bPause)
	{
		AudioListener.pause = bPause;
	}

	public void Mute2D(bool bMute)
	{
		m_Option.m_bMute2D = bMute;
	}

	public void Mute3D(bool bMute)
	{
		m_Option.m_bMute3D = bMute;
	}

	/// <summary>
	/// Stores the flag and mutes both music channels right away.
	/// </summary>
	public void MuteBGM(bool bMute)
	{
		m_Option.m_bMuteBGM = bMute;

		if(m_SoundBGM)
		{
			m_SoundBGM.Mute(bMute);
		}
	}

	/// <summary>
	/// Loads a clip by path and name, waits for the load, plays it once on the 2D source and
	/// recycles the handle; a failed load is logged and ends the coroutine.
	/// </summary>
	private IEnumerator CoPlaySound2D(string strPath, string strName)
	{
		ResourceMgr.LoadedSound load = GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Sound, strName.ToLower(), strPath.ToLower()) as ResourceMgr.LoadedSound;

		while (!load.m_bLoad)
		{
			yield return null;
		}

		if (!load.m_bOK)
		{
			LogMgr.Message("SoundMgr+CoPlaySound2D()", "Fail : " + strPath + strName);
			yield break;
		}

		AudioClip kClip = GameMgr.Resource.GetAsset<AudioClip>(load.m_AssetBundleProxyHandle, load.m_AssetRequestHandle, false);
		if (kClip)
		{
			m_Sound2D.Play(kClip);			
		}

		load.Recycle();
	}

	/// <summary>
	/// Like CoPlaySound2D but plays through the given source, applying the stored 3D mute and
	/// volume and the min and max distances for falloff.
	/// </summary>
	private IEnumerator CoPlaySound3D(string strPath, AudioSource audio, string strName, float fMin, float fMax)
	{
		ResourceMgr.LoadedSound load = GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Sound, strName.ToLower(), strPath.ToLower()) as ResourceMgr.LoadedSound;

		while (!load.m_bLoad)
		{
			yield return null;
		}

		if (!load.m_bOK)
		{
			LogMgr.Message("SoundMgr+CoPlaySound3D()", "Fail : " + strPath + strName);
			yield break;
		}

		AudioClip kClip = GameMgr.Resource.GetAsset<AudioClip>(load.m_AssetBundleProxyHandle, load.m_AssetRequestHandle, false);
		if (kClip)
		{
			audio.clip = kClip;
			audio.loop = false;
			audio.playOnAwake = false;
			audio.mute = m_Option.m_bMute3D;
			audio.volume = m_Option.m_fVolume3D;
			audio.minDistance = fMin;
			audio.maxDistance = fMax;
			audio.Play();
		}
		
		load.Recycle();
	}

	/// <summary>
	/// Reads the music mute state from InGameOption, loads the named track from the sound_bgm
	/// bundle, then applies volume and mute before handing it to SoundBGM.
	/// </summary>
	private IEnumerator CoPlayBGM(string strBGM, bool bFade = true, float volume = 1.0f)
	{
		m_Option.m_bMuteBGM = (GameMgr.InGameOption.m_BGM != true);

		ResourceMgr.LoadedSound load = GameMgr.Resource.Load(
			ResourceMgr.LoadedBaseType.Sound, 
			strBGM, 
			"sound_bgm") as ResourceMgr.LoadedSound;

		while (!load.m_bLoad)
		{
			yield return null;
		}

		if (!load.m_bOK)
		{
			LogMgr.Message("SoundMgr+CoPlayBGM()", "Fail : " + strBGM);
			yield break;
		}

		// Must come before Play: Fadein rises to the channel volume it finds there, and Fadeout
		// falls from it.
		m_SoundBGM.SetVolume(volume);
		m_SoundBGM.Mute(m_Option.m_bMuteBGM);
		m_SoundBGM.Play(load);
	}
}
