/*
 * Upper-case string constants for email type labels, kept in a class so the values are used
 * directly as text.
 */
namespace BackupInfoParse.Helper
{
  public class vCardEmailType
  {
    public const string Home = "HOME";
    public const string Work = "WORK";
    public const string Other = "OTHER";
    public const string Custom = "CUSTOM";
    public const string Pager = "PAGER";
    public const string Mobile = "MOBILE";
  }
}
