/*
 * Loads the structure_additional asset bundle into a name-keyed prefab dictionary, instantiates
 * copies from it, starts creature and structure loads from table rows, and drives a selection
 * marker (root, four arrows, two range effects) around the object held by m_Selector. CoPreLoad
 * has to finish, with m_bPreLoaded turning true, before GetAdditionalObject, ShowSelectObject or
 * HideSelectObject are used, since they read the dictionary and the marker it builds. Both create
 * methods find the level-stat row at TID plus level, then the shape row, and pass its body and
 * bundle to the resource manager; the structure path may also claim build grid cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 실제 유닛 관련 정보를 로드하고 메모리에 보관하고 있다....
/// TableObjectData, TableObjectLvStat, TableShape, TableSkillData
/// </summary>
public class ObjectMgr : MonoBehaviour
{
	/// <summary>
	/// 선택한 오브젝트 주변으로 처리하는 Arrow 개수
	/// 정문 앞에 2개, 옆면에 2개 최대 4개 만들어준다. 위치는 사이즈에 따라
	/// </summary>
	private const	int		MAX_ARROW_COUNT = 4;//분수대와 같이 정원이 x, y 사이즈가 6이라면 정문과 옆면 하나씩 모두 go location arrow를 보유할 수 있다.

	/// <summary>
	/// Max is not a range kind; it sizes m_SelectObject_Ranges, one slot for Inner and one for
	/// Outer.
	/// </summary>
	public enum RangeType
	{
		Inner = 0,		//내부 Circle
		Outer = 1,		//외부 Circle
		Max,
	};
	/// <summary>
	/// Filled by CoPreLoad from the bundle and read by GetAdditionalObject.
	/// </summary>
	public Dictionary<string, GameObject> m_DicPrefab = new Dictionary<string, GameObject>();
	
	public Selector m_Selector = new Selector();
	
	public bool m_bPreLoaded = false;
	GameObject	m_SelectObject_Root = null;
	GameObject		m_SelectObject_ArrowRoot = null;
	GameObject[]		m_SelectObject_Arrows = new GameObject[MAX_ARROW_COUNT];

	/// <summary>
	/// A null slot means no range effect is showing for that type; ShowRange fills it and HideRange
	/// recycles and clears it.
	/// </summary>
	EffectMgr.EffectLoad[]	m_SelectObject_Ranges = new EffectMgr.EffectLoad[(int)RangeType.Max];
	
	//monster 처럼 하나의 tid로 여러 명이 생성될 수 있는 creature는 unique id를 
	//이용하여 생성한 다음 Object 선택하기 등을 처리한다 - 예를 들어 버프 같은 경우
	public ushort m_PrisonerCreatureID = 14000;
	public ushort m_SummonCreatureID = 16000; //StructureInfo와도 구분되어야 하므로 8000~ 보다는 키를 크게 잡아주어야 한다.
	
	public ObjectBase SelectedObject
	{
		get 
		{
			return m_Selector.SelectedObject;
		}
	}

	/// <summary>
	/// Post-increment: the first call returns 14000 and moves the counter to 14001, so each call
	/// hands out the next value.
	/// </summary>
	public ushort GetPrisonerCreatureID()
	{
		return m_PrisonerCreatureID++;
	}
	
	/// <summary>
	/// Same scheme as the prisoner counter, starting from 16000.
	/// </summary>
	public ushort GetSummonCreatureID()
	{
		return m_SummonCreatureID++;
	}
	
	/// <summary>
	/// Coroutine; callers must iterate it to the end, after which m_bPreLoaded is true.
	/// </summary>
	public IEnumerator CoPreLoad()
	{
		m_bPreLoaded = false;
		
		//static structure shapes
		{
			string path = GameMgr.Resource.GetPath("structure_additional");
			AssetBundleProxy bundleProxy = GameMgr.Resource.PreLoadAssetBundleProxy("structure_additional", path);
			IEnumerator ret = bundleProxy.CoLoadAssetBundle();
			// Re-yields each step of the bundle load so the outer coroutine waits on it; after the
			// loop ret.Current holds the last value yielded, which is cast to the AssetBundle.
			while(ret.MoveNext())
				yield return ret.Current;
			
			AssetBundle assetBundle = ret.Current as AssetBundle;
			GameObject[] arrAssets = assetBundle.LoadAllAssets<GameObject>();
			
			for(int ii = 0; ii < arrAssets.Length; ++ii)
			{
				// On a duplicate prefab name the later asset replaces the earlier one instead of
				// Add throwing.
				if(m_DicPrefab.ContainsKey(arrAssets[ii].name))
				{
					m_DicPrefab[arrAssets[ii].name] = arrAssets[ii];
				}
				else
				{
					m_DicPrefab.Add(arrAssets[ii].name, arrAssets[ii]);
				}
			}
		}
		// The marker is built once and later preloads reuse it; the bundle must hold a
		// SelectObject prefab with an Arrow child containing Arrow_0 to Arrow_3, or the Find calls
		// fail.
		if( m_SelectObject_Root == null )
		{
			m_SelectObject_Root = GetAdditionalObject("SelectObject", null, true);
			m_SelectObject_Root.gameObject.name = "SelectObject";
			m_SelectObject_ArrowRoot = m_SelectObject_Root.transform.Find("Arrow").gameObject;
			for( int ii = 0; ii < MAX_ARROW_COUNT; ++ii )
			{
				m_SelectObject_Arrows[ii] = m_SelectObject_ArrowRoot.transform.Find( string.Format("{0}_{1}", ("Arrow"), ii)).gameObject;
				//Arrow_0 ~ Arrow_3 : 정문 앞 오른쪽, 정문 앞 왼쪽, 옆면 뒤, 옆면 앞
			}
		}
		// The marker starts hidden and is then parented under the effect root.
		HideSelectObject();
		m_SelectObject_Root.transform.parent = GameMgr.Resource.m_arrRoot[(int)ResourceMgr.Type.Effect].transform;
		
		m_bPreLoaded = true;
	}
	
	/// <summary>
	/// Returns a fresh instance on each call, or null for a name not in the dictionary; the parent
	/// is set before the reset, so the reset values are local to that parent.
	/// </summary>
	public GameObject GetAdditionalObject(string name, Transform parent = null, bool active = true, bool resetTransform = false)
	{
		GameObject prefab;
		if(m_DicPrefab.TryGetValue(name, out prefab))
		{
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
			
			obj.SetActive(active);
			if(parent) obj.transform.parent = parent;
			if(resetTransform)
			{
				Transform t = obj.transform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
			}
			
			return obj;
		}
		else
		{
			return null;
		}
	}

	public ResourceMgr.LoadedObjectCreature CreateCreature(CreatureInfo info, ResourceMgr.LoadedBase.OnLoadCompleted notifyLoadCompleted = null)
	{
		// Level 0 is read as level 1, and the stat key is TID plus level, so TID 10000 at level 0
		// looks up 10001; returns null if the stat or shape row is missing.
		uint nTableID = info._TID;
		
		int nLv;
		if (info._Lv == 0)
		{
			nLv = 1;
		}
		else
		{
			nLv = info._Lv;
		}

		TableObjectLvStatData tblLvStat = GameMgr.TableObjectLvStat.Get(nTableID + (uint)nLv);
		if (tblLvStat == null) //데이터 확인
			return null;

		TableShapeData tblShape = GameMgr.TableShape.Get(tblLvStat.ShapeTID);
		if (tblShape == null) //데이터 확인
			return null;

		return GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Creature, tblShape.Body, tblShape.AssetBundle, info, notifyLoadCompleted) as ResourceMgr.LoadedObjectCreature;
	}

	public ResourceMgr.LoadedObjectStructure CreateStructure(StructureInfo info, ResourceMgr.LoadedBase.OnLoadCompleted notifyLoadCompleted = null)
	{
		// Unlike creatures, structures also need an object table row, which supplies the option
		// bits, grid size and kind used below.
		TableObjectData tblObject = GameMgr.TableObject.Get(info._TID);
		if (tblObject == null)
			return null;
		
		uint nTableID = info._TID;
		
		int nLv;
		if(info._Lv == 0)
		{
			nLv = 1;
		}
		else
		{
			nLv = info._Lv;
		}

		TableObjectLvStatData tblLvStat = GameMgr.TableObjectLvStat.Get(nTableID + (uint)nLv);
		if (tblLvStat == null) //데이터 확인
			return null;
		
		TableShapeData tblShape = GameMgr.TableShape.Get(tblLvStat.ShapeTID);
		if (tblShape == null) //데이터 확인
			return null;

		// Grid cells are claimed only when the backEnable option bit is clear, the ID is not 65534
		// and the master is the own PC; kind 12 also claims gather cells over the same square.
		if( false == BitMask.IsSet((int)tblObject.Option, (int)eTableObjectOption.TableOpt_backEnable) 
			&& (info._ID != 65534 && GameMgr.PcOwn.PcNo == info._MasterID) )
		{ // 유닛의 정보가 없고, SetPreset을 할 유닛인지 확인한다.
			GameMgr.Build.SetGridSquare(info._IdxX, info._IdxZ, tblObject.GridX, tblObject.GridZ, info._ID);
			if( tblObject.Kind == 12) {
				GameMgr.Build.SetGridSquareGather( info._IdxX, info._IdxZ, tblObject.GridX, tblObject.GridZ, info._ID );
			}
		}

		return GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Structure, tblShape.Body, tblShape.AssetBundle, info, notifyLoadCompleted) as ResourceMgr.LoadedObjectStructure;
	}

	
	//선택을 하였을 때
	public void ShowSelectObject()
	{
		// Needs a current selection and a finished CoPreLoad; the marker moves to the object
		// before the range and arrow setup.
		SetSelectPosition(SelectedObject.m_Transform.position);

		UtilGameObject.SetActive(m_SelectObject_Root, true);
		
		//영향 범위
		SetRangeEffect();
		
		//화살표 세팅 (배경)
		SetArrowPosition();
	}
	
	/// <summary>
	/// Hides the root and the arrows, then recycles both range effects.
	/// </summary>
	public void HideSelectObject()
	{
		UtilGameObject.SetActive(m_SelectObject_Root.gameObject, false);
		UtilGameObject.SetActive(m_SelectObject_ArrowRoot.gameObject, false);
		
		HideRange(RangeType.Inner);
		HideRange(RangeType.Outer);
	}
	
	public void SetSelectPosition( Vector3 vPos )
	{
		m_SelectObject_Root.transform.position = vPos;
	}
	
	//선택 Object에 따른 Range Effect를 설정한다...
	void SetRangeEffect()
	{	
		// Inner uses the stat's minimum range and outer its maximum, both already scaled by 0.01.
		ShowRange(RangeType.Inner, SelectedObject.m_StatPoint.GetMinRange());
		ShowRange(RangeType.Outer, SelectedObject.m_StatPoint.GetMaxRange());
	}

	public void ShowRange(RangeType eType, float fRange)
	{
		// The else branch covers both a range of zero or less and a slot that is already filled.
		if (fRange > 0.0f && m_SelectObject_Ranges[(int)eType] == null)
		{
			// The value passed is 0.2 times the range, so a range of 5 gives 1.0; Inner loads
			// FX_Range_02 and Outer FX_Range_01.
			float fDist = 0.2f * fRange;
			m_SelectObject_Ranges[(int)eType] = GameMgr.Effect.LoadEffect( EffectMgr.Type.Common, RangeType.Inner==eType ? "FX_Range_02" : "FX_Range_01", Vector3.zero, fDist, float.MaxValue, SelectedObject);
		}
		else
		{
			HideRange(eType);
		}
	}

	public void HideRange(RangeType eType)
	{
		// The m_GameObject check skips recycling when the effect's object is already gone; the
		// slot is cleared after recycling.
		if (m_SelectObject_Ranges[(int)eType] != null && m_SelectObject_Ranges[(int)eType].m_GameObject)
		{
			m_SelectObject_Ranges[(int)eType].RecycleEffect();
			m_SelectObject_Ranges[(int)eType] = null;
		}
	}

	//길 찾기용 화살표 표시
	void SetArrowPosition()//움직이지 않는 건물들이면 패스
	{
		// Returns early, leaving the arrow root as it was, for objects not owned, unmovable
		// structures, gather structures, monster or worker creatures, and anything that is not a
		// StructureBase.
		if( false == SelectedObject.m_Own )
			return;
		
		if( true == SelectedObject.IsUnmoveableStructure() )
			return;
		
		if( true == SelectedObject.IsGatherStructure() || true == SelectedObject.IsMonsterCreature() || true == SelectedObject.IsWorkerCreature() )
			return;
		
		StructureBase kStructureBase = SelectedObject as StructureBase;
		if( null == kStructureBase )
			return;
		
		// Half of the scaled grid width plus one cell: a scaled width of 6 with cell size 1 gives
		// 3.5.
		float fArrowPos = (kStructureBase.m_fScaledGridX + GameMgr.GameSetting.GridCellSize) * 0.5f;
		for( int ii = 0; ii < MAX_ARROW_COUNT; ++ii )
		{
			// Even indexes sit on X and odd ones on Z: ii 0 gives (-p,0), 1 gives (0,p), 2 gives
			// (p,0), 3 gives (0,-p).
			float fArrowPosX = ii % 2 == 0 ? ii < 2 ? -fArrowPos : fArrowPos : 0.0f;
			float fArrowPosZ = ii % 2 == 0 ? 0.0f : ii < 2 ? fArrowPos : -fArrowPos;
			m_SelectObject_Arrows[ii].transform.localPosition = new Vector3(fArrowPosX, 0, fArrowPosZ);
		}
		
		m_SelectObject_ArrowRoot.SetActive(true);
	}
}
