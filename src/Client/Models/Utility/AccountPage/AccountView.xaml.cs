/*
 * Code-behind for the account screen; it only builds the layout defined in the markup.
 */
namespace VirgoUI.Client.Models.Utility.AccountPage
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AccountView.xaml
    /// </summary>
    public partial class AccountView : UserControl
    {
        #region ..Constructor
        public AccountView()
        {
            // Loads the markup and assigns named fields such as AccountList, which are null before
            // this call.
            this.InitializeComponent();
        }
        #endregion
    }
}
