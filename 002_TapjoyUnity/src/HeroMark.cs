/*
 * Keeps hero icon sprites for numbered slots, and shows or hides each one from a hero table ID.
 */
using UnityEngine;

internal class HeroMark
{
	private UISprite[] mHeroMark;

    public HeroMark()
    {
	}

	/// <summary>
	/// Must be called before SetHeroInfo. Slot i+1 maps to array index i, so "HeroSlot1/Icon" is
	/// index 0.
	/// </summary>
	public void Init(Transform root, int markCnt = 1)
	{
		mHeroMark = new UISprite[markCnt];
		for(int i = 0; i < markCnt; ++i)
		{
			mHeroMark[i] = root.Find( string.Format("HeroSlot{0}/Icon", i+1) ).GetComponent<UISprite>();
		}
	}

	public void SetHeroInfo(int index, uint heroTID)
	{
		// Hidden first, so a zero ID or a missing table entry leaves the slot empty.
		UtilGameObject.SetActive(mHeroMark[index], false);

		if (0 == heroTID)
			return;

		TableObjectData kContinue = GameMgr.TableObject.Get(heroTID);
		if  (null == kContinue)
			return;

		GameMgr.Icon.SetIcon(mHeroMark[index], IconMgr.Type.Creature, kContinue.Icon);
		UtilGameObject.SetActive(mHeroMark[index], true);
	}
}
