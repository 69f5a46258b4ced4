/*
 * Contract for a contact group with flags and members; Persons has no setter, so members change
 * through the returned list.
 */
using System.Collections.Generic;

namespace BackupInfoParse.Helper
{
  public interface IContactGroup
  {
    bool IsUnGroup { get; }

    bool IsFavoriteGroup { get; }

    bool IsDefaultGroup { get; set; }

    int ID { get; set; }

    string Name { get; set; }

    List<IContactPerson> Persons { get; }

    string Note { get; set; }
  }
}
