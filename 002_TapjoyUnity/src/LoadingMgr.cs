/*
 * Drives the loading screen: a fade overlay and a two-door loading UI, both created from prefabs
 * in Awake under this object. Closing plays the doors' alpha tweens forward; opening plays the
 * position tweens forward and the alpha tweens in reverse. Each time the left door's alpha tween
 * finishes, m_ClosedDoor flips, and the door coroutines poll that flag. StartLoadScene,
 * CoLoadScene and CompleteLoadScene move m_LoadState from Start through Doing and Complete to Max,
 * and IsDone reports Max as finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class LoadingMgr : MonoBehaviour
{
    public enum LoadState
    {
        Start = 0,
        Doing,
        Complete,
        Max,
    }

    /// <summary>
    /// Max doubles as the idle state, so the manager reports done before any load starts.
    /// </summary>
    public LoadState m_LoadState = LoadState.Max;

    GameObject m_FadeGameObject = null;
    public Fade m_Fade = null;
    GameObject m_LoadingUI = null;
    UISprite m_LoadingGauge = null;
    UISprite m_LoadingRaceSprite = null;
    UILabel m_TipLabel = null;

    /// <summary>
    /// In both arrays, index 0 is the left door and index 1 the right door.
    /// </summary>
    TweenPosition[] m_TweenPositions = new TweenPosition[2];
    TweenAlpha[] m_TweenAlphas = new TweenAlpha[2];

    /// <summary>
    /// m_Closing changes as soon as CloseDoor or OpenDoor is called, while m_ClosedDoor changes
    /// only when the left door's tween ends.
    /// </summary>
    private bool m_ClosedDoor = false;
    private bool m_Closing = false;

    private int m_LoadingCount = 0;
    private int m_LoadingMaxCount = 0;

    void Awake()
    {
        m_FadeGameObject = GameMgr.Resource.LoadPrefab("Prefab/GameObject/", "Fade", ResourceMgr.Type.Max);
        m_FadeGameObject.transform.parent = this.gameObject.transform;
        m_Fade = m_FadeGameObject.GetComponentInChildren<Fade>();
        m_FadeGameObject.layer = InputMgr.s_LayerUI;
        m_FadeGameObject.SetActive(false);

        m_LoadingUI = GameMgr.Resource.LoadPrefab("Prefab/UI/", "LoadingUI", ResourceMgr.Type.Max);
        m_LoadingUI.transform.parent = this.gameObject.transform;
        m_LoadingUI.layer = InputMgr.s_LayerUI;
        m_LoadingUI.SetActive(false);

        // These Find paths must match the LoadingUI prefab's hierarchy, otherwise GetComponent is
        // called on a null Transform and throws.
        m_LoadingGauge = m_LoadingUI.transform.Find("ScreenArea/RightDoor/Gauge/Base").GetComponent<UISprite>();
        m_LoadingRaceSprite = m_LoadingUI.transform.Find("ScreenArea/RightDoor/RaceImg").GetComponent<UISprite>();

        m_TweenPositions[0] = m_LoadingUI.transform.Find("ScreenArea/LeftDoor").GetComponent<TweenPosition>();
        m_TweenPositions[1] = m_LoadingUI.transform.Find("ScreenArea/RightDoor").GetComponent<TweenPosition>();

        m_TweenAlphas[0] = m_LoadingUI.transform.Find("ScreenArea/LeftDoor").GetComponent<TweenAlpha>();
        m_TweenAlphas[1] = m_LoadingUI.transform.Find("ScreenArea/RightDoor").GetComponent<TweenAlpha>();

        m_TipLabel = m_LoadingUI.transform.Find("ScreenArea/Tip").GetComponent<UILabel>();

        // EventDelegate finds the callback by method name, so renaming
        // Callback_LeftDoorTweenFinished stops m_ClosedDoor from being updated.
        m_TweenAlphas[0].SetOnFinished(new EventDelegate(this, "Callback_LeftDoorTweenFinished"));
    }

    public bool IsDone()
    {
        return m_LoadState == LoadState.Max ? true : false;
    }

    public void SetLoadingMaxCount(int max)
    {
        m_LoadingMaxCount = max;
    }

    public void AddLoadingMaxCount(int add)
    {
        m_LoadingMaxCount += add;
    }

    public void UpdateLoadingCount()
    {
        // 프리팹 생성은 된 후라 체크 꼭 해줌
        if (!m_LoadingGauge && m_LoadingMaxCount > 0)
            return;

        if (m_LoadingMaxCount == 0)
            return;

        m_LoadingGauge.fillAmount = (float)(++m_LoadingCount) / (float)m_LoadingMaxCount;
    }

    public bool IsLoadCompleted()
    {
        // With no max set, both counts are 0 and this reports complete.
        return m_LoadingCount == m_LoadingMaxCount;
    }

    public void AddCloseDoorOnFinishedEvent(EventDelegate del)
    {
        m_TweenAlphas[0].AddOnFinished(del);
    }

    public void ReleaseCloseDoorOnFinishedEvent(EventDelegate del)
    {
        m_TweenAlphas[0].RemoveOnFinished(del);
    }

    public void CloseDoor()
    {
        // A repeated close only shows an error box and still replays the close.
        if (m_Closing)
        {
            GameMgr.Message.SimpleMsgBox("Error", "Already Close Door");
        }

        m_LoadingUI.SetActive(true);
        m_TipLabel.gameObject.SetActive(true);
        m_TipLabel.trueTypeFont = GameMgr.Resource.m_FontDefault;
        // 신규 생성일 경우 설굑 설명 노출
        if (GameMgr.Proc.m_TempProcInfo.m_FirstCreatePc)
        {
            m_TipLabel.text = UIMgr.GetString("MSG_LOADING_NEW");
        }
        else
        {
            // Random.Range with int arguments excludes the upper bound, so this picks one of
            // MSG_LOADING_TIP1 to MSG_LOADING_TIP4.
            m_TipLabel.text = UIMgr.GetString("MSG_LOADING_TIP" + Random.Range(1, 5));
        }

        for (int i = 0; i < 2; ++i)
        {
            // Position tweens go back to their start, the pose that OpenDoor later plays forward
            // from. The alpha tweens play forward, and the end of the left one sets m_ClosedDoor.
            m_TweenPositions[i].ResetToBeginning();
            m_TweenAlphas[i].PlayForward();
        }
        m_Closing = true;
    }

    public IEnumerator CoCloseDoor()
    {
        CloseDoor();
        // Checks once per frame until the left door's callback reports the doors closed.
        while (m_ClosedDoor == false)
        {
            yield return null;
        }
    }

    public void OpenDoor()
    {
        if (m_Closing == false)
        {
            GameMgr.Message.SimpleMsgBox("Error", "Already Open Door");
        }

        m_LoadingUI.SetActive(true);
        m_TipLabel.gameObject.SetActive(false);

        for (int i = 0; i < 2; ++i)
        {
            m_TweenPositions[i].PlayForward();
            // When the reversed alpha tween finishes, the left door's callback fires again,
            // flipping m_ClosedDoor back to false and resetting the loading UI.
            m_TweenAlphas[i].PlayReverse();
        }
        m_Closing = false;

        if (GameMgr.Sound != null)
        {
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Loading, 0.1f);
        }
    }

    public IEnumerator CoOpenDoor()
    {
        OpenDoor();
        while (m_ClosedDoor == true)
        {
            yield return null;
        }
    }

    public IEnumerator StartFade(float fTime, bool bEndActive)
    {
        m_Fade.SetFadeOut(fTime, bEndActive);
        while (m_Fade.IsFadeing())
            yield return null;
    }

    public IEnumerator EndFade(float fTime, bool bEndActive)
    {
        // Waits for any fade still running before starting the fade-in, so the two never overlap.
        while (m_Fade.IsFadeing())
            yield return null;

        m_Fade.SetFadeIn(fTime, bEndActive);
        while (m_Fade.IsFadeing())
            yield return null;
    }

    public IEnumerator CoLoadScene(string sceneName, List<int> listAddAssetBundle)
    {
        m_LoadState = LoadState.Doing;

        // Single mode replaces all loaded scenes; yielding the AsyncOperation resumes this
        // coroutine once the load completes.
        AsyncOperation sync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
        while (!sync.isDone)
        {
            yield return sync;
        }

        // 동일 Scene Load시 사용되는 AssetBundle을 병합시켜줌 - 호출 전에 addressable 까지 On Demand로 Load 필요함
        if (listAddAssetBundle != null)
        {
            for (int i = 0; i < listAddAssetBundle.Count; i++)
            {
                AssetBundleProxy assetBundleProxy = GameMgr.Resource.GetAssetBundleProxy(listAddAssetBundle[i]);
                if (assetBundleProxy == null)
                {
                    // A missing proxy ends the coroutine here, leaving m_LoadState at Doing.
                    yield break;
                }

                IEnumerator ret = assetBundleProxy.CoLoadAssetBundle();
                // The nested coroutine is stepped by hand rather than started, so its last yielded
                // value stays in ret.Current and is read as the loaded AssetBundle.
                while (ret.MoveNext())
                {
                    yield return ret.Current;
                }
                AssetBundle assetBundle = ret.Current as AssetBundle;

                string[] arrPath = assetBundle.GetAllScenePaths();
                // Only the first scene path in each bundle is loaded, additively on top of the
                // main scene.
                sync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Path.GetFileNameWithoutExtension(arrPath[0]), UnityEngine.SceneManagement.LoadSceneMode.Additive);
                while (!sync.isDone)
                {
                    yield return sync;
                }
            }
        }
        m_LoadState = LoadState.Complete;
    }

    public void DecideRaceEmblem(RaceType raceType)
    {
        // None and Max have no emblem of their own, so they fall back to HUMAN.
        if (raceType == RaceType.Max || raceType == RaceType.None)
        {
            raceType = RaceType.HUMAN;
        }

        for (int i = (int)RaceType.HUMAN; i < (int)RaceType.Max; ++i)
        {
            // Enables only the effect child whose number equals the race value, so every race from
            // HUMAN up to Max needs a child named with its number.
            m_LoadingRaceSprite.transform.Find(string.Format("FX_RaceEffect_{0}", i)).gameObject.SetActive(i == (int)raceType);
        }

        // The icon name is built from the enum name, so enum names must match sprite names in the
        // loading atlas.
        string raceName = "Loading_" + raceType.ToString();

        GameMgr.Icon.SetIcon(m_LoadingRaceSprite, IconMgr.Type.Loading, raceName);
    }

    public IEnumerator StartLoadScene(ProcBase.Type type)
    {
        m_LoadState = LoadState.Start;
        // Only Game shows the closing doors with a race emblem; RaceCreate uses a one-second
        // fade-out, and other types do nothing here.
        if (type == ProcBase.Type.Game)
        {
            DecideRaceEmblem((RaceType)GameMgr.Proc.m_TempProcInfo.m_PcBaseInfo._Race);


            CloseDoor();
            while (m_ClosedDoor == false)
            {
                yield return null;
            }
        }
        else if (type == ProcBase.Type.RaceCreate)
        {
            m_Fade.SetFadeOut(1.0f, false);
            while (m_Fade.IsFadeing())
            {
                yield return null;
            }
        }
        yield break;
    }

    public IEnumerator CompleteLoadScene(ProcBase.Type type)
    {
        // Max is set only after the doors have opened or the fade-in has ended, so IsDone stays
        // false until then.
        yield return StartCoroutine(EndSceneLoading(type));
        m_LoadState = LoadState.Max;
    }

    IEnumerator EndSceneLoading(ProcBase.Type type)
    {
        if (type == ProcBase.Type.Game)
        {
            yield return StartCoroutine(CoOpenDoor());
        }
        else if (type == ProcBase.Type.RaceCreate)
        {
            m_Fade.SetFadeIn(1.0f, true);
            while (m_Fade.IsFadeing())
            {
                yield return null;
            }
        }
        yield break;
    }

    void ResetLoadingProcess()
    {
        // Clearing both counts makes the next load start its gauge from zero.
        m_LoadingUI.SetActive(false);
        m_LoadingGauge.fillAmount = 0.0f;
        m_LoadingCount = 0;
        m_LoadingMaxCount = 0;
    }

    public void Callback_LeftDoorTweenFinished()
    {
        // The same callback runs at the end of both closing and opening, so the flag alternates
        // between closed and open.
        m_ClosedDoor = !m_ClosedDoor; // 다시 상태를 반대로 돌림
        if (m_ClosedDoor == false)
        {
            ResetLoadingProcess();
        }
    }

    public bool IsClosed()
    {
        return m_ClosedDoor;
    }

    public void AssembleLoadingUI()
    {
        Transform leftDoor = m_LoadingUI.transform.Find("ScreenArea/LeftDoor");
        UISprite sprite = leftDoor.GetComponent<UISprite>();
        // The doors, decorations and gauge take their sprites from the loading atlas at runtime,
        // replacing whatever the prefab set.
        sprite.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Loading);
        sprite.spriteName = "LoadingDoor";

        Transform rightDoor = m_LoadingUI.transform.Find("ScreenArea/RightDoor");
        sprite = rightDoor.GetComponent<UISprite>();
        sprite.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Loading);
        sprite.spriteName = "LoadingDoor";

        UISprite[] decoSprites = rightDoor.Find("DecoImg").GetComponentsInChildren<UISprite>();
        int decoCount = decoSprites.Length;
        // Integer halving puts the smaller half first: with 5 decorations, 2 get Loading_Deco01
        // and 3 get Loading_Deco02.
        int half = decoCount / 2;
        int i = 0;
        for (; i < half; ++i)
        {
            decoSprites[i].atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Loading);
            decoSprites[i].spriteName = "Loading_Deco01";
        }
        for (; i < decoCount; ++i)
        {
            decoSprites[i].atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Loading);
            decoSprites[i].spriteName = "Loading_Deco02";
        }
        sprite = rightDoor.Find("Gauge").GetComponent<UISprite>();
        sprite.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Loading);
        sprite.spriteName = "Loading_Gaugebase";
        sprite = rightDoor.Find("Gauge/Base").GetComponent<UISprite>();
        sprite.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Loading);
        sprite.spriteName = "Loading_GaugeBar";
    }
}
