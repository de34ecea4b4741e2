using System.Collections.Generic;

namespace notifierlib
{
    /// <summary>
    /// Contains Phone number to be displyed to user, to help the user get help for malware fuction
    /// </summary>
    public class cPhoneNoDetails
    {
        /// <summary>
        /// List to contain all phone numebrs of respective country.
        /// </summary>
        public Dictionary<string, string> PhoneListForUpdate { get; set; }

        /// <summary>
        /// Default phone number to display, if not found on the above list.
        /// </summary>
        public string DefaultPhoneNo { get; set; }
    }
}
