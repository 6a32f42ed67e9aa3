using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Torrozo.Core.Account
{
    /// <summary>
    /// A role that users log in as: its auto-logout after LogoutTime minutes without input, and
    /// its permission on each menu entry (a MenuPermissionEnum value by menu ID).
    /// </summary>
    [DataContract]
    public class Role
    {
        [DataMember]
        public string RoleID { get; set; }

        [DataMember]
        public string RoleName { get; set; }

        [DataMember]
        public bool IsAutoLogout { get; set; }

        [DataMember]
        public int LogoutTime { get; set; }

        [DataMember]
        public Dictionary<string, int> MenuPermissions { get; set; }
    }
}
