/// <summary>
/// Battle creature data holding group and drop indices plus its base.
/// </summary>
public class BattleCreature
{
  public byte m_GroupIndex;
  public byte m_DropIndex; 

  public CreatureBase m_CreatureBase= null;

  public BattleCreature() 
  {
    m_DropIndex = 0;
    m_GroupIndex = 0xFF;	
  }
};
