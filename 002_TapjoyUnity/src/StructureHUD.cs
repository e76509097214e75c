/*
 * Keeps a structure's floating HUD in step with that structure. Create binds the HUD to one
 * StructureBase and builds per-structure widgets under the HUD root through GameMgr.UI.InitFrames:
 * a build bar, a working bar for job structures, an action button for producers, and a flag. It
 * also caches references to selection, boost and build-confirm widgets taken from GameMgr.ProcGame
 * instead of creating them. The owner then calls Update, which places the active widgets over the
 * structure with SetHUDTransform and refreshes bars, time labels and boost cost labels from the
 * structure's timers. SetActive and CloseSelectHUD switch visibility, and Destroy removes only the
 * widgets that Create made; Create must run first because every other method reads
 * m_StructureBase.
 */
using System;
using UnityEngine;

/// <summary>
/// Has no base class, so Unity never calls its Update on its own; the owning code must call it each
/// frame.
/// </summary>
public class StructureHUD
{
    bool m_Own;
    /// <summary>
    /// Multiplier for how far the boost and normal selection panels sit from the structure, set
    /// once in Create from the grid width.
    /// </summary>
    float m_fSelectMenuOffset;
    /// <summary>
    /// The structure this HUD follows; it supplies the timers, selection flags, table stats and the
    /// SetHUDTransform placement used throughout.
    /// </summary>
    StructureBase m_StructureBase;
    public GameObject m_StructureBuildBar;
    public UISprite m_Icon_StructureBuild;
    public UISprite m_Icon_StructureUpgrade;
    public UISprite m_Sprite_Build_Bar;
    public UILabel m_BuildTimeLabel;
    public GameObject m_WorkingBar;
    public UISprite m_Icon_WorkingBar;
    public UISprite m_Sprite_WorkingBar;
    public UILabel m_WorkingTimeLabel;
    public GameObject m_StructureActionObject;
    public UIButton m_StructureActionBtn;

    public GameObject m_StructureFlagObject;
    public UISprite m_StructureFlagMark;
    public UILabel m_StructureFlagLabel;

    public GameObject m_refStructureSelect_Name;
    public UILabel m_refStructureSelect_NameLabel;

    public GameObject m_refStructureSelect_Level;
    public UILabel m_refStructureSelect_LevelLabel;

    /// <summary>
    /// Every loop in this class walks indices 0 and 1, so these arrays and ProcGame's option array
    /// need at least two entries.
    /// </summary>
    public GameObject[] m_refStructureSelect_Option = new GameObject[2];
    public UILabel[] m_refStructureSelect_Option_Title = new UILabel[2];
    public UILabel[] m_refStructureSelect_Option_Value = new UILabel[2];

    public GameObject m_refStructureSelect_Normal;

    public GameObject m_refStructureSelect_Boost;

    public UISprite m_refSelectBuildBar;
    public UILabel m_refSelectBuildTimeLabel;

    public UISprite m_refSelectBoostWorkIcon;
    public GameObject m_refSelect_Boost_TwoBtn;
    public UILabel m_refTwoSelectBoostCashLabel;
    public GameObject m_refSelect_Boost_ThreeBtn;
    public UILabel m_refThreeSelectBoostCashLabel;
    public GameObject m_refThreeSelectBoostActionBtn;
    public GameObject m_refSelect_Boost_FourBtn;
    public UILabel m_refFourSelectBoostCashLabel;
    public GameObject m_refFourSelectBoostActionBtn;
    public GameObject m_refFourSelectBoostActionBtn2;

    public GameObject m_refStructureBuildConfirmMenu;
    public UIButton m_refStructureBuildConfirmMenuOKBtn;
    public UIButton m_refStructureBuildConfirmMenuCancelBtn;

