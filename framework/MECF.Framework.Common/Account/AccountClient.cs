/*
 * Defines the WCF account service contract and the client that reaches it. LoginEx answers with a
 * LoginResult: ActSucc tells whether the login succeeded, SessionId names the session and
 * Description gives the reason. LogoutEx ends that session, and GetRoles and GetAccounts list the
 * roles and the accounts. AccountClient passes the endpoint name "AccountService" to RtClient.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using Torrozo.Core.Account;
using Torrozo.Core.WCF;

namespace MECF.Framework.Common.Account.Extends
{
    /// <summary>
    /// The answer to a login: the session on success, else the AuthorizeResult name in Description.
    /// </summary>
    [DataContract]
    public class LoginResult
    {
        [DataMember]
        public bool ActSucc { get; set; }

        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    [ServiceContract]
    public interface IAccountService
    {
        [OperationContract]
        LoginResult LoginEx(string userName, string password, string roleId);

        [OperationContract]
        void LogoutEx(string userName, string sessionId);

        [OperationContract]
        List<Role> GetRoles();

        [OperationContract]
        List<AccountInfo> GetAccounts();
    }

    public class AccountClient : RtClient<AccountClient, IAccountService>
    {
        public AccountClient() : base("AccountService")
        {
        }
    }
}
