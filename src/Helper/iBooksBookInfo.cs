/*
 * Holds one book's metadata as read from an iBooks plist, extending the base name and type with
 * sort keys, identifiers, hashes, paths, cover data and flags. Every property is a plain
 * pass-through to its field with no validation. String fields start empty except FullPath, which
 * starts null; both bools start false.
 */
using System;

namespace BackupInfoParse.Helper
{
    public class iBooksBookInfo : BookInfo
    {
        /// <summary>
        /// Defaults to EPUB, so a book whose plist entry lacks Path is reported as EPUB.
        /// </summary>
        public iBooksBookType BookType
        {
            get { return bookType; }

            set { bookType = value; }
        }

        public string SortName
        {
            get { return sortName; }

            set { sortName = value; }
        }

        public string Artist
        {
            get { return artist; }

            set { artist = value; }
        }

        public string SortArtist
        {
            get { return sortArtist; }

            set { sortArtist = value; }
        }

        public string Genre
        {
            get { return genre; }

            set { genre = value; }
        }

        public string PersistentID
        {
            get { return persistentID; }

            set { persistentID = value; }
        }

        public string ItemID
        {
            get { return itemID; }

            set { itemID = value; }
        }

        /// <summary>
        /// Has no "unset" value: unless assigned, it reports the moment the object was created.
        /// </summary>
        public DateTime ReleaseDate
        {
            get { return releaseDate; }

            set { releaseDate = value; }
        }

        public string Album
        {
            get { return album; }

            set { album = value; }
        }

        public string PackageHash
        {
            get { return packageHash; }

            set { packageHash = value; }
        }

        public bool HasArtwork
        {
            get { return hasArtwork; }

            set { hasArtwork = value; }
        }

        public string PublisherUniqueID
        {
            get { return publisherUniqueID; }

            set { publisherUniqueID = value; }
        }

        public string UniqueID
        {
            get { return uniqueID; }

            set { uniqueID = value; }
        }

        /// <summary>
        /// Kept exactly as the plist gives it; ParseiBooks derives Type and BookType from its
        /// extension.
        /// </summary>
        public string Path
        {
            get { return path; }

            set { path = value; }
        }

        /// <summary>
        /// ParseiBooks never fills this, and it starts null unlike the other strings, so callers
        /// must set or null-check it before use.
        /// </summary>
        public string FullPath
        {
            get { return fullPath; }

            set { fullPath = value; }
        }

        public string CoverHash
        {
            get { return coverHash; }

            set { coverHash = value; }
        }

        public string CoverPath
        {
            get { return coverPath; }

            set { coverPath = value; }
        }

        public bool IsSample
        {
            get { return isSample; }

            set { isSample = value; }
        }

        private iBooksBookType bookType = iBooksBookType.EPUB;
        private string sortName = string.Empty;
        private string artist = string.Empty;
        private string sortArtist = string.Empty;
        private string genre = string.Empty;
        private string persistentID = string.Empty;
        private string itemID = string.Empty;
        /// <summary>
        /// Creation time rather than DateTime.MinValue, so a missing or unparsable Release Date
        /// cannot be told apart from a real one by value alone.
        /// </summary>
        private DateTime releaseDate = DateTime.Now;
        private string album = string.Empty;
        private string packageHash = string.Empty;
        private bool hasArtwork = false;
        private string publisherUniqueID = string.Empty;
        private string uniqueID = string.Empty;
        private string path = string.Empty;
        private string fullPath;
        private string coverHash = string.Empty;
        private string coverPath = string.Empty;
        private bool isSample = false;
    }
}
