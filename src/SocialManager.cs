/// <summary>
/// 소셜 (게임 서비스) 관리자.
/// </summary>
public class SocialManager : MonoSingleton<SocialManager>
{
	/// <summary>
	/// Called once the achievement and leaderboard data are loaded: signs in to the game service.
	/// </summary>
	public void Initialize()
	{
		if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
			UM_GameServiceManager.Instance.Connect();
	}
}
