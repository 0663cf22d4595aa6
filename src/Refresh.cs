/// <summary>
/// How often an item refreshes, either after one showing or after three.
/// </summary>
public enum Refresh
{
    //出现一次以后刷新
    one = 0,
    //出现三次以后刷新
    Three = 1
}
