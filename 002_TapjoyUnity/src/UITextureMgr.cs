/*
 * Preloads textures from the texture_nonatlas bundle, one per Type member loaded by that member's
 * name, and assigns them to UITexture components. CoPreLoad must finish, setting m_bPreLoaded,
 * before SetTexture has a texture to give.
 */
using UnityEngine;
using System.Collections;

public class UITextureMgr
{
  public enum Type
  {
    WorldMapTexture,

    Max,
  }

  private Texture[] m_Textures = new Texture[(int)Type.Max];
  public bool m_bPreLoaded;

  public UITextureMgr()
  {

  }

  public IEnumerator CoPreLoad()
  {
    string path = GameMgr.Resource.GetPath("texture_nonatlas");
    AssetBundleProxy proxy = GameMgr.Resource.PreLoadAssetBundleProxy("texture_nonatlas", path);
    IEnumerator enumerator = proxy.CoLoadAssetBundle();
    while (enumerator.MoveNext()) {
      yield return enumerator.Current;
    }
    AssetBundle ab = enumerator.Current as AssetBundle;

    for (Type type = Type.WorldMapTexture; type < Type.Max; ++type) {
      m_Textures[(int)type] = ab.LoadAsset<Texture>(type.ToString());
    }

    m_bPreLoaded = true;
  }

  public void SetTexture(UITexture uiTexture, Type type)
  {
    // A null or destroyed UITexture is skipped; before preloading, the assigned texture is null.
    if (uiTexture) {
      uiTexture.mainTexture = m_Textures[(int)type];
    }
  }
}
