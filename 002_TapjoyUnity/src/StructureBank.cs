/*
 * Base for bank structures. In game mode, LoadComplete builds a "bank full" notice mark under the
 * HUD root, sets its label text and widens its sprite to fit. Balance methods are virtual defaults
 * for subclasses, and SetShowFullHUD toggles the mark.
 */
using UnityEngine;
using System.Text;

public class StructureBank : StructureBase
{
	public GameObject	m_StructureNoticeMark;
	public UILabel		m_StructureNoticeMarkLabel;
	public UISprite		m_StructureNoticeMarkSprite;

	public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
	{
		if( !base.LoadComplete(info, table, bNew) )
			return false;
		
		if( GameMgr.IsGameMode() )
		{
			GameMgr.UI.InitFrames( ref m_StructureNoticeMark, GameMgr.ProcGame.m_Structure_Notice_Mark, GameMgr.ProcGame.m_HUDRoot, false, true );
			
			m_StructureNoticeMarkLabel = m_StructureNoticeMark.transform.Find( "Label" ).GetComponent<UILabel>();
			m_StructureNoticeMarkLabel.text = UIMgr.GetString( "MSG_STRUCTURE_BANK_FULL" );
			
			m_StructureNoticeMarkSprite = m_StructureNoticeMark.transform.Find( "Sprite" ).GetComponent<UISprite>();
			
			// The sprite only grows: a 130-wide label gives 150, but a 90-wide label gives 110,
			// which is not above 120, so the sprite keeps its width.
			float width = m_StructureNoticeMarkLabel.width + 20;
			if( width > 120 )
			{
				m_StructureNoticeMarkSprite.width = (int)width;
			}
		}
		
		return true;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void Update() 
	{
		base.Update();
	}
	
	/// <summary>
	/// Base default is zero; SetBalance returns its input without storing it.
	/// </summary>
	public virtual ulong GetBalance(MoneyType eMoneyType)
	{
		return 0;
	}
	
	public virtual ulong SetBalance(MoneyType eMoneyType, ulong uMoney)
	{
		return uMoney;
	}
	
	protected virtual void RefreshProcuctStatus()
	{
	}

	/// <summary>
	/// The mark is only built in game mode, so this call expects LoadComplete to have run there.
	/// </summary>
	public void	SetShowFullHUD( bool bShow )
	{
		m_StructureNoticeMark.SetActive( bShow );
	}
}
