/*
 * Phone-number text helpers. A leading plus and one listed country code are stripped first, then
 * only digits are kept. One listed leading digit prefix can then be dropped, with case-insensitive
 * prefix and suffix trimming underneath.
 */
using System;
using System.Collections.Generic;

namespace BackupInfoParse.Helper
{
  public static class StringFormatHelper
  {
    /// <summary>
    /// Cuts at most one prefix: the first entry in args that matches, ignoring case, is removed and
    /// the loop stops. text must not be null.
    /// </summary>
    public static string ndTrimStart(string text, params string[] args)
    {
      if (args != null)
      {
        foreach (string str in args)
        {
          if (text.ToLower().StartsWith(str.ToLower()))
          {
            text = text.Substring(str.Length);
            break;
          }
        }
      }
      return text;
    }

    /// <summary>
    /// Unlike ndTrimStart it keeps looping, so several suffixes may go in args order; for example
    /// "ab.txt.bak" with ".bak", ".txt" gives "ab.txt", then "ab".
    /// </summary>
    public static string ndTrimEnd(string text, params string[] args)
    {
      if (args != null)
      {
        foreach (string str in args)
        {
          if (text.ToLower().EndsWith(str.ToLower()))
            text = text.Substring(0, text.Length - str.Length);
        }
      }
      return text;
    }

    public static string PhoneNumberFormat(string tel, bool TrimPrefixion)
    {
      if (string.IsNullOrEmpty(tel))
        return tel;
      // For example, "+86 138" loses "+86" here and yields "138"; an unlisted code such as "+33 1"
      // keeps its digits and gives "331".
      if (tel[0] == '+')
        tel = StringFormatHelper.ndTrimStart(tel, StringFormatHelper.NumberFilter.ToArray());
      string digits = "";
      for (int index = 0; index < tel.Length; ++index)
      {
        char ch = tel[index];
        if (ch >= '0' && ch <= '9')
          digits += ch;
      }
      if (TrimPrefixion)
      {
        string allDigits = digits;
        digits = StringFormatHelper.ndTrimStart(digits, "12593", "17909", "79458", "11618", "197202", "12591", "17911", "17951", "17996", "11808", "10131", "10193", "12520");
        // If the prefix was the whole number, the untrimmed digits are returned instead of an
        // empty string.
        if (string.IsNullOrEmpty(digits))
          digits = allDigits;
      }
      return digits.Trim();
    }

    public static string PhoneNumberFormat(string tel)
    {
      return StringFormatHelper.PhoneNumberFormat(tel, true);
    }

    private static List<string> NumberFilter
    {
      get
      {
        return new List<string>()
        {
          "+86",
          "+852",
          "+886",
          "+853",
          "+7",
          "+44",
          "+61"
        };
      }
    }
  }
}
