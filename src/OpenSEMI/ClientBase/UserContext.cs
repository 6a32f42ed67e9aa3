using System;
using Torrozo.Core.Account;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// The session of the user who is logged in.
    /// </summary>
    public class UserContext
    {
        /// <summary>
        /// The RT's session ID.
        /// </summary>
        public string LoginId { get; set; }
        public string LoginName { get; set; }
        public Role Role { get; set; }
        public string RoleID { get; set; }
        public string RoleName { get; set; }
        public DateTime LoginTime { get; set; }
        public DateTime LastAccessTime { get; set; }
        public bool IsLogin { get; set; }
        public string Token { get; set; }
    }
}
