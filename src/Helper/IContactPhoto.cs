/*
 * Contract for a contact picture: a read-only id and its image data.
 */
using System.Drawing;

namespace BackupInfoParse.Helper
{
  public interface IContactPhoto
  {
    int ID { get; }

    Image Data { get; set; }
  }
}
