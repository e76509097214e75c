/*
 * Places a defence hero creature beside this structure, fades it in, and keeps it told where the
 * structure is and how far it may range. LoadComplete summons the hero and subscribes MoveComplete
 * to the build manager's move event. Creation is asynchronous: SummonDefenseHero asks the own or
 * the other player to create a creature whose ID is derived from the structure ID, and
 * OnCreateDefHeroLoadComplete stores the result, starts the fade and hands it the structure's
 * position and maximum range. Selecting the structure shows the placed hero's icon. UpdateHUD
 * positions that icon and a placement HUD that only owned structures get.
 */
using UnityEngine;

public class StructureHeroDefence : StructureBase
{
    private bool m_bShowHeroIcon = false;
    private GameObject m_Hero_Icon_Object = null;
    private UISprite m_Sprite_Hero_Icon = null;


    // Defence Hero.
    private CreatureHero m_DefHero = null;
    /// <summary>
    /// Seconds elapsed in the fade-in. Update feeds it to EaseAnimation.Linear and advances it by
    /// smoothDeltaTime.
    /// </summary>
    private float m_fAlphaTime;
    /// <summary>
    /// True while the hero is fading in. It is raised when the hero finishes loading and on
    /// OnEnable, and cleared once the alpha reaches 1.
    /// </summary>
    private bool m_bAlphaProcess = false;


