/*
 * Places a floating name label, a gather-timer bar and an optional worker-requirement panel over
 * one gatherable object, and converts the object's HUD anchor points into UI coordinates each time
 * it is updated. InitHUD must run first: it gets the objects from the shared GatherHUD manager,
 * hides them and caches their transforms and widgets, which every later method reads. The public
 * UpdateHUD looks up the object's GatherInfo and hands it to the private layout routine, which
 * shows and positions the widgets by gather state. The SetActive methods and DestroyHUD toggle or
 * release the same three root objects.
 */
using UnityEngine;

/// <summary>
/// Each instance owns its own label and bar objects, so DestroyHUD is needed to remove them from
/// the scene.
/// </summary>
public class GatherHUDInstance {
        UnityEngine.GameObject  NameLabelObject;
        Transform               NameLabelTransform;
        UILabel                 NameLabel;

        UnityEngine.GameObject  GatherTimeBarObject;
        Transform               GatherTimeBarTransform;
        UISprite                GatherTimeSprite;
        UISprite                GatherTypeIcon;
        UILabel                 GatherTimeLabel;

        /// <summary>
        /// The worker panel is optional: InitHUD caches its children only when this object is set,
        /// and every later use checks it first.
        /// </summary>
        UnityEngine.GameObject  ReqWorkerObject;    // 건물용
        Transform               ReqWorkerTransform; // 건물용
        UILabel                 ReqWorkerCountLabel;    // 건물용
        UISprite                ReqWorkerCountProgress; // 건물용
        UILabel                 ReqWorkerTimeLabel;     // 건물용
        UISprite                ReqWorkerTimeProgress;  // 건물용
        /// <summary>
        /// Assigned nowhere in the code shown.
        /// </summary>
        string  m_UniqueCreatueName;

        /// <summary>
        /// Starts at Max until InitHUD stores the real type, which the private UpdateHUD then uses
        /// to pick the action-menu HUD.
        /// </summary>
        GatherType      m_Type = GatherType.Max;

        /// <summary>
        /// Indexed by the byte value of the GatherType given to InitHUD, so that value must be 0, 1
        /// or 2 or the lookup throws.
        /// </summary>
        static readonly string[] s_GatherTypeIcon = {
            "RoleMenu_hunt",
            "RoleMenu_Remove",
            "Mapflag",
        };

        public GatherHUDInstance() {}

