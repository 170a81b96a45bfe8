using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Data.BusinessObjects
{
    /// <summary>
    /// SMWEb Account Class from WCF Services
    /// used to sync Accounts with "SMWeb"
    /// </summary>
    [DataContract]
    public class syncAccount
    {
        /// <summary>
        /// Member names are lowercase because DataMember without a Name uses the member name as the
        /// wire name. Renaming a property changes the message format.
        /// </summary>
        [DataMember]
        public string id { get; set; }
        [DataMember]
        public Double timeStamp { get; set; }
        [DataMember]
        public string tempId { get; set; } // The Client generated temporary ID. After account creation on the server the temp id stays the same, but the real id/timestamp is overwritten.
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public string owner { get; set; }
        [DataMember]
        public string accNumber { get; set; }
        [DataMember]
        public string subAccAttribute { get; set; }
        [DataMember]
        public string iban { get; set; }
        [DataMember]
        public string blz { get; set; }
        [DataMember]
        public string bic { get; set; }
        [DataMember]
        public int accKind { get; set; }
        [DataMember]
        public string currency { get; set; }
        [DataMember]
        public string countryIndicator { get; set; }
        /// <summary>
        /// A list left null is sent as null, not as an empty list.
        /// </summary>
        [DataMember]
        public List<string> assignedSecMediumsArray { get; set; }
    }

    /// <summary>
    /// SMWEb Security Medium Class from WCF Services
    /// used to sync Security Mediums with "SMWeb"
    /// </summary>
    [DataContract]
    public class syncSecMedium
    {
        [DataMember]
        public string id { get; set; }
        [DataMember]
        public Double timeStamp { get; set; }
        [DataMember]
        public string tempId { get; set; }
        [DataMember]
        public string loginName { get; set; }
        [DataMember]
        public string customerID { get; set; }
        [DataMember]
        public string blz { get; set; }
        [DataMember]
        public int hbciVersion { get; set; }
        [DataMember]
        public string allowedProcessingNumbers { get; set; }
        [DataMember]
        public List<string> assignedAccountsArray { get; set; }
        /// <summary>
        /// DataContract deserialization skips constructors and field initializers. A response
        /// without mediaType therefore leaves it null, not "HBCI_PT". The default applies only to
        /// instances created in code.
        /// </summary>
        [DataMember]
        public string mediaType = "HBCI_PT";
    }

    /// <summary>
    /// SMWEb AccountSync Class from WCF Services
    /// sending the SYNC Request by containing all Accountos and Secmeds
    /// </summary>
    [DataContract]
    public class SMWebAccountSync
    {
        /// <summary>
        /// The Name values fix the wire element names. The fields accounts and secmeds can be
        /// renamed freely, but these strings must match the service.
        /// </summary>
        [DataMember(Name = "syncAccount")]
        public List<syncAccount> accounts;
        [DataMember(Name = "syncSecurityMedium")]
        public List<syncSecMedium> secmeds;
    }

    /// <summary>
    /// SMWEb AccountSync Response from WCF Services
    /// receiving the SMWeb Response from AccountSync Request containing all Accounts and Secmends
    /// </summary>
    [DataContract]
    public class SMWebAccountSync_Response
    {
        /// <summary>
        /// This stays false if the response omits it.
        /// </summary>
        [DataMember]
        public bool success { get; set; }
        [DataMember(Name = "syncAccount")]
        public List<syncAccount> accounts;
        [DataMember(Name = "syncSecurityMedium")]
        public List<syncSecMedium> secmeds;
    }
}
