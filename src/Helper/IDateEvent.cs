/*
 * Contract for a labelled date on a contact; ID is read-only here.
 */
using System;

namespace BackupInfoParse.Helper
{
  public interface IDateEvent
  {
    int ID { get; }

    DateTime Value { get; set; }

    string Label { get; set; }
  }
}
