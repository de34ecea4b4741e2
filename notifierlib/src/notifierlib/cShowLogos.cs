namespace notifierlib
{
    /// <summary>
    /// Helps client to decide what logos to display.
    /// </summary>
    public class cShowLogos
    {
        /// <summary>
        /// Used to decide his toshow help wnter number in the home page
        /// </summary>
        public int IsTelNoNeeded { get; set; }

        /// <summary>
        /// Used to decide his toshow MS power with Intel
        /// </summary>
        public int IsMSLogoNeeded { get; set; }

        /// <summary>
        /// Stores the setup type MIDALIN or system suite
        /// </summary>
        public int nSetupType
        {
            // Plain int with no range check. Any value set comes back unchanged, and it reads 0
            // when unset.
            get; set;
        }
    }
}
