using System;

/// <summary>
/// Values for one skill at one level. Each field's comment gives the sheet column code and meaning.
/// </summary>
public class TableSkillValueData {
    public UInt32 TID = 0;
    public string Name;
    public float HitType = 0.0f;                //HitType: 0보통, 1~4, 크리티컬 %->고유값
    public float Range = 0.0f;                  //r사정거리
    public float HitRange = 0.0f;               //hr적중범위
    public Int32 HitAngle = 0;                  //hd적중각도
    /// <summary>
    /// A byte, so the ratio is limited to 0 to 255.
    /// </summary>
    public Byte HitRate = 0;                    //hhp범위적중비율 적중마다 떨어진다.
    public float Value = 0.0f;                  //value효과값
    public float KindValue = 0.0f;              //kv종류값
    public float AffectTime = 0.0f;             //at효과값 초
    public UInt16 AffectCount = 0;              //ac스킬사용타수
    public Byte MaxCount = 0;                   //mx최대스킬보유갯수
    public Byte UseCount = 0;                   //ux최대스킬사용갯수
    public float CoolTime = 0.0f;               //ct쿨타임
    public UInt32 BulletTID = 0;                //투사체
    public UInt32 ReqMoney = 0;                 //rm강화비용
    public Byte ReqRuneType = 0;                //rt강화비용 종류
    public UInt32 ReqRuneValue = 0;             //rI강화비용 종류
    /// <summary>
    /// A byte, so the highest level that can be expressed is 255.
    /// </summary>
    public Byte UpgradeLimitLv = 0;             //ll최대 레벨
    public UInt32 UpgradeTime = 0;              //ut강화시간
    public Int32 Exp = 0;                       //e공적치
    public UInt32 ReqHeroPiece = 0;             //rp스킬조각개수    
}
