/*
 * A modal wait indicator for server traffic: a back panel blocks the UI underneath, a sprite
 * spins, and an optional black screen fades in. When reconnect is requested, it checks once a
 * second and restarts the game once the wait exceeds the connection's no-response time. Awake
 * finds the children by name, and Open takes exactly two parameters: a BGType and a bool.
 */
using UnityEngine;
using System.Collections;

public class WaitIndicatorUI : WrapUIBase
{
    #region [Member Object]
    GameObject m_Sprite;            // 서버 통신중 표현 되는 큐브 스프라이트
    GameObject m_BackPanel;         // 부모 UI의 조작을 막기 위한 Panel
    UISprite m_BgBlack;             // 마지막 접속대기 시 보여질 블랙화면

    Coroutine m_coRotate;           // 회전 처리 코루틴
    Coroutine m_coBlack;            // 블랙화면 조절 코루틴


    const float m_fBlackTime = 1f;  // 블랙화면 조절 시간

    #endregion

    #region [Member Value]
    // 외부 지정 인자
    public enum BGType
    {
        None,
        Black,
    }

    float m_fStartTime;
    bool m_bReconnect;

    #endregion

    #region [Open/Close - Invoke_Retry/CoAction/TweenAction]
    /// <summary>
    /// param[0] must be a BGType and param[1] a bool, or the casts throw. Coroutines start only
    /// while their handle is null, so opening again while already open keeps the current ones
    /// running.
    /// </summary>
    public override bool Open(params object[] param)
    {
        if (param.Length != 2)
        {
            return false;
        }

        if (false == base.Open(param) )
        {
            return false;
        }

        BGType type = (BGType)param[0];
        m_bReconnect = (bool)param[1];

        m_Sprite.transform.localRotation = Quaternion.Euler(Vector3.zero);

        // 블랙화면 On/Off 조절
        UtilGameObject.SetActive(m_BgBlack, type == BGType.Black);
        if (null == m_coBlack && type == BGType.Black)
        {
            m_coBlack = StartCoroutine(CoBlack());
        }

        if (null == m_coRotate)
        {
            m_coRotate = StartCoroutine(CoRotate());
        }

        // The timer starts only if it is not already repeating. The first check runs immediately,
        // then once every second.
        if (false == IsInvoking("Invoke_Retry") && m_bReconnect)
        {
            m_fStartTime = Time.realtimeSinceStartup;
            InvokeRepeating("Invoke_Retry", 0, 1f);
        }

        return true;
    }
    /// <summary>
    /// Clears the coroutine handles so the next Open starts fresh ones, and stops the retry timer.
    /// </summary>
    public override bool Close()
    {
        if (false == base.Close())
        {
            return false;
        }

        if (null != m_coRotate)
        {
            m_coRotate = null;
        }

        if (null != m_coBlack )
        {
            m_coBlack = null;
        }

        if (IsInvoking("Invoke_Retry") )
        {
            CancelInvoke("Invoke_Retry");
        }


        return true;
    }

    void Invoke_Retry()
    {
        // Elapsed time is rounded to whole seconds, so 10.6 counts as 11.
        int Total_Sec = Mathf.RoundToInt(Time.realtimeSinceStartup - m_fStartTime);
        Debug.LogFormat("WaitIndicating : {0}", Total_Sec);

        if (Total_Sec > GameMgr.Connection.NoResponseTime)
        {
            Singleton<GameMgr>.Instance.RestartGame();
            // Resetting the start time means another restart needs a further full no-response
            // period.
            m_fStartTime = Time.realtimeSinceStartup;
        }
    }

    // 회전 처리
    IEnumerator CoRotate()
    {
        while (true)
        {
            m_Sprite.transform.Rotate(Vector3.forward, -30f);

            // Turns -30 degrees about every 0.033 seconds, a stepped spin of roughly 900 degrees
            // per second.
            yield return new WaitForSeconds(0.033f);
        }
    }

    // 블랙화면
    IEnumerator CoBlack()
    {
        m_BgBlack.alpha = 0f;

        float fTime = 0f;
        while (fTime < m_fBlackTime)
        {
            m_BgBlack.alpha = Mathf.Lerp(0f, 1f, fTime / m_fBlackTime);

            fTime += Time.smoothDeltaTime;

            yield return null;
        }
        // The loop can stop short of 1, so alpha is set to full here.
        m_BgBlack.alpha = 1f;
    }

    #endregion

    #region [Unity - Awake/InitData]
    /// <summary>
    /// Missing BackPanel, BGBlack or Sprite children throw here. The black screen starts hidden
    /// until Open asks for it.
    /// </summary>
    void Awake()
    {
        Init("UIWaitIndicator", false);


        m_BackPanel = m_Transform.Find("BackPanel").gameObject;
        m_BgBlack = m_Transform.Find("BGBlack").GetComponent<UISprite>();
        m_Sprite = m_Transform.Find("Sprite").gameObject;

        m_BgBlack.gameObject.SetActive(false);
    }

    public override void InitData()
    {
        base.InitData();

        // No alpha tween on open or close, and the open and close sounds are muted.
        m_UseAlphaTween = false;
        MuteUIOpenCloseSound(true);
    }
    #endregion
}
