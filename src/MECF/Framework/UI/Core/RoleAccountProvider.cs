using System.Collections.Generic;
using System.Linq;
using MECF.Framework.Common.Account.Extends;
using OpenSEMI.ClientBase;
using Torrozo.Core.Account;

namespace MECF.Framework.UI.Core.Accounts
{
    /// <summary>
    /// The roles of the RT's account service, and the menus that a role may open.
    /// </summary>
    public class RoleAccountProvider
    {
        public static RoleAccountProvider Instance { get; } = new RoleAccountProvider();

        public List<Role> GetRoles()
        {
            return AccountClient.Instance.Service.GetRoles();
        }

        /// <summary>
        /// A copy of the menus with the entries that the role may see, each with the role's
        /// permission; a top-level entry stays where one of its entries does.
        /// </summary>
        public List<AppMenu> GetMenusByRole(string roleId, List<AppMenu> allMenus)
        {
            var permissions = GetRoles().Find(r => r.RoleID == roleId)?.MenuPermissions ?? new Dictionary<string, int>();
            var menus = new List<AppMenu>();
            foreach (var top in allMenus)
            {
                var menu = new AppMenu { MenuID = top.MenuID, Name = top.Name, Permission = (int)MenuPermissionEnum.MP_READ };
                menu.MenuItems = top.MenuItems
                    .Where(sub => permissions.TryGetValue(sub.MenuID, out var permission) && permission > (int)MenuPermissionEnum.MP_NONE)
                    .Select(sub => new AppMenu { MenuID = sub.MenuID, Name = sub.Name, ViewModel = sub.ViewModel, System = sub.System, Parent = menu, Permission = permissions[sub.MenuID] })
                    .ToList();
                if (menu.MenuItems.Count > 0)
                    menus.Add(menu);
            }
            return menus;
        }
    }
}
