/*
 * PointBase holds one layer of integer stats, and ObjectStat keeps five such layers (base, PC
 * buff, skill, global buff, guild buff) whose getters add them up. The base layer comes from a
 * level-stat row, and the buff layers are computed from base values, so SetBasePoint and any
 * SetBasePointSummonSelf must run before the buff setters. The getters do not all sum the same
 * layers: only HP and Atk include the global layer, and MP, MinRange, Sight and SightDeg also
 * leave out the guild layer. Range, sight and speed are stored in hundredths and scaled by 0.01 on
 * read.
 */
using UnityEngine;

/// <summary>
/// One additive layer of integer stats; ObjectStat sums several of these.
/// </summary>
public class PointBase
{
	public int m_HP;
	public int m_MP;
	public int m_Atk;
	public int m_SAtk;
	public int m_Def;
	public int m_AS;
	public int m_MinRange;
	public int m_MaxRange;
	public int m_Sight;
	public int m_Speed;
	public int m_SightDeg;

	public PointBase()
	{
		
	}

	public void Clear()
	{
		m_HP = 0;
		m_MP = 0;
		m_Atk = 0;
		m_SAtk = 0;
		m_Def = 0;
		m_AS = 0;
		m_MinRange = 0;
		m_MaxRange = 0;
		m_Sight = 0;
		m_Speed = 0;
		m_SightDeg = 0;
	}
}

public class ObjectStat
{
	public PointBase m_BasePoint;
	public PointBase m_PcBuffPoint;
	public PointBase m_SkillPoint;
	public PointBase m_GlobalBuffPoint;
	public PointBase m_GuildBuffPoint;
	
	public ObjectStat()
	{
		m_BasePoint = new PointBase();
		m_PcBuffPoint = new PointBase();
		m_SkillPoint = new PointBase();
		m_GlobalBuffPoint = new PointBase();
		m_GuildBuffPoint = new PointBase();
	}
	
	public void Clear()
	{
		m_BasePoint.Clear();
		m_PcBuffPoint.Clear();
		m_SkillPoint.Clear();
		m_GlobalBuffPoint.Clear();
		m_GuildBuffPoint.Clear();
	}

	public int GetMaxHP()
	{
		// Max HP sums all five layers, as Atk does; the other getters leave out the global layer
		// and some also the guild layer.
		return	(m_BasePoint.m_HP + m_PcBuffPoint.m_HP + m_SkillPoint.m_HP + m_GlobalBuffPoint.m_HP + m_GuildBuffPoint.m_HP);
	}

	public int GetMaxMP()
	{
		return	(m_BasePoint.m_MP + m_PcBuffPoint.m_MP + m_SkillPoint.m_MP);
	}

	public int GetAtk()
	{
		return	(m_BasePoint.m_Atk + m_PcBuffPoint.m_Atk + m_SkillPoint.m_Atk + m_GlobalBuffPoint.m_Atk + m_GuildBuffPoint.m_Atk);
	}

	public int GetSAtk()
	{
		return	(m_BasePoint.m_SAtk + m_PcBuffPoint.m_SAtk + m_SkillPoint.m_SAtk + m_GuildBuffPoint.m_SAtk);
	}

	public int GetDef()
	{
		return	(m_BasePoint.m_Def + m_PcBuffPoint.m_Def + m_SkillPoint.m_Def + m_GuildBuffPoint.m_Def);
	}

	public float GetAS()
	{
		// Inverse of the summed attack speed: a sum of 60 gives 120/60 = 2.0, and a zero sum gives
		// positive infinity under float division.
		return  120 / (float)(m_BasePoint.m_AS + m_PcBuffPoint.m_AS + m_SkillPoint.m_AS + m_GuildBuffPoint.m_AS);
	}

	public float GetMinRange()
	{
		// Ranges are stored in hundredths, so a summed 350 returns 3.5.
		return	(m_BasePoint.m_MinRange + m_PcBuffPoint.m_MinRange + m_SkillPoint.m_MinRange) * 0.01f;
	}

	public float GetMaxRange()
	{
		return	(m_BasePoint.m_MaxRange + m_PcBuffPoint.m_MaxRange + m_SkillPoint.m_MaxRange + m_GuildBuffPoint.m_MaxRange) * 0.01f;
	}

	public float GetSight()
	{
		return	(m_BasePoint.m_Sight + m_PcBuffPoint.m_Sight + m_SkillPoint.m_Sight) * 0.01f;
	}

	public float GetSpeed()
	{
		return	(m_BasePoint.m_Speed + m_PcBuffPoint.m_Speed + m_SkillPoint.m_Speed + m_GuildBuffPoint.m_Speed ) * 0.01f;
	}
	
	public int GetSightDeg()
	{
		return	m_BasePoint.m_SightDeg + m_PcBuffPoint.m_SightDeg + m_SkillPoint.m_SightDeg;
	}

