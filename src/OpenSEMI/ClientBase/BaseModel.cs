using Caliburn.Micro;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// The base of every page that the menu opens.
    /// </summary>
    public class BaseModel : Screen
    {
        public BaseModel()
        {
            Page = PageID.MAX_PAGE;
        }

        /// <summary>
        /// The user's permission on the page's menu, a MenuPermissionEnum value.
        /// </summary>
        public int Permission { get; set; }

        /// <summary>
        /// The session token of the user who opened the page.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Where the page stands among the tool's pages; MAX_PAGE for none.
        /// </summary>
        public PageID Page { get; protected set; }
    }

    /// <summary>
    /// The permission that an operation needs.
    /// </summary>
    public enum Permission
    {
        PERMISSION_EXECUTE = MenuPermissionEnum.MP_READ_WRITE,
    }
}
