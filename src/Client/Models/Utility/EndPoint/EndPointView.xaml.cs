/*
 * Code-behind for the endpoint view, whose input handler rejects typed text containing anything
 * but digits and dots.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VirgoUI.Client.Models.Utility.EndPoint
{
    /// <summary>
    /// EndPointView.xaml 的交互逻辑
    /// </summary>
    public partial class EndPointView : UserControl
    {
        public EndPointView()
        {
            InitializeComponent();
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled stops the text reaching the box; "1.5" passes, while "1a"
            // is rejected whole.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private static bool IsTextAllowed(string text)
        {
            Regex regex = new Regex("[^0-9.]+");
            return !regex.IsMatch(text);
        }
    }
}
