/*
 * Code-behind for the recipe sequence picker; it only loads the XAML, which binds its tree and
 * buttons to the view model.
 */
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Recipe
{
    /// <summary>
    /// RecipeSequenceSelectDialogView.xaml 的交互逻辑
    /// </summary>
    public partial class RecipeSequenceSelectDialogView : UserControl
    {
        public RecipeSequenceSelectDialogView()
        {
            InitializeComponent();
        }
    }
}
