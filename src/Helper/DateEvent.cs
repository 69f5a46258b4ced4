/*
 * A labelled date on a contact, holding an id, a date value and a link to its owning contact.
 */
namespace BackupInfoParse.Helper
{
  public class DateEvent : LabelModelBase, IDateEvent
  {
    /// <summary>
    /// Starts at the creation time rather than DateTime.MinValue until assigned.
    /// </summary>
    private System.DateTime value = System.DateTime.Now;
    private int id;
    private ContactPerson owner;
    public int ID
    {
      get
      {
        return this.id;
      }
      set
      {
        this.id = value;
      }
    }

    public System.DateTime Value
    {
      get
      {
        return this.value;
      }
      set
      {
        this.value = value;
      }
    }

    public IContactPerson Owner
    {
      get
      {
        return (IContactPerson) this.owner;
      }
      set
      {
        // Only a ContactPerson is kept; any other IContactPerson is stored as null by the as cast.
        this.owner = value as ContactPerson;
      }
    }
  }
}
