namespace notifierlib
{
    /// <summary>
    /// Contains details of offer to be conveyed to MIDALINUiagent.
    /// </summary>
    public class cOfferDetails
    {
        #region Public properties

        /// <summary>
        /// The count for entire offer show
        /// </summary>
        public int TotalIterations { get; set; }

        /// <summary>
        /// The delay between each iterations of entire offer show
        /// </summary>
        public int EachIterationDelay { get; set; }

        /// <summary>
        /// When the offer is going to be expired?
        /// </summary>
        public System.DateTime ExpiresOn { get; set; }

        /// <summary>
        /// Should the offer content be parsed as HTML?
        /// </summary>
        public bool IsHTML { get; set; }

        /// <summary>
        /// The offer
        /// </summary>
        public string OfferHtmlURL { get; set; }

        /// <summary>
        /// Should we show this offer only to Unregistered users only?
        /// </summary>
        public bool ShowToUnRegisteredUsersOnly { get; set; }

        /// <summary>
        /// To support multi langual group support for a single offer.
        /// </summary>
        public bool IsMultiLangual { get; set; }

        /// <summary>
        /// One string per language. Nothing in this class selects among them by IsMultiLangual or
        /// falls back to another, so an unset language stays null.
        /// </summary>
        public string OfferContent_en { get; set; }

        /// <summary>
        /// Region variants are written without a hyphen (zhtw, ptbr, zhcn), so a key built from a
        /// culture name must drop the hyphen to match these names.
        /// </summary>
        public string OfferContent_zhtw { get; set; }

        public string OfferContent_da { get; set; }

        public string OfferContent_nl { get; set; }

        public string OfferContent_fr { get; set; }

        public string OfferContent_de { get; set; }

        public string OfferContent_it { get; set; }

        public string OfferContent_ja { get; set; }

        public string OfferContent_no { get; set; }

        public string OfferContent_ptbr { get; set; }

        public string OfferContent_es { get; set; }

        public string OfferContent_sv { get; set; }

        public string OfferContent_fi { get; set; }

        /// <summary>
        /// Kept apart from OfferContent_ptbr; neither Portuguese entry fills in for the other.
        /// </summary>
        public string OfferContent_pt { get; set; }

        public string OfferContent_ru { get; set; }

        public string OfferContent_el { get; set; }

        public string OfferContent_tr { get; set; }

        public string OfferContent_pl { get; set; }

        public string OfferContent_ko { get; set; }

        public string OfferContent_zhcn { get; set; }

        /// <summary>
        /// The registry value of MIDALIN that needs to be monitored to keep the offer alive
        /// </summary>
        public string OfferRegKey { get; set; }

        /// <summary>
        /// Stores the product folder name of that offer needs to be shown
        /// </summary>
        public string OfferProductFolderName { get; set; }

        /// <summary>
        /// Stores the product exe name of that offer needs to be shown
        /// </summary>
        public string OfferExename { get; set; }

        /// <summary>
        /// the installation path of the exe provided
        /// </summary>
        public string sregKeyValueInstallPath
        {
            // No check on set. It holds whatever was assigned, null by default, and is not tied to
            // OfferExename here.
            get;
            set;
        }
        #endregion
    }
}
