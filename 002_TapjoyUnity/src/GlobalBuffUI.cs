/*
 * Registers itself as UIGlobalBuff and closes through its close callback.
 */
using UnityEngine;


public class GlobalBuffUI : WrapUIBase
{
	void	Awake()
	{
		Init("UIGlobalBuff");
	}


	#region Callback
	public void	Callback_Close()
	{
		Close();
	}
	#endregion
}
