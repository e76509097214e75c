/*
 * Holds one skill record as plain public fields, along with named TID constants for particular
 * skills. Every collection field is created empty when the object is built, so a loader can add to
 * it without first checking for null.
 */
using System;
using System.Collections;
using System.Collections.Generic;


public class TableSkillData
{
    // TIDs of the race skills the upgrade screen lays out by name (a fresh TID each).
    public const UInt32 BUILD_DASH_SKILL = 990001;
    /// <summary>
    /// The 32 constants run consecutively from 990001 to 990032. Const values are compiled into the
    /// code that uses them, so changing one means rebuilding that code.
    /// </summary>
    public const UInt32 MOVE_DASH_SKILL = 990002;
    public const UInt32 BUILD_HOLD_SKILL = 990003;
    public const UInt32 TRAIN_RUSH_SKILL = 990004;
    public const UInt32 BUILD_SMOCK_SKILL = 990005;
    public const UInt32 TRAIN_SMOKE_SKILL = 990006;
    public const UInt32 MOVE_DASH_VALHALLA_SKILL = 990007;
    public const UInt32 TRAIN_RUSH_VALHALLA_SKILL = 990008;
    public const UInt32 TRAIN_SMOKE_VALHALLA_SKILL = 990009;
    public const UInt32 TRAIN_TRANSPARENCY_SKILL = 990010;
    public const UInt32 CANNON_VOLLEY_SKILL = 990011;
    public const UInt32 CANNON_VOLLEY_VALHALLA_SKILL = 990012;
    public const UInt32 WARSHIP_ARMOR_SKILL = 990013;
    public const UInt32 AERIAL_ARMOR_SKILL = 990014;
    public const UInt32 WARSHIP_ARMOR_VALHALLA_SKILL = 990015;
    public const UInt32 IMMORTAL_BREAST_SKILL = 990016;
    public const UInt32 RESUPPLY_SKILL = 990017;
    public const UInt32 ROCKET_VOLLEY_SKILL = 990018;
    public const UInt32 MASS_PRODUCTION_SKILL = 990019;
    public const UInt32 AERIAL_SUPPORT_SKILL = 990020;
    public const UInt32 FIRESTORM_SKILL = 990021;
    public const UInt32 ANCIENT_PROPHECY_SKILL = 990022;
    public const UInt32 SUMMON_SKELETON_SKILL = 990023;
    public const UInt32 SUMMON_SPIRIT_SKILL = 990024;
    public const UInt32 BLOOD_COMMUNION_SKILL = 990025;
    public const UInt32 GIANT_STRENGTH_SKILL = 990026;
    public const UInt32 PUSAN_STOUT_SKILL = 990027;
    public const UInt32 PHANTOM_SNEAK_SKILL = 990028;
    public const UInt32 CARNOTAURO_PRIDE_SKILL = 990029;
    public const UInt32 AERIAL_PRESSURE_SKILL = 990030;
    public const UInt32 BARRACK_ENHANCE_SKILL = 990031;
    public const UInt32 NUKE_SKILL = 990032;

    public UInt32 TID;
    public string Comment;
    public string Name;
    public Byte Type;
    public UInt16 Kind;
    public Byte Property;
    public int PropertyValue;
    public byte MoveAttackType;
    public byte AffectTargetAI;
    public Byte OpenLv;
    public Byte Percent;
    public Byte Overlap;
    /// <summary>
    /// Each BitArray has exactly 32 bits, all false at first. Only indices 0 to 31 are valid; index
    /// 32 throws ArgumentOutOfRangeException.
    /// </summary>
    public BitArray UseType = new BitArray(32);
    public BitArray AffectType = new BitArray(32);
    /// <summary>
    /// These lists start empty rather than null, and none of them has a fixed length or a length
    /// tied to another list.
    /// </summary>
    public List<UInt32> AffectTID = new List<UInt32>();
    public List<UInt32> AddSkillTID = new List<UInt32>();
    public Byte MP;
    public Byte PlusMP;
    public UInt32 ChildSkillTID;
    public Byte AniID;
    public Byte EffectAniType;
    public List<Single> AniTime = new List<Single>();
    public string CastEffect;
    public string HitEffect;
    public Single HitDelay;
    public List<string> TargetEffect = new List<string>();
    public List<Byte> TargetColor = new List<Byte>();
    public List<Single> CameraShake = new List<Single>();
    public string Icon;
    public string Tooltip;
    public string UseTip;
    public string Desc;
}
