using System.Linq;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// The client application: the user's session, the menus and the page shown.
    /// </summary>
    public class BaseApp
    {
        private bool _initialized;

        public BaseApp()
        {
            UserContext = new UserContext();
            MenuManager = new MenuManager();
            MenuLoader = new MenuLoader();
            StatesManager = new StatesManager();
            UIHandler = new UIHandler();
        }

        public static BaseApp Instance { get; set; }

        public UserContext UserContext { get; private set; }
        public UserMode UserMode { get; set; }
        public MenuManager MenuManager { get; private set; }
        public MenuLoader MenuLoader { get; private set; }
        public StatesManager StatesManager { get; private set; }
        public UIHandler UIHandler { get; private set; }
        public PageID CurrentPage { get; private set; }

        /// <summary>
        /// Loads what the application needs, once unless forced.
        /// </summary>
        public void Initialize(bool force)
        {
            if (_initialized && !force) return;
            OnInitialize();
            _initialized = true;
        }

        protected virtual void OnInitialize()
        {
            MenuLoader.Load();
        }

        public void SetCurrentPage(PageID page)
        {
            CurrentPage = page;
        }

        /// <summary>
        /// Opens the page of that second-level menu entry, handing it the filter.
        /// </summary>
        public virtual bool SwitchPage(string firstLevelMenuID, string secondLevelMenuID, object queryFilter)
        {
            return false;
        }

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
