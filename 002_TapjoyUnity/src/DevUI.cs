/*
 * A developer overlay that runs debug commands typed into a cheat input field and holds a speed-up
 * button. Open only succeeds when the account's auth policy is above StartedTest. Typed text is
 * matched against built-in scene commands first, then against IsLocalCommand. Anything still
 * unmatched is sent to the server as a chat command. The speed button raises Time.timeScale
 * gradually in Update while it is held. Open, Close and releasing the button each put the time
 * scale back to 1.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using StoveMiniJSON;


public class DevUI : WrapUIBase
{
	[SerializeField] GameObject m_CheatInputObject;
	[SerializeField] UIInput m_CheatInput;
	[SerializeField] UILabel m_CheatLabel;
	[SerializeField] LogViewer m_LogViewer;

	/// <summary>
	/// Set by the speed button's press and release callbacks; while true, Update keeps raising
	/// m_fTimeScale.
	/// </summary>
	bool m_bTimeScalePress = false;
	float m_fTimeScale     = 1.0f;


	void	Awake()
	{
		Init("UIDev");

		m_CheatInputObject.SetActive(false);
	}

	void	Update()
	{
		if (m_bTimeScalePress == true)
		{
			// Time.smoothDeltaTime is itself scaled by Time.timeScale, so the increase per frame
			// grows as the game speeds up.
			m_fTimeScale += Time.smoothDeltaTime;

			// Caps the speed at five times normal for as long as the button is held.
			if (m_fTimeScale > 5.0f)
				m_fTimeScale = 5.0f;

			Time.timeScale = m_fTimeScale;
		}
	}


	public override void	InitData()
	{
		base.InitData();

		//----
		m_UseAlphaTween = false;
	}

	public override bool	Open(params object[] param)
	{
		// Accounts whose policy is StartedTest or lower never get the panel.
		if (Singleton<GameMgr>.Instance.m_AccountAuth <= StoveSDK.StoveAuthPolicyType.StartedTest)
			return false;

        if (base.Open(param) == false)
			return false;

		// Opening always starts at normal speed, even if the button was left pressed when the
		// panel last closed.
		m_bTimeScalePress = false;
		m_fTimeScale = 1.0f;
		Time.timeScale = m_fTimeScale;

		return true;
	}

	public override bool	Close()
	{
		if (base.Close() == false)
			return false;

		// Restores normal speed so that closing the panel never leaves the game accelerated.
		m_fTimeScale = 1.0f;
		Time.timeScale = m_fTimeScale;

		return true;
	}

	#region Callback
	/// <summary>
	/// Runs one submitted command. An empty value returns before anything else, so the input is not
	/// cleared and the field is not toggled.
	/// </summary>
	public void	Callback_DebugBtn(string val)
	{
		if (string.IsNullOrEmpty(val) == true)
			return;

		// The whole lowercased string must match a case, so "/weather rainy" works but "/weather
		// rainy now" falls through to default.
		switch (val.ToLower())
		{
		case "/weather rainy":
			{
				GameMgr.ProcGame.EnablePostEffects(false);
				GameMgr.ProcGame.SelectWeather(WeatherMgr.Type.Rainy);
			}
			break;
		case "/weather snowy":
			{
				GameMgr.ProcGame.EnablePostEffects(true);
				GameMgr.ProcGame.SelectWeather(WeatherMgr.Type.Snowy);
			}
			break;
		case "/weather sunny":
			{
				GameMgr.ProcGame.EnablePostEffects(true);
				GameMgr.ProcGame.SelectWeather(WeatherMgr.Type.Sunny);
			}
			break;
		case "/build all":
			{
				Singleton<GameMgr>.Instance.StartCoroutine(Singleton<GameMgr>.Instance.LevelUpForceAll());
			}
			break;
		case "/build sbs":
			{
				Singleton<GameMgr>.Instance.StartCoroutine(Singleton<GameMgr>.Instance.LevelUpForceAll_SBS());
			}
			break;
		case "/gather all":
			{
				Singleton<GameMgr>.Instance.StartCoroutine(Singleton<GameMgr>.Instance.ClearGatherAll());
			}
			break;
		case "/showonly gather":
			{
				// The "/showonly" commands hide the UI root and every owned-object root, then show
				// only the group they name.
				GameMgr.Terrain.m_goTerrain.SetActive(false);
				GameObject.Find("UI Root").SetActive(false);

				GameMgr.Pc.m_PcOwnCreatureGatherRoot .SetActive(false);
				GameMgr.Pc.m_PcOwnCreatureRoot       .SetActive(false);
				GameMgr.Pc.m_PcOwnStructureRoot      .SetActive(false);
				GameMgr.Pc.m_PcOwnWorkerRoot         .SetActive(false);
				GameMgr.Pc.m_PcOwnStructureGatherRoot.SetActive(true);
			}
			break;
		case "/showonly terrain":
			{
				GameMgr.Terrain.m_goTerrain.SetActive(true);
				GameObject.Find("UI Root").SetActive(false);

				GameMgr.Pc.m_PcOwnCreatureGatherRoot .SetActive(false);
				GameMgr.Pc.m_PcOwnCreatureRoot       .SetActive(false);
				GameMgr.Pc.m_PcOwnStructureRoot      .SetActive(false);
				GameMgr.Pc.m_PcOwnWorkerRoot         .SetActive(false);
				GameMgr.Pc.m_PcOwnStructureGatherRoot.SetActive(false);
			}
			break;
		case "/show ui 0":
			{
				GameObject.Find("UI Root").SetActive(false);
			}
			break;
		case "/show ui 1":
			{
				GameObject.Find("UI Root").SetActive(true);
			}
			break;
		case "/show gather 0":
			{
				GameMgr.Pc.m_PcOwnStructureGatherRoot.SetActive(false);
			}
			break;
		case "/show gather 1":
			{
				GameMgr.Pc.m_PcOwnStructureGatherRoot.SetActive(true);
			}
			break;
		case "/show terrain 0":
			{
				GameMgr.Terrain.m_goTerrain.SetActive(false);
			}
			break;
		case "/show terrain 1":
			{
				GameMgr.Terrain.m_goTerrain.SetActive(true);
			}
			break;
		case "/enable mesh":
			{
				// GetComponentsInChildren without includeInactive skips renderers on inactive
				// objects, so those renderers keep their current state.
				MeshRenderer[] arMesh = GameMgr.Pc.m_PcOwnRoot.GetComponentsInChildren<MeshRenderer>();
				foreach (MeshRenderer mesh in arMesh)
					mesh.enabled = true;
			}
			break;
		case "/disable mesh":
			{
				MeshRenderer[] arMesh = GameMgr.Pc.m_PcOwnRoot.GetComponentsInChildren<MeshRenderer>();
				foreach (MeshRenderer mesh in arMesh)
					mesh.enabled = false;
			}
			break;
		case "/enable skin":
			{
				SkinnedMeshRenderer[] arSkin = GameMgr.Pc.m_PcOwnRoot.GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach (SkinnedMeshRenderer skin in arSkin)
					skin.enabled = true;
			}
			break;
		case "/disable skin":
			{
				SkinnedMeshRenderer[] arSkin = GameMgr.Pc.m_PcOwnRoot.GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach (SkinnedMeshRenderer skin in arSkin)
					skin.enabled = false;
			}
			break;
		case "/enable particle":
			{
				ParticleSystemRenderer[] arParticle = GameMgr.Pc.m_PcOwnRoot.GetComponentsInChildren<ParticleSystemRenderer>();
				foreach (ParticleSystemRenderer particle in arParticle)
					particle.enabled = true;
			}
			break;
		case "/disable particle":
			{
				ParticleSystemRenderer[] arParticle = GameMgr.Pc.m_PcOwnRoot.GetComponentsInChildren<ParticleSystemRenderer>();
				foreach (ParticleSystemRenderer particle in arParticle)
					particle.enabled = false;
			}
			break;
		default:
			{
				// Texts that are neither a scene command nor a local command are sent as chat with
				// the device language as a 16-bit code.
				if (IsLocalCommand(val) == false)
					GameMgr.Network.SendChat((byte)ChatType.Comman, (UInt16)Application.systemLanguage, val);
			}
			break;
		}


		// Every handled command clears the input, then toggles the cheat field.
		m_CheatInput.value = m_CheatLabel.text = string.Empty;
		Callback_ShowCheatInput();
	}
	bool	IsLocalCommand(string val)
	{
		if (string.IsNullOrEmpty(val) == true)
			return false;


		// Only the first space-separated word is checked, so any extra words after a local command
		// are ignored.
		string[] words = val.Split(' ');

		switch (words[0].ToLower())
		{
		case "/permission":
			{
				// Serializes a one-entry dictionary to JSON and passes it as the permission
				// request input.
				Dictionary<string, object> jsonStoveData = new Dictionary<string, object>();
				jsonStoveData.Add("stove_permission_request_id"	, 9999);

				string inputValue = Json.Serialize(jsonStoveData);
				StoveSDK.invoke(StoveSDK.StoveAPI.GetPermission, inputValue);
			}
			return true;
		case "/setting":
			{
				GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.Settings);
			}
			return true;
		case "/coupon":
			{
				GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.Coupon);
			}
			return true;
		case "/market":
			{
				StoveSDK.invoke(StoveSDK.StoveAPI.LaunchStoreProductPage);
			}
			return true;
		case "/logm":
			{
				GameMgr.Auth.Login(false);
			}
			return true;
		case "/join":
			{
				GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.JoinMember);
			}
			return true;
		case "/logout":
			{
				GameMgr.Auth.Logout(true);
			}
			return true;
		case "/showweb":
			{
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters.Add("ui_num"			, 9);
				parameters.Add("popupnotice_param"	, 1);

				GameMgr.WebView.ShowWebPage(parameters);
			}
			return true;
		case "/restart":
			{
				Singleton<GameMgr>.Instance.RestartGame();
			}
			return true;
		}

		return false;
	}

	public void	Callback_ShowLog()
	{
		m_LogViewer.SetToggle();
	}

	public void	Callback_ShowCheatInput()
	{
		// Reads activeSelf before the next line flips it, so the camera lock always matches the
		// field's new visibility.
		GameMgr.ProcGame.m_bCameraLock = !m_CheatInputObject.activeSelf;
		m_CheatInputObject.SetActive(!m_CheatInputObject.activeSelf);
	}

	public void	Callback_ShowFPSCounter()
	{
		// Toggles the FPS counter on the main camera based on its current attached state.
		if (GameMgr.Perfomance.m_bActiveFPSCounter == true)
			GameMgr.Perfomance.DetachFPSCounter(GameMgr.ProcGame.m_MainCamera);
		else
			GameMgr.Perfomance.AttachFPSCounter(GameMgr.ProcGame.m_MainCamera);
	}

	public void	Callback_SpeedButtonPress()
	{
		m_bTimeScalePress = true;
	}

	/// <summary>
	/// Releasing drops the speed straight back to 1, with no gradual slowdown.
	/// </summary>
	public void	Callback_SpeedButtonRelease()
	{
		m_bTimeScalePress = false;
		m_fTimeScale = 1.0f;
		Time.timeScale = m_fTimeScale;
	}

	public void Callback_ClickShowConsole()
	{
		GameMgr.UI.Open("UIConsole");
	}
	#endregion
}
