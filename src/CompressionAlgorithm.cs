/*
 * Compression choice for stored data; None is zero and so the default.
 */
namespace BackupInfoParse
{
  public enum CompressionAlgorithm
  {
    None,
    GZip,
    Deflate,
  }
}
