/*
 * Shows a detail panel for one owned creature: its 3D model, build time, worker count and one row
 * per reward kind taken from its random-box tables. Open builds the reward rows and starts the
 * LoadViewUnit coroutine, which fills the title and stat labels once the model has loaded. Rows
 * are cloned from a template and kept in m_goItems by kind until Close destroys them and releases
 * the model. Awake must run first, since it finds every widget by path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MonsterInfoUI : WrapUIBase
{
    private GameObject m_ScreenArea = null;
    private UILabel m_TitleText
                    , m_ReqWorkerText 
                    , m_ReqTimeText;
    private GameObject m_goReward
                    , m_goItemTemplete
                    , m_BuffTextObject;
    private UISprite   m_MonsterBG;

    private Transform m_ViewTransfrom = null;
    private ResourceMgr.LoadedObjectCreature m_ViewUnit = null;

    /// <summary>
    /// One cloned reward row per icon kind, kept from Open until Close.
    /// </summary>
    Dictionary<IconResourceKind, GameObject> m_goItems = new Dictionary<IconResourceKind, GameObject>();

    void Awake()
    {
        Init("UIMonsterInfo");
        m_ScreenArea    = m_Transform.Find("UIRear/ScreenArea").gameObject;
        m_TitleText	    = m_ScreenArea.transform.Find("Title/Text").GetComponent<UILabel>();
        m_ReqWorkerText = m_ScreenArea.transform.Find("InfoFrame/Stat/Worker").GetComponent<UILabel>();
        m_ReqTimeText   = m_ScreenArea.transform.Find("InfoFrame/Stat/Time").GetComponent<UILabel>();
        m_ViewTransfrom = m_ScreenArea.transform.Find("ViewTransform");
        

        m_goReward = m_ScreenArea.transform.Find("InfoFrame/Reward").gameObject;
        
        m_goItemTemplete = m_goReward.transform.Find("ItemTemplete").gameObject;

        m_goItemTemplete.SetActive(true);

        m_BuffTextObject = m_goReward.transform.Find("BuffText").gameObject;
        m_BuffTextObject.SetActive(false);

		m_MonsterBG = m_ScreenArea.transform.Find("MonsterBG").GetComponent<UISprite>();
    }

    /// <summary>
    /// Every nonzero reward ID in the creature's random-box entries adds rows for kinds not yet
    /// shown. The rows are then stacked, and kinds in the gather-boost range get a bonus label. If
    /// the creature isn't owned, only the background icon is set.
    /// </summary>
    public void Open(ushort id)
    {
        GameMgr.UI.Open(m_Name);

        m_BuffTextObject.SetActive(false);

        // The template stays active while rows are cloned from it and is hidden again at the end,
        // so only its clones remain visible.
        m_goItemTemplete.SetActive(true);

        GameMgr.Icon.SetIcon(m_MonsterBG, IconMgr.Type.Creature, ("Creature_BG_Monster"));

        CreatureBase cb;
        if (GameMgr.PcOwn.GetCreature(id, out cb))
        {
            StartCoroutine(LoadViewUnit(cb.m_CreatureInfo));

            TableRandomBoxData[] trbdInfos = GameMgr.Table.GetRandomBoxDatas(cb.m_CreatureInfo);

            foreach (TableRandomBoxData trbdInfo in trbdInfos)
            {
                if (trbdInfo == null)
                {
                    continue;
                }

                List<uint> lRewardList = GameMgr.Table.ConvertRandomBoxUsedItemToList(trbdInfo);
                for (int i = 0; i < lRewardList.Count; ++i)
                {
                    if (lRewardList[i] == 0)
                    {
                        continue;
                    }

                    TableRewardData reward = GameMgr.TableReward.Get(lRewardList[i]);
                    SetRewardIcons(reward);
                }
            }

            // Rows are laid out in the dictionary's enumeration order, and i is the row index used
            // for the vertical offset.
            Dictionary<IconResourceKind, GameObject>.Enumerator e = m_goItems.GetEnumerator();
            for (int i = 0; i < m_goItems.Count; i++)
            {
                e.MoveNext();

                IconResourceKind kind = e.Current.Key;
                GameObject go = e.Current.Value;

                UILabel uiAddLabel = go.transform.Find("Add").GetComponent<UILabel>();
                uiAddLabel.gameObject.SetActive(false);

                // Kinds from GemPC through ExpMeat, compared by numeric value, get a bonus label
                // computed from the accumulated BOOST_GATHER percent.
                if ((int)kind >= (int)(IconResourceKind.GemPC) && (int)kind <= (int)(IconResourceKind.ExpMeat))
                {
                    bool bShow = false;
                    float f_PerAdd = GameMgr.PcOwn.m_GlobalBuffMgr.GetAccumulatedPercent(GlobalBuffType.BOOST_GATHER, (byte)3);
                    ulong nValue = 0;
                    // The row's name holds the comma-formatted amount, so group separators are
                    // allowed when parsing, e.g. "1,000" reads as 1000.
                    ulong.TryParse(e.Current.Value.name, System.Globalization.NumberStyles.AllowThousands, null, out nValue);
                    // The bonus is the parsed amount times the percent: a row named "1,000" with
                    // 0.1 gives 100, shown comma-formatted, and a result of zero or less keeps the
                    // label hidden.
                    float f_iValue = (float)nValue;
                    float f_AddValue = (f_iValue * f_PerAdd);
                    string stringValue = string.Empty;
                    if (f_AddValue > 0)
                    {
                        bShow = true;
                        stringValue = UIMgr.MakeCommaNum(f_AddValue);
                    }

                    uiAddLabel.gameObject.SetActive(bShow);

                    uiAddLabel.text = stringValue;

                    // Once any row shows a bonus, the buff text stays on, and later rows without
                    // one do not hide it.
                    if(!m_BuffTextObject.activeSelf)
                    {
                        m_BuffTextObject.SetActive(bShow);
                    }
                }

                Vector3 goPos = go.transform.localPosition;
                // Rows step down 30 units from y = -50, so the third row (i = 2) sits at -110.
                goPos.y = (-50f - ((float)i * 30));
                e.Current.Value.transform.localPosition = goPos;

                // While the buff text is active it follows each row, so it ends 40 units below the
                // last row laid out.
                if(m_BuffTextObject.activeSelf)
                {
                    Vector3 buffPos = m_BuffTextObject.transform.localPosition;
                    buffPos.y = goPos.y - 40.0f;
                    m_BuffTextObject.transform.localPosition = buffPos;
                }
            }


            UILabel l = transform.Find("UIFront/ScreenArea/InfoFrame/Tooltip/Text").GetComponent<UILabel>();
            l.text = UIMgr.GetString(cb.m_Table.Tooltip);
        }

        m_goItemTemplete.SetActive(false);
    }

    /// <summary>
    /// If the base close fails, nothing is released. Otherwise the navmesh stopped in LoadViewUnit
    /// is restarted before the model is removed, and all rows are destroyed and cleared so the next
    /// Open starts empty.
    /// </summary>
    public override bool Close()
    {
        if (!base.Close())
            return false;

        if (m_ViewUnit != null)
        {
            if (m_ViewUnit.m_GameObject && m_ViewUnit.m_GameObject.activeInHierarchy)
            {
                CompNavMesh navMesh = m_ViewUnit.m_GameObject.GetComponent<CompNavMesh>();
                if (navMesh != null)
                {
                    navMesh.NavMeshStart(true);
                }
            }

            GameMgr.Resource.Remove(m_ViewUnit);
            m_ViewUnit = null;
        }

        Dictionary<IconResourceKind, GameObject>.Enumerator e = m_goItems.GetEnumerator();
        while (e.MoveNext())
        {
            Destroy(e.Current.Value);
        }
        m_goItems.Clear();

        GameMgr.ProcGame.Set3DUICameraShow(false, true);

        return true;
    }

    public void Callback_Close()
    {
        Close();
    }

    /// <summary>
    /// Runs as a coroutine from Open. It releases any previous model and loads a new one from a
    /// copy of the creature info owned by the player. If the object, level-stat or shape table is
    /// missing, it stops early and leaves m_ViewUnit null.
    /// </summary>
    public IEnumerator LoadViewUnit(CreatureInfo info)
    {
        GameMgr.ProcGame.Set3DUICameraMode(ProcGame.SCameraType.Creature);
        if (m_ViewUnit != null)
        {
            GameMgr.Resource.Remove(m_ViewUnit);
            m_ViewUnit = null;
        }

        CreatureInfo newCreatureinfo = new CreatureInfo();

        newCreatureinfo._ID = 55000;
        newCreatureinfo._TID = info._TID;
        newCreatureinfo._Lv = info._Lv;
        newCreatureinfo._MasterID = GameMgr.PcOwn.PcNo;

        TableObjectData oData = GameMgr.Table.GetObjectData(info);
        if (oData == null)
            yield break;

        TableObjectLvStatData tblObjectLv = GameMgr.Table.GetObjectLvStatData(info);
        if (tblObjectLv == null)
            yield break;

        TableShapeData tblShape = GameMgr.TableShape.Get(tblObjectLv.ShapeTID);
        if (tblShape == null)
            yield break;

        m_ViewUnit = GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Creature, tblShape.BodyH, tblShape.AssetBundle, newCreatureinfo, null) as ResourceMgr.LoadedObjectCreature;

        // Waits one frame at a time until the resource reports loaded. If m_ViewUnit is cleared in
        // the meantime, for example by Close, the loop ends and the next check exits.
        while (m_ViewUnit != null && m_ViewUnit.m_bLoad == false)
        {
            yield return null;
        }

        if (m_ViewUnit == null)
            yield break;

        m_ViewUnit.m_ObjectBase.SetSuspendedFSMUpdate(true);

        if (m_TitleText)
        {
            m_TitleText.text = m_ViewUnit.m_ObjectBase.GetUIName();
        }

        if (m_ReqTimeText)
        {
            m_ReqTimeText.text = UIMgr.SecToTimeText((int)tblObjectLv.BuildTime);
        }
        if (m_ReqWorkerText)
        {
            if (oData.Kind == (byte)CreatureKind.Monster)
            {
                // Monsters show the extra workers allowed: ReqWorker 2 with MaxWorker 5 reads
                // "2(+3)". Other kinds show ReqWorker alone.
                int nCompare = (tblObjectLv.MaxWorker - tblObjectLv.ReqWorker);
                m_ReqWorkerText.text = tblObjectLv.ReqWorker.ToString() +
                                       "(+" + nCompare.ToString() + ")";
            }
            else 
            {
                m_ReqWorkerText.text = tblObjectLv.ReqWorker.ToString();
            }
        }

        UtilGameObject.SetLayer(m_ViewUnit.m_GameObject, "3D_UI", true);

        Texture kMatCap = GameMgr.Resource.LoadTexture("Texture/Shader/" + tblShape.MatCap);
        UtilGameObject.SetMatCapCharacterShader(m_ViewUnit.m_GameObject, kMatCap);

        CompNavMesh compNavMesh = m_ViewUnit.m_GameObject.GetComponent<CompNavMesh>();
        if (compNavMesh != null)
        {
            compNavMesh.NavMeshStart(false);
        }

        // The model is parented under the view anchor at its origin with the shared UI rotation,
        // and its table UI scale is applied uniformly after adjusting for screen ratio.
        m_ViewUnit.m_GameObject.transform.parent = m_ViewTransfrom;
        m_ViewUnit.m_GameObject.transform.localPosition = Vector3.zero;
        m_ViewUnit.m_GameObject.transform.localRotation = Quaternion.Euler(GlobalValue.s_UI_Creature_Rot);

        float fUIScale = m_ViewUnit.m_ObjectBase.m_TableShapeData.UIScale;
        Vector3 vScaleVec = new Vector3(fUIScale, fUIScale, fUIScale);
        m_ViewUnit.m_GameObject.transform.localScale = GameMgr.Perfomance.CalcScreenRatioVector(vScaleVec);
    }

    void SetRewardIcons(TableRewardData rewardData)
    {
        ulong[] nUILootValue = GameMgr.Table.ConvertRewardDataToInt64Array(rewardData);

        // Indexes the converted array by each kind's numeric value below MAX, so the array needs
        // at least MAX entries; a zero amount makes no row.
        for (IconResourceKind k = IconResourceKind.GemPC; (int)k < (int)IconResourceKind.MAX; ++k)
        {
            if (nUILootValue[(int)k] != 0)
            {
                CreateRewardIcon(k, nUILootValue[(int)k]);
            }
        }
    }

    void CreateRewardIcon(IconResourceKind type, ulong value)
    {
        // Only the first amount seen for a kind is shown; a later reward of the same kind is
        // ignored rather than added to it.
        if (!m_goItems.ContainsKey(type))
        {
            GameObject go = Instantiate(m_goItemTemplete);
            go.name = UIMgr.MakeCommaNum(value);
            go.transform.parent = m_goReward.transform;
            go.transform.localPosition = m_goItemTemplete.transform.localPosition;
            go.transform.localScale = m_goItemTemplete.transform.localScale;
           
            UISprite uiSpriteItem = go.GetComponentInChildren<UISprite>();
            GameMgr.Icon.SetIcon(uiSpriteItem, type, 0);

            go.GetComponent<UILabel>().text = UIMgr.MakeCommaNum(value);
          
            go.SetActive(true);
            m_goItems.Add(type, go);
        }
    }
}
