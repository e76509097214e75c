/*
 * Runs a bank that holds one money type. It picks the type from the table's Property bit, caps the
 * stored balance at the level's capacity, and shows one of three grade models according to how
 * full it is.
 */
using UnityEngine;

public class StructureBankSingle : StructureBank
{
	public enum ResourceObject
	{
		Grade1,
		Grade2,
		Grade3,
		Max
	};

	[HideInInspector]
	public MoneyType m_eMoneyType;
	
	private ResourceObject m_ePrevGrade = ResourceObject.Max;
	
	[HideInInspector]
	public GameObject[] m_ResourceObject = new GameObject[3];
	private ulong m_uBalance = 0;
	private ulong m_uBalanceMax = 0;

	public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
	{
		if( !base.LoadComplete(info, table, bNew) )
			return false;

		// Property must equal exactly 1<<i: a Property of 4 gives i=2 and money type 2; with no
		// match the type stays at its default 0 value.
		for( int i = 0 ; i < 3; i++ )
		{
			if( 1 << i != (long)table.Property )
				continue;
			
			m_eMoneyType = (MoneyType)i;
			break;
		}
		
		m_uBalanceMax = m_TableLvStat.MoneyCapacity[ (int)m_eMoneyType ];
		
		for( int i = 0 ; i < (int)ResourceObject.Max ; i++ )
		{
			m_ResourceObject[ i ] = m_Transform.Find( string.Format( "Model/Product/Grade{0}", i + 1 ) ).gameObject;
		}
		
		// For the owner, the bank is registered with the player and seeded from that player's
		// quota for this type.
		if( true == m_Own )
		{
			GameMgr.PcOwn.RegisterStructureBankSingle( m_eMoneyType, this );
			SetBalance( m_eMoneyType, GameMgr.PcOwn.GetMoneyQuota( m_eMoneyType ) );
		}
		
		return true;
	}

	public override ulong GetBalance(MoneyType eMoneyType)
	{
		return m_uBalance;
	}
	
	public override ulong SetBalance(MoneyType eMoneyType, ulong uMoney)
	{
		// The balance is clamped to capacity, but the return value is the uncapped input.
		m_uBalance = (uMoney <= m_uBalanceMax)? uMoney : m_uBalanceMax;
		
		RefreshProcuctStatus();
		
		return uMoney;
	}
	
	protected override void RefreshProcuctStatus()
	{
		base.RefreshProcuctStatus();

		ResourceObject eResourceGrade = ResourceObject.Grade1;
		// A fill above 0.5 is Grade3, above 0.1 is Grade2, and otherwise Grade1: 300 of 1000 is
		// 0.3, giving Grade2, and exactly 0.5 also gives Grade2.
		float persent = (float)m_uBalance / (float)m_uBalanceMax;
		if( 0.5f < persent )
		{
			eResourceGrade = ResourceObject.Grade3;
		}
		else if( 0.1f < persent )
		{
			eResourceGrade = ResourceObject.Grade2;
		}

		bool bupdate = false;
		// Models toggle only on a grade change; m_ePrevGrade starts at Max, so the first call
		// always applies one.
		if( m_ePrevGrade != eResourceGrade )
		{
			m_ePrevGrade = eResourceGrade;
			bupdate = true;
		}
		
		if( bupdate )
		{
			for( int i = 0 ; i < (int)ResourceObject.Max ; i++ )
			{
				m_ResourceObject[ i ].SetActive( eResourceGrade == (ResourceObject)i );
			}
		}
	}
}