    public bool Create(bool bOwn, StructureBase structureBase)
    {
        m_Own = bOwn;
        m_StructureBase = structureBase;
        // Widths below 3 give 3.0, and from 3 on each grid cell adds 0.5: GridX 2 gives 3.0, GridX
        // 3 gives 3.5, and GridX 6 gives (6 - 2) * 0.5 + 3 = 5.0.
        m_fSelectMenuOffset = ((m_StructureBase.m_Table.GridX < 3) ? 0.0f : (m_StructureBase.m_Table.GridX - 2) * 0.5f) + 3.0f;

        // Only job-work structures get a working bar, so elsewhere m_WorkingBar stays unset;
        // Update and Destroy test it before using it.
        if (structureBase.IsJobWorkStructure())
        {
            GameMgr.UI.InitFrames(ref m_WorkingBar, GameMgr.ProcGame.m_Creature_Build_Bar, GameMgr.ProcGame.m_HUDRoot, false, true);
            m_Sprite_WorkingBar = m_WorkingBar.transform.Find("Sprite_Creature_Build_Bar").GetComponent<UISprite>();
            m_WorkingTimeLabel = m_WorkingBar.transform.Find("TimeText").GetComponent<UILabel>();
            m_Icon_WorkingBar = m_WorkingBar.transform.Find("Creature_Icon").GetComponent<UISprite>();
        }

        // Create Structure Build Bar
        GameMgr.UI.InitFrames(ref m_StructureBuildBar, GameMgr.ProcGame.m_Structure_Build_Bar, GameMgr.ProcGame.m_HUDRoot, false, true);
        // Child names passed to Find must match the prefab hierarchy, because Find returns null
        // for a missing child and the GetComponent call on it then throws.
        m_Sprite_Build_Bar = m_StructureBuildBar.transform.Find("Sprite_Structure_Build_Bar").GetComponent<UISprite>();
        m_BuildTimeLabel = m_StructureBuildBar.transform.Find("TimeText").GetComponent<UILabel>();

        m_Icon_StructureBuild = m_StructureBuildBar.transform.Find("Structure_BuildIcon").GetComponent<UISprite>();
        // Both icons start hidden, and Update turns on the one that matches the current
        // construction state.
        m_Icon_StructureBuild.gameObject.SetActive(false);
        m_Icon_StructureUpgrade = m_StructureBuildBar.transform.Find("Structure_UpgradeIcon").GetComponent<UISprite>();
        m_Icon_StructureUpgrade.gameObject.SetActive(false);

        // Only StructureProduce gets an action widget, and its button is the "Money" child.
        if (structureBase is StructureProduce)
        {
            GameMgr.UI.InitFrames(ref m_StructureActionObject, GameMgr.ProcGame.m_StructureActionUI, GameMgr.ProcGame.m_HUDRoot, false, true);
            m_StructureActionBtn = (m_StructureActionObject.transform.Find("Money")).GetComponent<UIButton>();
        }

        // Create StructureFlag
        GameMgr.UI.InitFrames(ref m_StructureFlagObject, GameMgr.ProcGame.m_StructureFlagUI, GameMgr.ProcGame.m_HUDRoot, false, true);
        m_StructureFlagMark = (m_StructureFlagObject.transform.Find("FlagMark")).GetComponent<UISprite>();
        m_StructureFlagLabel = (m_StructureFlagObject.transform.Find("FlagMark/FlagLabel")).GetComponent<UILabel>();

        // From here on the widgets belong to GameMgr.ProcGame and only references are stored, so
        // Destroy never deletes them.
        m_refStructureSelect_Name = GameMgr.ProcGame.m_StructureSelectUI_Name;
        m_refStructureSelect_NameLabel = m_refStructureSelect_Name.GetComponent<UILabel>();

        m_refStructureSelect_Level = GameMgr.ProcGame.m_StructureSelectUI_Level;
        m_refStructureSelect_LevelLabel = m_refStructureSelect_Level.GetComponent<UILabel>();

        for (int i = 0; i < 2; ++i)
        {
            m_refStructureSelect_Option[i] = GameMgr.ProcGame.m_StructureSelectUI_Option[i];
            m_refStructureSelect_Option_Title[i] = m_refStructureSelect_Option[i].transform.Find("Title").GetComponent<UILabel>();
            m_refStructureSelect_Option_Value[i] = m_refStructureSelect_Option[i].transform.Find("Value").GetComponent<UILabel>();
        }

        // Structure Boost
        m_refStructureSelect_Boost = GameMgr.ProcGame.m_StructureSelectUI_Boost;
        m_refSelect_Boost_TwoBtn = m_refStructureSelect_Boost.transform.Find("TwoBtn").gameObject;
        UISprite boostTwoIcon = m_refSelect_Boost_TwoBtn.transform.Find("BoostBtn/Count/BoostIcon").GetComponent<UISprite>();
        // Each boost layout shows the GemPC icon inside its cost counter, and the counter's own
        // UILabel is kept for the price text.
        GameMgr.Icon.SetIcon(boostTwoIcon, IconResourceKind.GemPC, 0);
        m_refTwoSelectBoostCashLabel = m_refSelect_Boost_TwoBtn.transform.Find("BoostBtn/Count").GetComponent<UILabel>();

        // The three layouts differ in buttons: TwoBtn has only the boost button, ThreeBtn adds
        // ActionBtn, and FourBtn adds ActionBtn and ActionBtn2. Update decides which layout's cost
        // label to fill.
        m_refSelect_Boost_ThreeBtn = m_refStructureSelect_Boost.transform.Find("ThreeBtn").gameObject;
        UISprite boostThreeIcon = m_refSelect_Boost_ThreeBtn.transform.Find("BoostBtn/Count/BoostIcon").GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(boostThreeIcon, IconResourceKind.GemPC, 0);
        m_refThreeSelectBoostCashLabel = m_refSelect_Boost_ThreeBtn.transform.Find("BoostBtn/Count").GetComponent<UILabel>();
        m_refThreeSelectBoostActionBtn = m_refSelect_Boost_ThreeBtn.transform.Find("ActionBtn").gameObject;

        m_refSelect_Boost_FourBtn = m_refStructureSelect_Boost.transform.Find("FourBtn").gameObject;
        UISprite boostFourIcon = m_refSelect_Boost_FourBtn.transform.Find("BoostBtn/Count/BoostIcon").GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(boostFourIcon, IconResourceKind.GemPC, 0);
        m_refFourSelectBoostCashLabel = m_refSelect_Boost_FourBtn.transform.Find("BoostBtn/Count").GetComponent<UILabel>();
        m_refFourSelectBoostActionBtn = m_refSelect_Boost_FourBtn.transform.Find("ActionBtn").gameObject;
        m_refFourSelectBoostActionBtn2 = m_refSelect_Boost_FourBtn.transform.Find("ActionBtn2").gameObject;

        // The boost panel has its own progress bar, time label and work icon, which Update fills
        // for construction, hero revival or production.
        m_refSelectBuildBar = m_refStructureSelect_Boost.transform.Find("Build_Bar/Sprite_Build_Bar").GetComponent<UISprite>();
        m_refSelectBuildTimeLabel = m_refStructureSelect_Boost.transform.Find("Build_Bar/TimeText").GetComponent<UILabel>();
        m_refSelectBoostWorkIcon = m_refStructureSelect_Boost.transform.Find("Build_Bar/Work_Icon").GetComponent<UISprite>();

        // Build Confirm Menu
        m_refStructureBuildConfirmMenu = GameMgr.ProcGame.m_BuildConfirmMenuUI;
        m_refStructureBuildConfirmMenuOKBtn = m_refStructureBuildConfirmMenu.transform.Find("Structure_Build_Confirm_OK").GetComponent<UIButton>();
        m_refStructureBuildConfirmMenuCancelBtn = m_refStructureBuildConfirmMenu.transform.Find("Structure_Build_Confirm_Cancel").GetComponent<UIButton>();

        // EventDelegate binds the confirm buttons to the shop's Callback_Build_OK and
        // Callback_Build_Cancel by method name; without a UIShop, the buttons get no handlers
        // here.
        ShopUI shop = GameMgr.UI.Get("UIShop") as ShopUI;
        if (shop)
        {
            EventDelegate.Add(m_refStructureBuildConfirmMenuOKBtn.onClick, new EventDelegate(shop, "Callback_Build_OK"));
            EventDelegate.Add(m_refStructureBuildConfirmMenuCancelBtn.onClick, new EventDelegate(shop, "Callback_Build_Cancel"));
        }
        
        // Returns true on every path in this method.
        return true;
    }
    /// <summary>
    /// Destroys only the per-structure widgets made in Create. The confirm menu is a ProcGame
    /// object, so it is only deactivated if it is showing.
    /// </summary>
    public void Destroy()
    {
        if(m_StructureFlagObject)
            GameObject.Destroy(m_StructureFlagObject);
        if (m_StructureActionObject)
            GameObject.Destroy(m_StructureActionObject);
        if (m_StructureBuildBar)
            GameObject.Destroy(m_StructureBuildBar);
        if (m_WorkingBar)
            GameObject.Destroy(m_WorkingBar);
        if (m_refStructureBuildConfirmMenu && m_refStructureBuildConfirmMenu.activeSelf)
            m_refStructureBuildConfirmMenu.SetActive(false);
    }

