// Stand-in for NGUI's UIBasicSprite / UISprite / UITexture / UIAtlas / UISpriteData: sprites keep atlas, sprite name, fill and flip.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One named sprite of an atlas.</summary>
public class UISpriteData
{
    public string name;
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    /// <summary>The sprite of that name, or null if the atlas has none.</summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        for (int i = 0; i < mSprites.Count; i++)
        {
            if (mSprites[i] != null && mSprites[i].name == name) return mSprites[i];
        }
        return null;
    }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Flip mFlip = Flip.Nothing;
    [SerializeField] protected float mFillAmount = 1f;

    public Flip flip
    {
        get { return mFlip; }
        set { mFlip = value; MarkAsChanged(); }
    }

    /// <summary>Filled part, kept as set (1 = whole).</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = value; MarkAsChanged(); }
    }
}

public class UISprite : UIBasicSprite
{
    // Set by code at run time; a blank placeholder sprite starts without one.
    [System.NonSerialized] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; MarkAsChanged(); }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; MarkAsChanged(); }
    }
}

public class UITexture : UIBasicSprite
{
    // Loaded by code at run time; a blank placeholder starts without one.
    [System.NonSerialized] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; MarkAsChanged(); }
    }
}
