using UnityEngine;

/// <summary>
/// Signs in to the game service where it is not connected, then tells the caller.
/// </summary>
public class LoginManager : MonoSingleton<LoginManager>
{
	private System.Action callback;
	private GameObject target;
	private string funcName;

	/// <summary>
	/// After the sign-in, funcName is sent to target (it checks the connection itself) and the
	/// callback, where one is given, is called.
	/// </summary>
	public void LoginCheck(System.Action callback, GameObject target, string funcName)
	{
		this.callback = callback;
		this.target = target;
		this.funcName = funcName;

		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			OnLoginEnd();
			return;
		}

		UM_GameServiceManager.OnConnectionStateChanged += OnConnectionStateChanged;
		UM_GameServiceManager.Instance.Connect();
	}

	private void OnConnectionStateChanged(UM_ConnectionState state)
	{
		if (state == UM_ConnectionState.CONNECTING)
			return;

		UM_GameServiceManager.OnConnectionStateChanged -= OnConnectionStateChanged;
		OnLoginEnd();
	}

	private void OnLoginEnd()
	{
		target.SendMessage(funcName);

		if (callback != null)
			callback();
	}
}
