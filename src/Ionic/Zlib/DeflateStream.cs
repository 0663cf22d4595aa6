/*
 * Declares the compression level, direction and flush options used in Ionic.Zlib.
 */
namespace Ionic.Zlib
{
  public enum CompressionLevel
  {
    None = 0,
    /// <summary>
    /// Named levels alias numbered ones: None equals Level0, Default equals Level6.
    /// </summary>
    Level0 = 0,
    BestSpeed = 1,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Default = 6,
    Level6 = 6,
    Level7 = 7,
    Level8 = 8,
    BestCompression = 9,
    Level9 = 9,
  }

  public enum CompressionMode
  {
    Compress = 0,
    Decompress = 1,
  }

  public enum FlushType
  {
    None = 0,
    Partial,
    Sync,
    Full,
    Finish,
  }
}
