namespace notifierlib
{
    /// <summary>
    /// Contains details about an avalable update.
    /// </summary>
    public class cUpdateDetails
    {
        /// <summary>
        /// Variable that stores the update name
        /// </summary>
        string m_UpdateName;

        /// <summary>
        /// Variable that stores the update url
        /// </summary>
        string m_UpdateUrl;

        /// <summary>
        /// Variable that stores the download path for update
        /// </summary>
        string m_LocalDownloadPath;

        /// <summary>
        /// Variable that stores the update size
        /// </summary>
        private int m_TotalSize;

        /// <summary>
        /// Variable that stores the downloaded update size
        /// </summary>
        private int m_DownloadedSize;

        /// <summary>
        /// Variable that says update was a manual update or not
        /// </summary>
        int m_Secquence;

        /// <summary>
        /// Variable to decide on whether to open in IE or background
        /// </summary>
        int m_UpdateType;

        /// <summary>
        /// Property to show/access member m_UpdateName
        /// </summary>
        public string UpdateName
        {
            get
            {
                return m_UpdateName;
            }
            set
            {
                m_UpdateName = value;
            }
        }

        /// <summary>
        /// Property to show/access member m_UpdateUrl
        /// </summary>
        public string UpdateUrl
        {
            // Stored as given, null by default; no URL format check happens here.
            get
            {
                return m_UpdateUrl;
            }
            set
            {
                m_UpdateUrl = value;
            }
        }

        /// <summary>
        /// Property to show/access member m_LocalDownloadPath
        /// </summary>
        public string LocalDownloadPath
        {
            // Holds any string; the path is neither checked nor created here.
            get
            {
                return m_LocalDownloadPath;
            }
            set
            {
                m_LocalDownloadPath = value;
            }
        }

        /// <summary>
        /// Property to show/access member m_TotalSize
        /// </summary>
        public int TotalSize
        {
            // Sizes here are int, capped at 2,147,483,647, while cProgressArgs uses double;
            // copying into those doubles loses nothing.
            get
            {
                return m_TotalSize;
            }
            set
            {
                m_TotalSize = value;
            }
        }

        /// <summary>
        /// Property to show/access member m_DownloadedSize
        /// </summary>
        public int DownloadedSize
        {
            // No check keeps this at or below TotalSize, so a percentage from the two needs its
            // own guard for a TotalSize of 0.
            get
            {
                return m_DownloadedSize;
            }
            set
            {
                m_DownloadedSize = value;
            }
        }

        /// <summary>
        /// Property to show/access member m_Secquence
        /// </summary>
        public int Secquence
        {
            // Accepts any int; nothing here limits it to a manual/automatic pair of values.
            get
            {
                return m_Secquence;
            }
            set
            {
                m_Secquence = value;
            }
        }

        /// <summary>
        /// Property to show/access member m_UpdateType
        /// </summary>
        public int UpdateType
        {
            // Any int is stored; this class gives the values no meaning of its own.
            get
            {
                return m_UpdateType;
            }
            set
            {
                m_UpdateType = value;
            }
        }

        /// <summary>
        /// Property to show/access member m_OpenInBrowser
        /// </summary>
        int m_OpenInBrowser;
        /// <summary>
        /// The summary just above attaches to the field m_OpenInBrowser, so this property itself
        /// has no doc comment.
        /// </summary>
        public int OpenInBrowser
        {
            get
            {
                return m_OpenInBrowser;
            }
            set
            {
                m_OpenInBrowser = value;
            }
        }

        /// <summary>
        /// Variable that stores the SHA1 checksum for the update
        /// </summary>
        public string UpdateSha1 { get; set; }

        /// <summary>
        /// Variable that stores the version of the update
        /// </summary>
        public int UpdateVersion { get; set; }

        /// <summary>
        /// Variable to decide on whether update is a mandatory one or not
        /// </summary>
        public int IsMandatoryUpdate { get; set; }
    }
}