    public void SetActive(bool active)
    {
        // Showing the flag needs both the structure's m_bNeedHUDUpdate and the guild's
        // m_GuildRaidMarkable, while hiding it has no condition.
        if(active)
        {
            if(m_StructureBase.m_bNeedHUDUpdate && GameMgr.Guild.m_GuildRaidMarkable)
                UtilGameObject.SetActive(m_StructureFlagObject, active);
        }
        else
            UtilGameObject.SetActive(m_StructureFlagObject, active);

        UtilGameObject.SetActive(m_StructureActionObject, active);

        UtilGameObject.SetActive(m_StructureBuildBar, active);
        UtilGameObject.SetActive(m_WorkingBar, active);

        // The selection widgets are shared, so only the selected structure's HUD toggles them; an
        // unselected HUD leaves them alone.
        if (m_StructureBase.m_bSelected)
        {
            UtilGameObject.SetActive(m_refStructureSelect_Normal, active);
            UtilGameObject.SetActive(m_refStructureSelect_Boost, active);
            UtilGameObject.SetActive(m_refStructureSelect_Name, active);
            UtilGameObject.SetActive(m_refStructureSelect_Level, active);

            for (int i = 0; i < 2; ++i)
            {
                UtilGameObject.SetActive(m_refStructureSelect_Option[i], active);
            }
        }
    }

