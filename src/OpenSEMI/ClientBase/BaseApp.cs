using System.Linq;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// The client application: the user's session and menus.
    /// </summary>
    public class BaseApp
    {
        public BaseApp()
        {
            MenuManager = new MenuManager();
        }

        public static BaseApp Instance { get; set; }

        public MenuManager MenuManager { get; private set; }

        /// <summary>
        /// The user's permission on the menu entry of that ID; none where the user has no such entry.
        /// </summary>
        public int GetPermission(string menuId)
        {
            var menu = MenuManager.MenuItems.SelectMany(m => m.MenuItems.Concat(new[] { m })).FirstOrDefault(m => m.MenuID == menuId);
            return menu == null ? (int)MenuPermissionEnum.MP_NONE : menu.Permission;
        }
    }
}
