using System.Collections.Generic;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// A menu entry; the top level holds the second level in MenuItems.
    /// </summary>
    public class AppMenu
    {
        public AppMenu()
        {
            MenuItems = new List<AppMenu>();
        }

        public string MenuID { get; set; }

        /// <summary>
        /// The user's permission on the entry, a MenuPermissionEnum value.
        /// </summary>
        public int Permission { get; set; }

        public List<AppMenu> MenuItems { get; set; }
    }

    /// <summary>
    /// The menus of the user who is logged in.
    /// </summary>
    public class MenuManager
    {
        public MenuManager()
        {
            MenuItems = new List<AppMenu>();
        }

        public List<AppMenu> MenuItems { get; private set; }

        public void LoadMenu(List<AppMenu> menus)
        {
            MenuItems = menus;
        }
    }
}
