/*
 * Keeps one prefab dictionary and one instance list per effect Type, fills the dictionaries from
 * one asset bundle per type, and spawns effects by name from them. Every spawn goes through Load,
 * which first reactivates an inactive pooled instance with the same name and otherwise
 * instantiates the prefab. The public Load* and Add* methods then set lifetime, parent, position,
 * rotation, scale and layer. Update counts down each pooled instance's lifetime and deactivates it
 * when the time runs out, so it can be reused. CoPreLoad and CoLoadBattleEffect must finish before
 * a type's effects can spawn, because Load returns null for a name not yet in the dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectMgr : MonoBehaviour {

	/// <summary>
	/// 이펙트 위치는 어디 기준인지
	/// </summary>
	public enum EffectPosType {
		None = 0,   // 캐릭터 위치 기준
		Center = 1, // 캐릭터 가운데
		HUD = 2,    // 캐릭터 머리위
		Ground = 3, // 바닥 고정
	}

	/// <summary>
	/// Max is the count of real types: it sizes both per-type arrays and marks an EffectLoad whose
	/// type has not been set yet.
	/// </summary>
	public enum Type {
		Common = 0,	// 공용
		Creature,	// 크리쳐에서 발생하는 모든 이펙트
		Structure,	// 구조물(성벽, 발톱, 해골...)에서 발생하는 모든 이펙트
		Bullet,		// 투사체(화살, 파이어볼, 전격)
		Skill,		// 스킬에서 발생하는 이펙트(크리쳐에서 Skill, Hit 등)
		Max,
	};
	/// <summary>
	/// Indexed by (int)Type and keyed by asset name. Both arrays are only sized here and Awake
	/// creates each element, so nothing may use them before Awake runs.
	/// </summary>
	public Dictionary<string, GameObject>[] m_DicEffectPrefab = new Dictionary<string, GameObject>[(int)Type.Max];	// 이펙트 목록
	/// <summary>
	/// Pool of spawned instances per type. An entry stays in its list while inactive so
	/// GetLoadedObject_Recycle can hand it out again. Entries leave the list only through
	/// ClearEffect or the non-game branch of Load.
	/// </summary>
	private List<EffectLoad>[] m_EffectLoadList = new List<EffectLoad>[(int)Type.Max];	// 로드된 이펙트

	/// <summary>
	/// Set once CoPreLoad has gone through the Common, Creature, Structure and Bullet bundles.
	/// </summary>
	public bool m_bPreLoaded;
	/// <summary>
	/// Set once CoLoadBattleEffect has gone through the Skill bundle.
	/// </summary>
	public bool m_bLoadBattleEffect;

	/// <summary>
	/// 재활용될 이펙트는 null 처리
	/// </summary>
	public static void RecycleEffect(ref EffectLoad effectLoad)
	{
		// 재활용될 이펙트는 null 처리
		if (effectLoad == null)
			return;

		// The caller's reference is cleared on every path, so the caller cannot keep using an
		// instance the pool may hand to someone else. Only an existing, self-active object is
		// actually deactivated.
		if (null == effectLoad.m_GameObject)
		{
			effectLoad = null;
			return;
		}

		// An inactive object is already back in the pool, for example after its lifetime ran out,
		// so it is left untouched.
		if (false == effectLoad.m_GameObject.activeSelf)
		{
			effectLoad = null;
			return;
		}

		effectLoad.RecycleEffect();
		effectLoad = null;
	}

	// Use this for initialization
	void Awake () {
		// Creates the per-type containers; this must happen before any loading coroutine or spawn
		// touches the arrays.
		for (int i = 0; i < (int)Type.Max; i++) {
			m_DicEffectPrefab[i] = new Dictionary<string, GameObject>();
			m_EffectLoadList[i] = new List<EffectLoad>();
		}
	}

	/// <summary>
	/// Loads types Common through Bullet one after another and waits for each bundle before
	/// starting the next. The loop stops before Skill, which CoLoadBattleEffect covers.
	/// </summary>
	public IEnumerator CoPreLoad()
	{
		// 캐릭터, 전투에 필요한 이펙트는 미리 로딩
		for (int i = (int)Type.Common ; i < (int)Type.Skill; i++)
		{
			yield return StartCoroutine(CoLoadEffect((Type)i));
		}

		m_bPreLoaded = true;
	}

	/// <summary>
	/// Loads the types from Skill up to Max, which is only Skill, then sets the flag.
	/// </summary>
	public IEnumerator CoLoadBattleEffect()
	{
		for (int i = (int)Type.Skill; i < (int)Type.Max; i++)
		{
			yield return StartCoroutine(CoLoadEffect((Type)i));
		}

		m_bLoadBattleEffect = true;
	}

	/// <summary>
	/// Loads every GameObject asset in one type's bundle into that type's dictionary, keyed by
	/// asset name.
	/// </summary>
	IEnumerator CoLoadEffect(Type type)
	{
		// Outside game mode it ends at once and leaves the dictionary empty, while the caller's
		// flag is still set; Load then returns null for that type.
		if (GameMgr.IsGameMode() == false)
			yield break;

		// Builds the bundle key from the lowercased enum name, for example Type.Bullet gives
		// "effect_bullet".
		string typename = "effect_" + type.ToString().ToLower();

		string path = GameMgr.Resource.GetPath(typename);
		AssetBundleProxy proxy = GameMgr.Resource.PreLoadAssetBundleProxy(typename, path);
		// Steps the proxy's coroutine by hand and passes each yielded value on to Unity, so this
		// coroutine waits as long as the load does and can still read the last value.
		IEnumerator ret = proxy.CoLoadAssetBundle();
		while (ret.MoveNext())
		{
			yield return ret.Current;
		}
		// The final Current is taken as the bundle; if it is not an AssetBundle, the as-cast gives
		// null.
		AssetBundle assetBundle = ret.Current as AssetBundle;
		GameObject[] effects = assetBundle.LoadAllAssets<GameObject>();
		for (int i = 0; i < effects.Length; i++)
		{
			// Dictionary.Add throws on a name already present. Each type's bundle may therefore be
			// loaded only once per manager, and asset names must be unique within a bundle.
			m_DicEffectPrefab[(int)type].Add(effects[i].name, effects[i]);
		}
	}

	public void Update() {
		LoadUpdate();
	}

	public void LoadUpdate()
	{
		for (int i = 0; i < (int)Type.Max; i++)
		{
			for (int j = 0; j < m_EffectLoadList[i].Count; j++)
			{
				EffectLoad effectLoad = m_EffectLoadList[i][j];
				// Skipped here: destroyed objects, objects not active in the hierarchy (so an
				// effect under an inactive parent keeps its remaining time), and float.MaxValue
				// lifetimes, which bullets and set effects use to stay out of timed expiry.
				if (null == effectLoad.m_GameObject ||
					false == effectLoad.m_GameObject.activeInHierarchy ||
					effectLoad.m_fLifeTime == float.MaxValue) 
					continue;

				// Example: with the default 3.0, about three seconds of smoothed frame time drive
				// it below zero. RecycleEffect then deactivates it and zeroes the lifetime,
				// leaving it in the list for reuse.
				effectLoad.m_fLifeTime -= Time.smoothDeltaTime;
				if (effectLoad.m_fLifeTime < 0.0f)
					effectLoad.RecycleEffect();
			}
		}
	}

	/// <summary>
	/// Destroys every tracked instance and empties the lists but keeps the loaded prefabs.
	/// Instances created with bAddList false are not in the lists, so they are not destroyed here.
	/// </summary>
	public void ClearEffect()
	{
		for (int i = 0; i < (int)Type.Max; i++)
		{
			for (int j = 0; j < m_EffectLoadList[i].Count; j++)
			{
				EffectLoad effectLoad = m_EffectLoadList[i][j];
				if (effectLoad.m_GameObject != null)
				{
					Destroy(effectLoad.m_GameObject);

				}
			}
			m_EffectLoadList[i].Clear();
		}
	}

	/// <summary>
	/// Shared spawn step: returns a reactivated pooled instance, a new one, or null if the type has
	/// no prefab with that name. With bAddList false a new instance is left out of the pool list,
	/// so LoadUpdate, ClearEffect and later reuse never see it. A pooled instance found first is
	/// still returned and stays in its list.
	/// </summary>
	EffectLoad Load(Type eType, string strEffectName, bool bAddList = true)
	{
		// GetLoadedObject_Recycle already calls Active on what it finds, so the instance is
		// visible from this point on.
		EffectLoad effectLoad = GetLoadedObject_Recycle(eType, strEffectName);
		if (false == GameMgr.IsGameMode() && (effectLoad != null))	// 전투가 아닐때는 오브젝트 하나당 이펙트 하나만 나온다 이펙트 중첩이 안되는것처럼 보일수있으니 이펙트를 지우고 다시 생성
		{
			// The reactivated instance is destroyed and dropped from the pool, so outside game
			// mode every spawn instantiates a fresh copy.
			Destroy(effectLoad.m_GameObject);
			m_EffectLoadList[(int)eType].Remove(effectLoad);
			effectLoad = null;
		}
		if(effectLoad == null)
		{
			GameObject go = null;
			if (m_DicEffectPrefab[(int)eType].TryGetValue(strEffectName, out go) == true)
			{
				effectLoad = new EffectLoad();
				effectLoad.m_Type = eType;
				effectLoad.m_Name = strEffectName;
				// Type and name are recorded on the entry so that a later pool lookup can match
				// this instance.
				effectLoad.m_GameObject = Instantiate(go) as GameObject;
				if (null != effectLoad.m_GameObject.GetComponentInChildren<TrailRenderer>())
					effectLoad.m_GameObject.AddComponent<TrailRendererReset>();

				if(bAddList == true)
					m_EffectLoadList[(int)eType].Add(effectLoad);
			}
		}
		return effectLoad;
	}

	/// <summary>
	/// Scans the type's list in order. It returns the first instance that exists, is not
	/// self-active and has exactly this name, after calling Active on it, and returns null if none
	/// matches. Any caller therefore gets the instance back already reactivated.
	/// </summary>
	public EffectLoad GetLoadedObject_Recycle(Type eType, string name)
	{
		for (int i = 0; i < m_EffectLoadList[(int)eType].Count; i++) 
		{
			EffectLoad effectLoad = m_EffectLoadList[(int)eType][i];
			if (null == effectLoad.m_GameObject)
				continue;
			
			if (effectLoad.m_GameObject.activeSelf == true) 
				continue;

			if (effectLoad.m_Name.Equals(name) == false)
				continue;

			effectLoad.Active();

			return effectLoad;
		}
		return null;
	}

	/// <summary>
	/// 기본 이펙트 출력
	/// </summary>
	public EffectLoad LoadEffect(Type eType, 
								string strEffectName, 
								Vector3 kPos, 
								float fScale = 1.0f, 
								float fLifeTime = 0.0f, 
								ObjectBase kAttachBase = null)

	{
		// strEffectName must be non-null; an empty name returns null before any lookup.
		if (strEffectName.Length == 0)
			return null;

		EffectLoad effectLoad = Load(eType, strEffectName);
		if (effectLoad == null)
		{
			LogMgr.Warning("EffectLoad::LoadEffect", "Error - " + strEffectName);
			return null;
		}

		// 일정 시간뒤에 제거
		effectLoad.m_fLifeTime = (fLifeTime > 0.0f) ? fLifeTime : 3.0f;
		// Instantiate names copies with a "(Clone)" suffix, so the plain effect name is restored
		// here. The lifetime set just above turns zero or negative input into 3.0 seconds.
		effectLoad.m_GameObject.name = strEffectName;

		// 이펙트 위치 및 크기 설정
		ParticleScaler particleScaler = UtilGameObject.GetComponentForce<ParticleScaler>(effectLoad.m_GameObject);
		// When attached, kPos is ignored: the effect becomes a child of kAttachBase at a height
		// taken from its table Height and the prefab's position type. Example with Height 2.0:
		// Center gives 1.0, HUD gives 2.5, and None and Ground keep 0.1.
		if( kAttachBase )
		{
			float height = 0.1f;
			switch (particleScaler.m_ePosType)
			{
				case EffectPosType.Center : height = kAttachBase.m_Table.Height * 0.5f; break;
				case EffectPosType.HUD : height = kAttachBase.m_Table.Height + 0.5f; break;
			}
			effectLoad.m_GameObject.transform.parent		= kAttachBase.transform;
			effectLoad.m_GameObject.transform.localPosition	= new Vector3(0.0f, height, 0.0f);
		}
		else
		{
			// Unattached effects go under the BATTLE root, so kPos is a position local to that
			// root. Ground types have y pinned to 0.1.
			effectLoad.m_GameObject.transform.parent		= GameMgr.Resource.m_arrRoot[(int)Define.RootType.BATTLE].transform;
			if ( particleScaler.m_ePosType == EffectPosType.Ground ) kPos.y = 0.1f;
			effectLoad.m_GameObject.transform.localPosition	= kPos;
		}

		particleScaler.SetEffectScale(fScale, InputMgr.s_LayerEffect);

		return effectLoad;
	}
	
	/// <summary>
	/// 오브젝트에 대한 Active 이펙트 출력
	/// </summary>
	public EffectLoad LoadObjectActionEffect(EffectSetting kEffect, ObjectBase kObjectBase)
	{
		// Works like LoadEffect but is driven by an EffectSetting. The lifetime again falls back
		// to 3.0 seconds for zero or negative values.
		if (kEffect == null || string.IsNullOrEmpty(kEffect.m_EffectName)) return null;

		EffectLoad effectLoad = Load(kEffect.m_eType, kEffect.m_EffectName);

		if (effectLoad == null)
		{
			LogMgr.Warning("EffectLoad::LoadObjectActionEffect", "Error - " + kEffect.m_EffectName);
			return null;
		}

		// 일정 시간뒤에 제거
		effectLoad.m_fLifeTime = (kEffect.m_LifeTime > 0.0f) ? kEffect.m_LifeTime : 3.0f;
		effectLoad.m_GameObject.name = kEffect.m_EffectName;

		// 이펙트 위치 및 크기 설정
		if (kEffect.m_AttachObject)
		{
			effectLoad.m_GameObject.transform.parent		= kEffect.m_AttachObject.transform;
			// With an attach object, m_Pos is a local offset from it and kObjectBase is not read,
			// so kObjectBase may be null on this path.
			effectLoad.m_GameObject.transform.localPosition	= kEffect.m_Pos;
            // The configured rotation is set as the local rotation, so a reused instance does not
            // keep the rotation from its previous use.
            effectLoad.m_GameObject.transform.localRotation = Quaternion.Euler(kEffect.m_Rot.x, kEffect.m_Rot.y, kEffect.m_Rot.z);
        }
		else
		{
			effectLoad.m_GameObject.transform.parent		= GameMgr.Resource.m_arrRoot[(int)Define.RootType.BATTLE].transform;
		
			// Without one, the object's local position plus m_Pos becomes a local position under
			// the BATTLE root, so the effect stays where it spawned instead of following the
			// object.
			effectLoad.m_GameObject.transform.localPosition = kObjectBase.m_Transform.localPosition + kEffect.m_Pos;
			effectLoad.m_GameObject.transform.localRotation	= Quaternion.Euler(kEffect.m_Rot.x, kEffect.m_Rot.y, kEffect.m_Rot.z);
		}

		ParticleScaler particleScaler = UtilGameObject.GetComponentForce<ParticleScaler>(effectLoad.m_GameObject);
		// Always uses the effect layer, unlike the set and animation variants, which can switch to
		// the 3D UI layer.
		particleScaler.SetEffectScale(kEffect.m_Scale, InputMgr.s_LayerEffect);
		return effectLoad;
	}
	
	/// <summary>
	/// 오브젝트에 대한 Set 타입 이펙트 출력- Active 상태에서만, 풀링 대상이 아님
	/// </summary>
	public EffectLoad LoadObjectSetEffect(EffectSetting kEffect, ObjectBase kObjectBase)
	{
		// Set effects bypass the timer through float.MaxValue, and a newly created one is not
		// added to the pool list, so LoadUpdate never deactivates it and ClearEffect never
		// destroys it. kObjectBase must be non-null because its layer flag is always read.
		if (kEffect == null || string.IsNullOrEmpty(kEffect.m_EffectName))
			return null;

		EffectLoad effectLoad = Load(kEffect.m_eType, kEffect.m_EffectName, false);
		if (effectLoad == null)
		{
			LogMgr.Warning("EffectLoad::LoadObjectSetEffect", "Error - " + kEffect.m_EffectName);
			return null;
		}
		effectLoad.m_fLifeTime = float.MaxValue;
		effectLoad.m_GameObject.name = kEffect.m_EffectName;
		// 이펙트 위치 및 크기 설정
		if (kEffect.m_AttachObject)
		{
			effectLoad.m_GameObject.transform.parent = kEffect.m_AttachObject.transform;
			effectLoad.m_GameObject.transform.localPosition = kEffect.m_Pos;
		}
		else
		{
			// Without an attach object, the effect is parented to the object's Animator transform
			// when it has one, and otherwise to the object itself.
			effectLoad.m_GameObject.transform.parent = (kObjectBase.m_Animator != null) ? kObjectBase.m_Animator.transform : kObjectBase.transform;
			effectLoad.m_GameObject.transform.localPosition = kEffect.m_Pos;
		}
		effectLoad.m_GameObject.transform.localRotation = Quaternion.Euler(kEffect.m_Rot.x, kEffect.m_Rot.y, kEffect.m_Rot.z);

		ParticleScaler particleScaler = UtilGameObject.GetComponentForce<ParticleScaler>(effectLoad.m_GameObject);
		// Objects flagged m_b3DUIObject render the effect on the 3D UI layer; all others use the
		// effect layer.
		particleScaler.SetEffectScale(kEffect.m_Scale, kObjectBase.m_b3DUIObject ? InputMgr.s_Layer3DUI : InputMgr.s_LayerEffect);
		return effectLoad;
	}

	/// <summary>
	/// Playtime객체에서 사용하는 재생형 이펙트
	/// </summary>
	public EffectLoad LoadObjectAniEffect(EffectSetting kEffect, Vector3 kPos, bool b3DUIObject = false)
	{
		// kEffect is dereferenced without a null check, so callers must pass a setting.
		EffectLoad effectLoad = Load(kEffect.m_eType, kEffect.m_EffectName);
		if (effectLoad == null)
		{
			LogMgr.Warning("EffectLoad::LoadObjectAniEffect", "Error - " + kEffect.m_EffectName);
			return null;
		}

		// 일정 시간뒤에 제거
		effectLoad.m_fLifeTime = (kEffect.m_LifeTime > 0.0f) ? kEffect.m_LifeTime : 3.0f;
		effectLoad.m_GameObject.name = kEffect.m_EffectName;

		// 이펙트 위치 및 크기 설정
		ParticleScaler particleScaler = UtilGameObject.GetComponentForce<ParticleScaler>(effectLoad.m_GameObject);
		if (kEffect.m_AttachObject)
		{
			// m_AttachStartPos places the effect once, at the attach object's current pose under
			// the BATTLE root, so it does not follow the object afterwards.
			if (kEffect.m_AttachStartPos == true)
			{
				effectLoad.m_GameObject.transform.parent = GameMgr.Resource.m_arrRoot[(int)Define.RootType.BATTLE].transform;
				// 회전하는 구조물에 붙는 이펙트는 구조물의 회전값만 상쇄하여 위치를 계산한다.
				if (kEffect.m_eType == EffectMgr.Type.Structure && kEffect.m_AttachObject.GetComponent<StructureRotate>())
				{
					// Only the attach object's local Z angle is used, applied as a Y rotation of
					// the offset. Example: Z = 90 turns m_Pos (1, 0, 0) into (0, 0, -1) before it
					// is added to the world position. The effect's own rotation is not set on this
					// path.
					Quaternion rot = Quaternion.Euler(0.0f, kEffect.m_AttachObject.transform.localRotation.eulerAngles.z, 0.0f);
					effectLoad.m_GameObject.transform.localPosition = kEffect.m_AttachObject.transform.position + rot * kEffect.m_Pos;
				}
				else
				{
					Matrix4x4 m = kEffect.m_AttachObject.transform.localToWorldMatrix;

					// m_Pos converts to a Vector4 with w = 0, so the matrix applies the object's
					// rotation and scale but not its translation, which is added separately. The
					// resulting world-space values are written as local values under the BATTLE
					// root.
					effectLoad.m_GameObject.transform.localPosition = (Vector3)(m * kEffect.m_Pos) + kEffect.m_AttachObject.transform.position;

					// The attach object's world rotation is combined with the configured rotation,
					// so the configured angles are relative to the object.
					effectLoad.m_GameObject.transform.localRotation = kEffect.m_AttachObject.transform.rotation * (Quaternion.Euler(kEffect.m_Rot.x, kEffect.m_Rot.y, kEffect.m_Rot.z));
				}
			}
			else
			{
				// Without m_AttachStartPos the effect becomes a child and follows the attach
				// object.
				effectLoad.m_GameObject.transform.parent = kEffect.m_AttachObject.transform;
				effectLoad.m_GameObject.transform.localPosition = kEffect.m_Pos;
				effectLoad.m_GameObject.transform.localRotation = Quaternion.Euler(kEffect.m_Rot.x, kEffect.m_Rot.y, kEffect.m_Rot.z);
			}
		}
		else
		{
			effectLoad.m_GameObject.transform.parent		= GameMgr.Resource.m_arrRoot[(int)Define.RootType.BATTLE].transform;
			// With no attach object, the position is kPos plus the offset, local to the BATTLE
			// root.
			effectLoad.m_GameObject.transform.localPosition	= kPos + kEffect.m_Pos;
			effectLoad.m_GameObject.transform.localRotation	= Quaternion.Euler(kEffect.m_Rot.x, kEffect.m_Rot.y, kEffect.m_Rot.z);
		}

		particleScaler.SetEffectScale(kEffect.m_Scale, b3DUIObject ? InputMgr.s_Layer3DUI : InputMgr.s_LayerEffect);
		return effectLoad;
	}

	/// <summary>
	/// 히트 이펙트 출력
	/// </summary>
	public IEnumerator LoadObjectHitEffect(HitEffectSetting kEffect, 
		Vector3 kPos, ObjectBase kTargetBase, float fHitRange)
	{
		// Must be started as a coroutine. The optional delay runs before the spawn, so nothing is
		// visible or pooled until it ends.
		if (kEffect == null || string.IsNullOrEmpty(kEffect.m_EffectName)) yield break;
		if (kEffect.m_Delay > 0.0f)
			yield return new WaitForSeconds(kEffect.m_Delay);
		
		EffectLoad kEffectLoad = Load(kEffect.m_eType, kEffect.m_EffectName);
		if (kEffectLoad == null)
		{
			LogMgr.Warning("EffectLoad::LoadObjectHitEffect", "Error - " + kEffect.m_EffectName);
			yield break;
		}

		// 일정 시간뒤에 제거
		kEffectLoad.m_fLifeTime		= (kEffect.m_LifeTime > 0.0f) ? kEffect.m_LifeTime : 3.0f;
		kEffectLoad.m_GameObject.name = kEffect.m_EffectName;
		ParticleScaler kScaler = UtilGameObject.GetComponentForce<ParticleScaler>(kEffectLoad.m_GameObject);
		// Attaching needs both the flag and a target that still exists after the delay. The target
		// then records this instance in m_HitEffectLoad.
		if (kEffect.m_AttachHitEffect == true && kTargetBase)
		{
			kEffectLoad.m_GameObject.transform.parent		= kTargetBase.transform;
			kTargetBase.m_HitEffectLoad						= kEffectLoad;

			float height = 0.1f;
			switch (kScaler.m_ePosType)
			{
				case EffectPosType.Center: height = kTargetBase.m_Table.Height * 0.5f; break;
				case EffectPosType.HUD: height = kTargetBase.m_Table.Height + 0.5f; break;
			}
			// Uses the same height rule as LoadEffect with m_Pos added on top: Height 2.0 and HUD
			// with offset (0, 0.5, 0) gives y 3.0.
			kEffectLoad.m_GameObject.transform.localPosition	= new Vector3(0.0f, height, 0.0f) + kEffect.m_Pos;
		}
		else
		{
			kEffectLoad.m_GameObject.transform.parent		= GameMgr.Resource.m_arrRoot[(int)Define.RootType.BATTLE].transform;
			kEffectLoad.m_GameObject.transform.localPosition= kPos + kEffect.m_Pos;

			// 지면에 붙는 이펙트이면 강제로 Y좌표를 수정한다.
			if (kEffect.m_GroundPos == true || kScaler.m_ePosType == EffectMgr.EffectPosType.Ground)
			{
				Vector3 v = kEffectLoad.m_GameObject.transform.localPosition;
				v.y = 0.1f;
				kEffectLoad.m_GameObject.transform.localPosition = v;
			}
		}
		kEffectLoad.m_GameObject.transform.localRotation	= Quaternion.Euler(kEffect.m_Rot.x, kEffect.m_Rot.y, kEffect.m_Rot.z);

		// 사이즈 자동 적용시, 히트 범위에 따라 버프 이펙트 사이즈 적용
		if (kEffect.m_AutoScale && (fHitRange > 0))
			kEffect.m_Scale = fHitRange / 5.0f;

		// The front effect layer is the default; hits on creatures use the normal effect layer
		// instead.
		int nLayer = InputMgr.s_LayerFrontEffect;
		if (null != kTargetBase)
		{
			if (kTargetBase.IsCreature())
				nLayer = InputMgr.s_LayerEffect;
		}
		// The auto-scale step above writes into the shared setting, so the derived scale (range 10
		// gives 2.0) stays on it for later calls.
		kScaler.SetEffectScale(kEffect.m_Scale, nLayer);

		// 스킬 히트 범위에 투명한 원을 출력
		if ((GameMgr.ProcGame) && (GameMgr.ProcGame.m_ToolShowDamageMode) && (fHitRange > 0))
		{
			// Debug circle sized at 0.2 per unit of hit range (range 10 gives scale 2.0), placed
			// at ground height for one second.
			float fScale = 0.2f * fHitRange;
			Vector3 v = kEffectLoad.m_GameObject.transform.localPosition;
			v.y = 0;
			GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Range_01", v, fScale, 1.0f);
		}
	}

	/// <summary>
	/// Spawns a projectile from a bullet table row, writes all targeting and skill data onto its
	/// Bullet component, and then calls Init.
	/// </summary>
	public IEnumerator AddBullet(	TableBulletData kBulletData, 
									ObjectBase kUserBase, 
									ObjectBase kTargetBase, 
									TableSkillData kSkillData, 
									TableSkillValueData kSkillValueData, 
									TableSkillData kChainSkillData = null, 
									TableSkillValueData kChainSkillValueData = null)
	{
		if (kBulletData.Delay > 0.0f)
			yield return new WaitForSeconds(kBulletData.Delay);

		// Checked after the delay, so a user or target removed while waiting stops the launch.
		if (null == kTargetBase || null == kUserBase)
			yield break;

		EffectLoad kEffectLoad = Load(EffectMgr.Type.Bullet, kBulletData.BulletName);
		if (kEffectLoad == null)
		{
			LogMgr.Warning("EffectLoad::AddBullet", "Error - " + kBulletData.BulletName);
			yield break;
		}

		//일정 시간뒤에 제거(발사체는 일정시간이 지나면 제거 하는게 아니라 횟수로 제거)
		kEffectLoad.m_fLifeTime = float.MaxValue;
		kEffectLoad.m_GameObject.name = kBulletData.BulletName;
		
		// Because the bullet sits under the BATTLE root, the fire node's world position is written
		// as a local position there.
		kEffectLoad.m_GameObject.transform.parent = GameMgr.Resource.m_arrRoot[(int)Define.RootType.BATTLE].transform;

		if (kUserBase && kUserBase.m_BulletFireNode)
			kEffectLoad.m_GameObject.transform.localPosition = kUserBase.m_BulletFireNode.position;
		else
			kEffectLoad.m_GameObject.transform.localPosition = kUserBase.GetTargetPos();

		//테이블로 받도록 한다.
		ParticleScaler kScaler = UtilGameObject.GetComponentForce<ParticleScaler>(kEffectLoad.m_GameObject);
		kScaler.SetEffectScale(kBulletData.Scale, InputMgr.s_LayerFrontEffect);
		
		// Bullet 정보 설정
		Bullet kBullet = UtilGameObject.GetComponentForce<Bullet>(kEffectLoad.m_GameObject);
		// All fields are written before Init on each launch. NoneTarget 0 sets kTargetBase as
		// m_Target; any other value sets a fixed m_TargetPos instead.
		kBullet.m_LoadBullet	= kEffectLoad;
		kBullet.m_SkillData		= kSkillData;
		kBullet.m_SkillValueData = kSkillValueData;
		kBullet.m_Type			= (BulletType)kBulletData.Type;
		kBullet.m_User			= kUserBase;
		if (kBulletData.NoneTarget == 0)
		{
			kBullet.m_Target = kTargetBase;
		}
		else
		{
			// Non-targeted bullets aim at the target's position taken now, optionally shifted by a
			// random angle and distance. Example: an angle of 90 degrees and a range of 2 move the
			// point 0 along x and 2 along z.
			Vector3 v = kTargetBase.m_Transform.localPosition;
			if (kBulletData.NoneTargetRand > 0)
			{
				float fAngle = GameMgr.Battle.m_BattleRandom.GetDegreeRand() * Mathf.Deg2Rad;
				float fRange = GameMgr.Battle.m_BattleRandom.GetHitRangeRand(kBulletData.NoneTargetRand);
				v.x += (Mathf.Cos(fAngle) * fRange);
				v.z += (Mathf.Sin(fAngle) * fRange);
			}
			kBullet.m_TargetPos = v;
		}
		kBullet.m_DontRotate = (kBulletData.DontRotate == 0) ? false : true;
		kBullet.m_fParabolicAngle = kBulletData.Angle;
		kBullet.m_AccelType = (Bullet.AccelerationType)kBulletData.AccelType;
		kBullet.m_Speed = kBulletData.Speed;
		kBullet.m_ChainSkillData = kChainSkillData;
		kBullet.m_ChainSkillValueData = kChainSkillValueData;

		kBullet.Init();

		// 지속적으로 발사되는 대상이면, 기존에 나간 투사체를 저장한다.
		if (kBulletData.Type == (byte)BulletType.CONTINUE)	// 지속 투사체
		{
			// A continuous bullet is stored on the user and replaces any earlier one held there.
			kUserBase.m_ContinueBullet = kBullet;
		}
	}

	/// <summary>
	/// Same launch as AddBullet but aimed at a fixed point, with optional tick buff info. kUserBase
	/// must still exist when the delay ends, and continuous bullets are not stored on the user.
	/// </summary>
	public IEnumerator AddSkillBullet(	TableBulletData kBulletData, 
										ObjectBase kUserBase, 
										Vector3 kTargetPos, 
										TableSkillData kSkillData, 
										TableSkillValueData kSkillValueData,
										BuffInfo kBuffInfo = null)
	{
		if (kBulletData.Delay > 0.0f)
			yield return new WaitForSeconds(kBulletData.Delay);

		EffectLoad kEffectLoad = Load(EffectMgr.Type.Bullet, kBulletData.BulletName);
		if(kEffectLoad == null )
		{
			LogMgr.Warning("EffectLoad::AddSkillBullet", "Error - " + kBulletData.BulletName);
			yield break;
		}

		//일정 시간뒤에 제거(발사체는 일정시간이 지나면 제거 하는게 아니라 횟수로 제거)
		kEffectLoad.m_fLifeTime			= float.MaxValue;
		kEffectLoad.m_GameObject.name	= kBulletData.BulletName;

		kEffectLoad.m_GameObject.transform.parent = GameMgr.Resource.m_arrRoot[(int)Define.RootType.BATTLE].transform;
		if (kUserBase.m_BulletFireNode)
			kEffectLoad.m_GameObject.transform.localPosition = kUserBase.m_BulletFireNode.position;
		else
			kEffectLoad.m_GameObject.transform.localPosition = kUserBase.GetTargetPos();

		//테이블로 받도록 한다.
		ParticleScaler kScaler = UtilGameObject.GetComponentForce<ParticleScaler>(kEffectLoad.m_GameObject);
		kScaler.SetEffectScale(kBulletData.Scale, InputMgr.s_LayerFrontEffect);

		// Bullet 정보 설정
		Bullet kBullet = UtilGameObject.GetComponentForce<Bullet>(kEffectLoad.m_GameObject);
		kBullet.m_LoadBullet	= kEffectLoad;
		kBullet.m_SkillData		= kSkillData;
		kBullet.m_SkillValueData = kSkillValueData;
		kBullet.m_Type			= (BulletType)kBulletData.Type;
		kBullet.m_User			= kUserBase;
		kBullet.m_TargetPos		= kTargetPos;
		kBullet.m_TickBuffInfo	= kBuffInfo;
		kBullet.m_DontRotate	= (kBulletData.DontRotate == 0) ? false : true;
		kBullet.m_fParabolicAngle = kBulletData.Angle;
		kBullet.m_AccelType = (Bullet.AccelerationType)kBulletData.AccelType;
		kBullet.m_Speed = kBulletData.Speed;
		
		kBullet.Init();
	}
	
	// 이펙트의 색상을 바꾼다. 재귀함수..
	public void ChangeEffectColor(GameObject kEffect, Color kColor)
	{
		// Depth first: children are recolored before this object's own ParticleSystem, and objects
		// without one are only walked through.
		if (null == kEffect) return;

		for (int i = 0; i < kEffect.transform.childCount; ++i)
			ChangeEffectColor(kEffect.transform.GetChild(i).gameObject, kColor);

		ParticleSystem kPartSystem = kEffect.GetComponent<ParticleSystem>();
		if (kPartSystem)
			kPartSystem.startColor = kColor;
	}

	/// <summary>
	/// Pool entry for one spawned instance. Its type and prefab name identify it for reuse, a
	/// self-active m_GameObject means it is in use, and m_fLifeTime is the countdown LoadUpdate
	/// applies.
	/// </summary>
	public class EffectLoad {

		/// <summary>
		/// Stays Max until Load sets the real type.
		/// </summary>
		public Type m_Type = Type.Max;
		public string m_Name;
		public GameObject m_GameObject;
		/// <summary>
		/// Seconds left before LoadUpdate recycles the instance; float.MaxValue turns the countdown
		/// off.
		/// </summary>
		public float m_fLifeTime;

		/// <summary>
		/// Deactivates the object, which returns it to the pool, and zeroes the lifetime. The entry
		/// is not removed from any list.
		/// </summary>
		public void RecycleEffect()
		{
			if (m_GameObject != null)
				m_GameObject.SetActive(false);
			else
				LogMgr.Warning("EffectLoad::Recycle", "Error - " + m_Name);

			m_fLifeTime = 0.0f;
		}

		/// <summary>
		/// Coroutine variant: first plays the End state on a child named Model and waits fWaitTime.
		/// Without such a child it deactivates at once.
		/// </summary>
		public IEnumerator CoRecycle(float fWaitTime)
		{
			if (m_GameObject != null)
			{
				Transform kTr = m_GameObject.transform.Find("Model");
				if (null != kTr)
				{
					Animator kAnimator = kTr.GetComponent<Animator>();
					if (kAnimator != null)
					{
						kAnimator.Play("End");
					}
					yield return new WaitForSeconds(fWaitTime);
				}

				// Checked again because the object can be destroyed during the wait.
				if (m_GameObject != null)
					m_GameObject.SetActive(false);
			}
			else
				LogMgr.Warning("EffectLoad::Recycle", "Error - " + m_Name);

			m_fLifeTime = 0.0f;
		}

		/// <summary>
		/// Reactivates the object and plays Start on its Model child. The lifetime is not touched,
		/// so callers set it after reuse.
		/// </summary>
		public void Active()
		{
			if (m_GameObject != null)
			{
				m_GameObject.SetActive(true);
				Transform kTr = m_GameObject.transform.Find("Model");
				if (null != kTr)
				{
					Animator kAnimator = kTr.GetComponent<Animator>();
					if (kAnimator != null)
					{
						kAnimator.Play("Start");
					}
				}
			}
			else
				LogMgr.Warning("EffectLoad::Active", "Error - " + m_Name);
		}
	}
}
