namespace JalnoTor.Unity
{
    /// <summary>
    /// The banner's size; sent to the native side as its integer value.
    /// </summary>
    public enum LFBannerSize
    {
    }
}
