/*
 * Manages the UI icon atlases and maps icon kinds to sprite names. CoPreLoad must finish first. It
 * loads the texture_icon bundle through an AssetBundleProxy, takes one UIAtlas for each Type value
 * from Common up to Max, parents them under the resource manager's texture root and then sets
 * m_bPreLoaded. The SetIcon overloads turn a resource, stat, buff or guild kind into a sprite name
 * and assign it together with the matching atlas. All name builders reuse one StringBuilder and
 * clear it on entry.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class IconMgr
{
	public enum Type
	{
		Common,
		Structure,
		Creature,
		Hero,
		NPC,
		Loading,
		Guild,
		CashShop,
		Max,
		/// <summary>
		/// Each alias shares the value of the type it names, so it selects the same atlas slot, and
		/// the preload loop, which steps through underlying values, loads no extra atlas for it.
		/// </summary>
		HALL = Structure, TROOP = Creature, Unit_Hero = Hero, Unit_Ally = Creature,
	}
	
	/// <summary>
	/// 전체로드가 끝났는지 체크.
	/// </summary>
	public bool m_bPreLoaded;

	/// <summary>
	/// 미리로드한 아틀라스.
	/// </summary>
	private UIAtlas[] m_arrUIAtlas = new UIAtlas[(int)Type.Max];

	/// <summary>
	/// 스트링 빌더.
	/// </summary>
	private StringBuilder	m_StringBuilder = new StringBuilder(); 

	/// <summary>
	/// 전체 프리로드.
	/// </summary>
	public IEnumerator CoPreLoad()
	{
		// 번들을 로드한다.
		string bundleName	= GameMgr.Resource.GetPath("texture_icon");
		AssetBundleProxy proxy = GameMgr.Resource.PreLoadAssetBundleProxy("texture_icon", bundleName);

		// The coroutine is stepped by hand and every value is passed through, so the final Current
		// can still be read once the loop ends.
		IEnumerator enumerator = proxy.CoLoadAssetBundle();
		while (enumerator.MoveNext())
			yield return enumerator.Current;

		// After the loop, Current holds the final yield, which is the bundle. If the download
		// failed, it is the WWW instead, this cast gives null, and preloading stops here.
		AssetBundle bundle = enumerator.Current as AssetBundle;
		if (bundle == null)
		{
			LogMgr.Error("IconMgr::CoPreLoad", "Icon bundle load failed - " + bundleName);
			yield break;
		}

		// 번들로부터 아틀라스를 얻어온다.
		for (Type eType = Type.Common; eType < Type.Max; ++eType)
		{
			// Builds the prefab name as Icon plus the enum name, e.g. Type.Guild gives IconGuild.
			m_StringBuilder.Length = 0;
			m_StringBuilder.Append("Icon");
			m_StringBuilder.Append(eType.ToString());

			var skills = bundle.LoadAsset<GameObject>(m_StringBuilder.ToString());
			
			m_arrUIAtlas[(int)eType] = skills.GetComponent<UIAtlas>();
			// The atlas object is moved under the texture root held by ResourceMgr.
			m_arrUIAtlas[(int)eType].transform.parent = GameMgr.Resource.m_arrRoot[(int)ResourceMgr.Type.Texture].transform;
		}

		m_bPreLoaded = true;
	}

	/// <summary>
	/// Joins the type name and the race name with an underscore, e.g. Hero followed by _ and the
	/// race name.
	/// </summary>
	public string GetKey(Type type, RaceType raceType)
	{
		m_StringBuilder.Length = 0;
		m_StringBuilder.Append(type.ToString());
		m_StringBuilder.Append("_");
		m_StringBuilder.Append(raceType.ToString());
		return m_StringBuilder.ToString();
	}

	/// <summary>
	/// Needs the atlas for the type to be preloaded; the result is true only when that atlas has a
	/// sprite with this name.
	/// </summary>
	public bool IsExsistIcon(Type type, string iconName)
	{
		UISpriteData data = m_arrUIAtlas[(int)type].GetSprite(iconName);
		if( data == null)
			return false;
		return true;
	}
	
	/// <summary>
	/// A missing or destroyed sprite is skipped through Unity's bool conversion.
	/// </summary>
	public void SetIcon(UISprite sprite, Type type, string iconName)
	{
		if (sprite)
		{
			sprite.atlas		= GetAtlas(type);
			sprite.spriteName	= iconName;
		}
	}

	/// <summary>
	/// Always uses the NPC atlas.
	/// </summary>
	public void SetIconByTutorialRace(UISprite sprite, string iconName)
	{
		if (sprite)
		{
			sprite.atlas = GetAtlas(Type.NPC);
			sprite.spriteName = iconName;
		}
	}

	public void SetIcon(UISprite sprite, IconResourceKind eKind, int nIndex = 0)
	{
		SetIcon(sprite, Type.Common, GetResourceSpriteName(eKind, nIndex));
	}

	public void SetIcon(UISprite sprite, IconStatKind eKind, int nIndex = 0)
	{
		SetIcon(sprite, Type.Common, GetStatSpriteName(eKind, nIndex));
	}

	public void SetIcon(UISprite sprite, IconGuildEmblemKind eKind, int nIndex)
	{
		SetIcon(sprite, Type.Guild, GetGuildEmblemName(eKind, nIndex));
	}

	/// <summary>
	/// Gold casts index to MoneyType for the name, e.g. index 0 gives Icon_ plus the name of
	/// MoneyType value 0. Rune and Gem use fixed names, and any other resource type leaves the
	/// sprite unchanged.
	/// </summary>
	public void SetIcon(UISprite sprite, ResourceType resourceType, int index = 0)
	{
		switch (resourceType)
		{
		case ResourceType.Gold:
			GameMgr.Icon.SetIcon(sprite, IconMgr.Type.Common, string.Format("Icon_{0}", ((MoneyType)((byte)index)).ToString()));
			break;
	
		case ResourceType.Rune:
			GameMgr.Icon.SetIcon(sprite, IconMgr.Type.Common, "Icon_RuneFire");
			break;
		case ResourceType.Gem:
			GameMgr.Icon.SetIcon(sprite, IconMgr.Type.Common, "Icon_GemPC");
			break;
		}
	}

	/// <summary>
	/// 타입에 의한 아틀라스 정보 리턴.
	/// </summary>
	public UIAtlas GetAtlas(Type type)
	{
		return m_arrUIAtlas[(int)type];
	}

	#region Common Resource
	public string GetResourceSpriteName(IconResourceKind eKind, int nIndex = 0)
	{
		m_StringBuilder.Length = 0;
		m_StringBuilder.Append("Icon_");
		// eKind + nIndex offsets the enum value, so index 2 selects the kind two values later. If
		// the sum has no named value, GetName returns null and the result is just Icon_.
		m_StringBuilder.Append(System.Enum.GetName(typeof(IconResourceKind), eKind + nIndex));
		return m_StringBuilder.ToString();
	}
	#endregion Common Resource

	#region Common Stat
	/// <summary>
	/// Offsets the kind by nIndex first, then folds variant stats onto the base stat whose icon
	/// they use, e.g. Attack_Buff becomes Attack; kinds not listed map to themselves.
	/// </summary>
	private IconStatKind GetRelativeStat(IconStatKind eKind, int nIndex = 0)
	{
		IconStatKind eRelativeKind = (IconStatKind)(eKind + nIndex);

		switch (eRelativeKind)
		{
		case IconStatKind.AttackTotal:
		case IconStatKind.Attack_Per:
		case IconStatKind.Attack_Buff:
		case IconStatKind.Attack_DeBuff:
		case IconStatKind.DPS:
		case IconStatKind.DamageReflex:
		case IconStatKind.DropDamage:
			return IconStatKind.Attack;

		case IconStatKind.AS_Buff:
		case IconStatKind.AS_DeBuff:
			return IconStatKind.AS;

		case IconStatKind.Attack_Type:
		case IconStatKind.Range:
		case IconStatKind.Range_Buff:
		case IconStatKind.Range_DeBuff:
			return IconStatKind.HitRange;

		case IconStatKind.TrainingTime:
		case IconStatKind.FindTime:
		case IconStatKind.AncientTowerRetentionTime:
			return IconStatKind.AffectTime;

		case IconStatKind.SummonLevel:
			return IconStatKind.Level;

		case IconStatKind.Vault:
		case IconStatKind.Protect:
			return IconStatKind.DamageReduction;

		case IconStatKind.SoulAddDamage:
		case IconStatKind.HPDecrease_Second:
			return IconStatKind.SuicideDamage;

		case IconStatKind.Produce_Output_Per_Hour:
		case IconStatKind.Store_Capacity:
		case IconStatKind.TrainingGold:
			return IconStatKind.Produce_Capacity;

		case IconStatKind.ReviveHP:
			return IconStatKind.HP;

		case IconStatKind.HealDPS:
		case IconStatKind.AbsorbHeal:
		case IconStatKind.BloodSucking:
			return IconStatKind.Heal;

		case IconStatKind.Guild_Capacity:
		case IconStatKind.SummonCount:
		case IconStatKind.HeroCapacity:
		case IconStatKind.AncientTowerCapacity:
			return IconStatKind.Capacity;

		case IconStatKind.Speed_Buff:
		case IconStatKind.Speed_DeBuff:
			return IconStatKind.Speed;

		case IconStatKind.DamageIncrease:
			return IconStatKind.BugSummonCount;

		default:
			return eRelativeKind;
		}
	}
	/// <summary>
	/// E.g. Range_Buff folds to HitRange and gives Icon_HitRange.
	/// </summary>
	public string GetStatSpriteName(IconStatKind eKind, int nIndex = 0)
	{
		m_StringBuilder.Length = 0;
		m_StringBuilder.Append("Icon_");
		m_StringBuilder.Append(System.Enum.GetName(typeof(IconStatKind), GetRelativeStat(eKind, nIndex)));
		return m_StringBuilder.ToString();
	}
	#endregion Common Stat

	#region Global Buff
	/// <summary>
	/// Global buff icons come from the Creature atlas.
	/// </summary>
	public void SetGlobalBuffIcon(UISprite sprite, GlobalBuffType type, byte kind)
	{
		if (sprite)
		{
			sprite.atlas		= GetAtlas(Type.Creature);
			sprite.spriteName	= GetGlobalBuffSpriteName(type, kind);
		}
	}

	/// <summary>
	/// The name is Icon_ plus the buff type plus the kind, where kind is read through the enum that
	/// belongs to that type. The same byte therefore names different kinds for Produce and for
	/// Reward.
	/// </summary>
	public string GetGlobalBuffSpriteName(GlobalBuffType type, byte kind)
	{
		m_StringBuilder.Length = 0;
		m_StringBuilder.Append("Icon_");
		m_StringBuilder.Append(type.ToString());

		if( type == GlobalBuffType.Produce )
		{
			GlobalBuffProduceKind kindtype = (GlobalBuffProduceKind)kind;
			m_StringBuilder.Append( kindtype.ToString() );
		}
		else if( type == GlobalBuffType.Reward )
		{
			GlobalBuffRewardKind kindtype = (GlobalBuffRewardKind)kind;
			m_StringBuilder.Append( kindtype.ToString() );
		}
		else if( type == GlobalBuffType.Offence )
		{
			GlobalBuffOffenceKind kindtype = (GlobalBuffOffenceKind)kind;
			m_StringBuilder.Append( kindtype.ToString() );
		}
		else if( type == GlobalBuffType.Deffence )
		{
			GlobalBuffDeffenceKind kindtype = (GlobalBuffDeffenceKind)kind;
			m_StringBuilder.Append( kindtype.ToString() );
		}
		else
		{
			// Any other type logs an error and returns an empty string, leaving the builder
			// cleared.
			LogMgr.Error("IconMgr::GetGlobalBuffSpriteName", "Invalid global buff type - " + type.ToString() );
			m_StringBuilder.Length = 0;
			return string.Empty;
		}

		return m_StringBuilder.ToString();
	}
	#endregion Global Buff
	
	#region Guild Emblem
	/// <summary>
	/// NationFlag gives ge_A_ plus a three-digit index, e.g. 7 gives ge_A_007. Other kinds give
	/// Guild_ plus the kind name plus a two-digit index counted from one, so index 0 ends in 01.
	/// </summary>
	private string GetGuildEmblemName(IconGuildEmblemKind eKind, int nIndex)
	{
		m_StringBuilder.Length = 0;
		if( eKind == IconGuildEmblemKind.NationFlag )
		{
			m_StringBuilder.Append("ge_A_");
			m_StringBuilder.Append(nIndex.ToString("D3"));
		}
		else
		{
			m_StringBuilder.Append("Guild_");
			m_StringBuilder.Append(eKind.ToString());
			m_StringBuilder.Append((nIndex+1).ToString("D2"));
		}

		return m_StringBuilder.ToString();
	}
	#endregion Guild Emblem
}
