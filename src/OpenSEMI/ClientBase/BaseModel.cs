using Caliburn.Micro;

namespace OpenSEMI.ClientBase
{
    /// <summary>
    /// The base of every page that the menu opens.
    /// </summary>
    public class BaseModel : Screen
    {
        /// <summary>
        /// The user's permission on the page's menu, a MenuPermissionEnum value.
        /// </summary>
        public int Permission { get; set; }
    }
}