	/// <summary>
	/// 공격 속도는 현재 캐릭터의 애니메이션 재생속도와 스킬 시전속도가 동일하므로 이 메쏘드를 이용할 것
	/// </summary>
	public float GetAttackAniSpeed(TableSkillData kSkillData, int nAniIndex = 0)
	{
		// No skill or no animation times gives 1.0.
		if( kSkillData == null || kSkillData.AniTime.Count == 0 )
			return 1.0f;

		// An index past the end is clamped to the last entry.
		int nIndex = Mathf.Min(kSkillData.AniTime.Count - 1, nAniIndex);
		// Speed is the animation time over GetAS, never below 1.0: time 3 with GetAS 2.0 gives
		// 1.5.
		float fSpeed = Mathf.Max(1.0f, (float)kSkillData.AniTime[nIndex] / GetAS());

		// A negative skill AS scales the result by 1 + skill/base after the 1.0 floor, so it can
		// drop below 1: skill -30 with base 120 gives 0.75, turning 1.5 into 1.125.
		if( m_SkillPoint.m_AS < 0 )
		{
			float fMulti = 1.0f + (float)m_SkillPoint.m_AS / (float)m_BasePoint.m_AS;
			fSpeed = fSpeed * fMulti;
		}

		return fSpeed;
	}
	
	/// <summary>
	/// 이 메쏘드는 현재 사용하지 않고, 캐릭터 생성할 때에 설정해 주고 있음
	/// </summary>
	public float GetMoveAniSpeed(TableObjectData kObjectData, float fScale)
	{
		return 1.0f;
	}

	/// <summary>
	/// Copies every base stat from the level-stat row; the buff setters read these values, so this
	/// comes first.
	/// </summary>
	public void SetBasePoint(TableObjectLvStatData tblLvStat)
	{
		m_BasePoint.m_HP = tblLvStat.HP;
		m_BasePoint.m_MP = tblLvStat.MP;
		m_BasePoint.m_Atk = tblLvStat.Atk;
		m_BasePoint.m_SAtk = tblLvStat.SAtk;
		m_BasePoint.m_Def = tblLvStat.Def;
		m_BasePoint.m_AS = tblLvStat.AS;
		m_BasePoint.m_MinRange = tblLvStat.MinRange;
		m_BasePoint.m_MaxRange = tblLvStat.MaxRange;
		m_BasePoint.m_Sight = tblLvStat.Sight;
		m_BasePoint.m_Speed = tblLvStat.Speed;
		m_BasePoint.m_SightDeg = tblLvStat.SightDeg;
	}

	public void SetBasePointSummonSelf(float fHpPer, float nAtkPer)
	{
		// Rescales HP, Atk and SAtk in place with rounding, so HP 1000 at 0.5 gives 500; a second
		// call compounds the scaling.
		m_BasePoint.m_HP = Mathf.RoundToInt(m_BasePoint.m_HP * fHpPer);
		m_BasePoint.m_Atk = Mathf.RoundToInt(m_BasePoint.m_Atk * nAtkPer);
		m_BasePoint.m_SAtk = Mathf.RoundToInt(m_BasePoint.m_SAtk * nAtkPer);
	}

	/// <summary>
	/// PC 버프를 적용시켜준다.
	/// </summary>
	public void SetPcBuffPoint(bool bOwn, bool bCreature)
	{
		// bOwn picks the own or the other PC's manager, and bCreature picks the CREATURE or PC
		// buff type.
		PcBuffMgr pcBuffMgr = bOwn == true ? GameMgr.PcOwn.m_PcBuffMgr : GameMgr.PcOther.m_PcBuffMgr;
		PcBuffType buffType = bCreature == true ? PcBuffType.CREATURE : PcBuffType.PC;

		// The base value goes in by ref and comes back buffed, and only the difference is stored,
		// so Atk 100 raised to 120 stores 20; on false the layer keeps what it held. Atk and SAtk
		// pass parameter 0, HP passes 1.
		int nValue = m_BasePoint.m_Atk;
		if( pcBuffMgr.GetAffectPcBuffValue(buffType, (byte)0, (byte)0, ref nValue) == true )
			m_PcBuffPoint.m_Atk = nValue - m_BasePoint.m_Atk;

		nValue = m_BasePoint.m_SAtk;
		if( pcBuffMgr.GetAffectPcBuffValue(buffType, (byte)0, (byte)0, ref nValue) == true )
			m_PcBuffPoint.m_SAtk = nValue - m_BasePoint.m_SAtk;

		nValue = m_BasePoint.m_HP;
		if (pcBuffMgr.GetAffectPcBuffValue(buffType, (byte)1, (byte)0, ref nValue) == true)
			m_PcBuffPoint.m_HP = nValue - m_BasePoint.m_HP;
	}

