/*
 * Book format codes with explicit values, so stored integers keep their meaning.
 */
namespace BackupInfoParse.Helper
{
  public enum iBooksBookType
  {
    EPUB = 4194304,
    PDF = 524288,
  }
}
