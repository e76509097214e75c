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
        if (login != null && login.m_StepCurr == ProcLogin.Step.Agreement) Once("terms", AcceptTerms);
        else m_Done.Remove("terms");
    }

    void Once(string key, System.Action act)
    {
        if (m_Done.Add(key)) act();
    }

    /// <summary>Ticks both terms boxes and taps the button of the terms screen.</summary>
    static void AcceptTerms()
    {
        Transform ui = GameObject.Find("UI Root").transform.Find("Manager/AgreementUI");
        ui.Find("CheckBox Service").GetComponent<UIToggle>().value = true;
        ui.Find("CheckBox Private").GetComponent<UIToggle>().value = true;
        Debug.Log("[player] terms accepted");
        ui.Find("Button").gameObject.SendMessage("OnClick");
    }
}