	/// <summary>
	/// Global 버프를 적용시켜준다.
	/// </summary>
	/// <param name="bOwn"></param>
	public void SetGlobalBuffPoint(bool bOwn)
	{
		GlobalBuffMgr globalBuffMgr = bOwn == true ? GameMgr.PcOwn.m_GlobalBuffMgr : GameMgr.PcOther.m_GlobalBuffMgr;

		// Own objects read ACHIEVEMENT buffs and others ENHANCEMENT; both sides use parameter 0
		// for HP and 1 for Atk.
		GlobalBuffType type = bOwn == true ? GlobalBuffType.ACHIEVEMENT : GlobalBuffType.ENHANCEMENT;
		byte nHPParamID = bOwn == true ? (byte)0 : (byte)0;
		byte nAtkParamID = bOwn == true ? (byte)1 : (byte)1;

		// The returned value becomes the layer directly, with no subtraction of the base.
		m_GlobalBuffPoint.m_HP = globalBuffMgr.GetAccumulatedPercent(type, nHPParamID, m_BasePoint.m_HP);
		m_GlobalBuffPoint.m_Atk = globalBuffMgr.GetAccumulatedPercent(type, nAtkParamID, m_BasePoint.m_Atk);
	}
	

	/// <summary>
	/// Guild 버프를 적용시켜준다.
	/// </summary>
	public void SetGuildBuffPoint(bool bOwn)
	{
		GuildBuffStorage guildBuff = bOwn == true ? GameMgr.PcOwn.m_GuildBuff : GameMgr.PcOther.m_GuildBuff;
		// HP uses the HP guild buff; Atk and SAtk use the attack guild buff.
		m_GuildBuffPoint.m_HP = guildBuff.GetAccumulatedPercent(GuildbuffType.CREATUREHP, m_BasePoint.m_HP);
		m_GuildBuffPoint.m_Atk = guildBuff.GetAccumulatedPercent(GuildbuffType.CREATUREATTACK, m_BasePoint.m_Atk);
		m_GuildBuffPoint.m_SAtk = guildBuff.GetAccumulatedPercent(GuildbuffType.CREATUREATTACK, m_BasePoint.m_SAtk);
	}


	/// <summary>
	/// 리플레이용 크리처 버프 설정
	/// </summary>
	public void SetReplayCreatureBuff(BattleBuff battleBuff)
	{
		// Builds temporary managers from the recorded buff data instead of the live PC managers;
		// each part is skipped when its record is absent, leaving that layer untouched.
		if(battleBuff._PcBuffInfo != null)
		{
			PcBuffMgr pcBuffMgr = new PcBuffMgr();
			pcBuffMgr.InitPcBuff(battleBuff._PcBuffInfo);
			// Always the creature type, with the same parameters and difference storage as
			// SetPcBuffPoint.
			PcBuffType buffType = PcBuffType.CREATURE;

			int nValue = m_BasePoint.m_Atk;
			if (pcBuffMgr.GetAffectPcBuffValue(buffType, (byte)0, (byte)0, ref nValue) == true)
				m_PcBuffPoint.m_Atk = nValue - m_BasePoint.m_Atk;

			nValue = m_BasePoint.m_SAtk;
			if (pcBuffMgr.GetAffectPcBuffValue(buffType, (byte)0, (byte)0, ref nValue) == true)
				m_PcBuffPoint.m_SAtk = nValue - m_BasePoint.m_SAtk;

			nValue = m_BasePoint.m_HP;
			if (pcBuffMgr.GetAffectPcBuffValue(buffType, (byte)1, (byte)0, ref nValue) == true)
				m_PcBuffPoint.m_HP = nValue - m_BasePoint.m_HP;
		}

		if(battleBuff._GlobalBuff != null)
		{
			GlobalBuffMgr globalBuffMgr = new GlobalBuffMgr();
			globalBuffMgr.InitGlobalBuffStructure(battleBuff._GlobalBuff);

			// Always ACHIEVEMENT here, whichever side the object belongs to.
			GlobalBuffType type = GlobalBuffType.ACHIEVEMENT;
			byte nHPParamID = (byte)0;
			byte nAtkParamID = (byte)1;

			m_GlobalBuffPoint.m_HP = globalBuffMgr.GetAccumulatedPercent(type, nHPParamID, m_BasePoint.m_HP);
			m_GlobalBuffPoint.m_Atk = globalBuffMgr.GetAccumulatedPercent(type, nAtkParamID, m_BasePoint.m_Atk);
		}

		if (battleBuff._GuildBuffTid != 0)
		{
			GuildBuffStorage guildBuff = new GuildBuffStorage();
			guildBuff.Init(battleBuff._GuildBuffTid);

			// Only one guild buff is replayed; its table type decides which stats it touches,
			// GetAdditionalValue is truncated to int, and other types leave the guild layer
			// unchanged.
			switch ((GuildbuffType)guildBuff.Tbl.Type)
			{
			case GuildbuffType.CREATUREATTACK:
				m_GuildBuffPoint.m_Atk = (int)guildBuff.GetAdditionalValue(m_BasePoint.m_Atk);
				m_GuildBuffPoint.m_SAtk = (int)guildBuff.GetAdditionalValue(m_BasePoint.m_SAtk);
				break;

			case GuildbuffType.CREATUREHP:
				m_GuildBuffPoint.m_HP = (int)guildBuff.GetAdditionalValue(m_BasePoint.m_HP);
				break;

			default:
				break;
			}
		}

	}
}
