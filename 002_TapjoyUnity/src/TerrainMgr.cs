/*
 * Loads a map's terrain scene from an asset bundle and caches spots read from it. LoadProc only
 * registers the bundle proxy. The Load coroutine unloads the previous terrain scene, loads the
 * bundle, adds the new scene, and then calls LoadComplete. LoadComplete takes the scene's single
 * root object as m_goTerrain and reads named child transforms into the position and rotation
 * arrays; it also sizes the grid and sets up the drop and skill areas. The Get methods hand out
 * these cached values. m_TableMapData and m_PrevTableMapData decide whether a scene or bundle must
 * change, and every Init method needs m_goTerrain set first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TerrainMgr : MonoBehaviour
{
	/// <summary>
	/// Set by InitBattleArea from which drop-area children exist, and read by GetDropAreaPosition.
	/// </summary>
	public enum DropType
	{
		Left = 0,
		Right = 1,
		Front = 2,
		Both = 3
	}

	public enum BattleAlarmType
	{
		StartPos,
		EndPos,
		Max
	}

	/// <summary>
	/// Hash of the current map's bundle name, which LoadProc returns. It changes only when the
	/// terrain scene name changes.
	/// </summary>
	public int m_AssetbBundle;

	public TableMapData m_TableMapData;

	/// <summary>
	/// The map loaded before the current one. LoadProc and Load compare it with the new map to
	/// decide whether a bundle or scene must be unloaded.
	/// </summary>
	public TableMapData m_PrevTableMapData;

	public GameObject m_goTerrain;

	public GameObject m_goGrid;

	public GameObject m_goDropArea;

	public DropType m_eDropType;

	public Transform m_DropAreaLeft;

	public BoxCollider m_DropAreaLeftCollider;

	public Transform m_DropAreaRight;

	public BoxCollider m_DropAreaRightCollider;

	public Transform m_DropAreaFront;

	public BoxCollider m_DropAreaFrontCollider;

	public GameObject m_goSkillArea;

	/// <summary>
	/// The array sizes (1 respawn, 4 reward, 8 assemble spots) match the loop bounds in the Init
	/// methods and the range checks in the getters.
	/// </summary>
	public Vector3[] m_vRespawnPos = new Vector3[1];

	public Quaternion[] m_qRespawnRot = new Quaternion[1];

	public Vector3[] m_vRewardPos = new Vector3[4];

	public Quaternion[] m_qRewardRot = new Quaternion[4];

	public Vector3[] m_vAssembleTroopsPos = new Vector3[8];

	public Quaternion[] m_qAssembleTroopsRot = new Quaternion[8];

	public Vector3 m_vSkillTowerPos = default(Vector3);

	public Quaternion m_qSkillTowerRot = default(Quaternion);

	public Vector3 m_vTransportPos = Vector3.zero;

	public Vector3[] m_vBattleAlarmPos = new Vector3[2];

	public Quaternion[] m_qBattleAlarmRot = new Quaternion[2];

	public float m_LightDegree;

	public Color m_StructureColor;

	/// <summary>
	/// Load sets this false at its start and true at its end. It stays false if proxy creation
	/// returns null, because the coroutine stops early.
	/// </summary>
	public bool m_LoadedMap;

	private void Awake()
	{
		// One grid object per manager, loaded here and destroyed in OnDestroy. LoadComplete
		// resizes it for each map.
		m_goGrid = GameMgr.Resource.LoadPrefab("Prefab/GameObject/", "TerrainGrid", ResourceMgr.Type.Map);
		m_goGrid.name = "TerrainGrid";
		m_StructureColor = Color.white;
	}

	private void OnDestroy()
	{
		if ((bool)m_goGrid)
		{
			Object.Destroy(m_goGrid);
		}
	}

	/// <summary>
	/// Registers the bundle proxy without loading any scene. Returns int.MaxValue when the map has
	/// no terrain scene, and otherwise the bundle hash. If the new map uses the same scene name as
	/// the previous one, no proxy is created and the old m_AssetbBundle is returned.
	/// </summary>
	public int LoadProc(TableMapData tableMapData)
	{
		if (string.IsNullOrEmpty(tableMapData.TerrainSceneName))
		{
			return int.MaxValue;
		}
		m_PrevTableMapData = m_TableMapData;
		m_TableMapData = tableMapData;
		m_LightDegree = m_TableMapData.LightDegree;
		// Uses the four entries as R, G, B, A, each cast to byte. Any other count, or a null list,
		// falls back to white.
		if (m_TableMapData.StructureColor != null && m_TableMapData.StructureColor.Count == 4)
		{
			m_StructureColor = new Color32((byte)m_TableMapData.StructureColor[0], (byte)m_TableMapData.StructureColor[1], (byte)m_TableMapData.StructureColor[2], (byte)m_TableMapData.StructureColor[3]);
		}
		else
		{
			m_StructureColor = Color.white;
		}
		if (m_PrevTableMapData == null || m_PrevTableMapData.TerrainSceneName != m_TableMapData.TerrainSceneName)
		{
			// The previous bundle is forced out only when its name differs, so maps that share a
			// bundle keep it loaded.
			if (m_PrevTableMapData != null && m_PrevTableMapData.BundleName != m_TableMapData.BundleName)
			{
				GameMgr.Resource.RemoveAssetBundleProxyForce(m_PrevTableMapData.BundleName.GetHashCode());
			}
			string bundleName = m_TableMapData.BundleName;
			// The hash is the proxy key that RemoveAssetBundleProxyForce is later called with, so
			// removal depends on hashing the same name string.
			int hashCode = bundleName.GetHashCode();
			m_AssetbBundle = hashCode;
			string streamingAssets = Singleton<GameMgr>.Instance._BuildSetting.m_StreamingAssets;
			GameMgr.Resource.CreateAssetBundleProxy(bundleName, UtilUnity.GetAssetBundlePathForWWW(streamingAssets) + bundleName.ToLower() + ".unity3d", false);
		}
		return m_AssetbBundle;
	}

	/// <summary>
	/// A coroutine run by Unity; callers check m_LoadedMap to know when it has finished. An empty
	/// scene name marks the map loaded with nothing else done.
	/// </summary>
	public IEnumerator Load(TableMapData tableMapData)
	{
		m_LoadedMap = false;
		if (string.IsNullOrEmpty(tableMapData.TerrainSceneName))
		{
			m_LoadedMap = true;
		}
		else
		{
			m_PrevTableMapData = m_TableMapData;
			m_TableMapData = tableMapData;
			if (m_TableMapData.StructureColor != null && m_TableMapData.StructureColor.Count == 4)
			{
				m_StructureColor = new Color32((byte)m_TableMapData.StructureColor[0], (byte)m_TableMapData.StructureColor[1], (byte)m_TableMapData.StructureColor[2], (byte)m_TableMapData.StructureColor[3]);
			}
			else
			{
				m_StructureColor = Color.white;
			}
			if (m_PrevTableMapData == null || m_PrevTableMapData.TerrainSceneName != m_TableMapData.TerrainSceneName)
			{
				if (m_PrevTableMapData != null)
				{
					// Unlike LoadProc, this keeps the previous bundle whenever it matches the
					// bundle of GameMgr.PcOwn's map.
					if (GameMgr.PcOwn != null && GameMgr.PcOwn.m_TableMapData != null && m_PrevTableMapData.BundleName != GameMgr.PcOwn.m_TableMapData.BundleName)
					{
						GameMgr.Resource.RemoveAssetBundleProxyForce(m_PrevTableMapData.BundleName.GetHashCode());
					}
					// The unload is started but not waited for, so for a short time the old and
					// new scenes can both be loaded.
					SceneManager.UnloadSceneAsync(m_PrevTableMapData.TerrainSceneName);
				}
				string bundleName = m_TableMapData.BundleName;
				AssetBundleProxy proxy = GameMgr.Resource.CreateAssetBundleProxy(bundleName, UtilUnity.GetAssetBundlePathForWWW(Singleton<GameMgr>.Instance._BuildSetting.m_StreamingAssets) + bundleName.ToLower() + ".unity3d", false);
				if (proxy == null)
				{
					yield break;
				}
				// Stepping the nested enumerator by hand passes each value it yields up to Unity,
				// so this coroutine waits exactly as long as the bundle load does.
				IEnumerator ret = proxy.CoLoadAssetBundle();
				while (ret.MoveNext())
				{
					yield return ret.Current;
				}
				// Additive mode keeps the scenes already loaded. The loop yields until the load
				// reports isDone, and only then does LoadComplete read the scene.
				AsyncOperation sync = SceneManager.LoadSceneAsync(m_TableMapData.TerrainSceneName, LoadSceneMode.Additive);
				while (!sync.isDone)
				{
					yield return sync;
				}
				// Unused assets are released and a collection is forced after the scene switch and
				// before the new scene is read.
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
				LoadComplete();
			}
			// Reached both after a full load and when the scene name is unchanged, in which case
			// nothing is reloaded.
			m_LoadedMap = true;
		}
	}

	private bool InitGrid(ushort rows, ushort cols, bool bShow = false)
	{
		// Scale is the cell count times the cell size, so 10 rows at a cell size of 2 gives 20
		// units. The texture is tiled rows by cols at 502, so one tile covers one cell, and the
		// grid sits at y 0.01.
		m_goGrid.transform.localScale = new Vector3((float)(int)rows * GameMgr.Build.m_fGridCellSize, (float)(int)cols * GameMgr.Build.m_fGridCellSize, 1f);
		m_goGrid.transform.position = new Vector3(0f, 0.01f, 0f);
		MeshRenderer component = m_goGrid.GetComponent<MeshRenderer>();
		// sharedMaterial changes the material asset itself, so every renderer using it sees the
		// new tiling.
		component.sharedMaterial.mainTextureScale = new Vector2((float)(int)rows, (float)(int)cols);
		m_goGrid.SetActive(bShow);
		return true;
	}

	public void SetGrid(bool active)
	{
		if ((bool)m_goGrid)
		{
			m_goGrid.SetActive(active);
		}
	}

	private bool InitBattleArea(ushort rows, ushort cols, bool bShow = false)
	{
		// The root must have SkillArea and DropArea children: Find returns null for a missing one,
		// and reading .gameObject from it throws before the null check is reached.
		m_goSkillArea = m_goTerrain.transform.Find("SkillArea").gameObject;
		if (null != m_goSkillArea)
		{
			MeshRenderer[] componentsInChildren = m_goSkillArea.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer meshRenderer in componentsInChildren)
			{
				// Reading .material gives each renderer its own material instance, so the colour
				// is set per renderer.
				meshRenderer.material.color = Color.white;
			}
			m_goSkillArea.SetActive(bShow);
		}
		m_goDropArea = m_goTerrain.transform.Find("DropArea").gameObject;
		if (null != m_goDropArea)
		{
			m_DropAreaLeft = m_goDropArea.transform.Find("Left");
			if ((bool)m_DropAreaLeft)
			{
				m_DropAreaLeftCollider = m_DropAreaLeft.GetComponent<BoxCollider>();
				m_eDropType = DropType.Left;
			}
			m_DropAreaRight = m_goDropArea.transform.Find("Right");
			// Right alone gives Right, and Left with Right gives Both; a Front child overrides
			// either. Left alone gives Left.
			if ((bool)m_DropAreaRight)
			{
				m_DropAreaRightCollider = m_DropAreaRight.GetComponent<BoxCollider>();
				if ((bool)m_DropAreaLeft)
				{
					m_eDropType = DropType.Both;
				}
				else
				{
					m_eDropType = DropType.Right;
				}
			}
			m_DropAreaFront = m_goDropArea.transform.Find("Front");
			if ((bool)m_DropAreaFront)
			{
				m_DropAreaFrontCollider = m_DropAreaFront.GetComponent<BoxCollider>();
				m_eDropType = DropType.Front;
			}
			MeshRenderer[] componentsInChildren2 = m_goDropArea.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer meshRenderer2 in componentsInChildren2)
			{
				meshRenderer2.material.color = Color.white;
			}
			m_goDropArea.SetActive(bShow);
		}
		return true;
	}

	/// <summary>
	/// Left gives (0, 0, -center.y) of the left collider. Right gives (center.x, 0, 0). Front turns
	/// (center.x, 0, 0) by 45 degrees about the up axis, so a center.x of 10 gives about (7.07, 0,
	/// -7.07). Both uses the Left formula, and the chosen collider must have been found.
	/// </summary>
	public Vector3 GetDropAreaPosition()
	{
		switch (m_eDropType)
		{
		case DropType.Left:
			return new Vector3(0f, 0f, 0f - m_DropAreaLeftCollider.center.y);
		case DropType.Right:
		{
			Vector3 center2 = m_DropAreaRightCollider.center;
			return new Vector3(center2.x, 0f, 0f);
		}
		case DropType.Front:
		{
			Vector3 center = m_DropAreaFrontCollider.center;
			Vector3 a = Quaternion.AngleAxis(45f, Vector3.up) * new Vector3(center.x, 0f, 0f);
			return a;
		}
		default:
			return new Vector3(0f, 0f, 0f - m_DropAreaLeftCollider.center.y);
		}
	}

	private bool InitAssemble()
	{
		// Needs children AssembleTroopsHero and AssembleTroops_1 to AssembleTroops_7. The hero
		// goes to index 0 and the numbered ones to indices 1 to 7; a missing numbered child throws
		// when it is read.
		Transform transform = m_goTerrain.transform.Find("AssembleTroops");
		if (!transform)
		{
			return false;
		}
		Transform transform2 = transform.Find("AssembleTroopsHero");
		m_vAssembleTroopsPos[0] = default(Vector3);
		m_vAssembleTroopsPos[0] = transform2.localPosition;
		m_qAssembleTroopsRot[0] = default(Quaternion);
		m_qAssembleTroopsRot[0] = transform2.localRotation;
		for (int i = 1; i < 8; i++)
		{
			Transform transform3 = transform.Find("AssembleTroops_" + i);
			m_vAssembleTroopsPos[i] = default(Vector3);
			m_vAssembleTroopsPos[i] = transform3.localPosition;
			m_qAssembleTroopsRot[i] = default(Quaternion);
			m_qAssembleTroopsRot[i] = transform3.localRotation;
		}
		// The marker group is only a source of spots, so it is hidden once read. The same happens
		// in the other Init methods below.
		transform.gameObject.SetActive(false);
		return true;
	}

	private bool InitSkillTower()
	{
		Transform transform = m_goTerrain.transform.Find("SkillTower");
		if (null == transform)
		{
			return false;
		}
		// Local positions are relative to the marker's parent. When the marker is missing, the
		// method returns false and the previous map's values stay.
		m_vSkillTowerPos = transform.localPosition;
		m_qSkillTowerRot = transform.localRotation;
		transform.gameObject.SetActive(false);
		return true;
	}

	private bool InitTransport()
	{
		Transform transform = m_goTerrain.transform.Find("Transport");
		if (null == transform)
		{
			return false;
		}
		m_vTransportPos = transform.localPosition;
		transform.gameObject.SetActive(false);
		return true;
	}

	private bool InitRespawnPos()
	{
		Transform transform = m_goTerrain.transform.Find("RespawnPosition");
		if (null == transform)
		{
			return false;
		}
		for (int i = 0; i < 1; i++)
		{
			// Only Respawn_1 is read, into index 0.
			Transform transform2 = transform.Find(string.Format("Respawn_{0}", i + 1));
			m_vRespawnPos[i] = transform2.localPosition;
			m_qRespawnRot[i] = transform2.localRotation;
		}
		transform.gameObject.SetActive(false);
		return true;
	}

	private bool InitRewardPos()
	{
		Transform transform = m_goTerrain.transform.Find("RewardPosition");
		if (null == transform)
		{
			return false;
		}
		for (int i = 0; i < 4; i++)
		{
			// Reward_1 to Reward_4 fill indices 0 to 3.
			Transform transform2 = transform.Find(string.Format("Reward_{0}", i + 1));
			m_vRewardPos[i] = transform2.localPosition;
			m_qRewardRot[i] = transform2.localRotation;
		}
		transform.gameObject.SetActive(false);
		return true;
	}

	private bool InitBattleAlarmPos()
	{
		Transform transform = m_goTerrain.transform.Find("BattleAlarmPos");
		if (null == transform)
		{
			return false;
		}
		for (int i = 0; i < 2; i++)
		{
			// Looks up the children named StartPos and EndPos.
			Transform transform2 = transform.Find(((BattleAlarmType)i).ToString());
			m_vBattleAlarmPos[i] = transform2.localPosition;
			m_qBattleAlarmRot[i] = transform2.localRotation;
		}
		transform.gameObject.SetActive(false);
		return true;
	}

	public void SetBattleArea(bool bShowDropArea, bool bShowSkillArea)
	{
		if ((bool)m_goDropArea)
		{
			m_goDropArea.SetActive(bShowDropArea);
		}
		if ((bool)m_goSkillArea)
		{
			m_goSkillArea.SetActive(bShowSkillArea);
		}
	}

	public void LoadComplete()
	{
		// Grid_Init runs even when the root check fails; the Init methods run only when the scene
		// has exactly one root. Their return values are ignored.
		GameMgr.Build.Grid_Init(m_TableMapData.GridCountX, m_TableMapData.GridCountZ);
		if (AssignRootGameObject())
		{
			// The grid is shown only when GameMgr.IsGameMode() is false.
			InitGrid(m_TableMapData.GridCountX, m_TableMapData.GridCountZ, GameMgr.IsGameMode() ? false : true);
			InitBattleArea(m_TableMapData.GridCountX, m_TableMapData.GridCountZ);
			InitAssemble();
			InitSkillTower();
			InitTransport();
			InitRespawnPos();
			InitRewardPos();
			InitBattleAlarmPos();
		}
	}

	public void GetAssembleTroops(int pos, out Vector3 vPos, out Quaternion qRot)
	{
		// No range check: pos must be 0 to 7, or the array access throws.
		vPos = m_vAssembleTroopsPos[pos];
		qRot = m_qAssembleTroopsRot[pos];
	}

	public void GetRespawnPos(int pos, out Vector3 vPos, out Quaternion qRot)
	{
		// A pos of 1 or more shows an error box and returns the origin with the identity rotation.
		// A negative pos reaches the array and throws.
		if (pos >= 1)
		{
			GameMgr.Message.SimpleMsgBox("오류", "Terrain에 정의된 최대 리스폰 위치를 초과했습니다.");
			vPos = Vector3.zero;
			qRot = Quaternion.Euler(Vector3.zero);
		}
		else
		{
			vPos = m_vRespawnPos[pos];
			qRot = m_qRespawnRot[pos];
		}
	}

	public void GetRewardPos(int pos, out Vector3 vPos, out Quaternion qRot)
	{
		// Same rule with the 4 reward spots: pos 4 or more gets the error box and the origin.
		if (pos >= 4)
		{
			GameMgr.Message.SimpleMsgBox("오류", "Terrain에 정의된 최대 보상 위치를 초과했습니다.");
			vPos = Vector3.zero;
			qRot = Quaternion.Euler(Vector3.zero);
		}
		else
		{
			vPos = m_vRewardPos[pos];
			qRot = m_qRewardRot[pos];
		}
	}

	public void GetBattleAlarmPos(BattleAlarmType type, out Vector3 vPos, out Quaternion qRot)
	{
		// Passing BattleAlarmType.Max indexes past the two-entry arrays and throws.
		vPos = m_vBattleAlarmPos[(int)type];
		qRot = m_qBattleAlarmRot[(int)type];
	}

	/// <summary>
	/// The terrain scene must have exactly one root object. With none or several, it logs and
	/// returns false, and m_goTerrain keeps its old value.
	/// </summary>
	public bool AssignRootGameObject()
	{
		string terrainSceneName = m_TableMapData.TerrainSceneName;
		Scene sceneByName = SceneManager.GetSceneByName(terrainSceneName);
		GameObject[] rootGameObjects = sceneByName.GetRootGameObjects();
		if (rootGameObjects == null || rootGameObjects.Length <= 0 || rootGameObjects.Length > 1)
		{
			LogMgr.Message("TerrainMgr", "Invalid root gameobject in " + terrainSceneName);
			return false;
		}
		m_goTerrain = rootGameObjects[0];
		return true;
	}
}
