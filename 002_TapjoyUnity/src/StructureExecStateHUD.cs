/*
 * Shows a speech-bubble label above a structure under construction. The constructor instantiates
 * the notice-mark frame under the HUD root and sets the text. The bubble widens to the label width
 * plus 20 when that exceeds 120. UpdateTransform places it above the structure's HUD top, and
 * RefreshMessage redoes the text and width.
 */
using UnityEngine;

// 건설중 상황에 대한 실행 상태 관련 HUD
public class StructureExecStateHUD
{
    private GameObject      _UIObject;
    private Transform       _Transform;
    private UILabel         _UILabel;
    private UISprite        _SpeechBubbleSprite;

    public StructureExecStateHUD(string initMsg)
    {
        GameMgr.UI.InitFrames(ref _UIObject, GameMgr.ProcGame.m_Structure_Notice_Mark, GameMgr.ProcGame.m_HUDRoot, false,
            true);
        _Transform = _UIObject.transform;
        _UILabel = _Transform.Find("Label").GetComponent<UILabel>() as UILabel;
        _UILabel.text = initMsg;
        _SpeechBubbleSprite = _Transform.Find("Sprite").GetComponent<UISprite>() as UISprite;
        // E.g. a 150-wide label gives a 170-wide bubble, while a 90-wide label leaves the sprite's
        // own width.
        float width = _UILabel.width + 20;
        if (width > 120)
        {
            _SpeechBubbleSprite.width = (int)width;
        }   
    }

    public void    SetActive(bool active)
    {
        if (_UIObject)
        {
            _UIObject.SetActive(active);
        }
    }

    public bool    IsActive()
    {
        return _UIObject.activeSelf;
    }

    public void    UpdateTransform(StructureBase structure, float offsetY = -5.0f)
    {
        // Lifts by the menu offset plus offsetY times the HUD menu scale, then shifts into anchor
        // space by the screen half-vector.
        _Transform.localPosition    = new Vector3(structure.m_HUDTop.x, structure.m_HUDTop.y + (GameMgr.GameSetting.HUDMenuPos + offsetY) * structure.m_HUDMenuScale.y, structure.m_HUDTop.z) - GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;
        _Transform.localScale   = structure.m_HUDScale;
    }

    /// <summary>
    /// Any non-null instance is true, so a bare if on a reference acts as a null check.
    /// </summary>
    public static implicit operator bool(StructureExecStateHUD exists)
    {
        return exists != null;
    }

    public void RefreshMessage(string initMsg)
    {
        if(_UILabel!=null)
        {
            _UILabel.text               = initMsg;
        }
        if(_SpeechBubbleSprite!=null)
        {
            float width                 = _UILabel.width + 20;
            if (width > 120)
            {
                _SpeechBubbleSprite.width = (int)width;
            }      
        }
    }
}
