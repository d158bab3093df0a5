/// <summary>
/// Enums and a small data class used across the game; the value of each Size or Max member equals
/// the count of members before it.
/// </summary>
public enum PopupType
{
	MB_OK,
	MB_OKCancle,
	Size,
}

public enum LanguageType
{
	English,
	Korean,
}

public enum FileType
{
	json,
}

public enum AbilityType
{
	RefrashCoin,
	Max,
}

public enum SocialAchievementType
{
	PlayCount,
	CoinCount,
	Size,
}

public enum LedShineType
{
	ThreeDelay,
	AllSubRelayTweenkle,
	AllTweenkle,
}

public class AbilityValueData
{
	public int level = 0;
	public float value = 0f;
	public int upgradeCoin = 0;
}
