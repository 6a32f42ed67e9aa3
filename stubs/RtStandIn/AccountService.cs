/*
 * A login fails on the first check that does not hold: an unknown user gives NoMatchUser, a
 * mismatched password hash gives WrongPwd, and a role missing from the account's comma-separated
 * roles gives NoMatchRole. A user who still holds a session gets HasLogin. Logout frees the
 * session only when the session ID matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using MECF.Framework.Common.Account.Extends;
using Torrozo.Core.Account;

namespace RtStandIn
{
    /// <summary>
    /// Checks logins against the accounts and roles of the settings file (passwords kept as
    /// SHA-256 hex) and keeps one session a user.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AccountService : IAccountService
    {
        private readonly List<XElement> _accounts;
        private readonly List<Role> _roles;
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();

        public AccountService(XElement settings)
        {
            _accounts = settings.Elements("Account").ToList();
            _roles = settings.Elements("Role").Select(r => new Role
            {
                RoleID = (string)r.Attribute("id"),
                RoleName = (string)r.Attribute("name"),
                IsAutoLogout = (bool)r.Attribute("autoLogout"),
                LogoutTime = (int)r.Attribute("logoutTime"),
                MenuPermissions = r.Elements("Permission").ToDictionary(p => (string)p.Attribute("menu"), p => (int)p.Attribute("value")),
            }).ToList();
        }

        public LoginResult LoginEx(string userName, string password, string roleId)
        {
            var account = _accounts.FirstOrDefault(a => (string)a.Attribute("user") == userName);
            string failure = null;
            if (account == null)
                failure = "NoMatchUser";
            else if ((string)account.Attribute("password") != Hash(password))
                failure = "WrongPwd";
            else if (!((string)account.Attribute("roles")).Split(',').Contains(roleId))
                failure = "NoMatchRole";
            lock (_sessions)
            {
                if (failure == null && _sessions.ContainsKey(userName))
                    failure = "HasLogin";
                if (failure != null)
                    return new LoginResult { ActSucc = false, Description = failure };
                var session = Guid.NewGuid().ToString();
                _sessions[userName] = session;
                return new LoginResult { ActSucc = true, SessionId = session };
            }
        }

        public void LogoutEx(string userName, string sessionId)
        {
            lock (_sessions)
                if (userName != null && _sessions.TryGetValue(userName, out var session) && session == sessionId)
                    _sessions.Remove(userName);
        }

        public List<Role> GetRoles()
        {
            return _roles;
        }

        public List<AccountInfo> GetAccounts()
        {
            return _accounts.Select(a => new AccountInfo
            {
                AccountId = (string)a.Attribute("user"),
                FirstName = (string)a.Attribute("firstName"),
                LastName = (string)a.Attribute("lastName"),
                Email = (string)a.Attribute("email"),
                RoleIds = ((string)a.Attribute("roles")).Split(',').ToList(),
            }).ToList();
        }

        private static string Hash(string password)
        {
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")).Select(b => b.ToString("x2")));
        }
    }
}
