/*
 * Loads the account service's roles and accounts on activation and selects the first account.
 * Selecting an account rebuilds the role list with that account's roles checked and refreshes the
 * bound fields, which read straight from the selected account.
 */
using System.Collections.Generic;
using System.Linq;
using MECF.Framework.Common.Account.Extends;
using OpenSEMI.ClientBase;
using Torrozo.Core.Account;

namespace VirgoUI.Client.Models.Utility.AccountPage
{
    /// <summary>
    /// A role and whether the selected account holds it.
    /// </summary>
    public class RoleStatusItem
    {
        public string RoleName { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// The accounts of the RT's account service; the selected one's fields and roles are shown.
    /// </summary>
    public class AccountViewModel : BaseModel
    {
        private List<Role> _roles = new List<Role>();
        private AccountInfo _selected;

        public AccountViewModel()
        {
            DisplayName = "Account";
            AccountList = new List<AccountInfo>();
            RolesStatusList = new List<RoleStatusItem>();
        }

        public List<AccountInfo> AccountList { get; private set; }

        public AccountInfo SelectedAccountList
        {
            get { return _selected; }
            set
            {
                _selected = value;
                // Builds one item per known role, so roles must be loaded first; a null account
                // leaves every role unchecked.
                RolesStatusList = _roles.Select(r => new RoleStatusItem { RoleName = r.RoleName, IsSelected = value != null && value.RoleIds.Contains(r.RoleID) }).ToList();
                // Refresh notifies every property, so the Tb fields, which hold no state of their
                // own, are read again.
                Refresh();
            }
        }

        public string TbAccountName
        {
            get { return _selected?.AccountId; }
        }

        public string TbFirstName
        {
            get { return _selected?.FirstName; }
        }

        public string TbLastName
        {
            get { return _selected?.LastName; }
        }

        public string TbEmail
        {
            get { return _selected?.Email; }
        }

        public List<RoleStatusItem> RolesStatusList { get; private set; }

        protected override void OnActivate()
        {
            base.OnActivate();
            _roles = AccountClient.Instance.Service.GetRoles();
            AccountList = AccountClient.Instance.Service.GetAccounts();
            // Roles are fetched before selecting because the setter builds from them. With no
            // accounts the selection is null and every field is empty.
            SelectedAccountList = AccountList.FirstOrDefault();
        }
    }
}