    // - public.
    // ----------------------------------------------------------------------------------------- //
    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew)) {
            return false;
        }

        m_eSelectMenuType = StructureBase.SelectMenuType.ThreeBtn; // text_Boost | action | text_Cancel
        m_eActionType = StructureBase.ActionType.BasicAction;

        // Runs after base.LoadComplete because the summon reads m_Table, m_Info and m_Own, which
        // the base call sets up.
        SummonDefenseHero();

        // Lets the hero's stored structure position follow the structure when it is moved.
        // MoveComplete ignores the id it receives.
        GameMgr.Build.m_MoveCompletedDelegate += MoveComplete;

        return true;
    }

    public override void Update()
    {
        base.Update();

        if (m_bAlphaProcess && m_DefHero) {
            float fCurAlpha = EaseAnimation.Linear(m_fAlphaTime, 0f, 1f, 0.7f);

            // Once the alpha reaches 1 the fade stops, but this final value is still applied
            // below, so the hero ends fully opaque.
            if (fCurAlpha >= 1f) {
                m_bAlphaProcess = false;
            }

            m_DefHero.SetAlpha(fCurAlpha);

            // Time advances after the alpha is applied, so the first faded frame uses the value
            // for the current elapsed time.
            m_fAlphaTime += Time.smoothDeltaTime;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        if (m_DefHero) {
            // Re-enabling the structure reactivates the hero and raises the fade flag again.
            m_bAlphaProcess = true;
            m_DefHero.SetActive(true);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        if (m_DefHero) {
            m_DefHero.SetActive(false);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // The icon frame is built from the HUD root in InitHUD, so it is destroyed here together
        // with the structure.
        if (m_Hero_Icon_Object) {
            Object.Destroy(m_Hero_Icon_Object);
        }

        if (m_ExecHUD) {
            m_ExecHUD.SetActive(false);
            m_ExecHUD = null;
        }
    }

    public override void Select()
    {
        // During the BattleNew tutorial, selection is ignored entirely, including the base
        // selection.
        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BattleNew)) {
            return;
        }

        base.Select();

        // In battle mode the shown base belongs to the opponent, so the hero is looked up in
        // PcOther. Outside battle it is looked up in PcOwn.
        HeroInfo heroInfo = Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode) ? GameMgr.PcOther.GetDefenceHero(m_Info._ID) : GameMgr.PcOwn.GetDefenceHero(m_Info._ID);

        // The placement HUD is hidden while the structure is selected. UnSelect shows it again.
        if (m_ExecHUD) {
            m_ExecHUD.SetActive(false);
        }

        if (heroInfo == null) {
            return;
        }

        TableObjectData heroTable = GameMgr.TableObject.Get(heroInfo._TID);

        if (heroTable == null) {
            return;
        }

        GameMgr.Icon.SetIcon(m_Sprite_Hero_Icon, IconMgr.Type.Creature, heroTable.Icon);

        // The icon is shown only when both the hero info and its table row exist.
        m_bShowHeroIcon = true;
    }

    public override void UnSelect()
    {
        base.UnSelect();
        m_bShowHeroIcon = false;

        // In map edit mode the placement HUD stays hidden after deselection.
        if (null != GameMgr.ProcGame && GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode)) {
            return;
        }

        if (m_bUpgradableHUD && m_ExecHUD) {
            m_ExecHUD.SetActive(true);
        }
    }
    // ----------------------------------------------------------------------------------------- //


    // HUD. ------------------------------------------------------------ //
    protected override void InitHUD()
    {
        base.InitHUD();

        if (m_Own) {
            // Only owned structures get the placement HUD. CheckUpgradable then decides whether it
            // is shown.
            m_ExecHUD = new StructureExecStateHUD(UIMgr.GetString("MSG_EXECHUD_HEROPLACE"));
            CheckUpgradable();
        }

        // The hero icon frame is built for every structure, owned or not.
        GameMgr.UI.InitFrames(ref m_Hero_Icon_Object, GameMgr.ProcGame.m_Structure_Hero_Icon, GameMgr.ProcGame.m_HUDRoot, false, true);

        m_Sprite_Hero_Icon = m_Hero_Icon_Object.transform.Find("Icon").GetComponent<UISprite>();
    }

    protected override bool IsUpdateHUDPos()
    {
        if (base.IsUpdateHUDPos()) {
            return true;
        } else {
            //HUD List Visible
            return m_bShowHeroIcon || (m_bUpgradableHUD && m_ExecHUD ? m_ExecHUD.IsActive() : false);
        }
    }

    protected override void UpdateHUD()
    {
        base.UpdateHUD();

        if (!m_Own) {
            return;
        }

        if (GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode)) {
            return;
        }

        if (m_ExecHUD && m_bUpgradableHUD) {
            // While working, upgrading or building, the placement HUD is hidden. The return also
            // skips the hero icon update for that frame.
            if (IsWorking() || IsUpgrading() || IsBuilding()) {
                if (m_ExecHUD.IsActive()) {
                    m_ExecHUD.SetActive(false);
                }

                return;
            } else {
                // The HUD is not re-shown while selected, because Select hid it.
                if (!m_ExecHUD.IsActive() && !m_bSelected) {
                    m_ExecHUD.SetActive(true);
                }

                if (m_ExecHUD.IsActive()) {
                    m_ExecHUD.UpdateTransform(this, GameMgr.GameSetting.HUDHeroDefencePos);
                }
            }
        }


        if (m_Hero_Icon_Object) {
            // The icon's active state follows m_bShowHeroIcon every frame. Its offset is scaled by
            // the HUD's vertical scale.
            UtilGameObject.SetActive(m_Hero_Icon_Object, m_bShowHeroIcon);

            if (m_Hero_Icon_Object && m_bShowHeroIcon) {
                SetHUDTransform(m_Hero_Icon_Object.transform, GameMgr.GameSetting.HUDNamePos, false, true, GameMgr.GameSetting.HUDHeroIconPos * m_HUDScale.y);
            }
        }
    }


    // HUD Menu. --------------------------------------------- //
    protected override void InitSelectMenuEvent()
    {
        base.InitSelectMenuEvent();

        // action.
        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refStructureSelect_Normal, "ActionBtn", true);
        // The same DoAction handler is bound to the action button of both the normal menu and the
        // three-button menu.
        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "ActionBtn", true);

        // boost.
        UIMgr.RegisterBtnEvent(this, "DoBoost", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "BoostBtn");
    }

    public override void DoAction()
    {
        base.DoAction();

        GameMgr.UI.Open("UIHeroDefence", m_Info._ID);
    }

    public override void GetSoundName(string type, ref string soundName, ref float volume, ref float delay)
    {
        base.GetSoundName(type, ref soundName, ref volume, ref delay);

        // For the select sound, the voice, volume and delay come from the sound table row of the
        // creature stored in this structure. If either the storage entry or the row is missing,
        // the base sound is kept.
        if (type.Equals("Select")) { 
            StorageInfo storageInfo = GameMgr.PcOwn.GetStructureStorage(m_StructureInfo._ID);

            if (storageInfo == null) {
                return;
            }

            TableSoundCreatureData table = GameMgr.TableSoundCreature.Get(storageInfo.m_Storage._Tid);
 
            if (table == null) {
                return;
            }

            soundName = table.Voice;
            volume    = table.VoiceVolume;
            delay     = table.VoiceDelay;
        }
    }
    // ---------------------------------------------------------------------------------------- //


    // Defence Hero. -------------------------------------------------------------- //
    public void OnCreateDefHeroLoadComplete(GameObject gameObject)
    {
        // Callback that CreateCreature invokes with the loaded hero object.
        CreatureHero creatureHero = gameObject.GetComponent<CreatureHero>();

        // The hero starts fully transparent. Update fades it in.
        creatureHero.SetAlpha(0f);

        if (GameMgr.ProcGame.IsMode(ProcGame.Step.BattleMode)) {
            // In battle the hero is also registered with the battle manager as a combatant.
            GameMgr.Battle.AddBattleCreature(creatureHero, new BattleCreature());
        }

        m_DefHero = creatureHero;

        m_bAlphaProcess = true;
        // The hero keeps the structure's local position and maximum range. MoveComplete refreshes
        // the position after a move.
        m_DefHero.m_vDefenceStructurePos    = m_Transform.localPosition;
        m_DefHero.m_fDefenceStructureRange = m_StatPoint.GetMaxRange ();
    }


    public void SummonDefenseHero()
    {
        // Any hero this structure already holds is deleted first, before a new one is requested.
        DeleteHero();

        int nTempGridCount = m_Table.GridX * 2;
        // The edge index comes from the grid width. For example, GridX 3 gives 3*2 + 3/2 + 1 = 6 +
        // 1 + 1 = 8.
        int nEdgeGridPos   = nTempGridCount + (m_Table.GridX / 2) + 1;

        Vector3 vPos = GetEdgePos(nEdgeGridPos, false);

        HeroInfo heroInfo = m_Own ? GameMgr.PcOwn.GetDefenceHero(m_Info._ID) : GameMgr.PcOther.GetDefenceHero(m_Info._ID);

        if (heroInfo == null) {
            return;
        }

        // The creature ID is 20500 plus the structure ID, so structure 12 gives 20512. DeleteHero
        // uses the same formula to find it. The ushort cast wraps if the sum exceeds 65535.
        ushort unID = (ushort)(20500 + m_Info._ID);

        CreatureInfo creatureInfo      = new CreatureInfo();
        creatureInfo._ID          = unID;
        creatureInfo._TID         = heroInfo._TID;
        creatureInfo._Lv          = heroInfo._Lv;
        creatureInfo._PosX        = vPos.x;
        // The hero is placed at ground height, at the edge position's X and Z.
        creatureInfo._PosY        = 0;
        creatureInfo._PosZ        = vPos.z;
        creatureInfo._MasterID    = m_Info._MasterID;
        creatureInfo._ParentID    = m_Info._ID;

        if (m_Own) {
            GameMgr.PcOwn.CreateCreature(creatureInfo, OnCreateDefHeroLoadComplete);
        } else {
            GameMgr.PcOther.CreateCreature(creatureInfo, OnCreateDefHeroLoadComplete);
        }

        // A race-specific regeneration effect plays at the spawn point.
        EffectMgr.EffectLoad effect = GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, GlobalValue.s_RegenEffect[m_Table.Race], vPos);
    }

    public void DeleteHero()
    {
        ushort unID = (ushort)(20500 + m_Info._ID);

        // A delete is requested only when a hero has been stored, from the side that created it.
        if (m_DefHero) {
            if (m_Own) {
                GameMgr.PcOwn.DeleteCreature(unID);
            } else {
                GameMgr.PcOther.DeleteCreature(unID);
            }
        }
    }

    // Additional Object. ----------------------------------- //
    public override bool CheckUpgradable()
    {
        if (!base.CheckUpgradable()) {
            return false;
        }

        // This checks the own player's data, since only owned structures reach here from InitHUD.
        HeroInfo heroInfo = GameMgr.PcOwn.GetDefenceHero(m_Info._ID);

        // The flag is raised only when no hero is placed yet and the player is allowed to place
        // one.
        if (heroInfo == null && GameMgr.PcOwn.IsEnableSetDefenceHero()) {
            m_bUpgradableHUD = true;
        }

        if (m_ExecHUD) {
            m_ExecHUD.SetActive(m_bUpgradableHUD);
        }

        return true;
    }

    private void MoveComplete(ushort id)
    {
        // The update runs only when the hero exists and this structure's transform and object are
        // live.
        if (m_DefHero && m_Transform && gameObject.activeSelf) {
            m_DefHero.m_vDefenceStructurePos    = m_Transform.localPosition;

            // Only an idle hero is redirected, to a random edge point around the new position. The
            // cast relies on the idle state being an FSMDefenceHeroIdle.
            if (m_DefHero.m_FSMSystem.CurrentStateID == (uint)StateID.Idle) {
                FSMDefenceHeroIdle idleState = (FSMDefenceHeroIdle)m_DefHero.m_FSMSystem.CurrentState;
                idleState.ResetUpdateMove(GetRandEdgePos(false));
            }
        }
    }

    public void SetDeadHero()
    {
        if (m_DefHero && m_Transform && gameObject.activeSelf) {
            // Damage equal to the hero's maximum HP is applied to kill it.
            m_DefHero.SetDamage(m_DefHero.m_StatPoint.GetMaxHP());
        }
    }
    // ------------------------------------------------------------------------ //
    // ---------------------------------------------------------------------------------------- //
}
