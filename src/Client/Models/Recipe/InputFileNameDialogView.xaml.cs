/*
 * Code-behind for the file-name dialog; it only loads the XAML, whose tbName box the view model
 * focuses once the view is loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Recipe
{
    /// <summary>
    /// InputFileNameDialogView.xaml 的交互逻辑
    /// </summary>
    public partial class InputFileNameDialogView : UserControl
    {
        public InputFileNameDialogView()
        {
            InitializeComponent();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
