/*
 * Relationship kinds for iOS related-name entries; Parent is zero, with Custom and Other last.
 */
namespace BackupInfoParse.Helper
{
  public enum IOSRelatedKind
  {
    Parent,
    Brother,
    Sister,
    Mother,
    Father,
    Child,
    Friend,
    Spouse,
    Partner,
    Assistant,
    Manager,
    Custom,
    Other,
  }
}
