/*
 * A Website for iOS contacts that records an IOSWebKind, an integer LabelKey and an Identifier,
 * and turns the kind and the Label into WebsiteName.
 */
namespace BackupInfoParse.Helper
{
    public class IOSWebsite : Website
    {
        public IOSWebsite()
        {
            
        }

        private IOSWebKind webKind;
        /// <summary>
        /// 网址类型
        /// </summary>
        public IOSWebKind WebKind
        {
            get { return webKind; }
            set { webKind = value; }
        }

        /// <summary>
        /// Both integer fields start at 0 and are only stored; nothing here derives them from
        /// WebKind or Label.
        /// </summary>
        private int labelKey;
        /// <summary>
        /// 标签
        /// </summary>
        public int LabelKey
        {
            get { return labelKey; }
            set { labelKey = value; }
        }

        private int identifier;
        /// <summary>
        /// 唯一标识符
        /// </summary>
        public int Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        /// <summary>
        /// Website
        /// </summary>
        public override string WebsiteName
        {
            get
            {
                if (WebKind == IOSWebKind.Custom && !string.IsNullOrEmpty(this.Label))
                {
                    return Label;
                }
                return WebKind.ToString();
            }
        }

    }
}
