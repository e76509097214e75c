/*
 * Builds and drives the gather selection HUD. The constructor sizes one slot per gather type. Init
 * finds the "GatherSelectMenu" frame under the given root, creates a creature HUD and a structure
 * HUD on it, then finds "GatherInfo" beneath it. Each nested HUD, when built, looks up one child
 * frame per gather state under a child named after its type, and registers the price labels that
 * SetLabelParamData later writes by kind. Init must run before DeactiveAll, GetHUD or
 * MakeGatherInfo, because those read the frames and slots it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GatherHUD
{
    /// <summary>
    /// Keys for labels registered through RegistLabel; the HUDs built below register only
    /// ReqMoneyAmount and ReqCashAmountBoost.
    /// </summary>
    public enum LabelParameterKind : byte
    {
        ReqWorkerCount, 
        ReqMoneyAmount, 
        ReqCashAmountBoost, 
        ReqCashAmountWorker
    }

    private UnityEngine.GameObject m_goSelectHUDRoot;
    private UnityEngine.GameObject m_goGatherInfoHUD;
    /// <summary>
    /// Indexed by the byte value of GatherType; slots stay null until Init fills them.
    /// </summary>
    private BaseHUD[] m_hudArray;

    public GatherHUD()
    {
        // GatherType.Max serves as the count, so every GatherType value below it gets a slot.
        byte count = (byte)GatherType.Max;
        m_hudArray = new BaseHUD[count];
    }

    public void Init(UnityEngine.GameObject HUDRoot)
    {
        // Stores the menu frame in m_goSelectHUDRoot; both nested HUDs are built on it, so this
        // lookup has to come first.
        GameMgr.UI.SetHUDSubFrame(ref m_goSelectHUDRoot, HUDRoot, "GatherSelectMenu", false);
        // Passing GatherState.Max as the state count makes each HUD look up a frame for every
        // gather state.
        m_hudArray[(byte)GatherType.Creature]   = new CreatureHUD(m_goSelectHUDRoot, (byte)GatherState.Max);
        m_hudArray[(byte)GatherType.Structure]  = new StructureHUD(m_goSelectHUDRoot, (byte)GatherState.Max);
        // GatherInfo is looked up under the selection menu, not under HUDRoot.
        GameMgr.UI.SetHUDSubFrame(ref m_goGatherInfoHUD, m_goSelectHUDRoot, "GatherInfo", false);
    }

    public void DeactiveAll()
    {
        // Hides the shared menu root, then each HUD's selection frame and state frames.
        m_goSelectHUDRoot.SetActive(false);
        for (int i = 0; i < (byte)GatherType.Max; ++i)
            m_hudArray[i].DeactiveAll();
    }

    public BaseHUD GetHUD(GatherType type)
    {
        // No bounds check: a type at or above GatherType.Max throws IndexOutOfRangeException.
        return m_hudArray[(byte)type];
    }

    public void MakeGatherInfo(ref UnityEngine.GameObject nameLabel, ref UnityEngine.GameObject timeBar)
    {
        UnityEngine.Transform HUDRoot = m_goGatherInfoHUD.transform;
        // Hands the NameLabel and TimeBar children of GatherInfo, with the game HUD root, to
        // InitFrames, which fills the caller's ref variables.
        GameMgr.UI.InitFrames(ref nameLabel, HUDRoot.Find("NameLabel").gameObject, GameMgr.ProcGame.m_HUDRoot, false, false);
        GameMgr.UI.InitFrames(ref timeBar,  HUDRoot.Find("TimeBar").gameObject, GameMgr.ProcGame.m_HUDRoot, false, false);
    }

    /// <summary>
    /// Keeps one frame and its cached Transform per gather state, indexed by the state's byte
    /// value, plus a map from label kind to the label a subclass registered.
    /// </summary>
    public abstract class BaseHUD
    {
        protected UnityEngine.GameObject hudRoot;
        protected UnityEngine.GameObject hudSelect;
        protected UnityEngine.GameObject[] hudStates;
        protected UnityEngine.Transform[] hudTransform;
        protected byte gatherStateCount;
        protected Dictionary<LabelParameterKind, UILabel> hudLabelParameters;

        /// <summary>
        /// Looks up the child named after the type under root, then one child per state named by
        /// GatherState.ToString. For example, stateCount 3 looks up the names of states 0, 1 and 2.
        /// </summary>
        protected BaseHUD(UnityEngine.GameObject root, byte stateCount, GatherType type)
        {
            hudRoot = root;
            gatherStateCount    = stateCount;
            hudStates           = new UnityEngine.GameObject[stateCount];
            hudTransform        = new UnityEngine.Transform[stateCount];

            GameMgr.UI.SetHUDSubFrame(ref hudSelect, root, type.ToString(), false);
            for (byte i = 0; i < stateCount; ++i)
            {
                GatherState state = (GatherState)i;
                GameMgr.UI.SetHUDSubFrame(ref hudStates[i], hudSelect, state.ToString(), false);
                hudTransform[i] = hudStates[i].transform;
            }

            // Created here in the base constructor, so subclass constructors, which run
            // afterwards, can already register labels.
            hudLabelParameters = new Dictionary<LabelParameterKind, UILabel>();
        }

        protected void RegistLabel(LabelParameterKind kind, UILabel label)
        {
            // Dictionary.Add throws ArgumentException on a repeated kind, so each kind can be
            // registered only once per HUD.
            hudLabelParameters.Add(kind, label);
        }

        public UnityEngine.GameObject GetHUDByState(GatherState state)
        {
            byte cast = (byte)state;
            // A state at or past the count returns null instead of throwing.
            return (gatherStateCount <= cast) ? null : hudStates[cast];
        }

        public virtual void SetActive(GatherState state, bool active)
        {
            // Map edit mode overrides the caller, so SetActive(state, true) still hides everything
            // there.
            bool bIsEditMode = GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode);
            if (bIsEditMode) active = false;

            // hudRoot is the selection menu shared by both HUDs, so hiding it through one HUD also
            // hides the other.
            hudRoot.SetActive(active);
            hudSelect.SetActive(active);

            // For an out-of-range state, the root and the selection frame are still toggled, but
            // no state frame is.
            UnityEngine.GameObject hud = GetHUDByState(state);
            if (hud != null)
                hud.SetActive(active);
        }

        public void DeactiveAll()
        {
            // Leaves hudRoot alone; GatherHUD.DeactiveAll hides that shared root itself.
            hudSelect.SetActive(false);
            for (int i = 0; i < gatherStateCount; ++i)
            {
                UnityEngine.GameObject hud = hudStates[i];
                if (hud == null) continue;

                hud.SetActive(false);
            }
        }

        public void SetStateTransform(GatherState state, Vector3 p, Vector3 s)
        {
            byte cast = (byte)state;
            // Out-of-range states are ignored.
            if (gatherStateCount <= cast) return;

            UnityEngine.Transform tr = hudTransform[cast];
            tr.localPosition = p;
            tr.localScale = s;
        }

        public void SetLabelParamData(LabelParameterKind kind, string data)
        {
            // A kind that was never registered, such as ReqWorkerCount, is silently ignored.
            if (!hudLabelParameters.ContainsKey(kind)) return;

            hudLabelParameters[kind].text = data;
        }

        public UILabel GetLabelParamData(LabelParameterKind kind)
        {
            if(hudLabelParameters.ContainsKey(kind))
                return hudLabelParameters[kind];

            return null;
        }
    }

    public class CreatureHUD : BaseHUD
    {
        public CreatureHUD(UnityEngine.GameObject root, byte stateCount) : base(root, stateCount, GatherType.Creature)
        {
            // Points the Boost state's cash icon at the GemPC sprite and registers its label, so
            // SetLabelParamData(ReqCashAmountBoost, ...) sets the shown price. This requires that
            // Boost is below stateCount.
            UnityEngine.GameObject state = hudStates[(byte)GatherState.Boost];
            UnityEngine.Transform frame = state.transform.Find("BoostBtn/ReqCashInfo");
            UISprite sprite = frame.Find("Icon").GetComponent<UISprite>();
            sprite.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Common);
            sprite.spriteName = GameMgr.Icon.GetResourceSpriteName(IconResourceKind.GemPC);
            UILabel label = frame.Find("Label").GetComponent<UILabel>();
            RegistLabel(LabelParameterKind.ReqCashAmountBoost, label);
        }
    }

    public class StructureHUD : BaseHUD
    {
        public StructureHUD(UnityEngine.GameObject root, byte stateCount) : base(root, stateCount, GatherType.Structure)
        {
            // Action State;
            UnityEngine.GameObject state = hudStates[(byte)GatherState.Action];
            // In the Action state, the money icon shows the Gold sprite, and its label becomes
            // ReqMoneyAmount.
            UISprite sprite = state.transform.Find("ActionBtn/ReqMoneyInfo/Icon").GetComponent<UISprite>();
            sprite.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Common);
            sprite.spriteName = GameMgr.Icon.GetResourceSpriteName(IconResourceKind.Gold);
            UILabel label = state.transform.Find("ActionBtn/ReqMoneyInfo/Label").GetComponent<UILabel>();
            RegistLabel(LabelParameterKind.ReqMoneyAmount, label);

            // Boost State;
            UnityEngine.GameObject state2 = hudStates[(byte)GatherState.Boost];
            // The Boost state is set up the same way as in CreatureHUD.
            UnityEngine.Transform frame = state2.transform.Find("BoostBtn/ReqCashInfo");
            UISprite sprite2 = frame.Find("Icon").GetComponent<UISprite>();
            sprite2.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Common);
            sprite2.spriteName = GameMgr.Icon.GetResourceSpriteName(IconResourceKind.GemPC);
            UILabel label2 = frame.Find("Label").GetComponent<UILabel>();
            RegistLabel(LabelParameterKind.ReqCashAmountBoost, label2);
        }
    }
}
