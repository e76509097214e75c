/*
 * Tracks creatures, structures and sounds loaded from asset bundles, and caches prefabs and
 * textures loaded from Resources. Load registers a LoadedBase in a per-type list and takes a
 * reference on an AssetBundleProxy keyed by the bundle name's hash; Update, through LoadUpdate,
 * polls each unloaded entry every frame until bundle and asset are ready, then calls Init(true).
 * Entries marked for deletion are parked by Recycle and reused by later creature Loads of the same
 * name, while failed or destroyed ones are dropped after each pass. Init must run first, since it
 * creates the roots, bundle path and lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceMgr
{

  /// <summary>
  /// GetPath appends this to every bundle name, so "font" becomes m_Path + "font.unity3d".
  /// </summary>
  public static string ms_Extension = ".unity3d";

  //----- Util ---------

  public Font m_FontDefault = null;

  //----- Control ---------

  public enum Type
  {
    /// <summary>
    /// Init names each root GameObject after these members; Creature and Structure share indexes 0
    /// and 1 with LoadedBaseType, so a LoadedBase's m_Type can index m_arrRoot directly.
    /// </summary>
    Creature,
    Structure,
    AdditionalObject,
    Map,
    Effect,
    Sound,
    Texture,
    Font,
    Max,
  }

  public enum LoadedBaseType
  {
    /// <summary>
    /// Indexes m_arrListLoadBase; Max gives the list count and is the unset value of
    /// LoadedBase.m_Type.
    /// </summary>
    Creature,
    Structure,
    Sound,
    Max,
  }

  /// <summary>
  /// m_bLoad turns true once Init has run, m_bActive is false while the entry is parked for reuse,
  /// and m_bDelete asks LoadUpdate to park it on its next pass. Both handles stay int.MaxValue
  /// until Load sets them to the hashes of the asset and bundle names.
  /// </summary>
  public class LoadedBase
  {
    public delegate void OnLoadCompleted(GameObject gameObject);

    public string m_Name;
    public bool m_bLoad;
    public bool m_bDelete;
    public bool m_bOK;
    public OnLoadCompleted m_NotifyLoadCompleted;
    public LoadedBaseType m_Type = LoadedBaseType.Max;
    public bool m_bActive = true;
    public int m_AssetBundleProxyHandle = int.MaxValue;
    public int m_AssetRequestHandle = int.MaxValue;

    /// <summary>
    /// bNew is ignored here; subclasses use it to tell a fresh instance from a reused one. Setting
    /// m_bLoad is what stops LoadUpdate from loading the asset again.
    /// </summary>
    public virtual void Init(bool bNew)
    {
      m_bLoad = true;
      m_bOK = true;
    }

    /// <summary>
    /// Clearing m_bDelete stops a second recycle, and clearing m_bActive makes LoadUpdate skip the
    /// entry and CompareForRecycle accept it.
    /// </summary>
    public virtual void Recycle()
    {
      m_bActive = false;
      m_bDelete = false;
    }

    public virtual void Active()
    {
      m_bActive = true;
    }

    public virtual void Delete()
    {
      m_bDelete = true;
    }

    public virtual bool IsDelete()
    {
      return m_bDelete;
    }

    public virtual bool IsDestroy()
    {
      return false;
    }

    /// <summary>
    /// Matches only a loaded, parked entry whose asset handle equals the hash; Load sets that
    /// handle to name.GetHashCode(), so this finds parked copies of the same asset name.
    /// </summary>
    public virtual bool CompareForRecycle(int nameHash)
    {
      return m_bLoad && !m_bActive && m_AssetRequestHandle == nameHash;
    }
  }

  public class LoadedObjectCreature : LoadedBase
  {
    public GameObject m_GameObject;
    public CreatureInfo m_CreatureInfo;
    public CreatureBase m_ObjectBase;

    public LoadedObjectCreature()
    {
      m_Type = LoadedBaseType.Creature;
    }

    /// <summary>
    /// bNew true comes from LoadUpdate once the asset is ready and instantiates a fresh copy from
    /// the proxy; false comes from a reused Load and keeps the existing GameObject. Either way the
    /// object moves under the Creature root.
    /// </summary>
    public override void Init(bool bNew)
    {
      base.Init(bNew);
      if (bNew) {
        m_GameObject = GameMgr.Resource.GetAsset<GameObject>(m_AssetBundleProxyHandle, m_AssetRequestHandle, true);
      }
      m_GameObject.transform.parent = GameMgr.Resource.m_arrRoot[(int)m_Type].transform;

      TableObjectData tblObject = GameMgr.TableObject.Get(m_CreatureInfo._TID);
      // With no table row the entry stays marked loaded but gets no component, callback or loading
      // count.
      if (tblObject == null) {
        return;
      }

      m_ObjectBase = DecideObject(tblObject);
      // The callback and loading counter advance only when LoadComplete succeeds; a null component
      // from an unknown kind skips both.
      if (m_ObjectBase && m_ObjectBase.LoadComplete(m_CreatureInfo, tblObject, bNew)) {
        m_ObjectBase.m_bLoadComplete = true;
        if (m_NotifyLoadCompleted != null) {
          m_NotifyLoadCompleted(m_GameObject);
        }
        GameMgr.Loading.UpdateLoadingCount();
      }
    }

    /// <summary>
    /// Monster and FieldMonster share CreatureMonster; any other unlisted kind adds nothing and
    /// yields null.
    /// </summary>
    private CreatureBase DecideObject(TableObjectData tblObject)
    {
      CreatureBase objectBase = null;
      switch ((CreatureKind)tblObject.Kind) {
        case CreatureKind.Worker:
          objectBase = m_GameObject.AddComponent<CreatureWorker>();
          break;
        case CreatureKind.Attacker:
          objectBase = m_GameObject.AddComponent<CreatureAttacker>();
          break;
        case CreatureKind.Hero:
          objectBase = m_GameObject.AddComponent<CreatureHero>();
          break;
        case CreatureKind.Monster:
        case CreatureKind.FieldMonster:
          objectBase = m_GameObject.AddComponent<CreatureMonster>();
          break;
        case CreatureKind.Npc:
          objectBase = m_GameObject.AddComponent<CreatureNpc>();
          break;
        case CreatureKind.Boss:
          objectBase = m_GameObject.AddComponent<CreatureBoss>();
          break;
        case CreatureKind.BattleAlarm:
          objectBase = m_GameObject.AddComponent<CreatureBattleAlarm>();
          break;
        default:
          return null;
      }
      return objectBase;
    }

    public override void Recycle()
    {
      base.Recycle();
      m_GameObject.SetActive(false);
      m_GameObject.transform.parent = GameMgr.Resource.m_arrRoot[(int)m_Type].transform;
      // Divides the current x scale by the table shape scale and applies it on all three axes,
      // e.g. x 3 with Scale 1.5 gives 2, 2, 2. The object is also disabled and moved back under
      // its type root until Active.
      float scale = m_GameObject.transform.localScale.x / m_ObjectBase.m_TableShapeData.Scale;
      m_GameObject.transform.localScale = new Vector3(scale, scale, scale);
    }

    public override void Active()
    {
      base.Active();
      m_GameObject.SetActive(true);
    }

    /// <summary>
    /// Unity's overloaded == makes a destroyed GameObject compare equal to null, so this turns true
    /// once the object is destroyed elsewhere, which LoadUpdate treats as a cue to drop the entry.
    /// </summary>
    public override bool IsDestroy()
    {
      return null == m_GameObject;
    }
  }

  public class LoadedObjectStructure : LoadedBase
  {
    public GameObject m_GameObject;
    public StructureInfo m_StructureInfo;
    public StructureBase m_ObjectBase;

    public LoadedObjectStructure()
    {
      m_Type = LoadedBaseType.Structure;
    }

    /// <summary>
    /// Same sequence as the creature version, except that a missing table row is logged.
    /// </summary>
    public override void Init(bool bNew)
    {
      base.Init(bNew);
      if (bNew) {
        m_GameObject = GameMgr.Resource.GetAsset<GameObject>(m_AssetBundleProxyHandle, m_AssetRequestHandle, true);
      }
      m_GameObject.transform.parent = GameMgr.Resource.m_arrRoot[(int)m_Type].transform;

      TableObjectData tblObject = GameMgr.TableObject.Get(m_StructureInfo._TID);
      if (tblObject == null) {
        Debug.LogErrorFormat("TID({0}) is invalid on LoadedObjectStructure.Init()", m_StructureInfo._TID);
        return;
      }

      m_ObjectBase = DecideObject(tblObject);
      if (m_ObjectBase && m_ObjectBase.LoadComplete(m_StructureInfo, tblObject, bNew)) {
        m_ObjectBase.m_bLoadComplete = true;
        if (m_NotifyLoadCompleted != null) {
          m_NotifyLoadCompleted(m_GameObject);
        }
        GameMgr.Loading.UpdateLoadingCount();
      }
    }

    private StructureBase DecideObject(TableObjectData tblObject)
    {
      StructureBase objectBase = null;
      // Kind is matched as a raw number and case order does not matter. Kind 3 picks
      // StructureBankSingle for Property 1, 2 or 4 and StructureBank otherwise; unmatched kinds
      // return null.
      switch (tblObject.Kind) {
        case 0:
          objectBase = m_GameObject.AddComponent<StructureHall>();
          break;
        case 1:
          objectBase = m_GameObject.AddComponent<StructureBuilder>();
          break;
        case 2:
          objectBase = m_GameObject.AddComponent<StructureProduce>();
          break;
        case 3:
          if (tblObject.Property == 1u || tblObject.Property == 2u || tblObject.Property == 4u) {
            objectBase = m_GameObject.AddComponent<StructureBankSingle>();
          } else {
            objectBase = m_GameObject.AddComponent<StructureBank>();
          }
          break;
        case 4:
          objectBase = m_GameObject.AddComponent<StructureBarrack>();
          break;
        case 5:
          objectBase = m_GameObject.AddComponent<StructureCamp>();
          break;
        case 15:
          objectBase = m_GameObject.AddComponent<StructureHeroCamp>();
          break;
        case 6:
          objectBase = m_GameObject.AddComponent<StructureHero>();
          break;
        case 7:
          objectBase = m_GameObject.AddComponent<StructureGuild>();
          break;
        case 8:
          objectBase = m_GameObject.AddComponent<StructureDefence>();
          break;
        case 9:
          objectBase = m_GameObject.AddComponent<StructureDefenceSpecial>();
          break;
        case 10:
          objectBase = m_GameObject.AddComponent<StructureGlobalBuff>();
          break;
        case 11:
          objectBase = m_GameObject.AddComponent<StructureReward>();
          break;
        case 12:
          objectBase = m_GameObject.AddComponent<StructureGather>();
          break;
        case 13:
          objectBase = m_GameObject.AddComponent<StructureRaceSkill>();
          break;
        case 14:
          objectBase = m_GameObject.AddComponent<StructureMine>();
          break;
        case 16:
          objectBase = m_GameObject.AddComponent<StructureHeroDefence>();
          break;
        case 17:
          objectBase = m_GameObject.AddComponent<StructureAncientTowerLab>();
          break;
        case 18:
          objectBase = m_GameObject.AddComponent<StructureAncientTower>();
          break;
        default:
          return null;
      }
      return objectBase;
    }

    public override void Recycle()
    {
      base.Recycle();
      m_GameObject.SetActive(false);
      m_GameObject.transform.parent = GameMgr.Resource.m_arrRoot[(int)m_Type].transform;
      float scale = m_GameObject.transform.localScale.x / m_ObjectBase.m_TableShapeData.Scale;
      m_GameObject.transform.localScale = new Vector3(scale, scale, scale);
    }

    public override void Active()
    {
      base.Active();
      m_GameObject.SetActive(true);
    }

    public override bool IsDestroy()
    {
      return null == m_GameObject;
    }
  }

  /// <summary>
  /// Holds no object; Remove hands sounds back to their proxy through DestroyRequested instead of
  /// destroying a GameObject.
  /// </summary>
  public class LoadedSound : LoadedBase
  {
    public LoadedSound()
    {
      m_Type = LoadedBaseType.Sound;
    }
  }

  public GameObject m_ResourceRoot = null;

  private string m_Path;
  /// <summary>
  /// One list per LoadedBaseType, created only by LoadInit; until Init runs the slots are null.
  /// </summary>
  private List<LoadedBase>[] m_arrListLoadBase = new List<LoadedBase>[(int)LoadedBaseType.Max];

  /// <summary>
  /// Entries to drop, grouped by LoadedBaseType index and collected during LoadUpdate so the lists
  /// it walks by index do not shrink mid-loop.
  /// </summary>
  private Dictionary<int, List<LoadedBase>> m_removableLoadedBases = new Dictionary<int, List<LoadedBase>>();

  public IconMgr m_IconMgr = new IconMgr();
  public UITextureMgr m_UITextureMgr = new UITextureMgr();

  /// <summary>
  /// Returns false as soon as any active entry is still unloaded; parked entries are ignored and
  /// empty lists count as complete.
  /// </summary>
  public bool IsLoadComplete()
  {
    for (int i = 0; i < (int)LoadedBaseType.Max; ++i) {
      List<LoadedBase> listLoadedBase = m_arrListLoadBase[i];
      
      for (int j = 0; j < listLoadedBase.Count; ++j) {
        LoadedBase loadedBase = listLoadedBase[j];
        
        if (loadedBase.m_bActive && loadedBase.m_bLoad == false) {
          return false;
        }
      }
    }

    return true;
  }

  //----- AssetBundle Proxy ---------

  private Dictionary<string, GameObject> m_DicPrefab = new Dictionary<string, GameObject>();
  private Dictionary<string, Texture> m_DicTexture = new Dictionary<string, Texture>();

  /// <summary>
  /// Preloaded bundles are kept apart from the counted ones: they carry no reference count and
  /// Clear leaves them loaded.
  /// </summary>
  private Dictionary<int, AssetBundleProxy> m_PreLoadAssetBundleProxies = new Dictionary<int, AssetBundleProxy>();
  private Dictionary<int, AssetBundleProxy> m_AssetBundleProxies = new Dictionary<int, AssetBundleProxy>();

  public GameObject[] m_arrRoot = new GameObject[(int)Type.Max];

  public void LoadInit()
  {
    for (int i = 0; i < (int)LoadedBaseType.Max; ++i) {
      m_arrListLoadBase[i] = new List<LoadedBase>();
    }    
  }

  /// <summary>
  /// For an active, loaded entry it checks for a destroyed object first, then for a delete request;
  /// for an unloaded one it steps the bundle load and then the asset load, leaving the entry for
  /// the next frame while either reports Wait.
  /// </summary>
  public void LoadUpdate()
  {
    for (LoadedBaseType type = LoadedBaseType.Creature; type < LoadedBaseType.Max; ++type)
    {
      List<LoadedBase> listLoadedBase = m_arrListLoadBase[(int)type];

      for (int i = 0; i < listLoadedBase.Count; ++i) {
        LoadedBase loadedBase = listLoadedBase[i];
        if (!loadedBase.m_bActive) {
          continue;
        }

        if (loadedBase.m_bLoad) {
          if (loadedBase.IsDestroy()) {
            LogMgr.Message("ResourceMgr::LoadUpdate", "GameObject : " + loadedBase.m_Name);
            AddRemovableLoadedBase(type, loadedBase);
          } else if (loadedBase.IsDelete()) {
            // Parking instead of removing keeps the instance for a later Load of the same name.
            loadedBase.Recycle();
          }
          continue;
        }

        //Load       
        string name = loadedBase.m_Name;

        AssetBundleProxy assetbundleProxy = GetAssetBundleProxy(loadedBase.m_AssetBundleProxyHandle);
        AssetBundleProxy.Result result = assetbundleProxy.WaitForLoadAssetBundle();

        if (result == AssetBundleProxy.Result.Wait)
          continue;

        if (result == AssetBundleProxy.Result.Error) {
          // A failed bundle or asset load drops the entry from its list after the pass; it never
          // reaches Init.
          AddRemovableLoadedBase(type, loadedBase);
          continue;
        }

        result = assetbundleProxy.LoadAssetAsync(loadedBase);
        if (result == AssetBundleProxy.Result.Error) {
          AddRemovableLoadedBase(type, loadedBase);
          continue;
        }

        if (result == AssetBundleProxy.Result.Wait)
          continue;

        if (result == AssetBundleProxy.Result.Done) {
          // Done means the asset can be fetched by its request handle, which Init(true) does
          // through GetAsset.
          loadedBase.Init(true);
        }
      }
    }

    // Runs after all lists are walked, so removals never shift indexes during the loop.
    FlushRemovableLoadedBases();
  }

  private void AddRemovableLoadedBase(LoadedBaseType type, LoadedBase loadedBase)
  {
    if (m_removableLoadedBases.ContainsKey((int)type)) {
      m_removableLoadedBases[(int)type].Add(loadedBase);
    } else {
      m_removableLoadedBases.Add((int)type, new List<LoadedBase>() { loadedBase });
    }
  }

  /// <summary>
  /// Each queued item is removed from its type's list, then every queued list and the dictionary
  /// are emptied for the next frame.
  /// </summary>
  private void FlushRemovableLoadedBases()
  {
    if (m_removableLoadedBases.Count > 0) {
      Dictionary<int, List<LoadedBase>>.Enumerator enumerator = m_removableLoadedBases.GetEnumerator();
      while (enumerator.MoveNext()) {
        int typeInt = enumerator.Current.Key;
        List<LoadedBase> removableLoadedBases = enumerator.Current.Value;

        for (int i = 0; i < removableLoadedBases.Count; ++i) {
          m_arrListLoadBase[typeInt].Remove(removableLoadedBases[i]);
        }

        removableLoadedBases.Clear();
      }

      m_removableLoadedBases.Clear();
    }
  }

  /// <summary>
  /// Returns an entry that is either reused and already initialised or new and waiting for
  /// LoadUpdate. Creature and Structure need an info with a known TID, or null is returned; an
  /// unhandled type also returns null.
  /// </summary>
  public LoadedBase Load(LoadedBaseType type, string name, string bundle, ObjectInfo info = null, LoadedBase.OnLoadCompleted notifyLoadCompleted = null)
  {
    if (type == LoadedBaseType.Creature || type == LoadedBaseType.Structure) {
      if (GameMgr.TableObject.Get(info._TID) == null) {
        Debug.LogErrorFormat("type({0}) info._TID({1}) is invalid on ResourceMgr.Load()", type.ToString(), info._TID);
        return null;
      }
    }
    LoadedBase newLoadedBase = null;

    if (type == LoadedBaseType.Creature) {
      // Only creatures try reuse, so every structure or sound Load makes a new entry and a new
      // proxy reference.
      newLoadedBase = GetLoadedObject_Recycle(type, name);
      if (newLoadedBase != null) {
        switch (type) {
          case LoadedBaseType.Creature:
            (newLoadedBase as LoadedObjectCreature).m_CreatureInfo = info as CreatureInfo;
            break;
          case LoadedBaseType.Structure:
            (newLoadedBase as LoadedObjectStructure).m_StructureInfo = info as StructureInfo;
            break;
        }

        newLoadedBase.m_NotifyLoadCompleted = notifyLoadCompleted;
        // Init(false) keeps the parked GameObject and reruns the table setup, so the callback can
        // fire within this call.
        newLoadedBase.Init(false);

        AssetBundleProxy assetBundleProxy = GetAssetBundleProxy(newLoadedBase.m_AssetBundleProxyHandle);
        if (assetBundleProxy != null) {
          // A reused entry takes a bundle reference again, matching the decrement Remove makes.
          ++assetBundleProxy.Count;
        }

        return newLoadedBase;
      }
    }

    switch (type) {
      case LoadedBaseType.Creature:
        newLoadedBase = new LoadedObjectCreature();
        (newLoadedBase as LoadedObjectCreature).m_CreatureInfo = info as CreatureInfo;
        break;
      case LoadedBaseType.Structure:
        newLoadedBase = new LoadedObjectStructure();
        (newLoadedBase as LoadedObjectStructure).m_StructureInfo = info as StructureInfo;
        break;
      case LoadedBaseType.Sound:
        newLoadedBase = new LoadedSound();
        break;
      default:
        return null;
    }

    newLoadedBase.m_NotifyLoadCompleted = notifyLoadCompleted;
    newLoadedBase.m_Name = name;
    // These hashes are the keys later used by CompareForRecycle, GetAssetBundleProxy and GetAsset.
    newLoadedBase.m_AssetRequestHandle = name.GetHashCode();
    newLoadedBase.m_AssetBundleProxyHandle = bundle.GetHashCode();

    // Creates the proxy with Count 1 or adds one to an existing proxy's Count.
    AssetBundleProxy assetbundle = CreateAssetBundleProxy(bundle, GetPath(bundle));

    // Added with m_bLoad false and m_bActive true, so the next LoadUpdate starts loading it.
    m_arrListLoadBase[(int)type].Add(newLoadedBase);
    return newLoadedBase;
  }
    
  /// <summary>
  /// Destroys the entry's GameObject or, for sounds, notifies the proxy, then unlists the entry and
  /// releases one bundle reference. bUpgradeStructure keeps the bundle loaded even when the count
  /// reaches zero.
  /// </summary>
  public void Remove(LoadedBase loadedBase, bool bUpgradeStructure=false)
  {
    switch (loadedBase.m_Type) {
      case LoadedBaseType.Creature:
        UtilGameObject.SetActive((loadedBase as LoadedObjectCreature).m_GameObject, false);
        Object.Destroy((loadedBase as LoadedObjectCreature).m_GameObject);
        break;
      case LoadedBaseType.Structure:
        UtilGameObject.SetActive((loadedBase as LoadedObjectStructure).m_GameObject, false);
        Object.Destroy((loadedBase as LoadedObjectStructure).m_GameObject);
        break;
      default :
        {
          AssetBundleProxy proxy = GetAssetBundleProxy(loadedBase.m_AssetBundleProxyHandle);
          proxy.DestroyRequested();
        }
        break;
    }

    m_arrListLoadBase[(int)loadedBase.m_Type].Remove(loadedBase);
    
    RemoveAssetBundleProxy(loadedBase.m_AssetBundleProxyHandle, bUpgradeStructure);
  }

  /// <summary>
  /// Reactivates and returns the first parked, loaded entry of the type whose asset handle matches
  /// the name's hash, or null.
  /// </summary>
  public LoadedBase GetLoadedObject_Recycle(LoadedBaseType type, string name)
  {
    int nameHash = name.GetHashCode();

    List<LoadedBase> listLoadedBase = m_arrListLoadBase[(int)type];
    LoadedBase recyledObject = listLoadedBase.Find(l => l.CompareForRecycle(nameHash));

    if (recyledObject != null) {
      recyledObject.Active();
    }

    return recyledObject;
  }

  /// <summary>
  /// Reuses a ResourceRoot already in the scene or creates one and keeps it across scene loads;
  /// each Type gets a child root named after its enum member. Always returns true.
  /// </summary>
  public bool Init()
  {
    m_ResourceRoot = GameObject.Find("ResourceRoot");
    if (null == m_ResourceRoot) {
      m_ResourceRoot = new GameObject("ResourceRoot");
    }
    Object.DontDestroyOnLoad(m_ResourceRoot);

    m_Path = UtilUnity.GetAssetBundlePathForWWW(Singleton<GameMgr>.Instance._BuildSetting.m_StreamingAssets);

    for (Type type = Type.Creature; type < Type.Max; ++type) {
      string typeName = type.ToString().ToLower();
      m_arrRoot[(int)type] = GameObject.Find(type.ToString());
      if (null == m_arrRoot[(int)type]) {
        m_arrRoot[(int)type] = new GameObject(type.ToString());
      }
      m_arrRoot[(int)type].transform.parent = m_ResourceRoot.transform;
    }
    
    LoadInit();

    return true;
  }

  /// <summary>
  /// Unloads and forgets every counted proxy and empties the prefab and texture caches; the
  /// loaded-object lists and preload proxies are left as they are.
  /// </summary>
  public void Clear()
  {
    m_DicPrefab.Clear();
    m_DicTexture.Clear();

    var proxyEnumerator = m_AssetBundleProxies.GetEnumerator();
    while (proxyEnumerator.MoveNext()) {
      AssetBundleProxy proxy = proxyEnumerator.Current.Value;
      proxy.Unload(true);
    }
    m_AssetBundleProxies.Clear();
  }

  public void Update()
  {
    LoadUpdate();
  }

  public string GetPath(string name)
  {
    return m_Path + name + ms_Extension;
  }

  /// <summary>
  /// Returns a new instance on every call; only the first load of a name reads from Resources. The
  /// cache key is prefabName alone, so a later call with another path but the same name gets the
  /// cached prefab. Type.Max leaves the instance unparented; a failed load logs and returns null.
  /// </summary>
  public GameObject LoadPrefab(string path, string prefabName, Type type = Type.Max)
  {
    GameObject pFrefab = null;

    if (m_DicPrefab.ContainsKey(prefabName)) {
      pFrefab = GameObject.Instantiate(m_DicPrefab[prefabName]) as GameObject;
    } else {
      GameObject pLoad = null;
      string strPath = path + prefabName;
      pLoad = Resources.Load(strPath) as GameObject;
      if (null == pLoad) {
        LogMgr.Error("ResourceMgr::Load", "Load Fail - " + prefabName);
        return null;
      }
      m_DicPrefab.Add(prefabName, pLoad);

      pFrefab = GameObject.Instantiate(pLoad) as GameObject;
    }

    if (type != Type.Max) {
      pFrefab.transform.parent = m_arrRoot[(int)type].transform;
    }

    return pFrefab;
  }

  /// <summary>
  /// Returns the shared asset itself; only successful loads are cached, so a missing texture is
  /// looked up again on every call.
  /// </summary>
  public Texture LoadTexture(string filename)
  {
    if (m_DicTexture.ContainsKey(filename))
      return m_DicTexture[filename];

    Texture pTex = Resources.Load(filename) as Texture;
    if (null != pTex)
      m_DicTexture.Add(filename, pTex);

    return pTex;
  }

  // Implementation for PreLoad AssetBundleProxy APIs

  public AssetBundleProxy PreLoadAssetBundleProxy(string bundleName, string url, bool needToDecrypt=false)
  {
    // Repeated calls for the same bundle name return the first proxy without counting, and the url
    // is then ignored.
    int key = bundleName.GetHashCode();
    AssetBundleProxy proxy = null;

    if (m_PreLoadAssetBundleProxies.TryGetValue(key, out proxy)) {
      return proxy;
    }

    proxy = new AssetBundleProxy(url, 1, bundleName, needToDecrypt);
    m_PreLoadAssetBundleProxies.Add(key, proxy);
    return proxy;
  }

  public AssetBundleProxy GetPreLoadAssetBundleProxy(int proxyHandle)
  {
    AssetBundleProxy proxy = null;
    if (m_PreLoadAssetBundleProxies.TryGetValue(proxyHandle, out proxy)) {
      return proxy;
    }

    return null;
  }

  public void RemovePreLoadAssetBundleProxy(int proxyHandle)
  {
    AssetBundleProxy proxy = null;
    if (m_PreLoadAssetBundleProxies.TryGetValue(proxyHandle, out proxy)) 
    {
      // Unloads regardless of how many callers obtained the proxy.
      proxy.Unload(true);
      m_PreLoadAssetBundleProxies.Remove(proxyHandle);
    }
  }

  // Implementation for APIs

  public AssetBundleProxy CreateAssetBundleProxy(string bundleName, string url, bool needToDecrypt=false)
  {
    // The first call for a name creates the proxy with Count 1; each later call adds one.
    int key = bundleName.GetHashCode();
    AssetBundleProxy proxy = GetAssetBundleProxy(key);

    if (proxy == null) {
      proxy = new AssetBundleProxy(url, 1, bundleName, needToDecrypt);
      m_AssetBundleProxies.Add(key, proxy);
    } else {
      proxy.Count++;
    }

    return proxy;
  }

  public AssetBundleProxy GetAssetBundleProxy(int proxyHandle)
  {
    AssetBundleProxy proxy = null;
    if (m_AssetBundleProxies.TryGetValue(proxyHandle, out proxy)) {
      return proxy;
    }

    return null;
  }

  public void RemoveAssetBundleProxy(int proxyHandle, bool bNotUnload=false)
  {
    AssetBundleProxy proxy = null;
    if (m_AssetBundleProxies.TryGetValue(proxyHandle, out proxy)) 
    {
      // E.g. two Loads of one bundle give Count 2; the first removal leaves 1 and keeps it, the
      // second reaches 0 and unloads it. With bNotUnload the proxy stays registered at zero, so
      // the next CreateAssetBundleProxy brings it back to 1.
      proxy.Count--;
      if (proxy.Count <= 0 && bNotUnload==false) {
        proxy.Unload(true);
        m_AssetBundleProxies.Remove(proxyHandle);
      }
    }
  }

  public void RemoveAssetBundleProxyForce(int proxyHandle)
  {
    AssetBundleProxy proxy = null;
    if (m_AssetBundleProxies.TryGetValue(proxyHandle, out proxy)) 
    {
      // Unloads at once, whatever the count.
      proxy.Unload(true);
      m_AssetBundleProxies.Remove(proxyHandle);
    }
  }

  public T GetAsset<T>(int proxyHandle, int requestHandle, bool instantiate = false) where T : Object
  {
    AssetBundleProxy proxy = GetAssetBundleProxy(proxyHandle);
    if (proxy == null) {
      // An unregistered handle yields null rather than throwing.
      return default(T);
    }

    return proxy.GetAsset<T>(requestHandle, instantiate);
  }

  public T LoadAssetImmediately<T>(int proxyHandle, string assetName) where T : Object
  {
    AssetBundleProxy proxy = GetAssetBundleProxy(proxyHandle);
    if (proxy == null) {
      return default(T);
    }

    return proxy.LoadAssetImmediately<T>(assetName);
  }

  /// Default
  public IEnumerator CoLoadDefaultFont()
  {
    string fontName = "SourceHanSans-Bold";
    string path = GetPath("font");
    AssetBundleProxy proxy = PreLoadAssetBundleProxy("font", path);
    // Steps the proxy's coroutine by hand and forwards each yielded value so the caller's
    // coroutine waits too; afterwards the last yielded value is taken as the loaded bundle.
    IEnumerator enumerator = proxy.CoLoadAssetBundle();
    while (enumerator.MoveNext()) {
      yield return enumerator.Current;
    }

    AssetBundle ab = enumerator.Current as AssetBundle;
    m_FontDefault = ab.LoadAsset<Font>(fontName);
  }  
}
