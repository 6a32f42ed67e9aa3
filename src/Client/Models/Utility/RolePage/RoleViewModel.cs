using System.Collections.Generic;
using System.Linq;
using MECF.Framework.UI.Core.Accounts;
using OpenSEMI.ClientBase;
using Torrozo.Core.Account;

namespace VirgoUI.Client.Models.Utility.RolePage
{
    /// <summary>
    /// The roles of the RT's account service; the selected one's name, auto-logout, time and
    /// menu permissions are shown.
    /// </summary>
    public class RoleViewModel : BaseModel
    {
        private Role _selected;

        public RoleViewModel()
        {
            DisplayName = "Role";
            RolesTree = new List<Role>();
            RolesList = new List<PermissionType>();
        }

        public List<Role> RolesTree { get; private set; }

        /// <summary>
        /// The role's name.
        /// </summary>
        public string textBox1
        {
            get { return _selected?.RoleName; }
        }

        /// <summary>
        /// Whether the role logs out by itself.
        /// </summary>
        public bool checkBox1
        {
            get { return _selected != null && _selected.IsAutoLogout; }
        }

        /// <summary>
        /// The minutes without input before the role logs out.
        /// </summary>
        public string textBox2
        {
            get { return _selected?.LogoutTime.ToString(); }
        }

        public List<PermissionType> RolesList { get; private set; }

        public void SelectRole(Role role)
        {
            _selected = role;
            var permissions = role?.MenuPermissions ?? new Dictionary<string, int>();
            RolesList = BaseApp.Instance.MenuLoader.MenuList.SelectMany(m => m.MenuItems).Select(m => new PermissionType
            {
                StringPermission = m.MenuID,
                EnumPermission = permissions.TryGetValue(m.MenuID, out var permission) ? (MenuPermissionEnum)permission : MenuPermissionEnum.MP_NONE,
            }).ToList();
            Refresh();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            RolesTree = RoleAccountProvider.Instance.GetRoles();
            SelectRole(RolesTree.FirstOrDefault());
        }
    }
}
