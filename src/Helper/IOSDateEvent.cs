/*
 * Date event with an iOS kind, a label key and its own identifier.
 */
namespace BackupInfoParse.Helper
{
  public class IOSDateEvent : DateEvent
  {
    private IOSDateKind kind;
    private int identifier;

    public IOSDateKind Kind
    {
      get
      {
        return this.kind;
      }
      set
      {
        this.kind = value;
      }
    }

    public int LabelKey { get; set; }

    /// <summary>
    /// Identifier is a separate field from the inherited ID; setting one leaves the other
    /// unchanged.
    /// </summary>
    public int Identifier
    {
      get
      {
        return this.identifier;
      }
      set
      {
        this.identifier = value;
      }
    }
  }
}
