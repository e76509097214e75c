/*
 * Drives the full-screen battle occupation map. It tiles 126 world map sprites, builds one
 * clickable marker per occupation table row, removes cloud covers as the hall level rises, and
 * shows the attack army, per-hour production and countdowns for intrusion events and hero
 * requests. Markers read player data from GameMgr.PcOwn and redraw through RefreshOccupationState,
 * while state changes that need an animation go through ReserveOccupationEffect. Those requests
 * are held while the UI is closed, replayed on Open, and queued per stage, because each effect
 * type has one shared instance that is moved onto one stage at a time. When an effect stops, it
 * applies the stage's destination state and recounts production.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using StringBuilder = System.Text.StringBuilder;


public class BattleOccupationUI : WrapUIBase 
{
    #region Inner
    /// <summary>
    /// Layout constants: the map is a grid of 14 by 9 tiles, so 126 sprites, and four production
    /// rows are created. The values are cast to int wherever they are used.
    /// </summary>
    enum Property
    {
        WorldMapWCnt      = 14,
        WorldMapHCnt      = 9,
        WorldMapMax       = WorldMapWCnt *  WorldMapHCnt,
        WorldMapPixel     = 255,
        ProduceResourceMax = 4,
    }
    /// <summary>
    /// Names the three atlases loaded from the bundle as OccupationUI1 to OccupationUI3. Max is set
    /// to 3 so it sizes m_UIAtlas and ends the load and unload loops.
    /// </summary>
    enum AtlasType
    {
        OccupationUI1,
        OccupationUI2,
        OccupationUI3,
        Max               = 3
    }

    /// <summary>
    /// Amount label tints used by ProduceFrame: green while a row has no subtracted amount, red
    /// once any subtracted production is counted.
    /// </summary>
    static readonly Color    NormalResourceColor  = new Color32(0,   153,  0,   255);
    static readonly Color    InvadedResourceColor = new Color32(255, 0,    0,   255);
    static readonly Color    NormalLvColor        = new Color(1.0f, 1.0f, 1.0f );
    static readonly Color    MaxLvColor           = new Color32(248, 138,62,   255);
    /// <summary>
    /// Sprite name formats whose {0} receives the race prefix from GlobalValue.s_Prefix_Race, one
    /// for the hall icon and one for a stage that is not occupied.
    /// </summary>
    static readonly string   OccupationHallIcon   = "OccupationHall_{0}";
    static readonly string   OccupationNonIcon    = "OccupationNon_{0}";
    /// <summary>
    /// Fixed sprite names: the plain stage icon, the relay, single raid and stair event icons, and
    /// the icon shown for an ancient stage without a fightable event.
    /// </summary>
    static readonly string   OccupationIcon       = "OccupationStage";
    static readonly string   OccupationRelayIcon  = "OccupationRelay";
    static readonly string   OccupationSingleRaidIcon = "OccupationSingleRaid";
    static readonly string   OccupationStairIcon  = "OccupationStair";
    static readonly string   OccupationNoEventAncientIcon = "NoEventAcient";

    /// <summary>
    /// Records the coroutines started for one queued effect so StopEffect can halt them together
    /// through the MonoBehaviour that started them.
    /// </summary>
    class CoroutineList
    {
        MonoBehaviour owner = null;
        List<Coroutine> m_CoroutineList = new List<Coroutine>();
        public CoroutineList(){}
        public void SetOwner(MonoBehaviour owner) { this.owner = owner;}
        /// <summary>
        /// Nothing is recorded until SetOwner has been called, because StopAll needs the owner to
        /// stop coroutines; a null handle is skipped as well.
        /// </summary>
        public void Start(Coroutine corutine)
        {
            if(null == owner)
                return;
            
            if( null == corutine)
                return;
                        
            m_CoroutineList.Add(corutine);
        }
        /// <summary>
        /// Stops each recorded coroutine through the owner; the list itself is left as it is.
        /// </summary>
        public void StopAll()
        {
            for ( int i = 0; i < m_CoroutineList.Count; ++i )
            {
                owner.StopCoroutine(m_CoroutineList[i]);
            }
        }
    }

    /// <summary>
    /// One queued effect playback for a stage, kept in m_EffectPlayDic. m_EventEndState is the
    /// state the stage must show once this entry is stopped or ends last in its queue, and m_Stage
    /// is filled in only when the playback actually starts.
    /// </summary>
    class EffectInfo
    {
        public EffectType m_EffectType;
        public OccupationStage m_Stage;

        public BattleOccupationState m_EventEndState;
        public CoroutineList m_CoroutineList = new CoroutineList();
    }
    #endregion Inner

    #region Event
    public const float           EndTimeOccupyCollect = 5.0f;
    public const float           DurationOccupyCollect = 5.0f;
    [SerializeField] private BattleOccupationUI_InfoWindow m_InfoWindow;
    [SerializeField] private BattleOccupationUI_AncientWindow m_AncientWindow;
    [SerializeField] private Transform      m_WorldMapScrollView;
    [SerializeField] private GameObject     m_TrainBtn;
    [SerializeField] private GameObject     m_TrainBoostBtn;
    [SerializeField] private UISprite          m_TrainBoostIcon;
    [SerializeField] private UILabel        m_TrainBoostCost;
    [SerializeField] private GameObject     m_HeroUnit;
    [SerializeField] private GameObject     m_NoHero;
    [SerializeField] private UISprite          m_HeroIcon;
    [SerializeField] private GameObject     m_ImpossibleBattle;
    [SerializeField] private Transform      m_StatusBoard;
    [SerializeField] private Transform      m_HelpBtn;
    [SerializeField] private GameObject     m_RequestInfo;
    [SerializeField] private UILabel         m_RequestInfoLabel;
    [SerializeField] private UILabel         m_RequestSubInfoLabel;
    [SerializeField] private GameObject     m_TutorialHelpBtn;

    /// <summary>
    /// Pool of production rows on the status board. Awake fills it with exactly ProduceResourceMax
    /// frames, and GetResourceIndex addresses them.
    /// </summary>
    GridPool<ProduceFrame> m_GridPoolProduce;
    #endregion Event

    #region Member

    /// <summary>
    /// Effects requested while the UI is closed, grouped by effect type.
    /// PlayReservedOccupationEffect plays them on Open and then replaces the dictionary.
    /// </summary>
    Dictionary<EffectType, List<ChangeInfo>>          m_EffectReserveDic = new Dictionary<EffectType, List<ChangeInfo>>();
    /// <summary>
    /// One Effect instance per effect type, built in AwakeEffect. Every stage shares these
    /// instances, so only one stage at a time can show a given effect type.
    /// </summary>
    Dictionary<EffectType, Effect>                    m_EffectInstanceDic = new Dictionary<EffectType, Effect>();
    /// <summary>
    /// Per-stage queue of effect playbacks, keyed by stage TID. The entry at index 0 is the one
    /// playing or about to play, and the key is removed once its list empties.
    /// </summary>
    Dictionary<uint, List<EffectInfo>>                m_EffectPlayDic = new Dictionary<uint, List<EffectInfo>>();

    UIMapCamera m_UIMapCamera;
    /// <summary>
    /// Starting local position of the status board. It is restored before each reposition so the
    /// board is always placed from the same point.
    /// </summary>
    Vector3       m_FirstStatusBoard;

    /// <summary>
    /// World map size used to bound the map camera; Awake sets it to 3537 by 2264.
    /// </summary>
    Vector2 m_MaxSize;

    /// <summary>
    /// Every stage marker, keyed by its occupation table key and created once in Awake.
    /// </summary>
    Dictionary<uint, Stage> m_StageObjectDicByTID = new Dictionary<uint, Stage>();
   
    UIAtlas[] m_UIAtlas = new UIAtlas[(int)AtlasType.Max];

    /// <summary>
    /// Map tile sprites in row-major order: index = row * 14 + column.
    /// </summary>
    UISprite[] m_WorldMapImg = new UISprite[(int)Property.WorldMapMax];
    /// <summary>
    /// Cloud covers Cloud1 to Cloud20. The cloud at index i is removed once the hall level is above
    /// i.
    /// </summary>
    Transform[] m_Clouds = new Transform[20];
    /// <summary>
    /// Every cloud child sprite, collected so SetUIAtlas can give them the OccupationUI3 atlas.
    /// </summary>
    List<UISprite> m_CloudSprite = new List<UISprite>();

    /// <summary>
    /// Army slot widgets Unit1 upward, which RefreshArmyInfo fills from the front.
    /// </summary>
    GameObject[] m_Units = new GameObject[ ArmyData.MAX_ATTACK_MANAGE_SLOT ];
    UISprite[] m_UnitIcon = new UISprite[ ArmyData.MAX_ATTACK_MANAGE_SLOT ];    
    UILabel[] m_UnitCount = new UILabel[ ArmyData.MAX_ATTACK_MANAGE_SLOT ];

    /// <summary>
    /// Sub window currently shown. OpenSubWindow compares against it and ignores a request for the
    /// same type.
    /// </summary>
    SubWindowType m_SubWindowType = SubWindowType.InfoWindow;

    /// <summary>
    /// InitData sets m_FirstOpen and the first Open clears it, after clearing clouds for
    /// m_FirstHallLevel without animation. m_CurHallLevel counts the clouds already removed.
    /// </summary>
    bool m_FirstOpen         = false;
    int  m_FirstHallLevel    = 0;
    int  m_CurHallLevel      = 0;
    #endregion Member
    #region Property

    public UIButton BattleBtn
    {
        get { return m_InfoWindow.m_BattleBtn;}
    }

    public bool isOpneAncientWindow => m_AncientWindow.IsActive;

    public GameObject BackButton { get; private set; }

    public GameObject TutorialHelpBtn
    {
        get { return m_TutorialHelpBtn; }
    }

    public int FirstHallLevel
    {
        get { return m_FirstHallLevel; }
        set { m_FirstHallLevel = value; }
    }

    /// <summary>
    /// Tween time of the last cloud animated by OpenCloud. CorStartAnimation waits this long before
    /// playing effects and then resets it to zero.
    /// </summary>
    public float m_CloudTime { get; private set; }

    #endregion Property

    /// <summary>
    /// Kinds of map effect. Each name must match a child under the scroll view's Effects object,
    /// because AwakeEffect finds them by ToString. The play and reserve paths ignore changes whose
    /// type is Max.
    /// </summary>
    public enum EffectType
    {
        Occupy = 0,
        EventShow,
        EventHide,
        StairVictory,
        AncientOpen,
        AncientClose,
        Max
    }

    /// <summary>
    /// Results of OccupationStage.GetAncientError. None and NoDifficulty both still allow an
    /// ancient battle (see CanAncientBattle).
    /// </summary>
    public enum AncinetErrorState
    {
        None,
        Basic,
        NoDifficulty,
        NoTryCount,
        NoRewardRate,
    }

    /// <summary>
    /// A stage state change. m_CurState is applied when the effect ends and m_EffectType selects
    /// the effect. A non-zero m_InvasionTId makes the occupy effect take its reward from the
    /// invasion table.
    /// </summary>
    public class ChangeInfo
    {
        public BattleOccupationState m_CurState;
        public EffectType m_EffectType;
        public uint m_OccupationStageTId;
        public uint m_InvasionTId;
    }

    /// <summary>
    /// Base of the map effects, wrapping a hierarchy that normally sits under its own parent.
    /// LinkStatge moves it onto a stage, Ready shows it and the subclass CoPlay animates it. Stop
    /// hides it, puts it back and applies the destination state to the stage.
    /// </summary>
    class Effect
    {
        public Effect(Transform effectTr)
        {
            // Parent is captured here so Stop can return the effect to it after it has been moved
            // under a stage.
            MidEffectTime = -1f;
            Root = effectTr;
            Parent = Root.parent ;
        }
        public Transform Parent { get; private set; }
        public Transform Root { get; private set; }
        public object[] EffectParam { get; protected set; }

        public float MidEffectTime { get; protected set; }


        /// <summary>
        /// While an effect plays, Ready sets the stage's EffectOnOff object to this value, so by
        /// default the stage's own visuals are hidden under the effect. Stop sets it to
        /// m_EffectOnStop, which is shown by default.
        /// </summary>
        protected bool m_EffectOnReady = false;
        public bool EffectOnReady
        {
            get { return m_EffectOnReady; }
            set{ m_EffectOnReady = value;}
        }

        protected OccupationStage m_Stage = null;

        protected bool m_EffectOnStop = true;
        public bool EffectOnStop
        {
            get { return m_EffectOnStop; }
            set{ m_EffectOnStop = value;}
        }

        protected BattleOccupationState m_DestState = BattleOccupationState.None;

        /// <summary>
        /// Starts true so that the first playback of each type does not wait in CoPlayEffect. Ready
        /// clears it and Stop sets it again.
        /// </summary>
        protected bool m_End = true;

        public bool IsEnd() {return m_End;}	

        /// <summary>
        /// Parents the effect to the stage at its origin and records the state the stage should
        /// take when the effect stops.
        /// </summary>
        public void LinkStatge(OccupationStage stage, ChangeInfo changeInfo)
        {
            m_Stage = stage;
            Root.parent = stage.Trans;
            Root.localPosition = Vector3.zero;

            m_DestState = changeInfo.m_CurState;
        }

        public virtual void SetParam(params object[] param)
        {
            EffectParam = param;
        }
        /// <summary>
        /// The default length is the longest tween or particle duration found in the effect
        /// hierarchy.
        /// </summary>
        public virtual float GetTotalPlayTime()
        {
            return GetTotalEffectDuration(Root.gameObject);
        }
        
        /// <summary>
        /// The base playback does nothing; each subclass here overrides it.
        /// </summary>
        public virtual IEnumerator CoPlay()
        {
            if(null == Root) yield break;
        }
		
        /// <summary>
        /// Must run after LinkStatge, because it reads the linked stage's EffectOnOff.
        /// </summary>
        public void Ready()
        {
            UtilGameObject.SetActive(m_Stage.EffectOnOff.gameObject, m_EffectOnReady);
            UtilGameObject.SetActive(Root.gameObject, true);
            m_End = false;
        }		

        /// <summary>
        /// The order matters. The effect is hidden and reparented first, then the stage visuals are
        /// restored and the stage is redrawn in the destination state. The stage link is then
        /// dropped, so a second Stop skips the stage part. Finally the production list is recounted
        /// if the occupation UI is open.
        /// </summary>
        public virtual void Stop()
		{
			m_End = true;
			UtilGameObject.SetActive(Root.gameObject, false);
			Root.parent = Parent;
			Root.localPosition = Vector3.zero;

            if (null != m_Stage)
            {
                UtilGameObject.SetActive(m_Stage.EffectOnOff.gameObject, m_EffectOnStop);
                m_Stage.RefreshOccupationState(m_DestState);
            } 
            m_Stage   = null;
			
            BattleOccupationUI occupation = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
			if(occupation && occupation.IsOpen())
			{
				occupation.RefreshProduceInfo();
			}
		}

        /// <summary>
        /// Returns the larger of time and the longest delay plus duration of any UITweener on go or
        /// its descendants. Example: a tween with delay 0.5 and duration 1 plus a child tween with
        /// delay 0 and duration 2 give 2.
        /// </summary>
        public float GetTotalTweenTimeRecursive(GameObject go, float time)
        {
            float t = 0.0f;
            UITweener[] tweens = go.GetComponents<UITweener>();
            for (int i = 0; i < tweens.Length; ++i)
                t = Mathf.Max(t, tweens[i].delay + tweens[i].duration);
            
            time = Mathf.Max(t, time);
            for (int i = 0; i < go.transform.childCount; ++i)
                time = Mathf.Max(GetTotalTweenTimeRecursive(go.transform.GetChild(i).gameObject, time));
            
            return time;
        }
        /// <summary>
        /// Combines the tween length with the longest ParticleSystem main duration in the
        /// hierarchy; particle start lifetime is not added. A 2 second tween and a 3 second
        /// particle system give 3.
        /// </summary>
        public float GetTotalEffectDuration(GameObject go)
        {
            float t = 0.0f;
            t = GetTotalTweenTimeRecursive(go, t);
            
            ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particles.Length; ++i)
                t = Mathf.Max(t, particles[i].main.duration);
            
            return t;
        }
        /// <summary>
        /// Subclasses point their sprites at the OccupationUI3 atlas passed in by SetUIAtlas.
        /// </summary>
        public virtual void SetAtlas(UIAtlas atlas) {  }
    }
	
    /// <summary>
    /// Plays when a stage changes to occupied. It copies the stage's look, fires explosion and
    /// firework particles, flies the reward icons out after five seconds and releases the main UI
    /// occupation delay.
    /// </summary>
    class OccupyEffect : Effect
    {
        private Transform m_OccupyExp;
        private Transform m_OccupyfireCraker;
		private Transform m_Normal;
		
		private UISprite m_OccupationIcon;
		
        public OccupyEffect(Transform effectTr)
            : base(effectTr)
        {
            m_OccupyExp = Root.Find("FX_UI_OccupyExp");
            m_OccupyfireCraker = Root.Find("FX_UI_OccupyfireCraker");
			m_Normal = Root.Find("Normal");
			// The effect root must have the children FX_UI_OccupyExp, FX_UI_OccupyfireCraker,
			// Normal and OccupationIcon, or these lookups fail.
			m_OccupationIcon = Root.Find("OccupationIcon").GetComponent<UISprite>();
        }
        /// <summary>
        /// CoPlayEffect sets this from ChangeInfo.m_InvasionTId before playback; zero means the
        /// stage's own reward is used.
        /// </summary>
        uint m_InvasionTId	= 0;
        public uint InvasionTId
		{
            get { return m_InvasionTId; }
            set { m_InvasionTId = value; }
        }
		
        /// <summary>
        /// Lasts at least 10 seconds, so the wait after the five second reward point is never
        /// shorter than five seconds. A 3 second hierarchy gives 10; a 12 second one gives 12.
        /// </summary>
        public override float GetTotalPlayTime()
        {
			return Mathf.Max(10, GetTotalEffectDuration(Root.gameObject));
        }
		
        public override IEnumerator CoPlay()
        {
			if( null == Root )
				yield break;

			Ready();
			
			m_Stage.CopyResource(EffectType.Occupy, m_Normal);

            UtilGameUI.ChangeRenderQueue(m_OccupyExp.gameObject,       3400);
            UtilGameUI.ChangeRenderQueue(m_OccupyfireCraker.gameObject,3400);
            
            UIMgr.PlayTweenAnimation(m_Normal.gameObject, true);
            UIMgr.PlayTweenAnimation(m_OccupationIcon.gameObject, true);
            
			UtilGameObject.SetActive(m_OccupyExp.gameObject, true);
            UtilGameObject.SetActive(m_OccupyfireCraker.gameObject, true);
			
			GameMgr.Sound.PlaySoundUI (SoundMgr.SoundUIKind.OccupationWin );
			
			// Rewards fly out five seconds in, and the rest of GetTotalPlayTime is waited out
			// afterwards, so the whole playback takes GetTotalPlayTime seconds.
			yield return new WaitForSeconds(5.0f);

			CollectEffect();
			
			BattleOccupationUI occupationUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
			// Clears the main UI's occupation delay once the rewards are shown.
			// PlayReservedOccupationEffect clears it straight away when no occupy effect is
			// pending.
			if(occupationUI != null)
				occupationUI.SetOccupationDelay(false);					
			
			yield return new WaitForSeconds(GetTotalPlayTime()-5f);
			Stop();
		}
		
		/// <summary>
		/// The particles are hidden here as well as in the base, because Stop can also come from
		/// StopEffect or StopAllEffect in the middle of playback.
		/// </summary>
		public override void Stop()
		{
            UtilGameObject.SetActive(m_OccupyExp.gameObject, false);
            UtilGameObject.SetActive(m_OccupyfireCraker.gameObject, false);
            base.Stop();
		}

        /// <summary>
        /// Takes the reward table from the invasion row when InvasionTId is set, otherwise from the
        /// stage row, and returns quietly when either lookup fails. The icon effect camera is
        /// switched to the map camera just for this call and then restored, so the icons start from
        /// the stage's place on the map.
        /// </summary>
        public void CollectEffect()
        {
            if (null == m_Stage) 
                return;

            TableRewardData tblReward = null;
            if (0 != m_InvasionTId)
            {
                TableBattleOccupationInvasionData invasion = GameMgr.TableBattleOccupationInvasion.Get(m_InvasionTId);
                if (invasion != null)
                    tblReward = GameMgr.TableReward.Get(invasion.Reward);
            }
            else
            {
                tblReward =  GameMgr.TableReward.Get(m_Stage.Table.Reward);
            }

            if (null == tblReward) 
                return;
            RewardInfo reward;            
            UtilGameUI.TableRewardDataToRewardInfo(tblReward, out reward);
            var tmpCamera = IconEffectParam.UseCameraType;
            IconEffectParam.UseCameraType = ProcGame.SCameraType.Map;
            GatherMgr.PlayIconEffectByRewardInfo(reward, m_Stage.Root.transform.position);
            IconEffectParam.UseCameraType = tmpCamera;
        }


        public override void SetAtlas(UIAtlas atlas)
		{
            m_OccupationIcon.atlas = atlas;
            base.SetAtlas(atlas);
        }
    }

    /// <summary>
    /// Redraws the stage and copies its event look into the effect's bubble, then plays the bubble
    /// and icon tweens for the full effect length before stopping.
    /// </summary>
    class EventShowEffect : Effect
    {
        private Transform m_Bubble;
		private UISprite m_OccupationIcon;
		
        public EventShowEffect(Transform effectTr)
            : base(effectTr)
        {
            m_Bubble = Root.Find("Bubble");
			m_OccupationIcon = Root.Find("OccupationIcon").GetComponent<UISprite>();
        }
		
        public override IEnumerator CoPlay()
        {
			if( null == Root )
				yield break;

		    Ready();
			
            // RefreshStage runs before CopyResource so that the copied sprites and labels are the
            // stage's current ones.
            m_Stage.RefreshStage();
            				
            m_Stage.CopyResource(EffectType.EventShow, Root);

            UIMgr.PlayTweenAnimation(m_Bubble.gameObject, true);
            UIMgr.PlayTweenAnimation(m_OccupationIcon.gameObject, true);

			yield return new WaitForSeconds(GetTotalPlayTime());
			Stop();
        }
        public override void SetAtlas(UIAtlas atlas)
        {
            m_Bubble.GetComponent<UISprite>().atlas = atlas;
            m_OccupationIcon.atlas = atlas;
            base.SetAtlas(atlas);
        }
    }
	
    /// <summary>
    /// Same sequence as EventShowEffect, with the FX_UI_OccupyExp particle added at render queue
    /// 3400.
    /// </summary>
    class EventHideEffect : Effect
    {
        private Transform m_OccupyExp;
        private Transform m_Bubble;
		private UISprite m_OccupationIcon;
		
        public EventHideEffect(Transform effectTr)
            : base(effectTr)
        {
            m_OccupyExp = Root.Find("FX_UI_OccupyExp");
            m_Bubble      = Root.Find("Bubble");
			m_OccupationIcon = Root.Find("OccupationIcon").GetComponent<UISprite>();
        }
		
        public override IEnumerator CoPlay()
        {
			if( null == Root )
				yield break;

			Ready();
			
            m_Stage.RefreshStage();
            
			m_Stage.CopyResource(EffectType.EventHide, Root);

            UIMgr.PlayTweenAnimation(m_Bubble.gameObject, true);
            UIMgr.PlayTweenAnimation(m_OccupationIcon.gameObject, true);
            
            UtilGameUI.ChangeRenderQueue(m_OccupyExp.gameObject,3400);
			UtilGameObject.SetActive(m_OccupyExp.gameObject, true);
			
			yield return new WaitForSeconds(GetTotalPlayTime());
			Stop();
        }
		
        public override void SetAtlas(UIAtlas atlas)
		{
            m_Bubble.GetComponent<UISprite>().atlas = atlas;
            m_OccupationIcon.atlas = atlas;
            base.SetAtlas(atlas);
        }
    }
    /// <summary>
    /// Same sequence as EventHideEffect, with the occupation win sound added.
    /// </summary>
    class StairVictoryEffect : Effect
    {
        private Transform m_OccupyExp;
        private Transform m_Bubble;
        private UISprite m_OccupationIcon;

        public StairVictoryEffect(Transform effectTr)
            : base(effectTr)
        {
            m_OccupyExp = Root.Find("FX_UI_OccupyExp");
            m_Bubble = Root.Find("Bubble");
            m_OccupationIcon = Root.Find("OccupationIcon").GetComponent<UISprite>();
        }

        public override IEnumerator CoPlay()
        {
            if (null == Root) yield break;

            Ready();
            m_Stage.RefreshStage();

            m_Stage.CopyResource(EffectType.StairVictory, Root);

            UIMgr.PlayTweenAnimation(m_Bubble.gameObject, true);
            UIMgr.PlayTweenAnimation(m_OccupationIcon.gameObject, true);

            UtilGameUI.ChangeRenderQueue(m_OccupyExp.gameObject,3400);
            UtilGameObject.SetActive(m_OccupyExp.gameObject, true);

            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.OccupationWin);

            yield return new WaitForSeconds(GetTotalPlayTime());
            Stop();
        }
        public override void Stop()
        {
            base.Stop();
        }
        public override void SetAtlas(UIAtlas atlas)
        {
            m_Bubble.GetComponent<UISprite>().atlas = atlas;
            m_OccupationIcon.atlas = atlas;
            base.SetAtlas(atlas);
        }
    }

    /// <summary>
    /// Copies only the stage icon, then plays the icon tween and the SandStorm tween, with
    /// SandStorm set to render queue 3400.
    /// </summary>
    class AncientOpenEffect : Effect
    {
        private Transform m_SandStorm;
        private UISprite m_OccupationIcon;

        public AncientOpenEffect(Transform effectTr)
            : base(effectTr)
        {
            m_SandStorm = Root.Find("SandStorm");
            m_OccupationIcon = Root.Find("OccupationIcon").GetComponent<UISprite>();
        }

        public override IEnumerator CoPlay()
        {
            if (null == Root) yield break;

            Ready();

            m_Stage.RefreshStage();

            m_Stage.CopyResource(EffectType.AncientOpen, Root);


            UIMgr.PlayTweenAnimation(m_OccupationIcon.gameObject, true);
            UtilGameUI.ChangeRenderQueue(m_SandStorm.gameObject, 3400);
            UIMgr.PlayTweenAnimation(m_SandStorm.gameObject, true);

            yield return new WaitForSeconds(GetTotalPlayTime());
            Stop();
        }
        public override void SetAtlas(UIAtlas atlas)
        {
            m_OccupationIcon.atlas = atlas;
            base.SetAtlas(atlas);
        }
    }
    /// <summary>
    /// Same as AncientOpenEffect, except that CopyResource gives the copied icon the no-event
    /// ancient sprite instead of the stage's sprite.
    /// </summary>
    class AncientCloseEffect : Effect
    {
        private Transform m_SandStorm;
        private UISprite m_OccupationIcon;

        public AncientCloseEffect(Transform effectTr)
            : base(effectTr)
        {
            m_SandStorm = Root.Find("SandStorm");
            m_OccupationIcon = Root.Find("OccupationIcon").GetComponent<UISprite>();
        }

        public override IEnumerator CoPlay()
        {
            if (null == Root) yield break;

            Ready();

            m_Stage.RefreshStage();

            m_Stage.CopyResource(EffectType.AncientClose, Root);


            UIMgr.PlayTweenAnimation(m_OccupationIcon.gameObject, true);
            UtilGameUI.ChangeRenderQueue(m_SandStorm.gameObject, 3400);
            UIMgr.PlayTweenAnimation(m_SandStorm.gameObject, true);

            yield return new WaitForSeconds(GetTotalPlayTime());
            Stop();
        }
        public override void SetAtlas(UIAtlas atlas)
        {
            m_OccupationIcon.atlas = atlas;
            base.SetAtlas(atlas);
        }
    }
    /// <summary>
    /// One map marker built from an occupation table row. Subclasses find their widgets under
    /// EffectOnOff in the constructor, and RefreshStage redraws them from m_State and player data.
    /// RefreshOccupationState is the usual entry point.
    /// </summary>
    class Stage
    {
        protected GameObject m_Root;
        protected Transform m_Transform;
        protected TableBattleOccupationData m_Table;
        protected UISprite m_HeroRewardTimeGauge;

        protected BattleOccupationState m_State;
        protected Transform m_EffectOnOff;		

        protected UI_Data m_UIData;

        public Stage(GameObject parent, GameObject baseFrame, TableBattleOccupationData tbl)
        {
            // Clones baseFrame under the given parent, names it Stage_<TID> and places it at the
            // table's PosX and PosY. The TID is stored in the clone's UI_Data component.
            m_Root = NGUITools.AddChild(parent, baseFrame);
            m_Root.name = string.Format("Stage_{0}", tbl.TID);
            m_Table = tbl;
            m_Transform = m_Root.transform;
            m_Transform.localPosition = new Vector3( m_Table.PosX, m_Table.PosY, 0 );

            m_UIData = m_Transform.GetComponent<UI_Data>();
            m_UIData.m_UInt32 = tbl.TID;
        }

        public GameObject Root
        {
            get { return m_Root; }
            set { m_Root = value; }
        }

        public Transform Trans
        {
            get { return m_Transform; }
            set { m_Transform = value; }
        }

        public TableBattleOccupationData Table
        {
            get { return m_Table; }
            set { m_Table = value; }
        }

        public BattleOccupationState State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        public Transform EffectOnOff
        {
            get { return m_EffectOnOff; }
            set { m_EffectOnOff = value; }
        }
        public UInt32 TID
        {
            get { return m_Table.TID; }
        }

        /// <summary>
        /// Stores the new state and redraws at once, so callers never need a separate RefreshStage.
        /// </summary>
        public void RefreshOccupationState(BattleOccupationState battleOccupationState)
        {
            m_State = battleOccupationState;
            RefreshStage();
        }

        public virtual void RefreshStage() { }
        public virtual void SetAtlas(UIAtlas atlas) { }
    }

    /// <summary>
    /// Marker for table rows of Type 0, which Awake builds as the player's hall.
    /// </summary>
    class HallStage : Stage
    {
        private UISprite          m_HallIcon;
        private UISprite          m_HeroIcon;
        private UIPanel          m_HeroIconMask;
        private UILabel         m_LvLabel;

        private UISprite          m_Bubble;

        public HallStage(GameObject parent, GameObject baseFrame, TableBattleOccupationData tbl)  : base(parent, baseFrame, tbl)
        {
            m_EffectOnOff = m_Root.transform.Find("EffectOnOff");
            m_HallIcon = m_EffectOnOff.Find("HallIcon").GetComponent<UISprite>(); 
            m_Bubble = m_EffectOnOff.transform.Find("Bubble").GetComponent<UISprite>();
            m_HeroIconMask = m_Bubble.transform.Find("HeroIconMask").GetComponent<UIPanel>();
            m_HeroIcon     = m_Bubble.transform.Find("HeroIconMask/HeroIcon").GetComponent<UISprite>();
            m_LvLabel      = m_Bubble.transform.Find("LvMark/LvLabel").GetComponent<UILabel>();
		}

        /// <summary>
        /// Hidden first, so a None state or a missing hall structure leaves it hidden. Otherwise it
        /// shows the main hero's icon, the race-based hall sprite and the player level.
        /// </summary>
        public override void RefreshStage()
        {
			UtilGameObject.SetActive(m_Root, false);
			if(m_State == BattleOccupationState.None)
				return;
			
            StructureHall hallStructure = GameMgr.PcOwn.GetHallStructure();
            if(null == hallStructure) return;

			UtilGameObject.SetActive(m_Root, true);
			
			// 지배자 캐릭터 설정

			TableObjectData tblHero = GameMgr.TableObject.Get( GameMgr.PcOwn.MainHeroTID );
			if( tblHero != null )
				GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, tblHero.Icon );
			
			m_HeroIconMask.Refresh();
			
			UIMgr.SetMainUISprite(ref m_HallIcon, string.Format(OccupationHallIcon, GlobalValue.s_Prefix_Race[(int)GameMgr.PcOwn.Race]));

			m_LvLabel.text = GameMgr.PcOwn.PcLv.ToString();
		}

        public override void SetAtlas(UIAtlas atlas)
        {
            base.SetAtlas(atlas);

            m_HallIcon.atlas = atlas;

            m_Bubble.atlas = atlas;
        }
    }

    /// <summary>
    /// Marker for every non-hall row. Table Type 2 marks an event stage that hosts intrusion
    /// events; other rows can be occupied, invaded or carry hero requests. It also keeps one
    /// countdown end time for its timer label.
    /// </summary>
    class OccupationStage : Stage
    {
        Transform m_IntrusionEvent;
        GameObject  m_Bubble;
        UISprite m_BubbleIcon;
        UISprite m_ResourceIcon;
        UISprite m_OccupationIcon;
        UISprite m_IntrusionEventIcon;
        UILabel m_IntrusionEventNameLabel;
        UILabel m_IntrusionEventTimerLabel;
        UISprite m_LvMark;
        UILabel m_LvLabel;
        /// <summary>
        /// DateTime.MinValue, the field default, means no end time has been stored yet.
        /// </summary>
        DateTime m_IntrusionEventEndTime;

        public OccupationStage(GameObject parent, GameObject baseFrame, TableBattleOccupationData tbl) : base(parent, baseFrame, tbl)
        {
            m_EffectOnOff               = m_Root.transform.Find("EffectOnOff");
            m_OccupationIcon            = m_EffectOnOff.Find("OccupationIcon").GetComponent<UISprite>();
            m_Bubble                    = m_EffectOnOff.Find("Bubble").gameObject;
            m_BubbleIcon                = m_Bubble.transform.Find("BubbleIcon").GetComponent<UISprite>();
            m_IntrusionEvent            = m_Bubble.transform.Find("IntrusionEvent");
            m_IntrusionEventNameLabel   = m_IntrusionEvent.Find("IntrusionEventNameLabel").GetComponent<UILabel>();
            m_IntrusionEventTimerLabel  = m_IntrusionEvent.Find("IntrusionEventTimerLabel").GetComponent<UILabel>();
            m_IntrusionEventIcon        = m_IntrusionEvent.Find("IntrusionEventIcon").GetComponent<UISprite>();
            m_HeroRewardTimeGauge = m_IntrusionEvent.Find("HeroRewardTimeGauge").GetComponent<UISprite>();
            m_ResourceIcon              = m_Bubble.transform.Find("ResourceIcon").GetComponent<UISprite>();
            m_LvMark                    = m_Bubble.transform.Find("LvMark").GetComponent<UISprite>();
            m_LvLabel                   = m_LvMark.transform.Find("LvLabel").GetComponent<UILabel>();
			
            UtilGameObject.SetActive(m_IntrusionEvent.gameObject, false);
            UtilGameObject.SetActive(m_IntrusionEventTimerLabel.gameObject, false);
        }
        public bool IsSetEventTime
        {
            get { return m_IntrusionEventEndTime != DateTime.MinValue; }
        }

        public DateTime IntrusionEventEndTime
        {
            get { return m_IntrusionEventEndTime; }
        }

        /// <summary>
        /// Normal uses the stage's own reward and Invasion uses the reward of the invasion recorded
        /// for this stage. Any other state, or a missing row, gives null.
        /// </summary>
        public TableRewardData GetRewardTable()
        {
            if( State == BattleOccupationState.Normal )
				return GameMgr.TableReward.Get( m_Table.Reward);
			
			if( State == BattleOccupationState.Invasion)
			{
				BattleOccupation battleOccupation = null;
				if (GameMgr.PcOwn.m_BattleOccupationInfoDic.TryGetValue(TID, out battleOccupation) == true)
				{
					TableBattleOccupationInvasionData tblInvasion = GameMgr.TableBattleOccupationInvasion.Get(battleOccupation._InvasionTid);
					if (tblInvasion != null)
						return GameMgr.TableReward.Get(tblInvasion.Reward);
				}
			}
			return null;
        }

        /// <summary>
        /// An event counts as active only while one exists for this TID and its remaining seconds
        /// are not zero.
        /// </summary>
        public bool IsEvent()
        {
            BattleIntrusionEvent battleIntrusionEvent = GetEventInfo ();
            if (null != battleIntrusionEvent) 
            { 
                return battleIntrusionEvent._EndRemainSec != 0;
            }
            return false;
        }

        public BattleIntrusionEvent GetEventInfo()
        {
            BattleIntrusionEvent battleIntrusionEvent = null;
            if (GameMgr.PcOwn.m_BattleOccupationEventDic.TryGetValue (TID, out battleIntrusionEvent)) 
            {
                return battleIntrusionEvent;
            }
            return null;
        }

        /// <summary>
        /// Type 2 marks an event stage; Awake builds Type 0 rows as HallStage instead.
        /// </summary>
        public bool IsEventStage()
        {
            return m_Table.Type == 2;
        }

        /// <summary>
        /// True when the hall level is at least the table's OpenHallLv. Callback_ClickStage does
        /// nothing for an event stage below that level.
        /// </summary>
        public bool IsOverOpenHallLv()
        {
            return m_Table.OpenHallLv <= GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall);
        }

        public bool IsHeroRequest()
        {
            return null != GameMgr.PcOwn.GetRequestInfoFromOccuptionTid(TID);
        }

        /// <summary>
        /// The first call fixes the end time, and later calls keep it and only redraw the remaining
        /// time, so the countdown does not drift with each periodic refresh. Ancient events put the
        /// MSG_ANCIENT_LIMITTIME text before the time.
        /// </summary>
        public void SetEventTimer(DateTime endTime)
        {
            if (!IsSetEventTime)
            {
                m_IntrusionEventEndTime = endTime;
            }

            if (!IsAncient())
            {
                m_IntrusionEventTimerLabel.text = UIMgr.MakeTimeString(m_IntrusionEventEndTime - DateTime.UtcNow);
            }
            else
            {
                m_IntrusionEventTimerLabel.text = UIMgr.GetString("MSG_ANCIENT_LIMITTIME") + UIMgr.MakeTimeString(m_IntrusionEventEndTime - DateTime.UtcNow);
            }
        }

        /// <summary>
        /// bEvent selects the condition that gates the timer: an active intrusion event, or a hero
        /// request on this stage.
        /// </summary>
        public void SetShowEventTimer(bool bShow, bool bEvent)
        {
            if(bEvent)
            {
                UtilGameObject.SetActive(m_IntrusionEventTimerLabel.gameObject, bShow && IsEvent());
            }
            else
            {
                UtilGameObject.SetActive(m_IntrusionEventTimerLabel.gameObject, bShow && IsHeroRequest());
            }
        }

        /// <summary>
        /// Writes the remaining-time label and, while a hero request has time left, fills the gauge
        /// with the elapsed share. Example: RunTimeSec 3600 with 900 seconds left gives (3600 -
        /// 900) / 3600 = 0.75. Returns false when there is no request or no time left, and
        /// Invoke_RefreshRequest then marks the request finished.
        /// </summary>
        public bool SetRequestGauge()
        {
            m_IntrusionEventTimerLabel.text = UIMgr.GetString("&(UI_HEROQUEST_REMAININGTIME)") + UIMgr.MakeTimeString(m_IntrusionEventEndTime - DateTime.UtcNow);

            HeroRequest datas = GameMgr.PcOwn.GetRequestInfoFromOccuptionTid(TID);
            if (null != datas)
            {

                TimeSpan remainTime = m_IntrusionEventEndTime - DateTime.UtcNow;
                if (remainTime.TotalSeconds > 0)
                {
                    TableHeroRequestData requestData = GameMgr.TableHeroRequest.Get(datas._Tid);
                    if (requestData != null)
                    {
                        m_HeroRewardTimeGauge.fillAmount = ((float)requestData.RunTimeSec - (float)remainTime.TotalSeconds) / (float)requestData.RunTimeSec;
                    }
                    return true;
                }
                return false;
            }
            return false;

        }

        /// <summary>
        /// Every optional part is hidden first, and only what the state needs is turned back on. In
        /// Event state an event stage shows the intrusion bubble while its event is active, and any
        /// other stage shows hero request markers. All other non-None states show the resource
        /// bubble. MakePixelPerfect at the end resizes the icon to whichever sprite was chosen.
        /// </summary>
        public override void RefreshStage()
        {
            UtilGameObject.SetActive(m_Root, false);
            UtilGameObject.SetActive(m_Bubble, false);
            UtilGameObject.SetActive(m_IntrusionEvent.gameObject, false);
            UtilGameObject.SetActive(m_ResourceIcon.gameObject, false);

            if (m_State == BattleOccupationState.None)
                return;

            UtilGameObject.SetActive(m_Root, true);

            if ( m_State == BattleOccupationState.Event )
            {
                if (IsEventStage())
                {
                    bool activeEvent = IsEvent();
                    if (activeEvent)
                    {
                        UtilGameObject.SetActive(m_Bubble, true);
                        UtilGameObject.SetActive(m_IntrusionEvent.gameObject, true);
                        UtilGameObject.SetActive(m_HeroRewardTimeGauge.gameObject, false);
                        RefreshEvent(TID);
                    }
                    UIMgr.SetMainUISprite(ref m_OccupationIcon, GetEventStageIcon(activeEvent));
                }
                else
                {
                    if (IsHeroRequest())
                    {
                        RefreshHero();
                    }
                    UIMgr.SetMainUISprite(ref m_OccupationIcon, BattleOccupationUI.OccupationIcon);
                }
            }
            else
            {
                RefreshNonOccupy();
            }

            m_OccupationIcon.MakePixelPerfect();
        }

        /// <summary>
        /// Fills the bubble from this stage's intrusion event. The bubble icon, event icon and
        /// level mark are switched back on first, because the ancient branch hides them and the
        /// widgets are reused across refreshes.
        /// </summary>
        public void RefreshEvent(UInt32 TID)
        {
            BattleIntrusionEvent battleIntrusionEvent = GetEventInfo ();

            if (null == battleIntrusionEvent) 
                return;

            // The end time is now plus the server's remaining seconds, and SetEventTimer keeps
            // only the first one it receives.
            var ts = System.DateTime.UtcNow.AddSeconds(battleIntrusionEvent._EndRemainSec);            
            if (System.DateTime.UtcNow <= ts)
            {
                SetEventTimer(ts);
            }

			TableBattleIntrusionEventData tableBattleIntrususionEvent = GameMgr.TableBattleIntrusionEvent.Get(battleIntrusionEvent._Tid);
			if( null == tableBattleIntrususionEvent ) return;
			
            m_IntrusionEventNameLabel.text = UIMgr.GetString(tableBattleIntrususionEvent.Name);

            m_BubbleIcon.gameObject.SetActive (true);
            m_IntrusionEventIcon.enabled = true;
            m_LvMark.gameObject.SetActive (true);

            switch((BattleType) tableBattleIntrususionEvent.BattleType)
            {
                // 관문
            case BattleType.EventRelay:
                {
                    // The relay level comes from the relay table, keyed by the event's _Tid.
                    TableBattleRelayData relayData = GameMgr.TableBattleRelay.Get(battleIntrusionEvent._Tid);
                    if( null != relayData )
                        m_LvLabel.text = relayData.StageLevel.ToString();
                    UIMgr.SetMainUISprite(ref m_IntrusionEventIcon, OccupationRelayIcon);
                }
                break;
                // 최강자의 결투
                case BattleType.EventSingleRaid:
                    {
                        TableBattleSingleRaidData stageLevel = GameMgr.TableBattleSingleRaid.Get(battleIntrusionEvent._Tid);
                        if (null != stageLevel)
                            m_LvLabel.text = stageLevel.StageLevel.ToString();
                        UIMgr.SetMainUISprite(ref m_IntrusionEventIcon, OccupationSingleRaidIcon);
                    }
                break;
            // 무한의 전당
                case BattleType.EventStair:
                    {
                        // Stair events also read their level from the single raid table. They
                        // replace the name label with formatted text built from the name, the
                        // event level and ChallengeSlotRange.
                        TableBattleSingleRaidData stageLevel = GameMgr.TableBattleSingleRaid.Get(battleIntrusionEvent._Tid);
                        if (null != stageLevel)
                            m_LvLabel.text = stageLevel.StageLevel.ToString();
                        UIMgr.SetMainUISprite(ref m_IntrusionEventIcon, OccupationStairIcon);
                        m_IntrusionEventNameLabel.text = UIMgr.GetString("&(UI_BATTLE_ EVENT_COUNT)", new object[] {UIMgr.GetString (tableBattleIntrususionEvent.Name) , battleIntrusionEvent._Lv.ToString() ,tableBattleIntrususionEvent.ChallengeSlotRange });
                    }
                break;
                case BattleType.EventAncient:
                {
                    // Ancient events show the tries used against the try limit instead of a level,
                    // so the level mark and both icons are hidden.
                    m_IntrusionEventNameLabel.text = string.Format(UIMgr.GetString("MSG_ANCIENT_LIMITATTACK"), new object[] { battleIntrusionEvent._TryCnt, tableBattleIntrususionEvent.TryLimitCnt });
                    m_BubbleIcon.gameObject.SetActive(false);
                    m_LvMark.gameObject.SetActive (false);
                    m_IntrusionEventIcon.enabled = false;
                }
                break;
            }
        }

        /// <summary>
        /// Invasion tints the bubble and level mark red and takes the level and race icon from the
        /// invasion row and its boss. Any other state uses white, the stage's own level and its own
        /// race. Both show the stage's resource icon.
        /// </summary>
        void RefreshNonOccupy()
        {
            UtilGameObject.SetActive(m_Bubble, true);
            UtilGameObject.SetActive(m_ResourceIcon.gameObject, true);

            if (m_State == BattleOccupationState.Invasion)
            {
                BattleOccupation battleOccupation = null;
                if (GameMgr.PcOwn.m_BattleOccupationInfoDic.TryGetValue(TID, out battleOccupation) == true)
                {
                    TableBattleOccupationInvasionData tblInvasion = GameMgr.TableBattleOccupationInvasion.Get(battleOccupation._InvasionTid);

                    m_BubbleIcon.color = NGUIMath.HexToColor( 0xff0000FF );
                    m_LvMark.color = NGUIMath.HexToColor( 0xff0000FF );
                    m_LvLabel.text = tblInvasion.StageLevel.ToString();
                    TableObjectData tblBoss = GameMgr.TableObject.Get(tblInvasion.BossTID);
                    if (tblBoss != null)
                    {
                        UIMgr.SetMainUISprite(ref m_OccupationIcon, string.Format(OccupationNonIcon,
                        GlobalValue.s_Prefix_Race[(int) tblBoss.Race]));
                    }

                    GameMgr.Icon.SetIcon(m_ResourceIcon, (ResourceType)m_Table.ResourceType, (int)m_Table.ResourceKind);
                }
            }
            else
            {
                m_BubbleIcon.color = NGUIMath.HexToColor(0xFFFFFFFF);
                m_LvMark.color = NGUIMath.HexToColor(0xFFFFFFFF);
                m_LvLabel.text = m_Table.StageLevel.ToString();
                UIMgr.SetMainUISprite(ref m_OccupationIcon, string.Format(OccupationNonIcon,
                GlobalValue.s_Prefix_Race[(int)m_Table.Race]));

                GameMgr.Icon.SetIcon(m_ResourceIcon, (ResourceType)m_Table.ResourceType, (int)m_Table.ResourceKind);
            }
        }

        /// <summary>
        /// Copies the stage's current sprites and texts into the effect hierarchy at root, so the
        /// effect looks like the marker that Ready hides beneath it. The child paths read here must
        /// exist in the effect prefab for each type.
        /// </summary>
        public void CopyResource(EffectType effectType, Transform root)
        {
            switch (effectType)
            {
            case EffectType.Occupy:
                    {
                        UISprite occupationIcon = root.Find("OccupationIcon").GetComponent<UISprite>();
                        occupationIcon.spriteName = m_OccupationIcon.spriteName;
                        occupationIcon.atlas = m_OccupationIcon.atlas;
                        occupationIcon.MakePixelPerfect();

                        UISprite resourceIcon = root.Find("Bubble/ResourceIcon").GetComponent<UISprite>();
                        resourceIcon.atlas = m_ResourceIcon.atlas;
                        resourceIcon.spriteName = m_ResourceIcon.spriteName;

                        UILabel LvLabel = root.Find("Bubble/LvMark/LvLabel").GetComponent<UILabel>();
                        LvLabel.text = m_LvLabel.text;

                        UISprite bubble = root.Find("Bubble").GetComponent<UISprite>();
                        bubble.atlas = bubble.atlas;
                        // The bubble tint follows the marker: red for Invasion, white otherwise.
                        if (m_State == BattleOccupationState.Invasion)
                            bubble.color = NGUIMath.HexToColor( 0xff0000FF );
                        else
                            bubble.color = NGUIMath.HexToColor( 0xFFFFFFFF );
                    }
                break;
            case EffectType.EventShow:
            case EffectType.EventHide:
            case EffectType.StairVictory:
                {
                    UISprite occupationIcon = root.Find("OccupationIcon").GetComponent<UISprite>();
                    occupationIcon.atlas = m_OccupationIcon.atlas;
                    occupationIcon.spriteName = m_OccupationIcon.spriteName;
                    occupationIcon.MakePixelPerfect();

                    Transform intrusionEvent = root.Find("Bubble/IntrusionEvent");
                    UISprite intrusionEventIcon        = intrusionEvent.Find("IntrusionEventIcon").GetComponent<UISprite>();
                    intrusionEventIcon.atlas           = m_IntrusionEventIcon.atlas;
                    intrusionEventIcon.spriteName      = m_IntrusionEventIcon.spriteName;
                    UILabel intrusionEventNameLabel  = intrusionEvent.Find("IntrusionEventNameLabel").GetComponent<UILabel>();
                    intrusionEventNameLabel.text       = m_IntrusionEventNameLabel.text;
                    UILabel intrusionEventTimerLabel = intrusionEvent.Find("IntrusionEventTimerLabel").GetComponent<UILabel>();
                    intrusionEventTimerLabel.text      = m_IntrusionEventTimerLabel.text;

                    UILabel LvLabel = root.Find("Bubble/LvMark/LvLabel").GetComponent<UILabel>();
                    LvLabel.text = m_LvLabel.text;
                }
                break;
			case EffectType.AncientOpen:
			{
                    UISprite occupationIcon = root.Find("OccupationIcon").GetComponent<UISprite>();
                    occupationIcon.atlas = m_OccupationIcon.atlas;
                    occupationIcon.spriteName = m_OccupationIcon.spriteName;
                    occupationIcon.MakePixelPerfect();
			}
				break;
            case EffectType.AncientClose:
            {
                    UISprite occupationIcon = root.Find("OccupationIcon").GetComponent<UISprite>();
                    // Closing an ancient event always shows the no-event ancient sprite, whatever
                    // the stage's current icon is.
                    occupationIcon.spriteName = OccupationNoEventAncientIcon;
                    occupationIcon.atlas = m_OccupationIcon.atlas;
                    occupationIcon.MakePixelPerfect();
            }
                break;
            }
        }

        /// <summary>
        /// Hero request marker. None and Schedule show the EventQuest1 and EventQuest2 icons in the
        /// resource slot. Processing swaps in the hero's icon, the gauge and the countdown, then
        /// returns early. The level mark is hidden in every case.
        /// </summary>
        void RefreshHero()
        {
			UtilGameObject.SetActive(m_LvMark, false);
            HeroRequest datas = GameMgr.PcOwn.GetRequestInfoFromOccuptionTid(TID);
            if (null != datas)
            {
                UtilGameObject.SetActive(m_Bubble, true);
                switch ((HeroRequestState) datas._State)
                {
                    case HeroRequestState.None:
                        UtilGameObject.SetActive(m_ResourceIcon.gameObject, true);
                        GameMgr.Icon.SetIcon(m_ResourceIcon, IconMgr.Type.Common, "EventQuest1");
                        break;
                    case HeroRequestState.Processing:
                    {
                        TableObjectData tableData = GameMgr.TableObject.Get(datas._HeroTid);
                        if (tableData != null)
                        {
                            UtilGameObject.SetActive(m_ResourceIcon.gameObject, false);
                            UtilGameObject.SetActive(m_IntrusionEvent.gameObject, true);
                            UtilGameObject.SetActive(m_IntrusionEventNameLabel.gameObject, false);
                            GameMgr.Icon.SetIcon(m_IntrusionEventIcon, IconMgr.Type.Creature, tableData.Icon);
                            UtilGameObject.SetActive(m_HeroRewardTimeGauge.gameObject, true);
                            TableHeroRequestData requestData = GameMgr.TableHeroRequest.Get(datas._Tid);
                            if (requestData != null)
                            {
                                // The first fill is remaining time over run time, so 900 left of
                                // 3600 gives 0.25. SetRequestGauge recomputes the fill every
                                // second.
                                m_HeroRewardTimeGauge.fillAmount =
                                    (((float) datas._RemainTimeSec)/((float) requestData.RunTimeSec));
                            }
                            var ts =
                                System.DateTime.UtcNow.AddSeconds(
                                    datas._RemainTimeSec);
                            if (System.DateTime.UtcNow <= ts)
                            {
                                SetEventTimer(ts);
                            }
                            return;
                        }
                        break;
                    }
                    case HeroRequestState.Schedule:
                        UtilGameObject.SetActive(m_ResourceIcon.gameObject, true);
                        GameMgr.Icon.SetIcon(m_ResourceIcon, IconMgr.Type.Common, "EventQuest2");
                        break;
                }
            }
        }

        /// <summary>
        /// Updates only the hero icon in the event slot from the given hero TID; RefreshRequestInfo
        /// calls it.
        /// </summary>
        public void RefreshProcessingHeroIcon(UInt32 HeroTid)
        {
            TableObjectData tableData = GameMgr.TableObject.Get(HeroTid);
            if (tableData != null)
            {
                GameMgr.Icon.SetIcon(m_IntrusionEventIcon, IconMgr.Type.Creature, tableData.Icon);
            }
        }

        /// <summary>
        /// Scans the whole event table and returns the icon of the first row for this stage, or an
        /// empty string when no row matches.
        /// </summary>
        private string GetEventStageIcon(bool bActiveEvent)
        {
            foreach (KeyValuePair<uint, TableBattleIntrusionEventData> item in GameMgr.TableBattleIntrusionEvent)
            {
                // Event battle type 11 is the ancient event (see IsAncient). When the ancient
                // event is inactive or can't be fought, the no-event icon is returned at this
                // stage's own type-11 row.
                if (item.Value.BattleType == 11 && item.Value.OccupationTID == m_Table.TID)
                {
                    if (!bActiveEvent || !CanAncientBattle())
                    {
                        return OccupationNoEventAncientIcon ;
                    }
                }
                if (item.Value.OccupationTID == m_Table.TID)
                {
                    return item.Value.OccupationIcon;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The base does nothing; the three stage sprites take the OccupationUI3 atlas passed in by
        /// SetUIAtlas.
        /// </summary>
        public override void SetAtlas(UIAtlas atlas)
        {
            base.SetAtlas(atlas);

            m_OccupationIcon.atlas = atlas;
            m_IntrusionEventIcon.atlas = atlas;
            m_BubbleIcon.atlas = atlas;
        }
        /// <summary>
        /// True only when this stage has an event whose table row has BattleType 11. It does not
        /// check whether the event is still running.
        /// </summary>
        public bool IsAncient()
        {
            BattleIntrusionEvent battleIntrusionEvent = GetEventInfo();
            if (null == battleIntrusionEvent)
                return false;

            TableBattleIntrusionEventData tableIntrusionEvent = GameMgr.TableBattleIntrusionEvent.Get(battleIntrusionEvent._Tid);

            if (null == tableIntrusionEvent)
                return false;

            return tableIntrusionEvent.BattleType == 11; // 고대이다.
        }

        /// <summary>
        /// NoDifficulty still counts as fightable because AncientState answers it by opening the
        /// ancient window.
        /// </summary>
        public bool CanAncientBattle()
        {
            return GetAncientError() == AncinetErrorState.None || GetAncientError() == AncinetErrorState.NoDifficulty;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins. No running ancient event, or a
        /// missing row, gives Basic. Level 0 gives NoDifficulty. Used tries at or above TryLimitCnt
        /// give NoTryCount, as with a limit of 3 and 3 tries used. Missing ancient info gives
        /// Basic, and a reward rate of exactly 100 gives NoRewardRate.
        /// </summary>
        public AncinetErrorState GetAncientError()
        {
            if (IsEvent() == false)
                return AncinetErrorState.Basic;
            if (IsAncient() == false)
                return AncinetErrorState.Basic;
            BattleIntrusionEvent battleIntrusionEvent = GetEventInfo();
            if (null == battleIntrusionEvent)
                return AncinetErrorState.Basic;

            TableBattleIntrusionEventData tableIntrusionEvent = GameMgr.TableBattleIntrusionEvent.Get(battleIntrusionEvent._Tid);
            if (null == tableIntrusionEvent)
                return AncinetErrorState.Basic;
            
            if (battleIntrusionEvent._Lv == 0)
                return AncinetErrorState.NoDifficulty;
            if (tableIntrusionEvent.TryLimitCnt <= battleIntrusionEvent._TryCnt)
                return  AncinetErrorState.NoTryCount;
            
            if (null == GameMgr.PcOwn.BattleAncientInfo)
                return AncinetErrorState.Basic;
            if (null != GameMgr.PcOwn.BattleAncientInfo && GameMgr.PcOwn.BattleAncientInfo._RewardRate == 100)
                return AncinetErrorState.NoRewardRate;
            return AncinetErrorState.None;
        }
    }

    /// <summary>
    /// One row of per-hour production on the status board. TotalAmount sums every counted stage,
    /// SubAmount holds the subtracted part, and the label shows RealAmount, their difference.
    /// DisplayAmount is the value last shown, which the refresh coroutine counts from.
    /// </summary>
    class ProduceFrame : GridFrameBase
    {
        private const float RefreshDuration = 1f;

        UISprite             m_Icon;
        UILabel             m_AmountPerHour;


        public ProduceFrame(GameObject root, Transform parent)
            : base(root, parent)
        {
            m_Icon          = m_tr.Find("Icon").GetComponent<UISprite>();
            m_AmountPerHour = m_tr.Find("TextBG/AmountPerHour").GetComponent<UILabel>();

            m_Data          = m_tr.GetComponent<UI_Data>( );
        }

        /// <summary>
        /// Unsigned subtraction. SubAmount only grows together with TotalAmount, so it stays at or
        /// below it.
        /// </summary>
        public uint RealAmount { get { return TotalAmount - SubAmount; } }
        public uint DisplayAmount { get; set; }
        public uint TotalAmount { get; private set; }
        public uint SubAmount { get; private set; }
        public Vector3 IconPos
        {
            get
            {
                if(null == m_Icon)
                    return Vector3.zero;

                return m_Icon.transform.position;
            }
        }


        public void Init(IconResourceKind eKind, int index)
        {
            GameMgr.Icon.SetIcon(m_Icon, eKind, index);

            ResetAmountPerHour(true);
        }

        /// <summary>
        /// Calling with bSub true and then false sets both amounts to zero. bInit true also redraws
        /// the label at once.
        /// </summary>
        public void ResetAmountPerHour(bool bInit)
        {
            SetAmountPerHour(0, true, bInit);
            SetAmountPerHour(0, false, bInit);

        }

        /// <summary>
        /// An amount marked bSub is added to both totals, so it turns the label red without raising
        /// RealAmount. Example: 100 unmarked and 50 marked give Total 150 and Sub 50, shown as 100
        /// in red.
        /// </summary>
        public void AddAmountPerHour(uint uAmount, bool bSub, bool bInit = false )
        {
            if (bSub)
            {
                SubAmount += uAmount;
            }
            TotalAmount += uAmount;

            if(bInit) RefreshAmountPerHour();
        }

        /// <summary>
        /// Without bSub only TotalAmount is replaced, and SubAmount keeps its value.
        /// </summary>
        public void SetAmountPerHour(uint uAmount, bool bSub, bool bInit = false)
        {
            if (bSub)
            {
                SubAmount = uAmount;
            }
            TotalAmount = uAmount;

            if (bInit) RefreshAmountPerHour();
        }

        private void RefreshAmountPerHour()
        {
            m_AmountPerHour.text = UIMgr.MakeCommaNum(RealAmount);
            m_AmountPerHour.color = SubAmount == 0 ? NormalResourceColor : InvadedResourceColor;
        }

        /// <summary>
        /// Counts the label from DisplayAmount to RealAmount over one second using the frame delta
        /// time, then stores RealAmount as the displayed value. Going from 100 to 200 shows 150 at
        /// half a second. When the two values are already equal, only the colour is refreshed.
        /// </summary>
        public IEnumerator CoRefreshAmountPerHour()
        {
            m_AmountPerHour.color = SubAmount == 0 ? NormalResourceColor : InvadedResourceColor;

            if (DisplayAmount == RealAmount)
                yield break;

            float fTime = 0f;

            while (fTime < RefreshDuration)
            {
                fTime += Time.deltaTime;

                if (fTime > RefreshDuration)
                    fTime = RefreshDuration;

                m_AmountPerHour.text = UIMgr.MakeCommaNum(Mathf.Lerp(DisplayAmount, RealAmount, fTime / RefreshDuration));

                yield return null;
            }

            DisplayAmount = RealAmount;
            m_AmountPerHour.color = SubAmount == 0 ? NormalResourceColor : InvadedResourceColor;

            yield break;
        }
      
    }

    enum SubWindowType
    {
        None,
        InfoWindow,
        AncientWindow
    }

    #region Function
    /// <summary>
    /// Maps a table row to a production row as ResourceType * 3 + ResourceKind, so type 0 kind 2
    /// gives 2 and type 1 kind 0 gives 3. Only four rows exist, so the result must lie between 0
    /// and 3.
    /// </summary>
    public static int GetResourceIndex(TableBattleOccupationData kTbl)
    {
        return kTbl.ResourceType * 3 + kTbl.ResourceKind;
    }

    /// <summary>
    /// Builds everything that lives as long as the UI: map tiles, clouds, effect instances, army
    /// slots, production rows and one marker per occupation table row. Sprites get their atlases
    /// only in Open, after the bundle is loaded.
    /// </summary>
    void Awake()
    {
        Init("UIBattleOccupation", false);

        Transform tr  = m_Transform.Find("OccupationInfoFrame/ScreenArea");
        Transform control = tr.Find("ControlFrame");

        Transform units = control.transform.Find("UnitFrame");
		
        GameObject cloneWorldImg = m_WorldMapScrollView.Find("CloneWorldMapImg").gameObject;
		cloneWorldImg.SetActive(false);
		
        uint index = 0;
        Vector3 pos;
        pos = new Vector3();
        // Rows run top to bottom from y 1008 to -1008 in steps of 252. Columns run from x -1644 to
        // 1645 in steps of 253.
        for (int cy = 0; cy < (int)Property.WorldMapHCnt; ++cy)
        {
            if (cy == 0)
                pos.y = 1008f;
            else if (cy == 1)
                pos.y = 756f;
            else if (cy == 2)
                pos.y = 504f;
            else if (cy == 3)
                pos.y = 252f;
            else if (cy == 4)
                pos.y = 0f;
            else if (cy == 5)
                pos.y = -252f;
            else if (cy == 6)
                pos.y = -504f;
            else if (cy == 7)
                pos.y = -756f;
            else if (cy == 8)
                pos.y = -1008f;

            for (int cx = 0; cx < (int)Property.WorldMapWCnt; ++cx)
            {
                GameObject WorldMapObj = GameObject.Instantiate(cloneWorldImg);

                if (WorldMapObj == null)
                    continue;

                // Row-major index. Row 2, column 3 gives 2 * 14 + 3 = 31, and that tile is named
                // OccupationMap32 to match the sprite name Open gives it.
                index = (uint)(cy * (int)Property.WorldMapWCnt + cx);
                m_WorldMapImg[index] = WorldMapObj.GetComponent<UISprite>();

                if (cx == 0)
                    pos.x = -1644;
                else if (cx == 1)
                    pos.x = -1391;
                else if (cx == 2)
                    pos.x = -1138;
                else if (cx == 3)
                    pos.x = -885;
                else if (cx == 4)
                    pos.x = -632;
                else if (cx == 5)
                    pos.x = -379;
                else if (cx == 6)
                    pos.x = -126;
                else if (cx == 7)
                    pos.x = 127;
                else if (cx == 8)
                    pos.x = 380;
                else if (cx == 9)
                    pos.x = 633;
                else if (cx == 10)
                    pos.x = 886;
                else if (cx == 11)
                    pos.x = 1139;
                else if (cx == 12)
                    pos.x = 1392;
                else if (cx == 13)
                    pos.x = 1645;

                // UtilGameUI.m_StringBuilder is shared, so it is emptied before each use.
                UtilGameUI.m_StringBuilder.Length = 0;
                UtilGameUI.m_StringBuilder.AppendFormat("OccupationMap{0}", index+1);
                m_WorldMapImg[index].name = UtilGameUI.m_StringBuilder.ToString();
                WorldMapObj.name = m_WorldMapImg[index].name;

                WorldMapObj.transform.parent = m_WorldMapScrollView;
                WorldMapObj.transform.localScale = Vector3.one;
                WorldMapObj.transform.localPosition = pos;
            }
        }

        {
            // Draw map size;
            m_MaxSize = new Vector2(3537, 2264);
        }

        Transform cloud = m_WorldMapScrollView.Find("Cloud");
        Transform alphaTween = cloud.Find("CloudAlpha");
        TweenAlpha t = alphaTween.GetComponent<TweenAlpha>();
        // Each cloud child gets a copy of the CloudAlpha TweenAlpha, so OpenCloud's
        // PlayTweenAnimation finds an alpha tween on every child. Each label shows the cloud's
        // number, i + 1, in the MSG_BATTLE_OC_ClOUD_LIMIT text.
        for (int i = 0; i < 20; ++i)
        {
            m_Clouds[i] = cloud.Find(string.Format("Cloud{0}", i + 1));
            for (int j = 0; j < m_Clouds[i].childCount; ++j)
            {
                GameObject child = m_Clouds[i].GetChild(j).gameObject;
                UtilGameObject.CopyComponent(t, child);
                UISprite sprite = child.GetComponent<UISprite>();
                if (sprite != null)
                {
                    m_CloudSprite.Add(sprite);
                }
            }
            UILabel[] labels = m_Clouds[i].GetComponentsInChildren<UILabel>();
            for (int labelIndex = 0; labelIndex < labels.Length; ++labelIndex)
            {
                labels[labelIndex].text = string.Format(UIMgr.GetString("MSG_BATTLE_OC_ClOUD_LIMIT"), (i + 1).ToString());
            }
        }

        AwakeEffect(m_WorldMapScrollView);
        
        BackButton = control.transform.Find("BackBtn").gameObject;

        UtilGameObject.SetActive( m_ImpossibleBattle, false );
        //슬롯 초기화
        for (int i = 0; i < ArmyData.MAX_ATTACK_MANAGE_SLOT; ++i)
        {
            m_Units[i] = units.Find(string.Format("Unit{0}", i+1)).gameObject;
            m_UnitIcon[i] = m_Units[i].transform.Find("Icon").GetComponent<UISprite>();
            m_UnitCount[i] = m_Units[i].transform.Find("Count").GetComponent<UILabel>();
        }

        m_FirstStatusBoard = m_StatusBoard.localPosition;
        Transform listArea = m_StatusBoard.Find("ListArea");

        m_GridPoolProduce = GridPool<ProduceFrame>.CreateInstance(listArea, "Pool", "CloneProduceFrame", "Grid");

        UtilGameObject.SetActive( m_StatusBoard.gameObject , false );

	    // Creates exactly ProduceResourceMax rows in index order. Row i gets the
	    // IconResourceKind.Gold icon at index i, and GetResourceIndex later addresses the rows by
	    // that index.
	    for (int i = 0; i < (int)Property.ProduceResourceMax; ++i)
	    {
	        ProduceFrame newFrame = m_GridPoolProduce.GetFrameInstance();

	        newFrame.Init(IconResourceKind.Gold, i);

	        m_GridPoolProduce.AddToGrid(newFrame);
	    }

	    SetShowTrainBtn(false, false, 0, 0);

        var stageFrame = m_WorldMapScrollView.transform.Find("OccupationStageFrame").gameObject;
        UtilGameObject.SetActive(stageFrame, false);
        var hallFrame = m_WorldMapScrollView.transform.Find("HallStageFrame").gameObject;
        UtilGameObject.SetActive(hallFrame, false);

        // Type 0 rows become hall markers and every other row becomes an OccupationStage. Both
        // template frames are destroyed once all clones exist.
        var it = GameMgr.TableBattleOccupation.GetEnumerator();

        while (it.MoveNext())
        {
            Stage stage;
            if (it.Current.Value.Type.Equals((byte)0))
            {
                stage = new HallStage(m_WorldMapScrollView.gameObject, hallFrame, it.Current.Value);
            }
            else
            {
                stage = new OccupationStage(m_WorldMapScrollView.gameObject, stageFrame, it.Current.Value);
            }

            m_StageObjectDicByTID.Add (it.Current.Key, stage);
        }

        GameObject.Destroy(hallFrame);
        GameObject.Destroy(stageFrame);
    }

    /// <summary>
    /// Releases the atlases if the UI is destroyed without Close. Unload returns at once when they
    /// are already gone.
    /// </summary>
    void OnDestroy()
    {
        Unload( );
    }

    /// <summary>
    /// Marks the next Open as the first one and sizes the map camera to the whole map before
    /// HallLevelUp limits it by hall level.
    /// </summary>
    public override void InitData()
    {
        base.InitData();

        // Fullscreen UI
        SetFullscreenUI(true);
        MuteUIOpenCloseSound(true);

        GameMgr.Icon.SetIcon(m_TrainBoostIcon, IconResourceKind.GemPC, 0);
        m_UIMapCamera = GameMgr.ProcGame.m_3DUICamera_Map.GetComponent<UIMapCamera>();
        m_UIMapCamera.SetSize(UIMapCamera.UIType.Occupation, m_MaxSize);
		UpdateRequestInfoLabel();
        m_FirstOpen = true;
    }

    /// <summary>
    /// With a single AssetBundle parameter, the three atlases are loaded first; any other single
    /// parameter makes the open fail. Every later step runs only after the base open succeeds.
    /// </summary>
    public override bool Open(params object[] param)
    {
        if( param.Length == 1 )
        {
            AssetBundle bundle = param[0] as AssetBundle;
            if( null == bundle ) return false;

            for( AtlasType i = AtlasType.OccupationUI1; i < AtlasType.Max; ++i )
            {
                UtilGameUI.m_StringBuilder.Length = 0;
                UtilGameUI.m_StringBuilder.AppendFormat("OccupationUI{0}", (int)i+1 );
                
                GameObject o = bundle.LoadAsset<GameObject>( UtilGameUI.m_StringBuilder.ToString( ) );
                m_UIAtlas[(int)i] = o.GetComponent<UIAtlas>( );                
            }
        }

        if (base.Open() == false)
            return false;

        for (int cy = 0; cy < (int)Property.WorldMapHCnt; ++cy)
        {
            for (int cx = 0; cx < (int)Property.WorldMapWCnt; ++cx)
            {
                uint index = (uint)(cy * (int)Property.WorldMapWCnt + cx);
                // Tiles are split across two atlases. Index 63 (row 4, column 7) is the last tile
                // in OccupationUI1, and index 64 is the first in OccupationUI2.
                if (index < 64)
                    m_WorldMapImg[index].atlas = m_UIAtlas[0];
                else
                    m_WorldMapImg[index].atlas = m_UIAtlas[1];

                UtilGameUI.m_StringBuilder.Length = 0;
                UtilGameUI.m_StringBuilder.AppendFormat("OccupationMap{0}", index+1);
                m_WorldMapImg[index].spriteName = UtilGameUI.m_StringBuilder.ToString();

                UtilGameObject.SetActive(m_WorldMapImg[index].gameObject, true);
            }
        }

		GameMgr.Network.SendBattleOccupationEvent(2);
        
        // Chat returns to its usual place and the main UI enters occupation mode, and the player's
        // creature root is hidden. Close undoes the mode and the creature root.
        if (GameMgr.ProcGame.m_ChatUI)
            GameMgr.ProcGame.m_ChatUI.ReturnToBelong();
        if (GameMgr.ProcGame.m_MainUI)
            GameMgr.ProcGame.m_MainUI.SetOccupationMode(true);

        GameMgr.Pc.SetShowPcOwnCreatureRoot(false);

        PlayReservedOccupationEffect();
        RefreshArmyInfo();
        RefreshProduceInfo();
        // IsInvoking prevents a second repeating call when Open runs again without a Close.
        if( !IsInvoking("Invoke_Update") )
            InvokeRepeating("Invoke_Update", 0, 1.0f);

        CloseSW();

        SetUIAtlas();

        m_UIMapCamera.ActiveCamera(UIMapCamera.UIType.Occupation);

        // Close removes these handlers, so each Open must be paired with a Close to avoid adding
        // them twice.
        UICamera.onDragStart += Callback_UICameraOnDragStart;
        UICamera.onClick +=Callback_UICameraOnClick;

        StartCoroutine(CheckTutorial());

        // On the first open, the clouds up to m_FirstHallLevel vanish without animation, and then
        // only the levels gained since are animated. Example: first level 2 and current level 4
        // hide clouds 0 and 1 and play clouds 2 and 3.
        if( m_FirstOpen )
        {
            OpenCloud(m_FirstHallLevel, false);
            m_FirstOpen = false;
        }

        OpenCloud(GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall), true);

        m_UIMapCamera.CalculateCameraRange();
        return true;
    }

    /// <summary>
    /// m_UseAlphaTween is off while closing and is restored on every path, including a refused
    /// close. Atlases are unloaded, camera handlers removed and the update stopped. All effects end
    /// with their stages set to their final states, and the main UI occupation delay is cleared.
    /// </summary>
    public override bool Close()
    {
        m_UseAlphaTween = false;

        if (base.Close() == false)
        {
            m_UseAlphaTween = true;
            return false;
        }

        if (GameMgr.ProcGame.m_MainUI)
            GameMgr.ProcGame.m_MainUI.SetOccupationMode(false);
        if (GameMgr.ProcGame.m_ChatUI)
            GameMgr.ProcGame.m_ChatUI.ReturnToBelong();

        if(m_UIMapCamera != null)
            m_UIMapCamera.DeactiveCamera();

        Unload();

        UICamera.onDragStart -= Callback_UICameraOnDragStart;
        UICamera.onClick -= Callback_UICameraOnClick;

        CloseSW();
        CancelInvoke("Invoke_Update");

        if (GameMgr.Tutorial.IsPlayTutorial() && GameMgr.Tutorial.m_eBattleOccupationStep == TutorialMgr.BattleOccupationStep.SelectReturn)
        {
            GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.EndOccupation);
        }
		
		StopAllEffect();
        
        GameMgr.ProcGame.SetCurStep(ProcGame.Step.NormalMode);

        GameMgr.Pc.SetShowPcOwnCreatureRoot(true);

		m_UseAlphaTween = true;

		SetOccupationDelay(false);
        return true;
    }

    public override void onBattleEnd()
    {
        CheckOpen();
    }

    /// <summary>
    /// Opens the UI only when the Occupation content switch is on.
    /// </summary>
    public void CheckOpen()
    {
        if (false == GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.Occupation))
            return;
        GameMgr.UI.Open("UIBattleOccupation");
    }

    /// <summary>
    /// Removes the clouds for levels m_CurHallLevel up to hallLevel - 1 and remembers hallLevel.
    /// Level 0, or a level not above the current one, only resets m_CloudTime. When animated, it
    /// plays each new cloud's tweens and keeps the last one's tween time in m_CloudTime. Otherwise
    /// it deactivates clouds 0 to hallLevel - 1. m_Clouds has 20 entries, so hallLevel must not
    /// exceed 20.
    /// </summary>
    public void OpenCloud(int hallLevel, bool playAni)
    {
        m_CloudTime = 0;
        if(hallLevel == 0)
            return;

        if(m_CurHallLevel >= hallLevel)
        {
            return;
        }

        HallLevelUp();

        if (playAni)
        {
            for (int i = m_CurHallLevel; i < hallLevel; ++i)
            {
                UIMgr.PlayTweenAnimation(m_Clouds[i].gameObject, true);
                m_CloudTime = UIMgr.GetLongestTweenTime(m_Clouds[i].gameObject);
            }
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.OccupationOpen, 0.1F);
        }
        else
        {
            for (int i = 0; i < hallLevel; ++i)
                UtilGameObject.SetActive(m_Clouds[i].gameObject, false);

        }
        m_CurHallLevel = hallLevel;
    }

    /// <summary>
    /// Fits the map camera to the current hall level's row: the FOV range runs from 80 to
    /// hallData.FOV, and the size is CameraW by CameraH, capped to the map size with a warning.
    /// Example: a CameraW of 4000 is logged and becomes 3537.
    /// </summary>
    public void HallLevelUp()
    {
        if(m_UIMapCamera == null)
            return;

        TableBattleOccupationHallData hallData = GameMgr.TableBattleOccupationHall.Get( GameMgr.PcOwn.GetStructureLevel( StructureKind.Hall) );
        if(hallData == null)
            return;

        m_UIMapCamera.SetRangeCameraFOV(UIMapCamera.UIType.Occupation, 80, hallData.FOV);
        if(hallData.CameraW >= m_MaxSize.x)
        {
            LogMgr.Warning("Warning", "TableBattleOccupationHallData.CameraW({0}) is too big more WorldWidth({1})", hallData.CameraW, m_MaxSize.x);
        }
        if(hallData.CameraH >= m_MaxSize.y)
        {
            LogMgr.Warning("Warning", "TableBattleOccupationHallData.CameraH({0}) is too big more WorldHeight({1})", hallData.CameraH, m_MaxSize.y);
        }
        float width = Mathf.Min(m_MaxSize.x, hallData.CameraW );
        float height = Mathf.Min(m_MaxSize.y, hallData.CameraH );
        m_UIMapCamera.SetSize(UIMapCamera.UIType.Occupation, new Vector2(width, height));
    }

    /// <summary>
    /// The boost cost label is updated only while the boost button is shown.
    /// </summary>
    public void SetShowTrainBtn(bool trainBtn, bool boostBtn, uint needCash, uint needCashDiscount)
    {
        UtilGameObject.SetActive( m_TrainBtn, trainBtn );
        UtilGameObject.SetActive( m_TrainBoostBtn, boostBtn );

        if( boostBtn )
        {
            UIMgr.SetCashLabel( m_TrainBoostCost, needCash, needCashDiscount, GlobalValue.LABEL_WHITE );
        }
    }

    /// <summary>
    /// During a tutorial, closing is allowed only at the SelectReturn step.
    /// </summary>
    public void Callback_Close()
    {
        if(GameMgr.Tutorial.IsPlayTutorial( ) && GameMgr.Tutorial.m_eBattleOccupationStep!= TutorialMgr.BattleOccupationStep.SelectReturn)
        {
            return;
        }
        Close();
    }

    public void Callback_Event(ChangeInfo chageInfo, BattleIntrusionEvent kEvent)
    {
        StartCoroutine(CorStartAnimation(chageInfo, kEvent));
    }

    /// <summary>
    /// Waits for the cloud animation that OpenCloud started before showing the effect or the event
    /// dialog. It then clears the wait so later events start at once.
    /// </summary>
    IEnumerator CorStartAnimation(ChangeInfo chageInfo, BattleIntrusionEvent kEvent)
    {
        yield return new WaitForSeconds(m_CloudTime);

        if (chageInfo != null)
            ReserveOccupationEffect(chageInfo);

        if (kEvent != null)
            RefreshOccupationDirecting(kEvent);

        m_CloudTime = 0f;
        yield return null;
    }

    /// <summary>
    /// Redraws the attack army. The hero icon is greyed when the hero is dead. Stored units with a
    /// count above zero fill the slots from the first one, and rows without a table entry are
    /// skipped. Slots after the last filled one are hidden. The army block shows when there is a
    /// living hero or any unit, and the impossible-battle notice shows otherwise.
    /// </summary>
    public void RefreshArmyInfo()
    {
        bool bHero = false;

        if( GameMgr.PcOwn.m_AtkHeroInfo == null )
        {
            UtilGameObject.SetActive( m_HeroIcon.gameObject, false );
            UtilGameObject.SetActive( m_NoHero, true );
            m_HeroIcon.GrayScale(false);
        }
        else
        {
            UtilGameObject.SetActive( m_HeroIcon.gameObject, true );
            UtilGameObject.SetActive( m_NoHero, false );
            m_HeroIcon.GrayScale(GameMgr.PcOwn.m_AtkHeroInfo._IsDead);

            TableObjectData hero = GameMgr.TableObject.Get(GameMgr.PcOwn.m_AtkHeroInfo._TID);
            if( hero != null )
            {
                GameMgr.Icon.SetIcon( m_HeroIcon, IconMgr.Type.Creature, hero.Icon );
            }
            bHero = !GameMgr.PcOwn.m_AtkHeroInfo._IsDead;
        }

        int iUnitIndex = 0;
        for(int i=0;i<GameMgr.PcOwn.m_StorageList.Count; i++)
        {
            if( GameMgr.PcOwn.m_StorageList[i].m_Storage._Cnt == 0)
                continue;

            if( GameMgr.PcOwn.m_StorageList[i] != null && GameMgr.PcOwn.m_StorageList[i].m_Storage._Cnt > 0)
            {
                TableObjectData tableObject = GameMgr.TableObject.Get( GameMgr.PcOwn.m_StorageList[i].m_Storage._Tid );              
                if( tableObject == null )
                    continue;

                UtilGameObject.SetActive(m_Units[iUnitIndex], true);
                // Once a storage row has m_BattleStart set, its count label keeps the last value
                // written to it.
                if(!GameMgr.PcOwn.m_StorageList[i].m_BattleStart)
                {
                    m_UnitCount[iUnitIndex].text = UIMgr.MakeCommaNum(GameMgr.PcOwn.m_StorageList[i].m_Storage._Cnt);
                }

                GameMgr.Icon.SetIcon(m_UnitIcon[iUnitIndex], IconMgr.Type.Creature, tableObject.Icon);
            }
            else
            {
                UtilGameObject.SetActive(m_Units[iUnitIndex], false);
            }

            iUnitIndex++;
        }

        for(int i=iUnitIndex;i<ArmyData.MAX_ATTACK_MANAGE_SLOT;i++)
        {
            UtilGameObject.SetActive(m_Units[i], false);
        }

        UtilGameObject.SetActive( m_HeroUnit, (bHero || iUnitIndex > 0) );
        UtilGameObject.SetActive( m_ImpossibleBattle , (!bHero && iUnitIndex == 0) );
    }

    /// <summary>
    /// Stops any effect queued on the stage first, then applies the server state. Otherwise a
    /// running effect's Stop would later overwrite that state with its own destination state.
    /// </summary>
    public void RefreshBattleOccupation(UInt32 TId)
    {
        if (!m_StageObjectDicByTID.ContainsKey(TId))
        {
            Debug.LogError("It must be in dictionary.");
            return;
        }

        BattleOccupation battleOccupation = null;
        if (GameMgr.PcOwn.m_BattleOccupationInfoDic.TryGetValue(TId, out battleOccupation) == false)
        {
            return;
        }
        StopEffect(battleOccupation._Tid);

        m_StageObjectDicByTID[battleOccupation._Tid].RefreshOccupationState((BattleOccupationState) battleOccupation._State);
	}
    //인트루젼 이벤트 연출
    public void RefreshOccupationDirecting(BattleIntrusionEvent kEvent)
    {
        // Only events whose table row has a non-zero StartDialog open the dialog. The camera then
        // moves to the event's stage, and the battle type is remembered for
        // Callback_EventBattleDialogEnd.
        TableBattleIntrusionEventData invasion = GameMgr.TableBattleIntrusionEvent.Get(kEvent._Tid);
        if (null == invasion)
            return;

        if (invasion.StartDialog == 0)
            return;

        GameMgr.UI.Open("UIDialog", invasion.StartDialog, new DialogUI.CB_DialogEnd(Callback_EventBattleDialogEnd), null);

        MoveEventPos(kEvent._OccupationTid);// 대사중 화면을 보게하자.
        //type 리힐층 npc가 될 수 있도록 타입저장
        GameMgr.PcOwn.m_EventBattleType = (BattleType)invasion.BattleType;
    }

    /// <summary>
    /// Applies each stored state to its marker. While the ancient content option is off, event
    /// stages (Type 2) are left untouched if they have no event row or if their first row is
    /// ancient (BattleType 11).
    /// </summary>
    public void RefreshBattleOccupationInfoAll()
    {
        bool bOpenAncientNopyamda = Convert.ToBoolean(GameMgr.GameOption.GetContentsOption((int)ContentsOptionAncient.CActivate));
        
        var it = GameMgr.PcOwn.m_BattleOccupationInfoDic.GetEnumerator();

        while (it.MoveNext())
        {
            Stage stage;
            m_StageObjectDicByTID.TryGetValue(it.Current.Key, out stage);
            
            if (stage != null)
            {
                if (stage.Table.Type == 2 && !bOpenAncientNopyamda)
                {
                    var curEvent = GetTblEventData(stage.Table.TID);

                    if (curEvent == null)
                        continue;

                    if (curEvent.BattleType == 11)
                        continue;
                }

                stage.RefreshOccupationState((BattleOccupationState) it.Current.Value._State);
            }
        }
    }

    /// <summary>
    /// Recomputes production from scratch. Rows are zeroed without redrawing, and None and Normal
    /// stages are skipped. Every other stage adds its amount to the row for its resource, counted
    /// as subtracted unless the stage is in Event state. PlayProductEffect then animates each label
    /// to its new value. Every key in the occupation data must also be a stage key.
    /// </summary>
    void RefreshProduceInfo()
    {
        for (int i = 0; i < (int)Property.ProduceResourceMax; ++i)
        {
            ProduceFrame frame = m_GridPoolProduce.GetFrameByIndex(i);

            frame.ResetAmountPerHour(false);
        }

        var it = GameMgr.PcOwn.m_BattleOccupationInfoDic.GetEnumerator();

        while (it.MoveNext())
        {
            BattleOccupation battleOccupation = it.Current.Value;

            if(battleOccupation._State.Equals((byte) BattleOccupationState.None))
                continue;            
            
            if(battleOccupation._State.Equals((byte) BattleOccupationState.Normal))
                continue;

            TableBattleOccupationData tblOccupation = m_StageObjectDicByTID[it.Current.Key].Table;

            if (tblOccupation == null)
                continue;

            ProduceFrame frame = m_GridPoolProduce.GetFrameByIndex(GetResourceIndex(tblOccupation));
            frame.AddAmountPerHour(GetProduceAmount(tblOccupation), battleOccupation._State != (byte)BattleOccupationState.Event, false);
        }

        PlayProductEffect();
    }

    /// <summary>
    /// Hall rows produce nothing. Otherwise the amount comes from the hall table row for the
    /// current hall level: gold, wood or stone for Normal kinds 0, 1 and 2, and rune for Rune. A
    /// non-zero amount is then passed through the player's PLUS_COMMON_VALUE buff.
    /// </summary>
    private uint GetProduceAmount(TableBattleOccupationData tblOccupation)
    {
        uint producedAmount = 0;

        var hallLevel = GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall);

        if(tblOccupation.Type == 0) return producedAmount;

        TableBattleOccupationHallData tblOccupyProduce = GameMgr.TableBattleOccupationHall.Get(hallLevel);

        if (tblOccupyProduce != null)
        {
            switch ((ResourceType) tblOccupation.ResourceType)
            {
            case ResourceType.Normal:
                    if (tblOccupation.ResourceKind == 0)
                    {
                        producedAmount = tblOccupyProduce.AddCollectValueGold;
                    }
                    else if (tblOccupation.ResourceKind == 1)
                    {
                        producedAmount = tblOccupyProduce.AddCollectValueWood;
                    }
                    else if (tblOccupation.ResourceKind == 2)
                    {
                        producedAmount = tblOccupyProduce.AddCollectValueStone;
                    }
                break;
           case ResourceType.Rune:
                    producedAmount = tblOccupyProduce.AddCollectValueRune;
                break;
            }
        }

        if (0 < producedAmount) // 갯수가 0이면 버프적용할 필요 없다.
        {
            int outValue = (int)producedAmount;
            GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.PLUS_COMMON_VALUE, (byte)1, (byte)3, ref outValue);
            producedAmount = (uint)outValue;
        }
        return producedAmount;
    }

    /// <summary>
    /// Linear search over the markers by table TID; returns null when none matches.
    /// </summary>
    public GameObject GetStageGameObjectByOccTID(UInt32 uTID)
    {
        var it = m_StageObjectDicByTID.GetEnumerator();

        while (it.MoveNext())
        {
            if (it.Current.Value.Table.TID == uTID)
            {
                return it.Current.Value.Root;
            }
        }
        return null;
    }
    // 인트루젼 발생 좌표로 이동
    public bool MoveEventPos(UInt32 uTID)
    {
        // Returns false for an unknown or inactive stage. The camera target is the stage's local
        // position plus its parent's, and the FOV range is then set with
        // SetRangeCameraFOVDelta(100, 100).
        GameObject Stage = GetStageGameObjectByOccTID(uTID);
        if (null == Stage)
            return false;
        if (!Stage.activeSelf)
            return false;

        var pos = Stage.transform.localPosition;
        if (Stage.transform.parent)
            pos += Stage.transform.parent.localPosition;

        m_UIMapCamera.MoveCameraPos(pos);
        m_UIMapCamera.SetRangeCameraFOVDelta(100.0f, 100.0f);
        return true;
    }

    /// <summary>
    /// Runs once a second while the UI is open; Open starts it and Close cancels it.
    /// </summary>
    void Invoke_Update()
    {
        Invoke_RefreshEvent();
        Invoke_RefreshRequest();
    }

    /// <summary>
    /// For each intrusion event the timer is hidden first. It is shown again only when the event is
    /// running, its stage is in Event state and seconds remain. The end time shown is the one fixed
    /// by the first SetEventTimer call.
    /// </summary>
    void Invoke_RefreshEvent()
    {
        if (GameMgr.PcOwn.m_BattleOccupationEventDic.Count == 0)
            return;

        var it = GameMgr.PcOwn.m_BattleOccupationEventDic.GetEnumerator();

        while (it.MoveNext())
        {
            Stage stage = null;
            if (false == m_StageObjectDicByTID.TryGetValue(it.Current.Value._OccupationTid, out stage))
                continue;

            OccupationStage battleStage = stage as OccupationStage;
            if (battleStage == null)
                continue;
            battleStage.SetShowEventTimer(false, true);
            if( false == battleStage.IsEvent() )
                continue;
            if (stage.State != BattleOccupationState.Event)
                continue;

            if ( it.Current.Value._EndRemainSec == 0)
                continue;

            var ts = DateTime.UtcNow.AddSeconds(it.Current.Value._EndRemainSec);
            if (DateTime.UtcNow > ts)
                continue;

            battleStage.SetShowEventTimer(true, true);
            battleStage.SetEventTimer(ts);
        }
	}

    /// <summary>
    /// For each Processing hero request with time left on an Event-state stage, shows the countdown
    /// and the gauge. When SetRequestGauge reports that time is up, the request is marked finished
    /// locally.
    /// </summary>
    void Invoke_RefreshRequest()
    {
        if (GameMgr.PcOwn.m_BattleOccupationHeroReqDic.Count == 0)
            return;

        var it = GameMgr.PcOwn.m_BattleOccupationHeroReqDic.GetEnumerator();

        while (it.MoveNext())
        {
            Stage stage = null;
            if (false == m_StageObjectDicByTID.TryGetValue(it.Current.Value._OccupationTid, out stage))
                continue;

            OccupationStage battleStage = stage as OccupationStage;
            if(battleStage == null)
                continue;

            if(!battleStage.IsHeroRequest())
                continue;

            if (stage.State != BattleOccupationState.Event)
                continue;

            if (it.Current.Value._State != (byte)HeroRequestState.Processing)
                continue;

            if (it.Current.Value._RemainTimeSec == 0)
                continue;

            var ts = DateTime.UtcNow.AddSeconds(it.Current.Value._RemainTimeSec);
            if (DateTime.UtcNow > ts)
                continue;

            battleStage.SetShowEventTimer(true, false);
            battleStage.SetEventTimer(ts);
            if (!battleStage.SetRequestGauge())
            {
                UpdateHeroRequestState(it.Current.Value);
            }
        }
    }

    /// <summary>
    /// Ignored while a tutorial plays; otherwise runs the status board hide check.
    /// </summary>
    public void Callback_UICameraOnDragStart(GameObject go)
    {
        if(GameMgr.Tutorial.IsPlayTutorial())
           return;

        if (m_StatusBoard != go)
        {
            UtilGameObject.SetActive(m_StatusBoard.gameObject, false);
        }
    }

    /// <summary>
    /// Ignored while a tutorial plays; otherwise handles the help button and then runs the status
    /// board hide check.
    /// </summary>
    public void Callback_UICameraOnClick(GameObject go)
    {        
     if (GameMgr.Tutorial.IsPlayTutorial())
         return;

        if (m_HelpBtn == go)
        {
            Callback_ClickHelpBtn();
        }

        if (m_StatusBoard != go)
        {
            UtilGameObject.SetActive(m_StatusBoard.gameObject, false);
        }
    }

    /// <summary>
    /// Reserves the tutorial for the event mode that RefreshOccupationDirecting recorded, unless a
    /// tutorial is already playing. Other battle types reserve nothing.
    /// </summary>
    void Callback_EventBattleDialogEnd()
    {
        if (GameMgr.Tutorial.IsPlayTutorial() == false)
        {
            switch (GameMgr.PcOwn.m_EventBattleType)
            {
                case BattleType.EventRelay:
                    {
                        GameMgr.Tutorial.ReserveTutorialCheck(TutorialMgr.TutorialType.EventRelayMode, 0);
                    }
                    break;
                case BattleType.EventSingleRaid:
                    {
                        GameMgr.Tutorial.ReserveTutorialCheck(TutorialMgr.TutorialType.EventSingleRaidMode, 0);
                    }
                    break;
                case BattleType.EventStair:
                    {
                        GameMgr.Tutorial.ReserveTutorialCheck(TutorialMgr.TutorialType.EventStairMode, 0);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Tile atlas references are cleared before the atlas objects are destroyed with
    /// DestroyImmediate, with asset destruction allowed. The null check on the first atlas makes a
    /// repeat call, such as OnDestroy after Close, do nothing.
    /// </summary>
    public void Unload()
    {
        if (m_UIAtlas[0] == null)
            return;

        for (int cy = 0; cy < (int)Property.WorldMapHCnt; ++cy)
        {
            for (int cx = 0; cx < (int)Property.WorldMapWCnt; ++cx)
            {
                m_WorldMapImg[cy * (int)Property.WorldMapWCnt + cx].atlas = null;
            }
        }

        for (AtlasType i = AtlasType.OccupationUI1; i < AtlasType.Max; ++i)
        {
            GameObject.DestroyImmediate(m_UIAtlas[(int)i].gameObject, true);
            m_UIAtlas[(int)i] = null;
        }

        GameMgr.UI.UnloadFromUI(m_Name);
    }

    /// <summary>
    /// Waits until the map is active in the hierarchy before touching tutorial steps. Only the
    /// OccupationGrowth tutorial is handled.
    /// </summary>
    IEnumerator CheckTutorial()
    {
        while (!m_WorldMapScrollView.gameObject.activeInHierarchy)
            yield return null;

        if (!GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.OccupationGrowth))
            yield break;

        if (GameMgr.Tutorial.m_eBattleOccupationStep == TutorialMgr.BattleOccupationStep.SelectedOccupation)
            GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.SelectHelpBtn);
        else
            StartCoroutine(GameMgr.Tutorial.EventBattleOccupation());
    }

    /// <summary>
    /// Blocked while a tutorial plays.
    /// </summary>
    public void Callback_TrainBoost_Click()
    {
        if(GameMgr.Tutorial.IsPlayTutorial( ) )
            return;

         GameMgr.PcOwn.TrainByCash();
    }

    /// <summary>
    /// Blocked while a tutorial plays.
    /// </summary>
    public void Callback_Train_Click()
    {
        if (GameMgr.Tutorial.IsPlayTutorial())
            return;

        GameMgr.PcOwn.TrainAll( );
    }

    /// <summary>
    /// Records the clicked TID as the player's occupation target, then branches. The hall opens the
    /// status board. An event stage in Event state opens the event or ancient flow, or shows its
    /// help text. A stage with a hero request sends SendHeroRequestEx behind a wait indicator. Any
    /// other stage opens the info window. The TID must be a key of m_StageObjectDicByTID.
    /// </summary>
    public void Callback_ClickStage(UInt32 tid )
    {
        // A tutorial with a chosen stage TID accepts clicks only on that stage.
        if (GameMgr.Tutorial.IsPlayTutorial() && GameMgr.Tutorial.m_uTutorialEventOccSelectTID != 0 && GameMgr.Tutorial.m_uTutorialEventOccSelectTID != tid)
             return;

        Debug.LogFormat("{0} has been selected.", tid);

        GameMgr.PcOwn.OccupationTid = tid;

        OccupationStage occupationStage = m_StageObjectDicByTID[tid] as OccupationStage;
        if(occupationStage == null)
        {
            // The board is reset to its starting position and then moved to stay inside the
            // camera's viewable rect.
            m_StatusBoard.localPosition = m_FirstStatusBoard;

            Rect worldRect;
            m_UIMapCamera.GetViewableRect(out worldRect);

            NGUIUtil.RepositionWidgetInRect( m_StatusBoard.gameObject.GetComponent<UIWidget>(), worldRect);

            UtilGameObject.SetActive(m_StatusBoard.gameObject, true);
            return;
        }

        if(occupationStage.State == BattleOccupationState.Event && occupationStage.IsEventStage())
        {
            if(occupationStage.IsOverOpenHallLv())
            {
                if (occupationStage.IsEvent())
                {
                    if (occupationStage.IsAncient())
                    {
                        AncientState(occupationStage);
                    }
                    else {
                        BattleEventUI battleEvent = GameMgr.UI.Get("UIBattleEvent") as BattleEventUI;
                        if (null != battleEvent)
                        {
                            battleEvent.Open(tid, occupationStage.IntrusionEventEndTime);
                        }
                    }
                }
                else
                {
                    string stringHelp = GetEventString(tid);
                    if(!string.IsNullOrEmpty(stringHelp))
                        GameMgr.Message.NoticeMessageUI(UIMgr.GetString(stringHelp));
                }
            }
        }
        else if (occupationStage.State == BattleOccupationState.Event && occupationStage.IsHeroRequest())
        {
            HeroRequest heroRequestData = GameMgr.PcOwn.GetRequestInfoFromOccuptionTid(tid);
            if (heroRequestData != null)
            {
                GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
                GameMgr.Network.SendHeroRequestEx(ServerType.GLOBAL_MIDDLE, heroRequestData._Tid);
            }
        }
        else
        {
            // While effects are queued, the state used is the end state of the last queued one, so
            // a click acts on the state the stage is heading to. A stage ending in Event state
            // opens nothing.
            BattleOccupationState battleOccupationState = BattleOccupationState.None;

            if (m_EffectPlayDic.ContainsKey(tid))
                battleOccupationState = m_EffectPlayDic[tid][m_EffectPlayDic[tid].Count - 1].m_EventEndState;
            else
                battleOccupationState = occupationStage.State;

            if (battleOccupationState == BattleOccupationState.Event)
                return;

            OpenOccupationInfoWindow(occupationStage);
        }
    }

    public void Callback_ClickHelpBtn()
    {
        GameMgr.Message.SimpleMsgBox("MSG_WORD_HELP", "MSG_BOX_CONTENTS_CAMPAIGN_HELP");
    }

    public void Callback_ClickTutorialHelpBtn()
    {
        if (GameMgr.Tutorial.IsPlayTutorial() && !GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.OccupationGrowth))
        {
            return;
        }
        GameMgr.UI.Open("UITutorialPopup", BattleType.BeOccupied);
    }

    /// <summary>
    /// Help text for an event stage without a running event: the UIDecs of the first event row for
    /// the stage, or an empty string when there is none.
    /// </summary>
    private string GetEventString(uint OccTID)
    {
        var curTblEvent = GetTblEventData(OccTID);
        if (curTblEvent == null)
            return string.Empty;

        return curTblEvent.UIDecs;
    }
        
    /// <summary>
    /// Returns the first intrusion event row whose OccupationTID matches, or null.
    /// </summary>
    private TableBattleIntrusionEventData GetTblEventData(uint OccTID)
    {
        var occEvent = GameMgr.TableBattleIntrusionEvent.GetEnumerator();

        while(occEvent.MoveNext())
        {
            if(occEvent.Current.Value.OccupationTID == OccTID)
            {
                return occEvent.Current.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing unless both the ancient content option and the content switch are on. None
    /// scouts the ancient battle behind a wait indicator, NoDifficulty opens the ancient window,
    /// and NoTryCount and NoRewardRate show notices. Basic does nothing.
    /// </summary>
    void AncientState(OccupationStage occupationStage)
    {
        var ancientOnff = Convert.ToBoolean(GameMgr.GameOption.GetContentsOption((int)ContentsOptionAncient.CActivate));
        if(!ancientOnff)
        {
            return;
        }
        var onOff = GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.Ancient);
        if (onOff == false)
            return;
        var state = occupationStage.GetAncientError();
        switch (state)
        {
            case AncinetErrorState.None:
                {
                    GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
                    UtilGameUI.AddBattleStartEndEvent();
                    GameMgr.ProcGame.SendBattleScouting(BattleType.EventAncient, GameMgr.PcOwn.BattleAncientInfo._Tid, false, 0);

                }
                break;
            case AncinetErrorState.NoDifficulty:
                {
                    BattleIntrusionEvent battleIntrusionEvent = occupationStage.GetEventInfo();
                    if (null != battleIntrusionEvent)
                        OpenOccupationAncientWindow(battleIntrusionEvent);
                }
                break;

            case AncinetErrorState.NoTryCount:
                {
                    GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_ANCIENT_NEED_ATTACK"));
                }
                break;

            case AncinetErrorState.NoRewardRate:
                {
                    GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_ANCIENT_NEED_TIME"));
                }
                break;

        }
    }
  
    /// <summary>
    /// Finds one child under Effects for each EffectType, named after the enum value, hides it and
    /// wraps it in its effect class. A new EffectType value needs a matching child and an entry
    /// here.
    /// </summary>
    void AwakeEffect(Transform worldMapScrollView)
    {
        Dictionary<EffectType, Transform> effects = new Dictionary<EffectType, Transform>();
        Transform ets = worldMapScrollView.Find("Effects");
        for (int index = 0; index < (int)EffectType.Max; ++index)
        {
            effects.Add((EffectType)index, ets.Find(((EffectType)index).ToString()));
            UtilGameObject.SetActive(effects[(EffectType)index].gameObject, false);
        }

        m_EffectInstanceDic.Clear();
        m_EffectInstanceDic.Add(EffectType.Occupy,                  new OccupyEffect(effects[EffectType.Occupy]));
        m_EffectInstanceDic.Add(EffectType.EventShow,               new EventShowEffect(effects[EffectType.EventShow]));
        m_EffectInstanceDic.Add(EffectType.EventHide,               new EventHideEffect(effects[EffectType.EventHide]));
        m_EffectInstanceDic.Add(EffectType.StairVictory,            new StairVictoryEffect(effects[EffectType.StairVictory]));

        m_EffectInstanceDic.Add(EffectType.AncientOpen,            new AncientOpenEffect(effects[EffectType.AncientOpen]));
        m_EffectInstanceDic.Add(EffectType.AncientClose,            new AncientCloseEffect(effects[EffectType.AncientClose]));
    }

    /// <summary>
    /// Appends a queue entry for the stage and starts CoPlayEffect at once. The entry must be added
    /// first, because the coroutine runs synchronously up to its first yield and takes the last
    /// list entry as its own.
    /// </summary>
    void PlayOccupationEffect(ChangeInfo changeInfo)
    {
        if (changeInfo.m_EffectType == EffectType.Max)
            return;

        if (!m_StageObjectDicByTID.ContainsKey(changeInfo.m_OccupationStageTId))
            return;

        if (!m_EffectPlayDic.ContainsKey(changeInfo.m_OccupationStageTId))
        {
            m_EffectPlayDic.Add(changeInfo.m_OccupationStageTId, new List<EffectInfo>());
        }

        EffectInfo effectInfo = new EffectInfo();
        effectInfo.m_EventEndState = changeInfo.m_CurState;
        effectInfo.m_CoroutineList.SetOwner(this);
        effectInfo.m_EffectType = changeInfo.m_EffectType;
        m_EffectPlayDic[changeInfo.m_OccupationStageTId].Add(effectInfo);
        effectInfo.m_CoroutineList.Start(StartCoroutine(CoPlayEffect(changeInfo)));
    }

    /// <summary>
    /// Drops the first pending reservation for the stage from each effect type list. It then stops
    /// every queued playback's coroutines and calls Stop on the shared instance of each queued
    /// type. Finally it sets the stage to the end state of the last queued entry and removes the
    /// queue.
    /// </summary>
    void StopEffect( uint tid)
    {
        foreach (KeyValuePair<EffectType, List<ChangeInfo>> item in m_EffectReserveDic)
        {
            int findIndex = item.Value.FindIndex(delegate(ChangeInfo element)
            {
                return element.m_OccupationStageTId == tid;
            });

            if (findIndex >= 0)
            {
                item.Value.RemoveAt(findIndex);
            }
        }

        List<EffectInfo> effectInfos;
        if (m_EffectPlayDic.TryGetValue(tid, out effectInfos))
        {
            for (int i = 0; i < effectInfos.Count; ++i)
            {
                effectInfos[i].m_CoroutineList.StopAll();

                Effect effect = null;
                if (m_EffectInstanceDic.TryGetValue(effectInfos[i].m_EffectType, out effect))
                    effect.Stop();
            }

            m_StageObjectDicByTID[tid].RefreshOccupationState(effectInfos[effectInfos.Count - 1].m_EventEndState);
            m_EffectPlayDic.Remove(tid);
        }
    }

    /// <summary>
    /// Stops every instance still playing, sets each queued stage to the end state of its last
    /// entry and empties all queues.
    /// </summary>
    void StopAllEffect()
    {
        var it1 = m_EffectInstanceDic.GetEnumerator();

        while(it1.MoveNext())
        {
            if (it1.Current.Value.IsEnd() == true)
                continue;

            it1.Current.Value.Stop();
        }

        var it2 = m_EffectPlayDic.GetEnumerator();

        while(it2.MoveNext())
        {
            m_StageObjectDicByTID[it2.Current.Key].RefreshOccupationState(it2.Current.Value[it2.Current.Value.Count -1 ].m_EventEndState);
        }

        m_EffectPlayDic.Clear();
    }

    /// <summary>
    /// Plays every reserved change in dictionary order. Without an Occupy reservation, no
    /// OccupyEffect will clear the main UI occupation delay, so it is cleared here.
    /// </summary>
    void PlayReservedOccupationEffect()
    {
        bool bPlayOccupy = false;
        foreach (KeyValuePair<EffectType, List<ChangeInfo>> item in m_EffectReserveDic)
        {
            if (item.Key == EffectType.Occupy)
                bPlayOccupy = true;

            for (int i = 0; i < item.Value.Count; ++i)
            {
                PlayOccupationEffect(item.Value[i]);
            }
        }
		if(!bPlayOccupy)
			SetOccupationDelay(false);

        if (m_EffectReserveDic.Count > 0)
        {
            m_EffectReserveDic = null;
            m_EffectReserveDic = new Dictionary<EffectType, List<ChangeInfo>>();
        }
    }

    /// <summary>
    /// Starts the count animation on every production row.
    /// </summary>
    void PlayProductEffect()
    {
        for (int i = 0; i < m_GridPoolProduce.GridCount; ++i)
        {
            ProduceFrame frame = m_GridPoolProduce.GetFrameByIndex(i);

            StartCoroutine(frame.CoRefreshAmountPerHour());
        }
    }

    /// <summary>
    /// An open UI plays the change at once, logging and skipping an unknown stage. A closed UI
    /// stores the change under its effect type until the next Open.
    /// </summary>
    public void ReserveOccupationEffect(ChangeInfo changeInfo)
    {
        if (changeInfo.m_EffectType == EffectType.Max)
            return;

        if (IsOpen())
        {
            if (!m_StageObjectDicByTID.ContainsKey(changeInfo.m_OccupationStageTId))
            {
                Debug.LogError("It must be in dictionary.");
                return;
            }

            PlayOccupationEffect(changeInfo);
        }
        else
        {
            if (m_EffectReserveDic.ContainsKey(changeInfo.m_EffectType))
            {
                m_EffectReserveDic[changeInfo.m_EffectType].Add(changeInfo);
            }
            else
            {
                m_EffectReserveDic.Add(changeInfo.m_EffectType, new List<ChangeInfo>());
                m_EffectReserveDic[changeInfo.m_EffectType].Add(changeInfo);
            }
        }        
    }

    /// <summary>
    /// Waits its turn twice: until its entry is first in the stage queue, then until the shared
    /// instance of its type has ended elsewhere, plus one frame. It then links the instance to the
    /// stage, gives an occupy effect its invasion TID and plays. After the effect ends, it removes
    /// the head entry and deletes the stage's queue once it is empty. Two changes queued on one
    /// stage play one after the other, and two stages wanting the same type also take turns.
    /// </summary>
    IEnumerator CoPlayEffect(ChangeInfo changeInfo)
    {
        Stage stage = null;

        if (!m_StageObjectDicByTID.TryGetValue(changeInfo.m_OccupationStageTId, out stage))
        {
            yield break;
        }

        List<EffectInfo> effectInfos = null;
        if (!m_EffectPlayDic.TryGetValue(changeInfo.m_OccupationStageTId, out effectInfos))
        {
            yield break;
        }

        Effect effect = null;
        m_EffectInstanceDic.TryGetValue(changeInfo.m_EffectType, out effect);

        // Correct only because PlayOccupationEffect adds the entry right before starting this
        // coroutine.
        EffectInfo ownInfo = effectInfos[effectInfos.Count - 1];
        while (effectInfos.IndexOf(ownInfo) > 0)
        {
            yield return null;
        }

        while (!effect.IsEnd())
        {
            yield return null;
        }

        yield return null;

        EffectInfo effectInfo = effectInfos[0];

        effect.LinkStatge(stage as OccupationStage, changeInfo);
        effectInfo.m_Stage = stage as OccupationStage;

        OccupyEffect occupyEffect = effect as OccupyEffect;
        if (occupyEffect != null)
            occupyEffect.InvasionTId = changeInfo.m_InvasionTId;

        effectInfo.m_CoroutineList.Start(StartCoroutine(effect.CoPlay()));

		while(!effect.IsEnd())
		{
			yield return null;
		}
		if (effectInfos.Count > 0)
			effectInfos.RemoveAt(0);

		if(effectInfos.Count == 0)
			m_EffectPlayDic.Remove(changeInfo.m_OccupationStageTId);
			
		yield break;
    }

    /// <summary>
    /// A request for the type already shown is ignored, even when it carries new parameters.
    /// </summary>
    private void OpenSubWindow(SubWindowType type, params object[] param)
    {
        if (m_SubWindowType == type)
            return;
        m_SubWindowType = type;
        RefreshSubWindow(param);
    }

    /// <summary>
    /// Fades out whichever other window is visible and opens the chosen one; None fades out both.
    /// </summary>
    private void RefreshSubWindow(params object[] param)
    {
        if (m_SubWindowType == SubWindowType.InfoWindow)
        {
            if (m_AncientWindow.IsActive)
            {
                StartTweenAlpha(m_AncientWindow.gameObject, false);
            }
            m_InfoWindow.Open(param);
            StartTweenAlpha(m_InfoWindow.gameObject, true);
        }
        else if (m_SubWindowType == SubWindowType.AncientWindow)
        {
            if (m_InfoWindow.IsActive)
            {
                StartTweenAlpha(m_InfoWindow.gameObject, false);
            }
            m_AncientWindow.Open(param);
            StartTweenAlpha(m_AncientWindow.gameObject, true);
        }
        else
        {
            if (m_AncientWindow.IsActive)
            {
                StartTweenAlpha(m_AncientWindow.gameObject, false);
            }
            if (m_InfoWindow.IsActive)
            {
                StartTweenAlpha(m_InfoWindow.gameObject, false);
            }
        }
    }

	//점령 인포 UI 오픈
    private void OpenOccupationInfoWindow(OccupationStage occupationStage)
    {
        // The info window receives the stage state, its table row and the reward table for that
        // state. During the OccupationGrowth tutorial the step advances to SelectAttack.
        if (occupationStage == null)
            return;

        OpenSubWindow(SubWindowType.InfoWindow, occupationStage.State, occupationStage.Table, occupationStage.GetRewardTable());
		
		if( GameMgr.Tutorial.IsPlayTutorial( TutorialMgr.TutorialKind.OccupationGrowth ) )
			GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.SelectAttack);
    }

    /// <summary>
    /// The ancient window receives the event TID and the OccupationUI3 atlas.
    /// </summary>
    private void OpenOccupationAncientWindow(BattleIntrusionEvent eventInfo)
    {
        OpenSubWindow(SubWindowType.AncientWindow, eventInfo._Tid, m_UIAtlas[(int)AtlasType.OccupationUI3]);
    }

    private void CloseSW()
    {
        OpenSubWindow(SubWindowType.None, new object[]{});
        
    }

    /// <summary>
    /// Narrows the ancient window's event TID to a byte.
    /// </summary>
    public byte GetAncientEventTID()
    {
        return (byte)m_AncientWindow. m_EventTID;
    }

    /// <summary>
    /// Back first closes an open sub window, and closes the UI only when none is shown. During a
    /// tutorial only the SelectReturn step allows it.
    /// </summary>
    public override void Callback_Back()
    {
        if (GameMgr.Tutorial.IsPlayTutorial() && GameMgr.Tutorial.m_eBattleOccupationStep != TutorialMgr.BattleOccupationStep.SelectReturn)
        {
            return;
        }

        if (m_SubWindowType != SubWindowType.None)
        {
            OpenSubWindow(SubWindowType.None, new object[]{});
            return;
        }
        Close();
    }

    /// <summary>
    /// Sets the main UI's occupation delay flag and redraws its money display. Nothing happens if
    /// the main UI is not found.
    /// </summary>
    void SetOccupationDelay(bool occupationDelay)
    {
        MainUI mainUI = GameMgr.UI.Get("UIMain") as MainUI;
        if(mainUI != null)
        {
            mainUI.OccupationDelay = occupationDelay;
            mainUI.RefreshMoney(true);
        }
    }

    /// <summary>
    /// All stage markers, cloud sprites and effect sprites use the OccupationUI3 atlas, so this
    /// must run after the atlases are loaded in Open.
    /// </summary>
    void SetUIAtlas()
    {
        var it = m_StageObjectDicByTID.GetEnumerator();

        while (it.MoveNext())
        {
            it.Current.Value.SetAtlas(m_UIAtlas[(int)AtlasType.OccupationUI3]);
        }

        for (int i = 0; i < m_CloudSprite.Count; i++)
            m_CloudSprite[i].atlas = m_UIAtlas[(int)AtlasType.OccupationUI3];

        var enumerator = m_EffectInstanceDic.GetEnumerator();

        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.SetAtlas(m_UIAtlas[(int)AtlasType.OccupationUI3]);
        }
    }

    /// <summary>
    /// Refreshes the stage of the first event row with BattleType 11.
    /// </summary>
    public void RefreshAncientMap()
    {
        Dictionary<uint, TableBattleIntrusionEventData>.Enumerator iter = GameMgr.TableBattleIntrusionEvent.GetEnumerator();
        TableBattleIntrusionEventData find = null;
        while (iter.MoveNext())
        {
            if (iter.Current.Value.BattleType.Equals((byte)11))
            {
                find = iter.Current.Value;
                break;
            }
        }
        if (find != null)
        {
            RefreshBattleOccupation(find.OccupationTID);
        }
    }
    
	
    /// <summary>
    /// Shows the completion notice and stores a copy of the request in Schedule state in the player
    /// data, then redraws its stage and the request counter.
    /// </summary>
    void UpdateHeroRequestState(HeroRequest requestInfo)
    {        
        GameMgr.Message.NoticeMessageUI(UIMgr.GetString("&(UI_HEROQUEST_COMPLETIONNOTICE)"));

		//임시로직 : 서버 반영전 완료처리
		HeroRequest datas = new HeroRequest();
		
		datas.CopyMember(requestInfo);
		
		datas._State = (byte)HeroRequestState.Schedule;
		
		GameMgr.PcOwn.UpdateRequestState(datas);

		UpdateRequestInfo(datas._OccupationTid);
    }

	/// <summary>
	/// Hidden when the hero request option is off, or when the hall level row is missing or allows
	/// no requests. Otherwise the main label shows requests not in None state against
	/// HeroRequestCntMax, and the sub label shows the total number of stored requests.
	/// </summary>
	public void UpdateRequestInfoLabel()
	{
        bool isContent = Convert.ToBoolean(GameMgr.GameOption.GetContentsOption((int)ContentsOptionHeroRequestKind.Activate));

        if (!isContent)
        {
            UtilGameObject.SetActive(m_RequestInfo, false);
        }
        else
        {
            ushort hallLv = GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall);
            TablePcHallLvData tablePcHallLvData = GameMgr.TablePcHallLv.Get((byte)hallLv);
            if (tablePcHallLvData != null)
            {
                int maxReqCnt = tablePcHallLvData.HeroRequestCntMax;

                if (maxReqCnt == 0)
                {
                    UtilGameObject.SetActive(m_RequestInfo, false);
                }
                else
                {
                    int iReqCnt = GameMgr.PcOwn.m_BattleOccupationHeroReqDic.Count;
                    int iNowState = GameMgr.PcOwn.GetExceptStateRequest(HeroRequestState.None).Count;
                    m_RequestInfoLabel.text = UIMgr.GetString("MSG_HEROQUEST_PERFORMINGREQUEST", new object[] { iNowState, tablePcHallLvData.HeroRequestCntMax });
                    m_RequestSubInfoLabel.text = iReqCnt.ToString();
                    UtilGameObject.SetActive(m_RequestInfo, true);
                }
            }
            else
            {
                UtilGameObject.SetActive(m_RequestInfo, false);
            }
        }

	}
	/// <summary>
	/// Redraws the stage only when it has occupation data, then always updates the counter.
	/// </summary>
	public void UpdateRequestInfo(UInt32 occupationTid)
	{
		if(GameMgr.PcOwn.m_BattleOccupationInfoDic.ContainsKey(occupationTid))
		{
			RefreshBattleOccupation(occupationTid);
		}
		UpdateRequestInfoLabel();
	}
	
	/// <summary>
	/// Ignores a null request or one whose stage has no occupation data. Hall markers fail the cast
	/// and are skipped.
	/// </summary>
	public void RefreshRequestInfo(HeroRequest heroReauest)
	{
        if (null == heroReauest)
           return;

        BattleOccupation battleOccupation = null;
        if (GameMgr.PcOwn.m_BattleOccupationInfoDic.TryGetValue(heroReauest._OccupationTid, out battleOccupation) == false)
        {
            return;
        }
        OccupationStage stage = m_StageObjectDicByTID[battleOccupation._Tid] as OccupationStage;
        if (stage != null)
			stage.RefreshProcessingHeroIcon(heroReauest._HeroTid);
    }
    #endregion Function
}
