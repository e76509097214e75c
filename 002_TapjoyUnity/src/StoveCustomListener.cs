/*
 * Turns JSON callbacks from the Stove SDK into game state changes. OnStoveSDKListener parses each
 * reply and stores the dictionary, return code and API id in fields that the private handlers
 * read. It then dispatches to a success handler chosen by API id, or to a failure handler chosen
 * by return code. Success handlers fill GameMgr state: auth profile and login flags, connection
 * config, IAP item list and purchases, and the push option. Some handlers send further SDK
 * requests whose replies return through the same entry point. Failures show an undismissable
 * message box, restart or quit the game, or adjust auth flags.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StoveCustomListener : MonoBehaviour
{
    public class StoveSDKListener : StoveSDK.IStoveSDKListener
    {
        /// <summary>
        /// These fields are overwritten by every callback, so handlers may rely on them only during
        /// the current call.
        /// </summary>
        private Dictionary<string, object> m_Result;
        private int m_ReturnCode;
        private StoveSDK.StoveAPI m_API;

        private Dictionary<string, object> m_ConfigInfo;

        public StoveSDKListener()
        {           
            
        }

        public void OnStoveSDKListener(string result)
        {
            Debug.Log(result);

            // The reply must be a JSON object with return_code and api_id. If either key is
            // missing, the dictionary indexer throws before anything is dispatched.
            m_Result = StoveMiniJSON.Json.Deserialize(result) as Dictionary<string, object>;
            m_ReturnCode = Convert.ToInt32(m_Result["return_code"]);
            m_API = (StoveSDK.StoveAPI)Convert.ToInt32(m_Result["api_id"]);
            // Every reply, success or failure, re-enables the pause check that AuthStove.onResume
            // tests before sending REGISTER.
            GameMgr.Connection.NoCheckPause = false;
            // Return code 0 is the only success value; every other code goes through the failure
            // table.
            if (0 == m_ReturnCode)
            {
                LogMgr.Message("Stove", "Stove Listen Success");
                ProcessStoveSuccess();
            }
            else
            {
               LogMgr.Message("Stove", "Stove Listen Failed");
               ProcessStoveFailed();
            }
            
        }

        void ProcessStoveSuccess()
        {
			// API ids without a case here, such as SET_MEMBER_PUSH_INFO, are ignored.
			switch (m_API)
			{
			case StoveSDK.StoveAPI.INITIALIZE:
				StoveRecvInitialize();
				break;
			case StoveSDK.StoveAPI.LOGIN:
            // All three login variants share one handler.
            case StoveSDK.StoveAPI.AUTO_GUEST_LOGIN:
            case StoveSDK.StoveAPI.AUTO_MEMBER_LOGIN:
				StoveRecvLogin();
				break;
			case StoveSDK.StoveAPI.CHARACTER:
				StoveRecvSetCaracter();
				break;
			case StoveSDK.StoveAPI.LAUNCH_UI:
				if (m_Result.ContainsKey("ui_num"))
				{
					// ui_num is unboxed as long before the cast to the enum, so it must arrive
					// boxed as long.
					ProcessStoveWebResult((StoveSDK.StoveLaunchUI)(long)m_Result["ui_num"]);
				}
				break;
			case StoveSDK.StoveAPI.MARKET_NATION:
				if (m_Result.ContainsKey("nation"))
				{
					GameMgr.IAP.SetMarketNation(m_Result["nation"] as string);
				}
				break;
			case StoveSDK.StoveAPI.MARKET_GET_ITEM_LIST:
				StoveRecvGetMarketItemList();
				break;
			case StoveSDK.StoveAPI.PURCHASE:
				StoveRecvPurchase();
				break;
            case StoveSDK.StoveAPI.REGISTER:                
                if (m_Result.ContainsKey("game_access_token"))
                {
                    // A REGISTER success refreshes the token only if one is present, but always
                    // marks the user logged in.
                    GameMgr.Auth.SetGameAccessToken(m_Result["game_access_token"] as string);
                }
                GameMgr.Auth.LoggedIn = true;
                break;
            case StoveSDK.StoveAPI.CHECK_MEMBER_PUSH_AGREEMENT:
                if (m_Result.ContainsKey("is_active"))
                {
                    string isActive = m_Result["is_active"] as string;
                    // Convert.ToBoolean accepts "True" or "False" in any case, returns false for a
                    // null string and throws FormatException for other text. Only On or Off can
                    // result, never JustDaytime.
                    bool isOn = Convert.ToBoolean(isActive);
                    GameMgr.InGameOption.m_Push = isOn ? PushType.On : PushType.Off;
                }
                break;
			case StoveSDK.StoveAPI.GET_MEMBER_PUSH_INFO:
				StoveRecvMemberPush();
				break;
			case StoveSDK.StoveAPI.SET_MEMBER_PUSH_INFO:
				break;
            case StoveSDK.StoveAPI.LOGOUT:
            case StoveSDK.StoveAPI.RE_LOGIN:
                // LOGOUT and RE_LOGIN pass true as a user-initiated logout; UNREGISTER below uses
                // the default.
                GameMgr.Auth.Logout(true);
                Singleton<GameMgr>.Instance.RestartGame();           
				break;
			case StoveSDK.StoveAPI.UNREGISTER:                
				GameMgr.Auth.Logout();
                Singleton<GameMgr>.Instance.RestartGame();   
				break;
			}
        }

		void ProcessStoveWebResult(StoveSDK.StoveLaunchUI launchUI)
		{
			switch (launchUI)
			{
                case StoveSDK.StoveLaunchUI.ACCEPT_AGREEMENT:
                    // A restart follows only when register_info is present; without it the reply
                    // is just logged.
                    if (m_Result.ContainsKey("register_info"))
                    {
                        GameMgr.Auth.SetProfile(m_Result["register_info"]);
                        Singleton<GameMgr>.Instance.RestartGame();
                    }
                    else
                    {
                        Debug.Log("There is no register_info");
                    }                    
                    break;
				case StoveSDK.StoveLaunchUI.CS_REPORT:
					break;
                case StoveSDK.StoveLaunchUI.POPUP_NOTICE:
                    if (0 == m_ReturnCode)
                    {
                        // A POPUP_NOTICE reply quits through GameMgr's quit callback.
                        Singleton<GameMgr>.Instance.MsgCB_QuitGame(null);  
                    }
                    break;
			}
		}
        void ProcessStoveFailed()
        {
            // Codes with a dialog set isShowFail plus a title and message key. For example, 39001
            // shows STOVE_ERROR_NETWORK with a button that restarts the game, while 31002 shows
            // its message with a button that has no callback. Codes not listed here do nothing.
            bool isQuit = false;
            bool isRestart = false;
            bool isShowFail = false;
            string sTitle = string.Empty;
            string sMessage = string.Empty;

            switch (m_ReturnCode)
            {
            case 20000:
                isShowFail = true;
                sTitle = @"STOVE_ERROR_TITLE_PURCHASE";
                sMessage = @"STOVE_ERROR_PURCHASE";
                break;
            case 31001:
            case 31105:
                isShowFail = true;
                sTitle = @"STOVE_ERROR_TITLE_PURCHASE";
                sMessage = @"STOVE_ERROR_PURCHASE_CANCEL_BUY";
                break;
            case 31002:
                isShowFail = true;
                sTitle = @"STOVE_ERROR_TITLE_PURCHASE";
                sMessage = @"STOVE_ERROR_PURCHASE_FAIL_DEVICE";
                break;
            case 31003:
                isShowFail = true;
                sTitle = @"STOVE_ERROR_TITLE_PURCHASE";
                sMessage = @"STOVE_ERROR_PURCHASE_INVALID";
                break;
            case 31004:
                isShowFail = true;
                sTitle = @"STOVE_ERROR_TITLE_PURCHASE";
                sMessage = @"STOVE_ERROR_PURCHASE_SOLDOUT";
                break;
            case 31005:
                isShowFail = true;
                sTitle = @"STOVE_ERROR_TITLE_PURCHASE";
                sMessage = @"STOVE_ERROR_PURCHASE_CANCEL_RESTORE";
                break;
            case 31006:
                isShowFail = true;
                sTitle = @"STOVE_ERROR_TITLE_PURCHASE";
                sMessage = @"STOVE_ERROR_PURCHASE_SOLDOUT";
                break;
            case 31007:
                isShowFail = true;
                sTitle = @"STOVE_ERROR_TITLE_PURCHASE";
                sMessage = @"STOVE_ERROR_PURCHASE_ITUNES";
                break;
            case 31008:
                isShowFail = true;
                sTitle = @"STOVE_ERROR_TITLE_PURCHASE";
                sMessage = @"STOVE_ERROR_PURCHASE_STOVE";
                break;
            case 31101:
            case 31102:
            case 31103:
            case 31104:
            case 31106:
            case 31107:
            case 31108:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_BILLING";
                break;
            case 31109:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_NOBILLKEY";
                break;
            case 31111:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_NOMARKETITEMID";
                break;
            case 31113:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_WRONGPAYLOAD";
                break;
            case 32002:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_JSON";
                break;
            case 38001:
                // 앱이 최신버전이 아닐 경우 발생합니다.
                break;
            case 39001:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_NETWORK";
                isRestart = true;
                break;
            case 39002:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_PARAMETER";
                break;
            // The codes from here to 39009 skip the dialog and act directly: reset LoggedIn and/or
            // Initialized and restart, resend REGISTER, quit, or log out as user-initiated.
            case 39003:
                GameMgr.Auth.LoggedIn = false;
                Singleton<GameMgr>.Instance.RestartGame();                
                break;
            case 39008:
                // Resending REGISTER lets its success reply set LoggedIn again.
                StoveSDK.invoke(StoveSDK.StoveAPI.REGISTER);
                break;
            case 39004:
                Application.Quit();
                break;
            case 39006:
                GameMgr.Auth.LoggedIn = false;
                Singleton<GameMgr>.Instance.RestartGame();
                break;
            case 39007:
                GameMgr.Auth.Initialized = true;
                break;
            case 39005:
                GameMgr.Auth.Initialized = false;
                GameMgr.Auth.LoggedIn = false;
                Singleton<GameMgr>.Instance.RestartGame();
                break;
            case 39009:
                GameMgr.Auth.Logout(true);
                Singleton<GameMgr>.Instance.RestartGame();
                break;
            case 39010:
                isShowFail = true;
                // Codes 39010 through 39024 pass literal text, not string keys, through the same
                // GetBuiltInString lookup.
                sTitle = "Initialize";
                sMessage = "FacebookAppId 설정 오류";
                break;
            case 39011:
                isShowFail = true;
                sTitle = "Initialize";
                sMessage = "Keychain이 설정 오류";
                break;
            case 39012:
                isShowFail = true;
                sTitle = "Initialize";
                sMessage = "Google Plus Client ID 설정 오류";
                break;
            case 39013:
                isShowFail = true;
                sTitle = "Initialize";
                sMessage = "StoveBundle.bundle 미포함";
                break;
            case 39014:
                isShowFail = true;
                sTitle = "Initialize";
                sMessage = "SGMMenssengerBundle.bundle 미포함";
                break;
            case 39023:
                isShowFail = true;
                sTitle = "Initialize";
                sMessage = "facebook URL Scheme 설정 오류";
                break;
            case 39024:
                isShowFail = true;
                sTitle = "Initialize";
                sMessage = "Bundle URL Scheme 설정 오류";
                break;

            case 39101:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_PUSHNOTIFICATION";
                break;
            case 39999:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_CONSOLE";
                break;
            case 40000:
                isShowFail = true;
                sTitle = @"ERROR_TITLE";
                sMessage = @"STOVE_ERROR_STOVE_CHECKING";
                break;
            }
            if (isShowFail)
            {
                // The return code is passed into the message lookup. Background clicks and the
                // close button are both disabled, so the single button is the only way to close
                // the dialog.
                MessageBox.Param param = new MessageBox.Param(UIMgr.GetBuiltInString(sTitle), UIMgr.GetBuiltInString(sMessage, m_ReturnCode));
                param.DontCloseByBGClick = true;
                param.HideCloseButton = true;
                // isQuit is tested before isRestart, so quitting would take precedence if both
                // were set.
                if (isQuit)
                {
                    param += new MessageBox.ButtonInfo(MsgCB_QuitGame, UIMgr.GetBuiltInString("PATCHSTRING05"));
                }
                else if (isRestart)
                {
                    param += new MessageBox.ButtonInfo(MsgCB_RestartGame, UIMgr.GetBuiltInString("PATCHSTRING05"));
                }
                else
                {
                    // No callback is attached, so pressing this button triggers nothing further
                    // from this class.
                    param += new MessageBox.ButtonInfo(null, UIMgr.GetBuiltInString("PATCHSTRING05"));
                }
                GameMgr.Message.MessageBoxUI(param);
            }    
        }

        private void MsgCB_QuitGame(Dictionary<MessageMgr.ParamType, object[]> _param)
        {
            LogMgr.Message("AuthStove", "MsgCB_QuitGame()");
            Application.Quit();
        }

        private void MsgCB_RestartGame(Dictionary<MessageMgr.ParamType, object[]> _param)
        {
            LogMgr.Message("AuthStove", "MsgCB_RestartGame()");
            Singleton<GameMgr>.Instance.RestartGame();
        }

		private void StoveRecvInitialize()
		{
			if (m_Result.ContainsKey("config_info"))
			{
				// The config may be nested one level deeper under nameValuePairs, in which case
				// the inner dictionary is used.
				m_ConfigInfo = m_Result["config_info"] as Dictionary<string, object>;

				if (m_ConfigInfo.ContainsKey("nameValuePairs"))
				{
					m_ConfigInfo = m_ConfigInfo["nameValuePairs"] as Dictionary<string, object>;
				}

				string[] configKeys = { "PATCH_PATH", "SERVER_URL", "SERVER_PORT", "APPSTORE_URL" };
				string[] configValues = new string[configKeys.Length];

				for (int i = 0; i < configKeys.Length; i++)
				{
					if (m_ConfigInfo.ContainsKey(configKeys[i]))
					{
						configValues[i] = m_ConfigInfo[configKeys[i]] as string;
					}
					else
					{
						// A missing key is replaced with the placeholder "No Config", and that
						// placeholder is passed on to Connection like a real value.
						configValues[i] = "No Config";
					}
					Debug.LogFormat("{0} : {1}", configKeys[i], configValues[i]);
				}

				// The patch path is always applied; server URL, port and app store URL apply only
				// when the build server type is not Patch.
				GameMgr.Connection.SetPatchPath(configValues[0]);
				if (GameMgr.Connection.GetBuildServerType() != BuildSetting.BuildServerType.Patch)
				{
					GameMgr.Connection.SetServerInfo(GameMgr.Connection.GetBuildServerType(), configValues[1], configValues[2]);
					GameMgr.Connection.SetAppStoreInfo(configValues[3]);
				}
			}
			else
			{
				Debug.Log("There is no config_info");
			}
            // Initialized becomes true even when config_info is missing.
            GameMgr.Auth.Initialized = true;


		}

        private void StoveRecvLogin()
        {
            LogMgr.Message("Login_info","Listened API : {0}",m_API);
            // login_info takes precedence over account_info. Either one becomes the profile and
            // sets LoggedIn; with neither, the reply is only logged.
            if(m_Result.ContainsKey("login_info"))
            {
                GameMgr.Auth.SetProfile(m_Result["login_info"]);
                GameMgr.Auth.LoggedIn = true;
            }
            else if (m_Result.ContainsKey("account_info"))
            {
                GameMgr.Auth.SetProfile(m_Result["account_info"]);
                GameMgr.Auth.LoggedIn = true;
            }
            else
            {
                Debug.Log("There is no login_info");
            }


			// Whichever branch ran, the game restarts unless the current proc is already Login.
			if(GameMgr.Proc.CurrentProcType != ProcBase.Type.Login)
			{
				Singleton<GameMgr>.Instance.RestartGame();
			}
        }

		private void StoveRecvSetCaracter()
		{
			// The four requests go out only after initialization, in this order; each reply
			// returns separately through OnStoveSDKListener.
			if(GameMgr.Auth.Initialized)
			{
				StoveSDK.invoke(StoveSDK.StoveAPI.REGISTER);
				StoveSDK.invoke(StoveSDK.StoveAPI.MARKET_GET_ITEM_LIST);
				StoveSDK.invoke(StoveSDK.StoveAPI.MARKET_NATION);
				StoveSDK.invoke(StoveSDK.StoveAPI.GET_MEMBER_PUSH_INFO);
			}
		}

		private void StoveRecvGetMarketItemList()
		{
			if (m_Result.ContainsKey("context"))
			{
				// item_info is handed to IAP as a list, or as null if it is not a List<object>.
				Dictionary<string, object> context = m_Result["context"] as Dictionary<string, object>;

				if (context.ContainsKey("item_info"))
				{
					GameMgr.IAP.SetStoveMarketItemList(context["item_info"] as List<object>);
				}
				else
				{
					Debug.LogError("item_info is null");
				}
			}
			else
			{
				Debug.Log("There is no context");
			}
		}

		private void StoveRecvPurchase()
		{
			Debug.Log("StoveSDK.StoveAPI.PURCHASE 성공");

			// These checks only log which key is missing; the purchase is forwarded below only
			// when both are present.
			if( !m_Result.ContainsKey("order_id") && !m_Result.ContainsKey("payload") )
			{
				Debug.Log("order_id, payload 둘 다 존재하지 않음");
			}
			else if( !m_Result.ContainsKey("order_id") )
			{
				Debug.Log("order_id 존재하지 않음");
			}
			else if( !m_Result.ContainsKey("payload") )
			{
				Debug.Log("payload 존재하지 않음");
			}

			if (m_Result.ContainsKey("order_id") && m_Result.ContainsKey("payload"))
			{
				Debug.Log("order_id, payload 존재함");
				GameMgr.IAP.ReqPurchaseIAP(m_Result["order_id"] as string, m_Result["payload"] as string);
			}
		}

		private void StoveRecvMemberPush()
		{
			if (m_Result.ContainsKey("member_push_info") == false)
			{
				return;
			}

			var memberInfo = m_Result["member_push_info"] as Dictionary<string, object>;
			// Both flags default to true, so a missing key counts as "Y".
			bool isServicePush = true;
			bool isNightPush = true;

			if(memberInfo.ContainsKey("game_service_push_yn"))
			{
				// The comparison is case-sensitive. For example, service "Y" with night "N" gives
				// JustDaytime, while service "N" gives Off whatever the night flag is.
				isServicePush = (memberInfo["game_service_push_yn"] as string).Equals("Y");
			}
			
			if(memberInfo.ContainsKey("game_service_push_night_yn"))
			{
				isNightPush = (memberInfo["game_service_push_night_yn"] as string).Equals("Y");
			}

			if( isServicePush && isNightPush )
			{
				GameMgr.InGameOption.m_Push = PushType.On;
			}
			else if( isServicePush )
			{
				GameMgr.InGameOption.m_Push = PushType.JustDaytime;
			}
			else
			{
				GameMgr.InGameOption.m_Push = PushType.Off;
			}

            OptionUI optionUI = GameMgr.UI.Get("UIOption") as OptionUI;
            // The option screen is refreshed only when it exists and is active, so it reflects the
            // new push state.
            if (optionUI != null && optionUI.isActiveAndEnabled)
                optionUI.Callback_StovePushClicked(GameMgr.InGameOption.m_Push);
		}        
    }

    public class StoveSDKMessageListener : StoveSDK.IStoveSDKMessageListener
    {
        public StoveSDKMessageListener()
        {

        }

        public void OnStoveSDKMessageListener(string result)
        {
            StoveLogger.logStart(result);

            // Requires both count and prifile keys; the dictionary indexer throws if either is
            // missing.
            Dictionary<string, object> info = StoveMiniJSON.Json.Deserialize(result) as Dictionary<string, object>;
            int count = Convert.ToInt32(info["count"]);
            string profile = Convert.ToString(info["prifile"]);

            StoveLogger.logEnd(result);
        }
    }


}