    /// <summary>
    /// Hides every selection widget whether or not the structure is selected, unlike
    /// SetActive(false).
    /// </summary>
    public void CloseSelectHUD()
    {
        UtilGameObject.SetActive(m_refStructureSelect_Normal, false);
        UtilGameObject.SetActive(m_refStructureSelect_Boost, false);
        UtilGameObject.SetActive(m_refStructureSelect_Name, false);
        UtilGameObject.SetActive(m_refStructureSelect_Level, false);

        for (int i = 0; i < 2; ++i)
        {
            UtilGameObject.SetActive(m_refStructureSelect_Option[i], false);
        }
    }

    public void Update()
    {
        // Each block below works only on a widget that exists and is active, then the selection
        // panels are refreshed and the flag mark is placed last.
        if(m_StructureBuildBar && m_StructureBuildBar.activeSelf)
        {
            m_StructureBase.SetHUDTransform(m_StructureBuildBar.transform, GameMgr.GameSetting.HUDBuildTimePos);

            // Building and the no-construction case use the current level's BuildTime, and an
            // upgrade switches to the next level's BuildTime below.
            float timeOfConstructing = m_StructureBase.m_TableLvStat.BuildTime;
            if(m_StructureBase.IsBuilding())
            {
                // Swaps icons only on a state change, so one of the two icons is visible at a time
                // without setting it every frame.
                if(!m_Icon_StructureBuild.gameObject.activeSelf)
                {
                    m_Icon_StructureBuild.gameObject.SetActive(true);
                    UtilGameObject.SetActive(m_Icon_StructureUpgrade.gameObject, false);
                }
            }
            else if(m_StructureBase.IsUpgrading())
            {
                if (!m_Icon_StructureUpgrade.gameObject.activeSelf)
                {
                    m_Icon_StructureUpgrade.gameObject.SetActive(true);
                    UtilGameObject.SetActive(m_Icon_StructureBuild.gameObject, false);
                }

                timeOfConstructing = m_StructureBase.m_TableNextLvStat.BuildTime;
            }

            // The fill is elapsed time over total: BuildTime 100 with 25 seconds left gives (100 -
            // 25) / 100 = 0.75. The label gets the remaining seconds plus one, so 25 seconds left
            // passes 26 to SecToTimeText.
            m_Sprite_Build_Bar.fillAmount = (timeOfConstructing - m_StructureBase.m_StructureInfo._BuildRemainSec) / timeOfConstructing;
            m_BuildTimeLabel.text = UIMgr.SecToTimeText(m_StructureBase.m_StructureInfo._BuildRemainSec + 1) as string;
        }

        if (m_WorkingBar && m_WorkingBar.activeSelf)
        {
            m_StructureBase.SetHUDTransform(m_WorkingBar.transform, GameMgr.GameSetting.HUDBuildTimePos);

            // Uses the same elapsed-over-total rule with the job timer: base 60 and 15 left gives
            // 0.75.
            m_Sprite_WorkingBar.fillAmount = (float)(m_StructureBase.m_uWorkingBaseTime - m_StructureBase.m_uWorkingTime) / (float)m_StructureBase.m_uWorkingBaseTime;
            m_WorkingTimeLabel.text = UIMgr.SecToTimeText(m_StructureBase.m_uWorkingTime + 1) as string;
        }

        // The confirm menu is shared, so only the structure whose ID equals
        // BuildMgr.NEW_STRUCTURE_ID moves it.
        if (m_StructureBase.m_Info._ID.Equals((ushort)BuildMgr.NEW_STRUCTURE_ID)
            && m_refStructureBuildConfirmMenu && m_refStructureBuildConfirmMenu.activeSelf)
        {
            m_StructureBase.SetHUDTransform(m_refStructureBuildConfirmMenu.transform, GameMgr.GameSetting.HUDMenuPos);
        }

        if (m_StructureActionObject && m_StructureActionObject.activeSelf)
        {
            m_StructureBase.SetHUDTransform(m_StructureActionObject.transform, GameMgr.GameSetting.HUDActionIconPos);
        }

        if (m_StructureFlagObject && m_StructureFlagObject.activeSelf)
        {
            // The flag uses the same HUDActionIconPos offset as the action button, and its mark is
            // moved up or down at the end of Update.
            m_StructureBase.SetHUDTransform(m_StructureFlagObject.transform, GameMgr.GameSetting.HUDActionIconPos);
        }

        if (m_StructureBase.m_bSelected)
        {
            if (m_StructureBase.m_bShowSelect_Boost)
            {
                // Places the boost panel at HUDMenuPos negated and scaled by m_fSelectMenuOffset,
                // so the panel moves farther out as the grid gets wider (3.0 at GridX 2, 5.0 at
                // GridX 6).
                m_StructureBase.SetHUDTransform(m_refStructureSelect_Boost.transform, -GameMgr.GameSetting.HUDMenuPos * m_fSelectMenuOffset, true);

                // Both costs stay 0 unless a branch below computes them.
                UInt32 cashAmt = 0;
                UInt32 goldAmt = 0;
                if (m_StructureBase.IsConstructing())
                {
                    // IsBuilding picks the table: building uses the current level's BuildTime and
                    // ReqWorker, and an upgrade uses the next level's.
                    UInt32 timeOfConstructing = (UInt32)(m_StructureBase.IsBuilding() ? m_StructureBase.m_TableLvStat.BuildTime : m_StructureBase.m_TableNextLvStat.BuildTime);
                    byte buildingType = (byte)(m_StructureBase.IsBuilding() ? 1 : 0);
                    Color textColor = GlobalValue.LABEL_WHITE;

                    // 먼저 골드, 시간을 구해 출력
                    byte needWorker = m_StructureBase.IsBuilding() ? m_StructureBase.m_TableLvStat.ReqWorker : m_StructureBase.m_TableNextLvStat.ReqWorker;

                    m_refSelectBuildBar.fillAmount = (timeOfConstructing - (float)m_StructureBase.m_StructureInfo._BuildRemainSec) / (float)timeOfConstructing;
                    m_refSelectBuildTimeLabel.text = UIMgr.SecToTimeText(m_StructureBase.m_StructureInfo._BuildRemainSec + 1) as string;
                    // The cost comes from the seconds left, the total time and the worker count,
                    // and goes out through cashAmt and goldAmt.
                    GameMgr.Money.GetNeedCashAmountTime((uint)m_StructureBase.m_StructureInfo._BuildRemainSec, (uint)timeOfConstructing, out cashAmt, out goldAmt, needWorker);
                    
                    // Only one label is filled per frame. Building uses the two-button label. An
                    // upgrade uses the two-button label when m_eActionType is below 3, else the
                    // three-button label when m_eActionType2 is 0, else the four-button label.
                    if (m_StructureBase.IsBuilding()) // 건설 중
                    {
                        UIMgr.SetCashLabel(m_refTwoSelectBoostCashLabel, cashAmt, goldAmt, textColor);
                    }
                    else if (3 > (int)m_StructureBase.m_eActionType)
                    {
                        UIMgr.SetCashLabel(m_refTwoSelectBoostCashLabel, cashAmt, goldAmt, textColor);
                    }
                    else if ((int)m_StructureBase.m_eActionType2 == 0)
                    {
                        UIMgr.SetCashLabel(m_refThreeSelectBoostCashLabel, cashAmt, goldAmt, textColor);
                    }
                    else
                    {
                        UIMgr.SetCashLabel(m_refFourSelectBoostCashLabel, cashAmt, goldAmt, textColor);
                    }
                }
                else if (m_StructureBase.m_eActionType == StructureBase.ActionType.HeroSelect)
                {
                    HeroInfo heroInfo = GameMgr.PcOwn.m_AtkHeroInfo;
                    // The revival timer is shown only while the attacking hero exists and is reviving.
                    // Otherwise the bar and labels keep their last values.
                    if (heroInfo != null && heroInfo._State == (byte)(HeroState.Revival))
                    {
                        float progress = 0f;
                        string time = string.Empty;
                        // With a zero base time, progress stays 0 and no division is done.
                        if (m_StructureBase.m_uWorkingBaseTime > 0)
                        {
                            progress = (float)(m_StructureBase.m_uWorkingBaseTime - m_StructureBase.m_uWorkingTime) / (float)m_StructureBase.m_uWorkingBaseTime;
                        }
                        time = UIMgr.SecToTimeText(m_StructureBase.m_uWorkingTime + 1u);

                        m_refSelectBuildBar.fillAmount = progress;
                        m_refSelectBuildTimeLabel.text = time;

                        // Hero death
                        GameMgr.Money.GetNeedCashAmountTime(heroInfo._RevivalTime, m_StructureBase.m_uWorkingBaseTime, out cashAmt, out goldAmt, 1);
                        // This cost uses the hero's _RevivalTime against the working base time
                        // with a worker count of 1, and it always goes to the three-button label.
                        UIMgr.SetCashLabel(m_refThreeSelectBoostCashLabel, cashAmt, goldAmt, GlobalValue.LABEL_WHITE);
                    }
                }
                else
                {
                    JobInfo jobInfo;
                    // This branch runs only if the player has a job record for this structure ID;
                    // otherwise the panel keeps its last values but is still shown below.
                    if (GameMgr.PcOwn.GetStructureJobInfo(m_StructureBase.m_Info._ID, out jobInfo))
                    {
                        float progress = 0f;
                        string time = string.Empty;
                        if (m_StructureBase.m_uWorkingBaseTime > 0)
                        {
                            progress = (float)(m_StructureBase.m_uWorkingBaseTime - m_StructureBase.m_uWorkingTime) / (float)m_StructureBase.m_uWorkingBaseTime;
                        }
                        time = UIMgr.SecToTimeText(m_StructureBase.m_uWorkingTime + 1u);

                        m_refSelectBuildBar.fillAmount = progress;
                        m_refSelectBuildTimeLabel.text = time;

                        // Production
                        GameMgr.Money.GetNeedCashAmountTime(jobInfo.m_StructureJob._RemainSec, m_StructureBase.m_uWorkingBaseTime, out cashAmt, out goldAmt, 1);
                        // Unlike the construction branch, these checks are independent: when
                        // m_eActionType is below 3, the two-button label is filled, and so is
                        // either the three- or four-button label in the same frame.
                        if (3 > (int)m_StructureBase.m_eActionType)
                        {
                            UIMgr.SetCashLabel(m_refTwoSelectBoostCashLabel, cashAmt, goldAmt, GlobalValue.LABEL_WHITE);
                        }

                        if ((int)m_StructureBase.m_eActionType2 == 0)
                        {
                            UIMgr.SetCashLabel(m_refThreeSelectBoostCashLabel, cashAmt, goldAmt, GlobalValue.LABEL_WHITE);
                        }
                        else
                        {
                            UIMgr.SetCashLabel(m_refFourSelectBoostCashLabel, cashAmt, goldAmt, GlobalValue.LABEL_WHITE);
                        }
                    }
                }

                // Shown every frame while the boost panel is requested, whichever branch above
                // ran.
                UtilGameObject.SetActive(m_refStructureSelect_Boost, true);
            }

            if (m_StructureBase.m_bShowSelect_Normal)
            {
                // The normal panel uses the same rule as the boost panel, but starts from
                // HUDNamePos negated and scaled by m_fSelectMenuOffset.
                m_StructureBase.SetHUDTransform(m_refStructureSelect_Normal.transform, -GameMgr.GameSetting.HUDNamePos * m_fSelectMenuOffset, true);
                UtilGameObject.SetActive(m_refStructureSelect_Normal, true);
            }

            if (m_StructureBase.m_bShowSelect_Name)
            {
                m_StructureBase.SetHUDTransform(m_refStructureSelect_Name.transform, GameMgr.GameSetting.HUDNamePos);
                // The level label is anchored at the name position and shifted by HUDLevelPos
                // times the structure's vertical HUD scale.
                m_StructureBase.SetHUDTransform(m_refStructureSelect_Level.transform, GameMgr.GameSetting.HUDNamePos, false, true, GameMgr.GameSetting.HUDLevelPos * m_StructureBase.m_HUDScale.y);
                
                UtilGameObject.SetActive(m_refStructureSelect_Name, true);
                UtilGameObject.SetActive(m_refStructureSelect_Level, true);

                // A slot is placed only when its flag is set, but its visibility follows the same
                // flag every frame, so clearing the flag hides the slot.
                for (int i = 0; i < 2; ++i)
                {
                    if (m_StructureBase.m_bShowSelect_Option[i])
                    {
                        m_StructureBase.SetHUDTransform(m_refStructureSelect_Option[i].transform, GameMgr.GameSetting.HUDNamePos, false, true, GameMgr.UI.HUDPosOption[i] * m_StructureBase.m_HUDScale.y);
                    }

                    UtilGameObject.SetActive(m_refStructureSelect_Option[i], m_StructureBase.m_bShowSelect_Option[i]);
                }
            }

            // The flag mark is set again each frame, to y 30 while the structure is selected and
            // to y -40 otherwise.
            m_StructureFlagMark.transform.localPosition = new Vector3(0.0f, 30.0f, 0.0f);
        }
        else
        {
            m_StructureFlagMark.transform.localPosition = new Vector3(0.0f, -40.0f, 0.0f);
        }
    }
}
