using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One row of the skill table; list and BitArray fields start empty so a loader can add to them
/// without null checks.
/// </summary>
public class TableSkillData
{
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
    /// Both bit sets hold exactly 32 flags; indexing at 32 or above throws.
    /// </summary>
    public BitArray UseType = new BitArray(32);
    public BitArray AffectType = new BitArray(32);
    public List<UInt32> AffectTID = new List<UInt32>();
    public List<UInt32> AddSkillTID = new List<UInt32>();
    public Byte MP;
    public Byte PlusMP;
    public UInt32 ChildSkillTID;
    public Byte AniID;
    public Byte EffectAniType;
    /// <summary>
    /// AniTime, TargetEffect, TargetColor and CameraShake are separate lists; nothing here keeps
    /// their lengths in step.
    /// </summary>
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
