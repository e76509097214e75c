/*
 * Holds the game's shared enums plus a small pair type, nested in GlobalType so scripts reach them
 * as GlobalType.X. Most enums give only the first member a value and let the rest count up from
 * it. Several add alias members that reuse an earlier value, so a switch cannot list both names.
 * MoneyProperty and AlignType are bit sets whose combined members are ORs of single bits. Tuple
 * compares and hashes by both fields, and TupleUtil.New lets the type arguments be inferred.
 */
using System;
using UnityEngine;

// 게임내 전역변수
public class GlobalType
{
    // 건물 근접 공격 애니메이션
    public enum StructureAniType
    {
        IDLE_01 = 0,
        IDLE_02,
        DIE_01,
        ATTACK_01,

        /// <summary>
        /// Max equals the number of animation members, 4, so it can size arrays indexed by this
        /// enum; MAX is the same value under another name.
        /// </summary>
        Max,
        MAX = Max,
    }

    // StructureForest property
    public enum StructureDeffenceProperty
    {
        Canon = 1,
        DwarfTower = 2,
        Mortar = 3,
        PowerCanon = 4,
        SpellTower = 5,
        AirGun = 6,
        StunGun = 7,
    }

    // StructureForest special property
    public enum StructureDeffenceSpecialProperty
    {
        Dammage = 1,
        Ice = 2,
        Summon = 3,
        Buff = 4,
        Smoke = 5,
        Mana = 6,
        Stakeout = 7,
        DammageArea = 8,
        Fear = 9,
        Link = 10,
    }
    public enum StructureMineProperty
    {
        Mine1 = 1,
        Mine2 = 2,
        Mine3 = 3,
    }

    // CreatureForest 애니메이션
    public enum CreatureAniType
    {
        IDLE_01 = 0,
        IDLE_02,
        MOVE,
        DIE_01,
        DIE_02,
        ATTACK_01,
        ATTACK_02,
        SKILL_01,
        SKILL_02,
        SKILL_03,
        SKILL_04,
        ACTION_01,
        ACTION_02,
        LOBBY_IDLE_01,

        /// <summary>
        /// Max is 14, the count of animation kinds above it; the aliases below reuse earlier values
        /// (HUMAN_ATTACK is 5 like ATTACK_01), so they add no slots.
        /// </summary>
        Max,
        MAX = Max,
        HUMAN_ATTACK = ATTACK_01,
        HUMAN_ATTACK2 = ATTACK_02,
        SKILL_LOOP_01 = SKILL_02,
    }

    public enum Magnification
    {
        Level1 = 1,
        Level2 = 2,
        Level3 = 4,
    }

    /// <summary>
    /// Gold 1, Wood 2 and Stone 4 are single bits and each combination is their OR, e.g. GoldStone
    /// = 1 | 4 = 5 and All = 7, so (value &amp; Wood) != 0 holds for every member that includes
    /// Wood.
    /// </summary>
    public enum MoneyProperty
    {
        Gold  = 1,
        Wood  = 2,
        Stone = 4,
        GoldWood = 3,
        GoldStone = 5,
        WoodStone = 6,
        All = 7,
    }
    public enum GuildEmblemType
    {
        Border,
        Background,
        Sigil,

        Max
    }
    public enum NameType
    {
        Pc,
        Guild,

        /// <summary>
        /// Max comes before the alias, so Max is 2 and Player is just another name for Pc (0).
        /// </summary>
        Max
        ,Player = Pc
    }
    public enum TimeExpression
    {
        Day,
        Hour,
        Minute,
        Second,

        Max,
    }

    /// <summary>
    /// Edges are single bits and corners OR two of them, e.g. LeftTop = 1 | 2 = 3; Default is 0, so
    /// it matches no bit test.
    /// </summary>
    public enum AlignType
    {
        Default = 0,

        Left = 1,
        Top = 0x2,
        Right = 4,
        Bottom = 8,
        Center =16,

        LeftTop = Left | Top,
        LeftBottom = Left | Bottom,
        RightTop = Right | Top,
        RightBottom = Right | Bottom,
    }

    public class Tuple<T1, T2>
    {
        public Tuple(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; set; }
        public T2 Second { get; set; }
        /// <summary>
        /// Equal only to a Tuple with the same T1 and T2; for any other type the as-cast yields
        /// null and the result is false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            Tuple<T1, T2> objTuple = obj as Tuple<T1, T2>;
            if (objTuple == null) return false;
            return First.Equals(objTuple.First) && Second.Equals(objTuple.Second);
        }
        public override int GetHashCode()
        {
            // XOR of both field hashes keeps equal tuples hashing alike; for Tuple<int,int>, (1,2)
            // and (2,1) both give 1 ^ 2 = 3.
            return First.GetHashCode() ^ Second.GetHashCode();
        }
    }
    public static class TupleUtil
    {
        /// <summary>
        /// A generic method, so callers can write TupleUtil.New(a, b) and let C# infer T1 and T2,
        /// which a constructor call cannot do.
        /// </summary>
        public static Tuple<T1, T2> New<T1, T2>(T1 first, T2 second)
        {
            return new Tuple<T1, T2>(first, second);
        }
    }

    public enum ActionEffectType
    {
        Select,

        Destroy,
        WorkComplete,
        BattleStart,
    }

    public enum ShopCategory
    {
        Resource = 0,

        Deffence = 1,

        Support = 2,

        /// <summary>
        /// MAX and Count are both 3, the number of distinct categories; Recovery and Basement are
        /// other names for Resource (0).
        /// </summary>
        MAX = 3
        ,Count = MAX,
        Recovery = Resource,
        Basement = Resource
    }

    public enum UIToggleGroup
    {
        None,

        Option_Tab,
        Option_Resolution,
        Option_Quality,

        CashShop_MainTab,
        CashShop_SubTab,

        Chat_MainTab,
        Chat_OptionTab,
    }

    // Kinds the scripts reach through GlobalType; values as in the table columns (Race, Type, Kind,
    // Property) and the per-race arrays of GlobalValue.
    public enum RaceType
    {
        Neutral = 0,
        Human,
        Elf,
        Undead,

        /// <summary>
        /// Max is 4, sizing per-race arrays that include Neutral at index 0.
        /// </summary>
        Max,
    }

    public enum ObjectType
    {
        Creature = 0,
        Structure = 1,
    }

    public enum CreatureKindType
    {
        COMMON = 1,
        HERO = 2,
    }

    public enum UnitPropType
    {
        BASE = 0,
    }

    /// <summary>Skill value rows are keyed by skill TID + level; Value is the first level.</summary>
    public enum SkillTableType
    {
        Value = 1,
    }

    public enum StructureKind
    {
        STRUCT_PROLE = 5,
        Skill_Tower = 13,
        ANCIENT_TOWER = 18,
    }

    public enum STRUCTURE
    {
        CAMP = 5,
    }

    /// <summary>Ranks of the ladder (GlobalValue.s_LadderPoints).</summary>
    public enum Ladder
    {
        Max = 14,
    }

    /// <summary>Hero kinds (GlobalValue.s_BattleRewardID).</summary>
    public enum HeroType
    {
        MAX = 12,
    }

    /// <summary>
    /// Matches the four SKILL_ members of CreatureAniType.
    /// </summary>
    public const int CreatureSkillCount = 4;
}
