/// <summary>
/// Lists four banner view states, with None equal to zero.
/// </summary>
public enum BannerViewState
{
	None = 0,
	Home = 1,
	Game = 2,
	UP = 3,
}
