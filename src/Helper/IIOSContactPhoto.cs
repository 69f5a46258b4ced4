/*
 * Contact photo with a size format and an inner rectangle given as X, Y, width and height.
 */
namespace BackupInfoParse.Helper
{
  public interface IIOSContactPhoto : IContactPhoto
  {
    PhotoFormats Format { get; }

    int InnerX { get; }

    int InnerY { get; }

    int InnerWidth { get; }

    int InnerHeight { get; }
  }
}
