/*
 * Authentication backend that keeps login state in a single local flag and reads the user number
 * and ID from shared GameMgr state. Init defers to the base class before marking GameMgr.Auth as
 * initialized. Unregister asks for confirmation, and only the dialog's OK callback sends the
 * account-delete request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AuthJaldavex : AuthBase
{
    bool m_IsLogin = false;

    // Constructors
    public AuthJaldavex(PublisherType type)
        : base(type)
    {
    }

    public override bool Init()
    {
        // If the base class refuses initialization, GameMgr.Auth.Initialized is left untouched.
        if (false == base.Init())
        {
            return false;
        }

        GameMgr.Auth.Initialized = true;
        return true;
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override bool IsLoggedIn()
    {
        return m_IsLogin;
    }

    public override bool IsGuest()
    {
        return false;
    }

    public override List<System.Object> GetLoggedInList()
    {
        List<System.Object> list = new List<System.Object>();
        // Always returns an empty list.
        return list;
    }

    public override void Logout(bool byUser = false)
    {
        base.Logout(byUser);
        m_IsLogin = false;
    }

    public override void Unregister()
    {
        base.Unregister();

        // base.Unregister runs even when logged out; the confirmation dialog appears only when
        // logged in.
        if (false == IsLoggedIn())
        {
            return;
        }

        MessageBox.Param param = new MessageBox.Param("&(UI_GAMEOPTION_LEAVEGAME)", "&(UI_GAMEOPTION_LEAVEGAMEINFO)", null, MessageBox.MsgBoxStyle.Default, false);
        param += new MessageBox.ButtonInfo(MsgCB_UnregisterOK, string.Empty);
        GameMgr.Message.MessageBoxUI(param);
    }

    private void MsgCB_UnregisterOK(Dictionary<MessageMgr.ParamType, object[]> _param)
    {
        Debug.Log("GameMgr.Network.SendAccountDelete((int)ServerType.Game);");
		// The flag is cleared before the delete request goes out, so IsLoggedIn is false even if
		// the request later fails.
		m_IsLogin = false;
        GameMgr.Network.SendAccountDelete((int)ServerType.Game);
    }

    public override void SetProfile(System.Object profile)
    {       
    }

    public override void SetAccessToken(string token)
    {
    }

    public override long UserNo()
    {
		return Singleton<GameMgr>.Instance.m_AccountAuth;
    }

    public override string UserID()
    {
        // A null Connection yields an empty ID instead of throwing.
        if(null == GameMgr.Connection)
        {
			return string.Empty;
		}

		return GameMgr.Connection.m_GameID;
    }

    public override string Token()
    {
		return string.Empty;
    }
}
