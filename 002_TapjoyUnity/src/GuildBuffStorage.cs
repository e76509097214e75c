/*
 * Holds the player's current guild buff: the buff's table row and the UTC time it ends. Init looks
 * the row up by id and sets the end time, the value getters return nothing while no row is held,
 * and UpdateTimer drops the buff through ClearBuff once that end time has passed.
 */
using UnityEngine;
using System;

public class GuildBuffStorage {

	private DateTime m_BuffEndTime;
	private TableGuildBuffData  m_GuildBuffTable;

	public TableGuildBuffData Tbl
	{
		get { return m_GuildBuffTable; }
	}
	public bool IsHavingBuff
	{
		get	{ return (m_GuildBuffTable != null); }
	}
	public DateTime EndTime
	{
		get	{ return m_BuffEndTime; }
	}
	
	public string BuffIconName
	{
		get { return null == m_GuildBuffTable ? string.Empty : m_GuildBuffTable.Icon; }
	}

	/// <summary>
	/// The end time moves only when the lookup finds a row, but the notice and indicator for a
	/// newly bought buff are sent even when it does not.
	/// </summary>
	public void Init(uint tid, long remainTime , bool boughtNow)
	{
		m_GuildBuffTable = GameMgr.TableGuildBuff.Get(tid);
		if(null != m_GuildBuffTable)
		{
			m_BuffEndTime = DateTime.UtcNow.AddSeconds(remainTime);
		}

		if(boughtNow)
		{
			GameMgr.UI.m_MessageMgr.NoticeMessageUI(UIMgr.GetString("MSG_GUILDBUFF_ACTIVATED"));

			GameMgr.Indicator.SendIndicator(IndicatorType.Guild,(byte)GuildIndicatorType.BuffAdd,IndicatorMgr.s_ParamString[0]+GameMgr.PcOwn.PcLv);
		}
	}
	public void Init(uint tid)
	{
		m_GuildBuffTable = GameMgr.TableGuildBuff.Get(tid);
		// This overload always ends the buff ten seconds from now.
		m_BuffEndTime = DateTime.UtcNow.AddSeconds(10);
	}


	public double GetAdditionalValue(double baseValue)
	{
		if(null == m_GuildBuffTable)
		{
			return 0.0;
		}

		// With a Value of 0.1, a base of 1000 gives 100.
		return baseValue * m_GuildBuffTable.Value;
	}
    
    public int GetAccumulatedPercent(GuildbuffType type, int targetValue)
    {
		float percent = GetAccumulatedPercent(type);
        // With a Value of 0.15 and a target of 200, this returns 30.
        return Mathf.RoundToInt(targetValue * percent);
    }

	public float GetAccumulatedPercent(GuildbuffType type)
	{
		if (!IsHavingBuff)
			return 0f;

		if ((int)type != Tbl.Type)
			return 0f;

		return Tbl.Value;
	}

    public uint GetBuffLength()
    {
		if(null == m_GuildBuffTable)
		{
			return 0;
		}

        // The length comes from the guild structure's level stat, not from the buff row.
        StructureGuild guild = GameMgr.PcOwn.GetGuildStructure();
        if (null == guild)
            return 0;

        return guild.m_TableLvStat.Output;
	}

    public void UpdateTimer()
    {
        // Expiry is not checked during battle mode, so a buff that ran out then is cleared on the
        // first call afterwards.
        if (Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode))
        {
            return;
        }

        if (null == m_GuildBuffTable)
        {
            return;
        }

        if (m_BuffEndTime > DateTime.UtcNow)
        {
            return;
        }

        ClearBuff();
    }

	public void ClearBuff()
	{
		m_GuildBuffTable = null;

		GameMgr.Network.SendStructureGuildBuffDelete(2);
	}
}
