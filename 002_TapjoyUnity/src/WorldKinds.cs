// Kinds, flags and geometry of the world objects (structures, gatherables, attacks).
using UnityEngine;

/// <summary>Bits of TableObject.Option (beside STRUCTURE_OPTION and EFunctionItemFlag).</summary>
public enum TableObjectOption
{
    /// <summary>The structure brings its own destroyed model, so the generic debris is not attached.</summary>
    Attach_Destroy_Obj = 0x80,

    /// <summary>A structure of the defence mode only; it is left out of a replayed base.</summary>
    DEFENCE = 0x400,
}

public enum eTableObjectOption
{
    /// <summary>A background object: it reserves no grid cells.</summary>
    TableOpt_backEnable = 0x100,
}

public enum eObjectOption
{
    /// <summary>The structure builds itself; no worker is sent to it.</summary>
    AutoBuild = 0x200,
}

/// <summary>TableObject.Kind of a creature that stands for a structure in battle (the battle's last structure).</summary>
public enum ENUM_OBJECT_KIND
{
    STRUCTURE = 100,
}

/// <summary>TableObject.Property of a mine structure.</summary>
public enum MineType
{
    Ground = 1,
    Air = 2,
}

/// <summary>TableSkill.Type of a skill that is never cast (a passive).</summary>
public enum SpellSkillType
{
    Active = 0,
    Passive = (int)SkillType.BattleStartPassive,
}

/// <summary>GatherInfo.m_StateFlag of a gatherable that waits to be gathered (GatherState.Possible).</summary>
public enum eGatherStateFlag
{
    GatherReady = (int)GatherState.Possible,
}

public enum STRUCTURE_VALUE
{
    /// <summary>The structure number of no structure (a worker not working on one).</summary>
    INVALID_STRUCTURE_NO = ushort.MaxValue,
}

/// <summary>Slots of the player's battle stones.</summary>
public enum RewardStoneType
{
    Normal = 0,
}

/// <summary>Slots of the player's trophies.</summary>
public enum TrophyKind
{
    VERSUS = 0,
}

/// <summary>StructureInfo._StateFlag of a structure that is kept but not shown.</summary>
public enum StructureStateFlag
{
    Invisible = 16,
}

/// <summary>Flags of a structure job update.</summary>
public enum StructureFlag
{
    PartialComplete = 0x01,
}

/// <summary>Structure kinds under the names the idle state uses (StructureKind).</summary>
public static class StructureTable
{
    public enum Kind
    {
        Tower = (int)StructureKind.Defence,
    }
}

/// <summary>A segment from start to end.</summary>
public struct Lineseg
{
    public Vector3 start;
    public Vector3 end;

    public Lineseg(Vector3 start, Vector3 end)
    {
        this.start = start;
        this.end = end;
    }
}

public static class Intersect
{
    /// <summary>
    /// True when the segment meets the box; hit is then the first point of the segment inside it
    /// (its start when it starts inside).
    /// </summary>
    public static bool Lineseg_AABB(ref Lineseg seg, ref Bounds box, ref Vector3 hit)
    {
        Vector3 dir = seg.end - seg.start;
        Vector3 min = box.min;
        Vector3 max = box.max;
        float tMin = 0f;
        float tMax = 1f;
        for (int axis = 0; axis < 3; ++axis)
        {
            float s = seg.start[axis];
            float d = dir[axis];
            if (Mathf.Abs(d) < 1e-6f)
            {
                if (s < min[axis] || s > max[axis])
                {
                    return false;
                }
                continue;
            }
            float t1 = (min[axis] - s) / d;
            float t2 = (max[axis] - s) / d;
            if (t1 > t2)
            {
                float tmp = t1;
                t1 = t2;
                t2 = tmp;
            }
            tMin = Mathf.Max(tMin, t1);
            tMax = Mathf.Min(tMax, t2);
            if (tMin > tMax)
            {
                return false;
            }
        }
        hit = seg.start + dir * tMin;
        return true;
    }
}
