/*
 * Wraps WPF's MessageBox.Show with an OK button and an icon chosen by kind; each call blocks until
 * the box closes.
 */
using System.Windows;

namespace OpenSEMI.Ctrlib.CtrlLib
{
    /// <summary>
    /// Message boxes with a caption and a text, by kind.
    /// </summary>
    public static class MessageBoxEx
    {
        public static void ShowError(string caption, string text)
        {
            // MessageBox.Show takes the text before the caption.
            MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowWarning(string caption, string text)
        {
            MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowInfo(string caption, string text)
        {
            MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
