/*
 * Base for ranking slot rows: holds the shared rank, guild name and emblem widgets, and shows a
 * rank flag sprite for the top ranks.
 */
using UnityEngine;

public class BaseSlotFrame : WrapContentSlot
{
    public GameObject m_Root;
    public UILabel m_RankLabel;
    public UISprite m_RankIcon;
    public UILabel m_GuildNameLabel;
    public UISprite[] m_GuildEmblem = new UISprite[3];


    protected void RefreshRankFlagIcon(ref UISprite sprite, int rank)
    {
        // Any rank of 3 or less, zero included, shows a flag; rank 2 becomes sprite "LankPlag02".
        // Higher ranks hide the flag.
        if (rank <= 3)
        {
            sprite.gameObject.SetActive(true);
            sprite.spriteName = string.Format("LankPlag0{0}", rank);
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }
    }
}
