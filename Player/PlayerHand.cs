// The host's part: the player's hand. The screens that wait for a tap get it once per appearance, the way a
// person would give it: the terms toggles and button, the race and the name of a new PC.
using System.Collections.Generic;
using UnityEngine;

public class PlayerHand
{
    public byte Race = 1;                  // the race a new account plays
    public string Name = "Player";         // the name given to a new PC
    readonly HashSet<string> m_Done = new HashSet<string>();

    public void Act()
    {
        ProcLogin login = GameMgr.Proc != null ? GameMgr.Proc.LoginProc : null;
        if (login != null && login.m_StepCurr == ProcLogin.Step.Agreement) AcceptTerms();
        else m_Done.Remove("terms");

        RaceCreateUI raceCreate = GameMgr.Proc != null && GameMgr.Proc.RaceCreateProc != null && GameMgr.UI != null ? GameMgr.UI.Get("UIRaceCreate") as RaceCreateUI : null;
        if (raceCreate != null && raceCreate.IsOpen() && GameMgr.Proc.GetPcBaseInfoCount() == 0) Once("create", () => CreatePc(raceCreate));
        else m_Done.Remove("create");
    }

    void Once(string key, System.Action act)
    {
        if (m_Done.Add(key)) act();
    }

    /// <summary>Picks the race, taps "create" and answers the name box with OK, as its OK button hands the typed name back.</summary>
    void CreatePc(RaceCreateUI ui)
    {
        Debug.Log($"[player] creating a PC: race {(RaceType)Race}, name {Name}");
        ui.SelectRaceType((RaceType)Race);
        try { ui.CallbackClickCreateButton(); }          // opens the name box
        catch (System.Exception e) { Debug.LogException(e); }
        GameObject typed = new GameObject("NameInput");
        UILabel label = typed.AddComponent<UILabel>();
        label.text = Name;
        ui.MsgBoxCallback_CreateNameOK(new Dictionary<MessageMgr.ParamType, object[]> { { MessageMgr.ParamType.Override, new object[] { label } } });
        try { GameMgr.Message.CloseMessageBoxUI(); }
        catch (System.Exception e) { Debug.LogException(e); }
        Object.Destroy(typed);
    }

    /// <summary>Ticks both terms boxes, then, once the screen enables it, taps the button.</summary>
    void AcceptTerms()
    {
        Transform ui = GameObject.Find("UI Root").transform.Find("Manager/AgreementUI");
        UIToggle service = ui.Find("CheckBox Service").GetComponent<UIToggle>(), privacy = ui.Find("CheckBox Private").GetComponent<UIToggle>();
        if (!service.value || !privacy.value)
        {
            service.value = privacy.value = true;
            return;
        }
        UIButton button = ui.Find("Button").GetComponent<UIButton>();
        if (button.isEnabled) Once("terms", () => { Debug.Log("[player] terms accepted"); button.gameObject.SendMessage("OnClick"); });
    }
}
