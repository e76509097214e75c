/*
 * Battle record window, registered as UIBattleRecord, with a close callback.
 */
using UnityEngine;

public class BattleRecordUI : WrapUIBase {
	void Awake() {
		Init("UIBattleRecord");
	}

	public void Callback_Close() {
		Close();
	}
}
