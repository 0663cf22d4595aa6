namespace JalnoTor.Unity
{
    /// <summary>
    /// Where the banner is shown; sent to the native side as its integer value.
    /// </summary>
    public enum LFBannerPositon
    {
    }
}
