/*
 * A labelled related-person entry on a contact, holding its kind, its text value and its owning
 * contact.
 */
namespace BackupInfoParse.Helper
{
  public class IOSRelated : LabelModelBase
  {
    private ContactPerson owner;

    public IOSRelatedKind RelatedKind { get; set; }

    public string Value { get; set; }

    public IContactPerson Owner
    {
      get
      {
        return (IContactPerson) this.owner;
      }
      set
      {
        // Non-ContactPerson owners become null through the as cast.
        this.owner = value as ContactPerson;
      }
    }
  }
}
