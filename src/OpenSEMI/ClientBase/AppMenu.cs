using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Caliburn.Micro;
using Torrozo.Common.Util;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// A menu entry; the top level holds the second level in MenuItems. A second-level entry opens
    /// the page of its view model type, for the chamber in System where the page has one.
    /// </summary>
    public class AppMenu : PropertyChangedBase
    {
        private bool _selected;

        public AppMenu()
        {
            MenuItems = new List<AppMenu>();
        }

        public string MenuID { get; set; }
        public string Name { get; set; }
        public string ViewModel { get; set; }
        public string System { get; set; }

        /// <summary>
        /// The page, once it has been opened.
        /// </summary>
        public object Model { get; set; }

        /// <summary>
        /// The user's permission on the entry, a MenuPermissionEnum value.
        /// </summary>
        public int Permission { get; set; }

        public AppMenu Parent { get; set; }
        public List<AppMenu> MenuItems { get; set; }
        public AppMenu LastSelectedSubMenu { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; NotifyOfPropertyChange("Selected"); }
        }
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

    /// <summary>
    /// Every menu of the program, read from Menu.xml in the config folder.
    /// </summary>
    public class MenuLoader
    {
        public List<AppMenu> MenuList { get; private set; }

        public void Load()
        {
            MenuList = XElement.Load(Path.Combine(PathManager.GetCfgDir(), "Menu.xml")).Elements("Menu").Select(top =>
            {
                var menu = new AppMenu { MenuID = (string)top.Attribute("id"), Name = (string)top.Attribute("name") };
                menu.MenuItems = top.Elements("Menu").Select(sub => new AppMenu
                {
                    MenuID = (string)sub.Attribute("id"),
                    Name = (string)sub.Attribute("name"),
                    ViewModel = (string)sub.Attribute("viewModel"),
                    System = (string)sub.Attribute("system"),
                    Parent = menu,
                }).ToList();
                return menu;
            }).ToList();
        }
    }
}
