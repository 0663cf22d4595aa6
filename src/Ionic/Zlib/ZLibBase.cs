namespace Ionic.Zlib
{
  /// <summary>
  /// Describes the strategy used when compressing.
  /// </summary>
  public enum CompressionStrategy
  {
    /// <summary>
    ///  The default compression strategy.
    /// </summary>
    Default = 0,
    /// <summary>
    /// The alternatives to Default; the codec reads them as plain integers.
    /// </summary>
    Filtered = 1,
    HuffmanOnly = 2,
  }

  /// <summary>
  /// The format of a zlib stream.
  /// </summary>
  internal enum ZlibStreamFlavor
  {
    /// <summary>
    /// These values only tell the three stream formats apart; code must compare them by name and
    /// never do arithmetic on them.
    /// </summary>
    ZLIB = 1950,
    DEFLATE = 1951,
    GZIP = 1952,
  }

  /// <summary>
  /// Deflate method: Store for no compression, then Fast and Slow.
  /// </summary>
  internal enum DeflateFlavor
  {
    Store = 0,
    Fast = 1,
    Slow = 2,
  }

  /// <summary>
  /// A bunch of constants used in the Zlib interface.
  /// </summary>
  public static class ZlibConstants
  {
    /// <summary>
    /// The maximum number of window bits for the Deflate algorithm.
    /// </summary>
    public const int WindowBitsMax = 15;
    /// <summary>
    /// The default window bits for the Deflate algorithm.
    /// </summary>
    public const int WindowBitsDefault = 15;
    /// <summary>
    /// Indicates everything is okay.
    /// </summary>
    public const int Z_OK = 0;
    /// <summary>
    /// Indicates the stream is now complete.
    /// </summary>
    public const int Z_STREAM_END = 1;
    /// <summary>
    /// Indicates a preset dictionary is being used.
    /// </summary>
    public const int Z_NEED_DICT = 2;
    /// <summary>
    /// Indicates there was a stream error.
    /// </summary>
    public const int Z_STREAM_ERROR = -2;
    /// <summary>
    /// Indicates the input data was corrupted or is not in the expected format.
    /// </summary>
    public const int Z_DATA_ERROR = -3;
    /// <summary>
    /// Indicates there was an error in the buffer.
    /// </summary>
    public const int Z_BUF_ERROR = -5;
    /// <summary>
    /// The size of the working buffer used in the ZlibCodec class.
    /// </summary>
    public const int WorkingBufferSizeDefault = 16384;
    /// <summary>
    /// The minimum size of the working buffer used in the ZlibCodec class.
    /// </summary>
    public const int WorkingBufferSizeMin = 1024;
  }
}
