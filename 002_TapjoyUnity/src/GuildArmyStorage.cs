/*
 * Keeps a guild's stored tower units as stacks, with staged removals, a countdown and
 * used-versus-maximum slot capacity. Units arrive through SetGuildUnit or AddGuildUnit.
 * DecreaseUnit stages removals per list index, and RecvDecreaseUnit later applies them, drops
 * emptied stacks and recomputes both slot counts. UpdateTimer lowers RemainTime by one per call
 * until it reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildArmyStorage 
{
    public List<GuildTowerUnit> GuildTowerUnitList { get; private set; }
    /// <summary>
    /// Keys are indexes into GuildTowerUnitList and values are staged decrement counts, so these
    /// entries are only meaningful while the list order is unchanged.
    /// </summary>
    public Dictionary<int, int> DecreaseInfo { get; private set; }
    public int RemainTime { get; private set; }
    public int CoolTime { get; private set; }
    public int UsingSlotCount { get; private set; }
    public uint MaxSlotCount { get; private set; }
    public bool IsWating
    {
        get
        {
            return (RemainTime > 0);
        }
    }

    public bool IsCompleted
    {
        get
        {
            // True only on exact equality; usage above the maximum reads as not completed.
            return (UsingSlotCount == MaxSlotCount);
        }
    }

    public GuildArmyStorage()
    {
        CoolTime = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionType.GuildStroageCoolTime);

        GuildTowerUnitList = new List<GuildTowerUnit>();
        DecreaseInfo = new Dictionary<int, int>();
        RemainTime = 0;
        UsingSlotCount = 0;
        MaxSlotCount = 0;
    }

    public void UpdateTimer()
    {
        if (RemainTime <= 0)
            return;

        RemainTime--;
    }

    internal void DecreaseUnit(int index)
    {
        if (DecreaseInfo.ContainsKey(index))
        {
            // Caps the staged count at the stack's _Cnt, though the first staging of an index adds
            // 1 without this check.
            if (GuildTowerUnitList[index]._Cnt > DecreaseInfo[index])
                DecreaseInfo[index]++;
        }
        else
            DecreaseInfo.Add(index, 1);
    }

    internal void RecvDecreaseUnit()
    {
        var iter = DecreaseInfo.GetEnumerator();
        while (iter.MoveNext())
            GuildTowerUnitList[iter.Current.Key]._Cnt -= iter.Current.Value;

        // Walks backward so removing an entry does not shift indexes still to be visited.
        for (int i = GuildTowerUnitList.Count - 1; i >= 0; --i)
        {
            if (GuildTowerUnitList[i]._Cnt > 0)
                continue;

            GuildTowerUnitList.Remove(GuildTowerUnitList[i]);
        }

        // Cleared after applying, so a later call cannot subtract the same amounts twice.
        DecreaseInfo.Clear();
        CalcSlotCount();
    }

    internal void CalcSlotCount()
    {
        CalcUsingSlotCount();
        CalcMaxSlotCount();
    }

    private void CalcUsingSlotCount()
    {
        var count = 0;

        for (int i = 0; i < GuildTowerUnitList.Count; ++i)
        {
            var unitData = GameMgr.TableObject.Get(GuildTowerUnitList[i]._Tid);
            // A unit of cost 3 stacked 4 times uses 12 slots.
            count += (unitData.Cost * GuildTowerUnitList[i]._Cnt);
        }

        UsingSlotCount = count;
    }

    private void CalcMaxSlotCount()
    {
        var guildInfo = GameMgr.PcOwn.GetGuildStructure();

        // Without a guild structure, MaxSlotCount keeps its previous value.
        if (null == guildInfo)
            return;

        var lv = guildInfo.m_Info._Lv;
        // The lookup key is the TID plus the level, so TID 1000 at level 5 reads entry 1005.
        var staticData = GameMgr.TableObjectLvStat.Get(guildInfo.m_Info._TID + lv);
        MaxSlotCount = (uint)(staticData == null ? 0 : staticData.Capacity);
    }

    public void SetRemainTime(int remainTime)
    {
        RemainTime = remainTime;
    }

    public void AddGuildUnit(GuildTowerUnit info)
    {
        var isEquals = false;

        for (int i = 0; i < GuildTowerUnitList.Count; ++i)
        {
            // A stack matches only on both _Tid and _Lv; on a match the count is merged and the
            // passed object itself is not stored.
            if(false == GuildTowerUnitList[i]._Tid.Equals(info._Tid))
                continue;

            if(false == GuildTowerUnitList[i]._Lv.Equals(info._Lv))
                continue;

            GuildTowerUnitList[i]._Cnt += info._Cnt;
            isEquals = true;
        }

        if (false == isEquals)
            GuildTowerUnitList.Add(info);

        CalcSlotCount();
    }

    public void SetGuildUnit(GuildTowerUnit[] infoAll)
    {
        GuildTowerUnitList = new List<GuildTowerUnit>(infoAll);
        CalcSlotCount();
    }
}
