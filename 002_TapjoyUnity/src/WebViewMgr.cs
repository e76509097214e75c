/*
 * Opens an additional web page through the Stove SDK, but only when the active auth publisher is
 * STOVE. One overload serializes a caller's dictionary to JSON. The other builds a one-key
 * dictionary holding ui_num from its first argument. Both invoke OPEN_ADDITION_URL with the JSON
 * and then set the connection manager's NoCheckPause flag.
 */
using System.Collections.Generic;
using StoveMiniJSON;

//------------------------------------------------------------------------------
// webview
// 웹에서 열어야할때 사용
public class WebViewMgr
{
    public WebViewMgr()
    {
    }

    public void ShowWebPage(Dictionary<string, object> dic)
    {
        PublisherType eAuthType = GameMgr.Auth.ActivatedAuthType;
        // For any other publisher the call returns without opening anything or touching
        // NoCheckPause.
        if (eAuthType != PublisherType.STOVE)
        {
            return;
        }

        string jsonString = Json.Serialize(dic);
        StoveSDK.invoke(StoveSDK.StoveAPI.OPEN_ADDITION_URL, jsonString);
        GameMgr.Connection.NoCheckPause = true;
    }

    public void ShowWebPage(params System.Object[] param)
    {
        // With no arguments, nothing is opened.
        if (param.Length == 0)
        {
            return;
        }

        PublisherType eAuthType = GameMgr.Auth.ActivatedAuthType;
        if (eAuthType != PublisherType.STOVE)
        {
            return;
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();
        // Unboxing with (int) requires the first argument to be a boxed int. Any other type throws
        // InvalidCastException, and any arguments after the first are ignored.
        dic.Add("ui_num", (int)param[0]);

        string jsonString = Json.Serialize(dic);
        StoveSDK.invoke(StoveSDK.StoveAPI.OPEN_ADDITION_URL, jsonString);
        GameMgr.Connection.NoCheckPause = true;
    }
}