        /// <summary>
        /// Each reference is set to null after Destroy, so a second call, or a call before InitHUD,
        /// skips all three blocks.
        /// </summary>
        public void     DestroyHUD() {
                if( NameLabelObject ) {
                        GameObject.Destroy(NameLabelObject);
                        NameLabelObject = null;
                }
                if( GatherTimeBarObject ) {
                        GameObject.Destroy(GatherTimeBarObject);
                        GatherTimeBarObject = null;
                }
                if( ReqWorkerObject ) {
                        GameObject.Destroy(ReqWorkerObject);
                        ReqWorkerObject = null;
                }
        }
        // Initialize
        public void     InitHUD(string UIName, GatherType type) {
                m_Type = type;
                // The manager fills both refs, and the lines below dereference them without a
                // check, so this call must produce both objects.
                GameMgr.ProcGame.m_GatherHUD.MakeGatherInfo(ref NameLabelObject, ref GatherTimeBarObject);

                // Name
                NameLabelObject.SetActive(false);
                NameLabelTransform = NameLabelObject.transform;
                NameLabel = NameLabelObject.GetComponent<UILabel>();
                NameLabel.text = UIName;

                // Time
                GatherTimeBarObject.SetActive(false);
                GatherTimeBarTransform = GatherTimeBarObject.transform;
                GatherTimeSprite = GatherTimeBarObject.GetComponent<UISprite>();
                // The bar prefab must have children named Icon and TimeLabel, or Find returns null
                // and GetComponent throws.
                GatherTypeIcon = GatherTimeBarTransform.Find("Icon").GetComponent<UISprite>();
                GatherTypeIcon.spriteName = s_GatherTypeIcon[(byte)type];
                GatherTimeLabel = GatherTimeBarTransform.Find("TimeLabel").GetComponent<UILabel>();

                // ReqWorker
                if( ReqWorkerObject ) {
                        ReqWorkerTransform = ReqWorkerObject.transform;
                        Transform transform = ReqWorkerTransform.Find("Count");
                        ReqWorkerCountLabel = transform.GetComponent<UILabel>();
                        ReqWorkerCountProgress = transform.Find("Progress").GetComponent<UISprite>();
                        transform = ReqWorkerTransform.Find("Time");
                        ReqWorkerTimeLabel = transform.GetComponent<UILabel>();
                        ReqWorkerTimeProgress = transform.Find("Progress").GetComponent<UISprite>();
                }
        }
        // HUD Update
        public void     UpdateHUD(TableObjectData tblObjectData, ushort id, bool selected, Vector3 hudTop, Vector3 hudBottom, Vector3 hudScale, Vector3 hudMenuScale) {
                // In battle mode the HUD is left as it is and is not moved.
                if( GameMgr.ProcGame.IsMode(ProcGame.Step.BattleMode) ) return;
                GatherInfo gInfo = GameMgr.Gather.GetGatherInfo(tblObjectData.Type, id);
                // With no gather record the widgets keep their last position and visibility.
                if( gInfo == null ) return;

                // GridX is cut to an int and later sets how far the action menu drops below
                // hudBottom.
                UpdateHUD(gInfo, selected, (int)tblObjectData.GridX, hudTop, hudBottom, hudScale, hudMenuScale);
        }
        /// <summary>
        /// Same layout as the private UpdateHUD, but the name height comes from the HUDNamePos
        /// setting rather than label heights. It writes only the timer text and never shows or
        /// moves the time bar.
        /// </summary>
        void UpdateHUDStructure(GatherInfo gInfo, bool selected, Vector3 hudTop, Vector3 hudBottom, Vector3 hudScale, Vector3 hudMenuScale) {
                AnchorScript anchor = GameMgr.UI.m_AnchorScript;
                float screenX = anchor.m_Screen_HalfVector.x;
                float screenY = anchor.m_Screen_HalfVector.y;
                float screenZ = anchor.m_Screen_HalfVector.z;
                Vector3 pos = Vector3.zero;
                // Shifting by the half-screen vector turns a position measured from the screen
                // corner into one measured from the screen centre, which the UI anchor uses.
                pos.x = hudTop.x - screenX;
                pos.z = hudTop.z - screenZ;

                float namePos = GameMgr.GameSetting.HUDNamePos;
                GatherState state = (GatherState)gInfo.m_StateFlag;
                // 채집중 결과 보여주기
                if( state == GatherState.Gathering ) {
                        if( NameLabelObject.activeSelf == false ) {
                                NameLabelObject.SetActive(true);
                        }

                        pos.y = hudTop.y + namePos * hudMenuScale.y - screenY;
                        NameLabelTransform.localPosition = pos;
                        NameLabelTransform.localScale = hudScale;
                        
                        if( gInfo.m_CanStarted == true ) {
                                // Difference of the two times, clamped at 0 so a negative value
                                // shows as 0 and not a negative time.
                                int left = Mathf.Max(0, (int)(gInfo.m_GatherTime - gInfo.m_GatherLeftTime));
                                GatherTimeLabel.text = UIMgr.SecToTimeText(left);
                        }
                }
                // 작업 선택하기
                if( selected ) {
                        GatherHUD mgr = GameMgr.ProcGame.m_GatherHUD;
                        if( mgr == null ) return;

                        GatherHUD.BaseHUD option = mgr.GetHUD(GatherType.Structure);

                        // The menu offset is fixed at twice HUDMenuPos; the other variants
                        // multiply by gridX.
                        pos.y = hudBottom.y - hudMenuScale.x * GameMgr.GameSetting.HUDMenuPos*2f - screenY;
                        // The shared menu HUD for the type is moved here, so the last selected
                        // instance to update sets where it appears.
                        option.SetStateTransform(state, pos, hudMenuScale);

                        // 채집 가능상태만 수치 조절
                        if( state == GatherState.Possible ) {
                                // 선택될때는 위치 조정
                                pos.y = hudTop.y + namePos * hudMenuScale.y - screenY;
                                NameLabelTransform.localPosition = pos;
                                NameLabelTransform.localScale = hudScale;
                        }
                }
        }
        /// <summary>
        /// Same as the private UpdateHUD except that the menu HUD is always the Creature one rather
        /// than m_Type.
        /// </summary>
        void UpdateHUDCreature(GatherInfo gInfo, bool selected, int gridX, Vector3 hudTop, Vector3 hudBottom, Vector3 hudScale, Vector3 hudMenuScale) {
                AnchorScript anchor = GameMgr.UI.m_AnchorScript;
                float screenX = anchor.m_Screen_HalfVector.x;
                float screenY = anchor.m_Screen_HalfVector.y;
                float screenZ = anchor.m_Screen_HalfVector.z;
                Vector3 pos = Vector3.zero;
                pos.x = hudTop.x - screenX;
                pos.z = hudTop.z - screenZ;

                GatherState state = (GatherState)gInfo.m_StateFlag;
                // 채집중 결과 보여주기
                if( state == GatherState.Gathering ) {
                        if( NameLabelObject.activeSelf == false ) {
                                NameLabelObject.SetActive(true);
                        }
                        // 크기별 위치값
                        float barsize = GatherTimeSprite.height;
                        float timesize = GatherTimeLabel.height;
                        float namesize = NameLabel.height;
                        // Example: bar 20, time label 30 and name 25 give a size of 75 when the
                        // timer runs, so with hudScale.y 1 the name sits 75 units above hudTop; if
                        // the timer has not started only the name's own 25 is used.
                        float size = gInfo.m_CanStarted ? (barsize + timesize + namesize) : namesize;
                        pos.y = hudTop.y + size * hudScale.y - screenY;
                        NameLabelTransform.localPosition = pos;
                        NameLabelTransform.localScale = hudScale;

                        if( gInfo.m_CanStarted == true ) {
                                int left = Mathf.Max(0, (int)(gInfo.m_GatherTime - gInfo.m_GatherLeftTime));
                                GatherTimeLabel.text = UIMgr.SecToTimeText(left);




                                if( GatherTimeBarObject.activeSelf == false ) {
                                        GatherTimeBarObject.SetActive(true);
                                }
                                // With the same numbers, 75 - 25 - 30 + 15 = 35, so the bar sits
                                // 35 units above hudTop, below the name label.
                                pos.y = hudTop.y + (size - namesize - timesize + 15f) * hudScale.y - screenY;
                                GatherTimeBarTransform.localPosition = pos;
                                GatherTimeBarTransform.localScale = hudScale;
             
                                if( GatherTimeSprite ) {
                                        // Example: m_GatherTime 60 and m_GatherLeftTime 45 give
                                        // left 15 and a fill of 15/60 = 0.25.
                                        GatherTimeSprite.fillAmount = left / (float)gInfo.m_GatherTime;
                                }
                        }
                }
                // 작업 선택하기
                if( selected ) {
                        GatherHUD mgr = GameMgr.ProcGame.m_GatherHUD;
                        if( mgr == null ) return;

                        GatherHUD.BaseHUD option = mgr.GetHUD(GatherType.Creature);

                        // Example: HUDMenuPos 10, hudMenuScale.x 1 and gridX 3 put the menu 30
                        // units below hudBottom.
                        pos.y = hudBottom.y - hudMenuScale.x * GameMgr.GameSetting.HUDMenuPos * gridX - screenY;
                        option.SetStateTransform(state, pos, hudMenuScale);

                        // 채집 가능상태만 수치 조절
                        if( state == GatherState.Possible ) {
                                // 선택될때는 위치 조정
                                pos.y = hudTop.y + NameLabel.height * hudScale.y - screenY;
                                NameLabelTransform.localPosition = pos;
                                NameLabelTransform.localScale = hudScale;
                        }
                }
        }
        /// <summary>
        /// Widgets are only ever shown here, never hidden; hiding goes through the SetActive
        /// methods. Needs InitHUD to have run, since it reads the cached transforms, widgets and
        /// m_Type.
        /// </summary>
        void UpdateHUD(GatherInfo gInfo, bool selected, int gridX, Vector3 hudTop, Vector3 hudBottom, Vector3 hudScale, Vector3 hudMenuScale) {
                AnchorScript anchor = GameMgr.UI.m_AnchorScript;
                float screenX = anchor.m_Screen_HalfVector.x;
                float screenY = anchor.m_Screen_HalfVector.y;
                float screenZ = anchor.m_Screen_HalfVector.z;
                Vector3 pos = Vector3.zero;
                pos.x = hudTop.x - screenX;
                pos.z = hudTop.z - screenZ;

                GatherState state = (GatherState)gInfo.m_StateFlag;
                // 채집중 결과 보여주기
                if( state == GatherState.Gathering ) {
                        if( NameLabelObject.activeSelf == false ) {
                                NameLabelObject.SetActive(true);
                        }
                        // 크기별 위치값
                        float barsize = GatherTimeSprite.height;
                        float timesize = GatherTimeLabel.height;
                        float namesize = NameLabel.height;
                        // The name is stacked on the bar and time label only while the timer runs;
                        // otherwise it sits just its own height above hudTop.
                        float size = gInfo.m_CanStarted ? (barsize + timesize + namesize) : namesize;
                        pos.y = hudTop.y + size * hudScale.y - screenY;
                        NameLabelTransform.localPosition = pos;
                        NameLabelTransform.localScale = hudScale;

                        if( gInfo.m_CanStarted == true ) {
                                int left = Mathf.Max(0, (int)(gInfo.m_GatherTime - gInfo.m_GatherLeftTime));
                                GatherTimeLabel.text = UIMgr.SecToTimeText(left);




                                if( GatherTimeBarObject.activeSelf == false ) {
                                        GatherTimeBarObject.SetActive(true);
                                }
                                // The extra 15 units scale with hudScale.y like the widget
                                // heights, so the gap keeps its proportion at any zoom.
                                pos.y = hudTop.y + (size - namesize - timesize + 15f) * hudScale.y - screenY;
                                GatherTimeBarTransform.localPosition = pos;
                                GatherTimeBarTransform.localScale = hudScale;
             
                                if( GatherTimeSprite ) {
                                        // The fill uses the same clamped value as the text, so the
                                        // bar and the label always agree.
                                        GatherTimeSprite.fillAmount = left / (float)gInfo.m_GatherTime;
                                }
                        }
                }
                // 작업 선택하기
                if( selected ) {
                        GatherHUD mgr = GameMgr.ProcGame.m_GatherHUD;
                        // Returning here skips only the menu; the gathering widgets above have
                        // already been placed for this frame.
                        if( mgr == null ) return;

                        // The menu HUD is shared across instances through the manager and is
                        // picked by the type stored in InitHUD.
                        GatherHUD.BaseHUD option = mgr.GetHUD(m_Type);

                        pos.y = hudBottom.y - hudMenuScale.x * GameMgr.GameSetting.HUDMenuPos * gridX - screenY;
                        // The manager's HUD picks its look from the state, so the same call places
                        // menus for any state.
                        option.SetStateTransform(state, pos, hudMenuScale);

                        // 채집 가능상태만 수치 조절
                        if( state == GatherState.Possible ) {
                                // 선택될때는 위치 조정
                                pos.y = hudTop.y + NameLabel.height * hudScale.y - screenY;
                                NameLabelTransform.localPosition = pos;
                                NameLabelTransform.localScale = hudScale;
                        }
                }
        }
        public void     SetActiveHUD(bool active) {
                // Practice battles block only showing; a call with false still hides all three
                // parts.
                if( active == true && GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Practice ) return;
                SetActiveNameLabel(active);
                SetActiveTimeBar(active);
                SetActiveReqWorker(active);
        }
        public void     SetActiveNameLabel(bool active) {
                // The Unity null check also fails on destroyed objects, and comparing activeSelf
                // first avoids calling SetActive when nothing changes.
                if( NameLabelObject && (NameLabelObject.activeSelf != active) ) {
                        NameLabelObject.SetActive(active);
                }
        }
        public void     SetActiveTimeBar(bool active) {
                // Safe to call before InitHUD or after DestroyHUD, since a missing object is
                // skipped.
                if( GatherTimeBarObject && (GatherTimeBarObject.activeSelf != active) ) {
                        GatherTimeBarObject.SetActive(active);
                }
        }
        public void     SetActiveReqWorker(bool active) {
                // Often a no-op, because InitHUD does not create this panel and only wires it up
                // if it is already set.
                if( ReqWorkerObject && (ReqWorkerObject.activeSelf != active) ) {
                        ReqWorkerObject.SetActive(active);
                }
        }
}
