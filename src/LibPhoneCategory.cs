/*
 * Phone platform flags; All is 31, the first five bits, so it excludes NoPhone.
 */
using System;

namespace BackupInfoParse
{
  [Flags]
  public enum LibPhoneCategory
  {
    None = 0,
    iOS = 1,
    Android = 2,
    WM = 4,
    S60 = 8,
    S40 = 16,
    All = 31,
    NoPhone = 32,
  }
}
