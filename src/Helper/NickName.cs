/*
 * Holds a single nickname string; the default constructor leaves Name null.
 */
namespace BackupInfoParse.Helper
{
  public class NickName
  {
    private string name;

    public NickName()
    {
    }

    /// <summary>
    /// Chains to the parameterless constructor, then sets Name.
    /// </summary>
    public NickName(string name)
      : this()
    {
      this.Name = name;
    }

    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }
  }
}
