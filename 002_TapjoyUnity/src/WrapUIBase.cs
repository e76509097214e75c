/*
 * Base window that adds one-time lazy setup, registration with GameMgr.UI, full-screen mode and an
 * optional alpha fade on open and close. Open runs InitData the first time, then UIBase.Open, adds
 * the name to the UI list and fades in; Close reverses the steps. With m_UseAlphaTween,
 * m_OpenWindows and m_CloseWindows hold the panels that are mid-fade until their coroutine ends,
 * and Open and Close consult these lists to refuse repeated requests or to cut a fade short.
 * Subclasses override InitData and FinishTweenAlpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WrapUIBase : UIBase
{
	protected bool			m_bInit					= false;
	protected bool			m_bIsFullScreenUI		= false;

	protected bool			m_bPlayOpenSound		= false;
	protected bool			m_bPlayCloseSound		= false;

	[HideInInspector]
	public float			m_TweeningAlphaTime		= 0.2f;		// uipanel 간에 딜레이가 있어서 이걸 기준으로 딜레이를 정하여 처리함에 따라 수치 조절 함.
	[HideInInspector]
	public ProcBase.Type	m_ProcType				= ProcBase.Type.Game;

	/// <summary>
	/// Panels currently fading in or out; each fade coroutine removes its own entry when it ends.
	/// </summary>
	private List<GameObject>	m_OpenWindows		= new List<GameObject>();
	private List<GameObject>	m_CloseWindows		= new List<GameObject>();

	private List<ChangeRenderQueue>		m_ChangeRenderQueues	= new List<ChangeRenderQueue>();

	protected bool			m_bIsHidden				= false;


	public Vector2 Position
	{
		set { m_Transform.localPosition = value; }
		get { return m_Transform.localPosition; }
	}


	/// <summary>
	/// Collects ChangeRenderQueue components from inactive children too, so they can be reset on
	/// Open and faded on Close; subclasses call this base first.
	/// </summary>
	public virtual void InitData()
	{
		m_bInit = true;
		UIMgr.AddButtonEffectToAllChildren(m_Transform);

		ChangeRenderQueue[] changeRenderQueues = gameObject.GetComponentsInChildren<ChangeRenderQueue>(true);
		for(int i = 0; i < changeRenderQueues.Length; i++) {
			m_ChangeRenderQueues.Add(changeRenderQueues[i]);
		}
	}

	/// <summary>
	/// MuteUIOpenCloseSound(false) turns both open and close sounds on.
	/// </summary>
	public override void Init( string name, bool isStatic = false)
	{
		base.Init( name, isStatic);

		MuteUIOpenCloseSound(false);

		GameMgr.UI.Add( name, this );
	}

	/// <summary>
	/// While this window is fading in, Open is refused. While fading out, every fading-out panel is
	/// hidden at once and the list is cleared, so the reopen starts from an inactive window.
	/// </summary>
	public override bool Open( params object[] param )
	{
		if (!m_bInit) {
			InitData();
		}

		if (m_UseAlphaTween) {
			if (m_OpenWindows.Exists(element => element == gameObject)) {
				return false;
			}

			if (m_CloseWindows.Exists(element => element == gameObject)) {
				for (int i = 0; i < m_CloseWindows.Count; i++) {
					UtilGameObject.SetActive(m_CloseWindows[i], false);
				}

				m_CloseWindows.Clear();
			}
		}


		if( !base.Open())
			return false;

		GameMgr.UI.AddList( m_Name );

		if (m_bIsFullScreenUI) {
			GameMgr.ProcGame.SetFullScreenUIMode(true);
		}

		GameMgr.ObjectSelector.Unselect();

		if( GameMgr.ProcGame != null ){
			GameMgr.Gather.OnSelected( null );
		}

		StartTweenAlpha(gameObject, true);
		if (m_UseAlphaTween) {
			for (int i = 0; i < m_ChangeRenderQueues.Count; i++) {
				m_ChangeRenderQueues[i].ResetAlpha();
			}
		}

		return true;
	}

	/// <summary>
	/// While fading out, Close hides the other fading panels and is refused; while fading in, the
	/// fading-in panels are forced visible and the close goes ahead.
	/// </summary>
	public override bool Close()
	{
		if (m_UseAlphaTween) {
			if (m_CloseWindows.Exists(element => element == gameObject)) {
				for (int i = 0; i < m_CloseWindows.Count; i++) {
					if (m_CloseWindows[i] == gameObject) continue;

					UtilGameObject.SetActive(m_CloseWindows[i], false);
				}
				return false;
			}

			if (m_OpenWindows.Exists( element => element == gameObject)) {
				for (int i = 0; i < m_OpenWindows.Count; i++) {
					UtilGameObject.SetActive(m_OpenWindows[i], true);
				}
				m_OpenWindows.Clear();
			}
		}

		if (!base.Close())
			return false;

		GameMgr.UI.RemoveList( m_Name );

		if (m_bIsFullScreenUI) {
			GameMgr.ProcGame.SetFullScreenUIMode(false);
		}

		StartTweenAlpha(gameObject, false);
		if (m_UseAlphaTween) {
			for (int i = 0; i < m_ChangeRenderQueues.Count; i++) {
				m_ChangeRenderQueues[i].PlayAphaAni(false, m_TweeningAlphaTime);
			}
		}

		return true;
	}


	public virtual void FinishTweenAlpha(bool active) {

	}


	public void StartTweenAlpha(GameObject window, bool active) {
		if (m_UseAlphaTween) {
			// Does nothing when the window is already in the requested state; without a UIPanel
			// there is nothing to fade, so the state is set directly.
			if (active == window.activeSelf) return;

			// 현재 윈도우가 꺼져있을 경우
			if (!gameObject.activeSelf && gameObject != window) {
				UtilGameObject.SetActive(window, active);
				return;
			}

			UIPanel uiPanel = window.GetComponent<UIPanel>();
			if (uiPanel == null) {
				UtilGameObject.SetActive(window, active);
				return;
			}

			if (active) {
				if (m_OpenWindows.Exists(element => element == window)) {
					return;
				}

				// Alpha is set to 0 before activation because the coroutine waits a frame first,
				// which would otherwise show the panel at full opacity.
				uiPanel.alpha = 0.0f;
				UtilGameObject.SetActive(window, true);
				m_OpenWindows.Add(uiPanel.gameObject);
				StartCoroutine(CoAlphaTween(uiPanel));

			} else {
				if (m_CloseWindows.Exists(element => element == window)) {
					return;
				}

				uiPanel.alpha = 1.0f;
				// The window stays active while it fades out; CoEndTween deactivates it at the
				// end.
				m_CloseWindows.Add(uiPanel.gameObject);
				StartCoroutine(CoEndTween(uiPanel));
			}
		} else {
			UIPanel uiPanel = window.GetComponent<UIPanel>();
			if (uiPanel != null) {
				uiPanel.alpha = active ? 1.0f : 0.0f;
			}
			UtilGameObject.SetActive(window, active);
		}
	}

	/// <summary>
	/// Waits one frame, then eases in along a sine curve: with a 0.1 s duration, 0.05 s gives
	/// sin(π/4) ≈ 0.71 alpha.
	/// </summary>
	protected IEnumerator CoAlphaTween(UIPanel uiPanel) {
		float curTime = 0.0f;

		yield return null;

		// With m_TweeningAlphaTime 0.2, this window gets min(0.1, 0.2) = 0.1 s; another panel gets
		// min(0.1, -0.8) = -0.8, so its loop finishes at the first check.
		float tweeningAlphaTime = Mathf.Min(0.1f, uiPanel.gameObject == gameObject ? m_TweeningAlphaTime : m_TweeningAlphaTime - 1.0f);
		while (true) {
			if (tweeningAlphaTime <= curTime) {
				uiPanel.alpha = 1.0f;
				m_OpenWindows.Remove(uiPanel.gameObject);

				if (uiPanel.gameObject == gameObject) {
					FinishTweenAlpha(true);
				}
				break;
			}

			curTime += Time.deltaTime;
			float normalizeTime = curTime / tweeningAlphaTime;

			normalizeTime = Mathf.Sin(Mathf.PI * 0.5f * normalizeTime);
			uiPanel.alpha = Mathf.Lerp(0.0f, 1.0f, normalizeTime);

			yield return null;
		}
	}

	/// <summary>
	/// Mirrors CoAlphaTween from 1 down to 0, then deactivates the panel and drops it from
	/// m_CloseWindows.
	/// </summary>
	protected IEnumerator CoEndTween(UIPanel uiPanel) {
		float curTime = 0.0f;

		yield return null;

		float tweeningAlphaTime = Mathf.Min(0.1f, uiPanel.gameObject == gameObject ? m_TweeningAlphaTime : m_TweeningAlphaTime - 1.0f);
		while (true) {
			if (tweeningAlphaTime <= curTime) {
				UtilGameObject.SetActive(uiPanel.gameObject, false);
				uiPanel.alpha = 0.0f;
				m_CloseWindows.Remove(uiPanel.gameObject);

				if (uiPanel.gameObject == gameObject) {
					FinishTweenAlpha(false);
				}
				break;
			}

			curTime += Time.deltaTime;
			float normalizeTime = curTime / tweeningAlphaTime;
			normalizeTime = Mathf.Sin(Mathf.PI * 0.5f * normalizeTime);
			uiPanel.alpha = Mathf.Lerp(1.0f, 0.0f, normalizeTime);


			yield return null;
		}
	}


	//
	// Events
	//
	public virtual void onBattleStart()
	{
		Close();
	}

	public virtual void onBattleEnd()
	{
		Open();		
	}

	public virtual void Callback_Back()
	{
		Close();
	}


	// 상태 관련
	#region  State

	protected void SetFullscreenUI(bool bSet = true) { m_bIsFullScreenUI = bSet; }

	/// <summary>
	/// Sets both flags to the opposite of bSet.
	/// </summary>
	protected void MuteUIOpenCloseSound(bool bSet = true){ m_bPlayOpenSound = m_bPlayCloseSound = !bSet; }
	#endregion
}
