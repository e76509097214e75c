using System.Collections.Generic;

/// <summary>
/// One row of the creature sound table. Each clip name has its own volume and delay fields.
/// </summary>
public class TableSoundCreatureData
{
    public uint TID; // 고유TID [기타]
    public string Comment; // 컨텐츠 설명 [기타]
    public float FireVolume; // 발사볼륨 [기타]
    public float FireDelay; // 발사딜레이 [기타]
    public float HitVolume; // 히트볼륨 [기타]
    public float HitDelay; // 히트딜레이 [기타]
    public string Beat; // 심장사운드 [기타]
    public float BeatVolume; // 심장사운드 볼륨 [기타]
    public float BeatDelay; // 심장사운드 딜레이 [기타]
    public string Die; // 죽음사운드 [기타]
    public float DieVolume; // 죽음사운드 볼륨 [기타]
    public float DieDelay; // 죽음사운드 딜레이 [기타]
    public string Skill; // Skill사운드 [기타]
    public float SkillVolume; // Skill사운드 볼륨 [기타]
    public float SkillDelay; // Skill사운드 딜레이 [기타]
    public string Select; // Select사운드 [기타]
    public float SelectVolume; // Select사운드 볼륨 [기타]
    public float SelectDelay; // Select사운드 딜레이 [기타]
    public string Voice; // 보이스사운드 [기타]
    public float VoiceVolume; // 보이스사운드 볼륨 [기타]
    public float VoiceDelay; // 보이스사운드 딜레이 [기타]
    public string Action1; // 동작사운드1 [기타]
    public float Action1Volume; // 동작사운드1 볼륨 [기타]
    public float Action1Delay; // 동작사운드1 딜레이 [기타]
    public string Action2; // 동작사운드2 [기타]
    public float Action2Volume; // 동작사운드2 볼륨 [기타]
    public float Action2Delay; // 동작사운드2 딜레이 [기타]
    /// <summary>
    /// Fire and Hit hold several clip names each and start as empty lists rather than null, while
    /// FireVolume/FireDelay and HitVolume/HitDelay are single values shared by all clips in the
    /// list.
    /// </summary>
    public List<string> Fire = new List<string>();  // 발사사운드 [기타]
    public List<string> Hit = new List<string>();  // 히트사운드 [기타]
}
