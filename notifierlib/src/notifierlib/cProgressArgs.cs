using System;
using cClientEnum = notifierlib.cClientEnum;

namespace notifierlib
{
    /// <summary>
    /// Args that are passed to all conected events on progress (download, monitoring)
    /// </summary>
    public class cProgressArgs : EventArgs
    {
        /// <summary>
        /// Variable that stores scan item
        /// </summary>
        private string m_ScanItem;

        /// <summary>
        /// Variable that stores the current progress
        /// </summary>
        private int m_Progress;

        /// <summary>
        /// Variable that stores the custom message associated with the progress event
        /// </summary>
        public string m_CustomMessage;

        /// <summary>
        /// Variable that stores when the scan has started
        /// </summary>
        public DateTime m_StartTime;

        /// <summary>
        /// Variable that stores elapsed time between start of scan and now.
        /// </summary>
        public int m_TimeElapsed;

        /// <summary>
        /// Variable that says wether 'CustomMessage' must be printed on new line?
        /// </summary>
        private bool m_PrintOnNewLine;

        /// <summary>
        /// Variable that stores the progress max count = 100% for a seperate entity, but 100% = 500% for overall update
        /// </summary>
        public int m_MaxCount;

        /// <summary>
        /// Progress of the download
        /// </summary>
        public cClientEnum.eDownloadStatus DownloadStatus { get; set; }

        /// <summary>
        /// Property that accessm_ScanItem member
        /// </summary>
        public string ScanItem
        {
            // Returns null until assigned; this class sets no default scan item.
            get
            {
                return m_ScanItem;
            }

            set
            {
                m_ScanItem = value;
            }
        }

        /// <summary>
        /// Property that accessm_CustomMessage member
        /// </summary>
        public string CustomMessage
        {
            // m_CustomMessage is also a public field, so writing through the field or through this
            // property changes the same value.
            get
            {
                return m_CustomMessage;
            }

            set
            {
                m_CustomMessage = value;
            }
        }

        /// <summary>
        /// Property to provide access to m_StartTime member
        /// </summary>
        public System.DateTime StartTime
        {
            // Defaults to DateTime.MinValue until set. The public field m_StartTime can also be
            // written directly.
            get
            {
                return m_StartTime;
            }

            set
            {
                m_StartTime = value;
            }
        }

        /// <summary>
        /// Property that accessm_TimeElapsed member
        /// </summary>
        public int TimeElapsed
        {
            get
            {
                return m_TimeElapsed;
            }

            // Stored, not computed from StartTime, so the two agree only if the sender sets both.
            set
            {
                m_TimeElapsed = value;
            }
        }

        /// <summary>
        /// Property that accessm_PrintOnNewLine member
        /// </summary>
        public bool PrintOnNewLine
        {
            get
            {
                return m_PrintOnNewLine;
            }

            set
            {
                m_PrintOnNewLine = value;
            }
        }

        /// <summary>
        /// Property that accessm_Progress member
        /// </summary>
        public int Progress
        {
            get
            {
                return m_Progress;
            }

            // No clamping, so negative values or values above MaxCount are kept as given.
            set
            {
                m_Progress = value;
            }
        }

        /// <summary>
        /// Property that accessm_MaxCount member
        /// </summary>
        public int MaxCount
        {
            // Nothing keeps this above zero, so a ratio such as Progress / MaxCount needs its own
            // zero check. The public field m_MaxCount bypasses this property.
            get
            {
                return m_MaxCount;
            }
            set
            {
                m_MaxCount = value;
            }
        }

        /// <summary>
        /// Property that stores the lates downloaded size of current exe being downloaded
        /// </summary>
        public double DownloadedSize { get; set; }

        /// <summary>
        /// Property that stores the total size of current exe being downloaded
        /// </summary>
        public double TotalSize { get; set; }

        /// <summary>
        /// Property that stores the total size of update in background (if more than one)
        /// </summary>
        public double TotalPercentage { get; set; }
    }
}
