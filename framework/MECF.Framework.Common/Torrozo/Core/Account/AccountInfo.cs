using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Torrozo.Core.Account
{
    /// <summary>
    /// A user account and the roles it may log in as.
    /// </summary>
    [DataContract]
    public class AccountInfo
    {
        [DataMember]
        public string AccountId { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public List<string> RoleIds { get; set; }
    }
}
