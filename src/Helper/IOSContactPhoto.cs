/*
 * iOS contact photo that adds a format and an inner rectangle to ContactPhoto. Width and height
 * come from the image whenever one is set.
 */
using System.Drawing;
using System.Xml.Serialization;

namespace BackupInfoParse.Helper
{
  public class IOSContactPhoto : ContactPhoto, IIOSContactPhoto, IContactPhoto
  {
    private int innerWidth;
    private int innerHeight;

    public IOSContactPhoto()
    {
      this.InnerX = 0;
      this.InnerY = 0;
    }

    public IOSContactPhoto(PhotoFormats format)
      : this()
    {
      this.Format = format;
    }

    public PhotoFormats Format { get; set; }

    public int InnerX { get; set; }

    public int InnerY { get; set; }

    public int InnerWidth
    {
      get
      {
        // When Data is set, the image width wins and overwrites any assigned value; otherwise the
        // last assigned width is returned.
        if (this.Data != null)
          this.innerWidth = ((Image) this.Data).Width;
        return this.innerWidth;
      }
      set
      {
        this.innerWidth = value;
      }
    }

    public int InnerHeight
    {
      get
      {
        // Same rule as InnerWidth, but using the image height.
        if (this.Data != null)
          this.innerHeight = ((Image) this.Data).Height;
        return this.innerHeight;
      }
      set
      {
        this.innerHeight = value;
      }
    }
  }
}
