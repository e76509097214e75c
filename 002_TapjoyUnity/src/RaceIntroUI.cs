/*
 * Plays a three-part race intro. Open loads three backgrounds from an asset bundle, puts each
 * label just below the screen, sizes letterbox bars and starts the label scroll tweens one delay
 * apart. Update watches the first two labels; when one climbs far enough it hands its background
 * over to the next. CallbackFinishLabel3 plays the last background tween and closes after its
 * duration, and Close destroys the textures and unloads the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class RaceIntroUI : WrapUIBase
{
	[SerializeField] private UIWidget		m_ScreenArea		= null;
	[SerializeField] private GameObject		m_WideBlack			= null;
	[SerializeField] private UIWidget		m_Top				= null;
	[SerializeField] private UIWidget		m_Bottom			= null;
	private UITexture[]						m_IntroTexs			= new UITexture[(int)Type.Max];
	private UILabel[]						m_IntroLabels		= new UILabel[(int)Type.Max];
	private Texture[]						m_Textures			= new Texture[(int)Type.Max];
	private bool[]							m_PlayBGFade		= new bool[(int)Type.Max];
	/// <summary>
	/// Seconds between label starts: Intro2 starts after this delay, Intro3 after twice it.
	/// </summary>
	public float							mLabelAniDelayTime  = 7.0f;

	private void Awake()
	{
		m_ProcType = ProcBase.Type.RaceCreate;
		Init("UIRaceIntro", false);
		Transform screenArea = m_Transform.Find("ScreenArea");

		Transform anim = screenArea.Find("AlphaClip");

		for( int i = 0; (int)Type.Max > i; ++i)
		{
			// Backgrounds are children Intro1..Intro3 of ScreenArea and labels are IntroLabel1..3
			// under ScreenArea/AlphaClip; a missing child throws on GetComponent.
			m_IntroTexs[i] = screenArea.Find(string.Format("Intro{0}", i+1)).GetComponent<UITexture>();
			m_IntroLabels[i] = anim.Find(string.Format("IntroLabel{0}", i+1)).GetComponent<UILabel>();
		}
	}

	private void Update()
	{
		// Only Intro1 and Intro2 are checked, since Intro3 has no following background; the break
		// starts at most one handover per frame.
		for( int i = 0; i < (int)Type.Max - 1; ++i )
		{
			if( m_PlayBGFade[i] )
				continue;
			// The handover fires once the label's y reaches half its height, e.g. y >= 50 for a
			// 100-high label.
			if( m_IntroLabels[i].transform.localPosition.y < m_IntroLabels[i].height * 0.5f )
				continue;

			StartCoroutine(CoPlayTweenBG((Type)i));
			m_PlayBGFade[i] = true;
			break;
		}
	}
	public override bool Open( params System.Object[] param )
	{
		if (param.GetLength(0) == 0)
		{
			return false;
		}

		if( base.Open(param) == false )
			return false;

		AssetBundle bundle = param[0] as AssetBundle;
		if (bundle == null)
		{
			return false;
		}

		for( int i = 0; (int)Type.Max > i; ++i)
		{
			// The shared builder is cleared before building each asset name.
			UtilGameUI.m_StringBuilder.Length = 0;
			UtilGameUI.m_StringBuilder.AppendFormat("IntroBG{0}", i+1 );
			m_IntroTexs[i].mainTexture = bundle.LoadAsset<Texture>(UtilGameUI.m_StringBuilder.ToString());
		}

		for( int i = 0; (int)Type.Max > i; ++i )
		{
			TweenPosition pos = m_IntroLabels[i].GetComponent<TweenPosition>();
			if( pos == null )
				continue;

			// Example: screen 720, label 100 gives 360 + 50 + 10 = 420, so the label tweens from
			// -420 to 420, starting fully off-screen below.
			float yScreend = GameMgr.UI.ScreenHeight * 0.5f + m_IntroLabels[i].height * 0.5f;

			float screenCorrect = 10f;
			yScreend += screenCorrect;

			Vector3 from = pos.from;
			from.y = -yScreend;
			pos.from = from;

			Vector3 to = pos.to;
			to.y = yScreend;
			pos.to = to;

			UtilUnity.ChangeOneCoordVector3( m_IntroLabels[i].transform, UtilUnity.Coord.Y, -yScreend );
		}
		
		// Intro2 and Intro3 backgrounds start at full alpha.
		m_IntroTexs[(int)Type.Intro2].GetComponent<TweenAlpha>().value = 1.0f;
		m_IntroTexs[(int)Type.Intro3].GetComponent<TweenAlpha>().value = 1.0f;

		// Example: screen 720 and texture 600 give bars of 60; the int cast truncates odd
		// remainders.
		int wideBlackHeight = (int)((GameMgr.UI.ScreenHeight - m_IntroTexs[(int)Type.Intro1].height) * 0.5f);

		if( false == Mathf.Approximately( wideBlackHeight, 0.0f ) )
		{
			UtilGameObject.SetActive( m_WideBlack, true );
			m_Top.height = wideBlackHeight;
			m_Bottom.height = wideBlackHeight;

			// With 720 and 60, move is 330, so each bar spans from 300 to the screen edge.
			float move = (int)(GameMgr.UI.ScreenHeight * 0.5f - wideBlackHeight * 0.5f);
			UtilUnity.ChangeOneCoordVector3( m_Top.transform, UtilUnity.Coord.Y, move );
			UtilUnity.ChangeOneCoordVector3( m_Bottom.transform, UtilUnity.Coord.Y, -move );
		}
		
		StartCoroutine(CoPlayTween(Type.Intro1, 0.0f));
		StartCoroutine(CoPlayTween(Type.Intro2, mLabelAniDelayTime));
		StartCoroutine(CoPlayTween(Type.Intro3, mLabelAniDelayTime * 2.0f));

		return true;
	}

	public override bool Close()
	{
		// Alpha tweening is turned off for base.Close and restored if it refuses, so a refused
		// close leaves it as before.
		m_UseAlphaTween = false;
		
		if( !base.Close() )
		{
			m_UseAlphaTween = true;
			return false;
		}

		Unload();
		return true;
	}

	public void Unload()
	{
		// A null first texture means the textures are already unloaded, so a second call does
		// nothing.
		if(m_IntroTexs[(int)Type.Intro1].mainTexture == null)
			return;

		for(int i = 0; (int)Type.Max > i; ++i )
		{
			// Passing true lets DestroyImmediate destroy the texture assets loaded from the
			// bundle.
			DestroyImmediate(m_IntroTexs[i].mainTexture, true);
			m_IntroTexs[i].mainTexture = null;
		}
	
		GameMgr.UI.UnloadFromUI(m_Name);
	}
	/// <summary>
	/// Plays the tweenAnimation
	/// </summary>
	/// <returns>The play tween.</returns>
	/// <param name="type">Type.</param>
	/// <param name="delay">Delay.</param>
	public IEnumerator CoPlayTween(Type type, float delay)
	{
		// Even with zero delay the tween waits one frame.
		if( delay > 0.0f )
			yield return new WaitForSeconds(delay);
		else
			yield return null;

		UIMgr.PlayTweenAnimation(m_IntroLabels[(int)type].gameObject, true);
	}

	/// <summary>
	/// chang  BackGround  tween
	/// </summary>
	/// <returns>The play tween BG.</returns>
	/// <param name="type">Type.</param>
	public IEnumerator CoPlayTweenBG(Type type)
	{
		// Intro3 has no next background, so type+1 would index past the arrays.
		if(type == Type.Intro3)
			yield break;

		UIMgr.PlayTweenAnimation(m_IntroTexs[(int)type].gameObject, true);
		UIMgr.PlayTweenAnimation(m_IntroTexs[(int)(type+1)].gameObject, false);
	}

	public IEnumerator CoClose(float delay)
	{
		yield return new WaitForSeconds(delay);
		Close();
	}

	public void CallbackClickSkipButton()
	{
		Close();
	}

	public void CallbackFinishLabel3()
	{
		TweenAlpha alpha = m_IntroTexs[(int)Type.Intro3].GetComponent<TweenAlpha>();
		// Without a TweenAlpha nothing plays and the UI is not closed.
		if(alpha)
		{
			UIMgr.PlayTweenAnimation(m_IntroTexs[(int)Type.Intro3].gameObject, true);
			StartCoroutine(CoClose(alpha.duration));
		}
	}

	public enum Type	// レースの説明パートの分割されている画像の種類
	{
		Intro1,
		Intro2,
		Intro3,
		Max
	}

}
