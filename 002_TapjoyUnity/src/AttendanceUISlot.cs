/*
 * Fills one attendance reward slot. SetData stores the reward and writes its day, localized gift
 * name, icon and count. SetTodayState then reads the stored reward's day to toggle the today and
 * received markers, so SetData must run first.
 */
using UnityEngine;

public class AttendanceUISlot : MonoBehaviour
{
	[SerializeField]	private UILabel		m_Date;
	[SerializeField]	private UILabel		m_ItemName;
	[SerializeField]	private UILabel		m_ItemCount;
	[SerializeField]	private UISprite	m_ItemIcon;
	[SerializeField]	private GameObject	m_Today;
	[SerializeField]	private GameObject	m_Recived;

	private GMToolAttendanceEventReward m_RewardData = null;
	
	public void SetData( GMToolAttendanceEventReward reward )
	{
		m_RewardData = reward;

		if( null == m_RewardData ) return;

		m_Date.text = UIMgr.MakeCommaNum( m_RewardData._Day );
		m_ItemName.text = UIMgr.GetString( m_RewardData._Gift._Name );
		MailUI.SetMailItemIcon(ref this.m_ItemIcon, m_RewardData._Gift);

		// Gold, arena coin, battle stone and gem gifts show an empty count; every other gift type
		// shows its value with comma grouping.
		if( m_RewardData._Gift._Type == (byte)RewardType.Gold 
			|| m_RewardData._Gift._Type == (byte)RewardType.ArenaCoin 
			|| m_RewardData._Gift._Type == (byte)RewardType.BattleStone
			|| m_RewardData._Gift._Type == (byte)RewardType.Gem )
		{
			m_ItemCount.text = string.Empty;
		}
		else
		{
			m_ItemCount.text = UIMgr.MakeCommaNum( m_RewardData._Gift._Value );
		}
	}

	public void SetTodayState( int curday, int recievedDay )
	{
		m_Today.SetActive( m_RewardData._Day == curday );

		// A slot counts as received when some day has been received and its own day is at or
		// before it; e.g. recievedDay 3 marks days 1 to 3, and 0 marks none.
		if( recievedDay > 0 && m_RewardData._Day <= recievedDay )
			m_Recived.SetActive( true );
		else
			m_Recived.SetActive( false );
	}
}
