/*
 * Draws a guild emblem onto three sprites according to its type, and leaves the sprites unchanged
 * for any other type.
 */
using UnityEngine;


public class GuildEmblemFrame : MonoBehaviour
{
	[SerializeField] private UISprite m_Sigil = null;
	[SerializeField] private UISprite m_BackGround = null;
	[SerializeField] private UISprite m_Border = null;

	public void SetGuildEmblem( GuildEmblem emblem)
	{
		switch ((GuildEmblemType)emblem._EmblemType)
		{
			// A guild's own emblem shows the sigil tinted with its RGB at full opacity, over the
			// chosen background and border.
			case GuildEmblemType.MyEmblem:
				UtilGameObject.SetActive(m_Sigil, true);

				GameMgr.Icon.SetIcon(m_Sigil, IconGuildEmblemKind.Sigil, (int)emblem._Sigil);
				m_Sigil.color = new Color32(emblem._SigilColorR, emblem._SigilColorG, emblem._SigilColorB, 255);

				GameMgr.Icon.SetIcon(m_BackGround, IconGuildEmblemKind.Background, (int)emblem._BackGround);
				GameMgr.Icon.SetIcon(m_Border, IconGuildEmblemKind.Border, (int)emblem._Border);
				break;
			// A nation emblem hides the sigil, uses the flag as the background, and always uses
			// border 0.
			case GuildEmblemType.Nation:
				UtilGameObject.SetActive(m_Sigil, false);
				GameMgr.Icon.SetIcon(m_BackGround, IconGuildEmblemKind.NationFlag, (int)emblem._Flag);
				GameMgr.Icon.SetIcon(m_Border, IconGuildEmblemKind.Border, 0);
				break;
		}
	}
}
