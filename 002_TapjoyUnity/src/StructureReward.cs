/*
 * Runs a reward structure owned by the player. In game mode, loading moves it to the reward spot
 * for its ID, fades it in and registers it with the player. The table's special value picks the
 * battle type, which sets the HUD label and what selecting it does. A fade-out waits for Fadeout
 * before deleting the structure.
 */
using System.Collections;
using UnityEngine;

public class StructureReward : StructureBase
{
    /// <summary>
    /// Decoded in InitHUD and used in Select as an index into the owner's battle reward array.
    /// </summary>
    BattleType m_eRewardBattleType;

    public StructureReward()
    {

    }

    /// <summary>
    /// Reset to false on load; a fade-out coroutine waits for it to become true before deleting.
    /// </summary>
    public bool Fadeout
    {
        get; set;
    }

    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (false == base.LoadComplete(info, table, bNew))
        {
            return false;
        }

        // For structures not owned or outside game mode, the load still succeeds without placement
        // or registration.
        if (m_Own && GameMgr.IsGameMode()) // 에디터, UI씬 체크
        {
            Fadeout = false;

            Vector3 pos = Vector3.zero;
            Quaternion rot = Quaternion.identity;

            // The player gives this ID's reward slot, and the terrain turns it into a position and
            // rotation.
            GameMgr.Terrain.GetRewardPos(GameMgr.PcOwn.GetBattleRewardPos(info._ID), out pos, out rot);

            m_Transform.localPosition = pos;
            m_Transform.localRotation = rot;

            // Unity cannot start coroutines on inactive objects, so an inactive structure skips
            // the fade-in.
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(Fade(true));
            }

            GameMgr.PcOwn.RegisterBattleReward(info._ID);
        }
        
        return true;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if(m_ExecHUD)
        {
            m_ExecHUD.SetActive(false);
            m_ExecHUD = null;
        }
    }

    protected override void InitHUD()
    {
        base.InitHUD();

        // Any type outside the four cases below leaves m_ExecHUD unset.
        m_eRewardBattleType = (BattleType)((byte)m_Table.SpecialValue);

        if (m_Own) // HUD
        {
            switch (m_eRewardBattleType)
            {
                case BattleType.Versus: m_ExecHUD = new StructureExecStateHUD(UIMgr.GetString("MSG_BATTLE_VERSUS_REWARD")); break;
                case BattleType.OccupationWar: m_ExecHUD = new StructureExecStateHUD(UIMgr.GetString("MSG_BATTLE_OC_REWARD")); break;
                case BattleType.GuildWar: m_ExecHUD = new StructureExecStateHUD(UIMgr.GetString("MSG_BATTLE_GUILDWAR_REWARD")); break;
                case BattleType.GuildRaid: m_ExecHUD = new StructureExecStateHUD(UIMgr.GetString("MSG_BATTLE_GUILDRAID_REWARD")); break;
            }
        }
    }

    protected override bool IsUpdateHUDPos()
    {
        if (base.IsUpdateHUDPos())
        {
            return true;
        }

        // Keep updating the HUD position while the reward label is shown.
        return m_ExecHUD ? m_ExecHUD.IsActive() : false;
    }

    protected override void UpdateHUD()
    {
        base.UpdateHUD();

        if(!m_Own)
            return;

        if (GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode))
            return;

        if (m_ExecHUD)
        {
            // The label comes back whenever the structure is not selected.
            if (false == m_ExecHUD.IsActive() && false == m_bSelected)
            {
                m_ExecHUD.SetActive(true);
            }

            if (m_ExecHUD.IsActive())
            {
                m_ExecHUD.UpdateTransform(this, GameMgr.GameSetting.HUDRewardPos);
            }
        }
    }

    protected override void InitAdditionalObjectAttachFn()
    {

    }

    public override void Select()
    {
        if (GameMgr.Tutorial.IsPlayTutorial())
            return;

        if(!m_Own)
            return;

        // Versus and occupation rewards ask the game server and show a wait indicator; guild
        // rewards open the reward box at once.
        if (GameMgr.PcOwn.m_BattleReward[(int)m_eRewardBattleType].Collectible)
        {
            switch(m_eRewardBattleType)
            {
                case BattleType.Versus: GameMgr.Network.SendPcRankRewardInfo(ServerType.Game); GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false); break;
                case BattleType.OccupationWar: GameMgr.Network.SendPcOccupationRewardInfo(ServerType.Game); GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false); break;
                case BattleType.GuildWar: GameMgr.ProcGame.OpenRewardBoxUI(m_eRewardBattleType); break;
                case BattleType.GuildRaid: GameMgr.ProcGame.OpenRewardBoxUI(m_eRewardBattleType); break;
            }
        }

        if (false == GameMgr.ObjectSelector.IsLastSelect())
        {
            PlayObjectSound("Select");
        }

        // Select always ends by unselecting, so the reward structure never stays selected.
        UnSelect();
    }

    public IEnumerator Fade(bool bFadeIn)
    {
        const float fDuration = 1.0f;
        float fTime = 0f;

        float start = bFadeIn ? 0f : 1f;
        float end = bFadeIn ? 1f : 0f;

        if (m_StructureEffect)
        {
            m_StructureEffect.LoadActionEffect(GlobalType.ActionEffectType.Destroy, this);
        }

        while (fTime < fDuration)
        {
            fTime += Time.deltaTime;
            // Clamping lands the last frame on the end alpha: at 0.98s plus a 0.05s frame, time
            // becomes 1.0.
            if(fTime > fDuration)
            {
                fTime = fDuration;
            }
            SetAlpha(Mathf.Lerp(start, end, fTime / fDuration));
            yield return null;
        }

        if (!bFadeIn)
        {
            // Faded out, the structure stays until Fadeout is set, then the player deletes it.
            while(!Fadeout)
            {
                yield return null;
            }

            GameMgr.PcOwn.DeleteStructure(m_Info._ID, false);
        }
    }
}
