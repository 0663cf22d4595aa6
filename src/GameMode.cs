/// <summary>
/// Two play modes; SocialUtil picks its leaderboard statistic from the current one.
/// </summary>
public enum GameMode
{
		Normal = 0,
		Time = 1,
}
