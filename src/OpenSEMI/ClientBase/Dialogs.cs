/*
 * Shows formatted message boxes and provides the view models of the logoff and shutdown dialogs.
 * LogoffViewModel starts with the application's current user mode as its result. Each button
 * stores its chosen mode in DialogResult and closes the screen through TryClose(true). Cancel also
 * sets IsCancel and keeps the current mode, so a caller that reads only DialogResult sees no
 * change.
 */
using System.Windows;
using Caliburn.Micro;

namespace OpenSEMI.ClientBase
{
    public static class DialogBox
    {
        /// <summary>
        /// The text goes through string.Format, so literal braces must be doubled or the call
        /// throws FormatException.
        /// </summary>
        public static void ShowError(string format, params object[] args)
        {
            MessageBox.Show(string.Format(format, args), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowWarning(string format, params object[] args)
        {
            MessageBox.Show(string.Format(format, args), "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowInfo(string format, params object[] args)
        {
            MessageBox.Show(string.Format(format, args), "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }

    /// <summary>
    /// A modal dialog that gives its caller a result.
    /// </summary>
    public class DialogViewModel<T> : Screen
    {
        public T DialogResult { get; set; }
        public bool IsCancel { get; set; }
    }

    /// <summary>
    /// Asks whether to log off, exit or shut down.
    /// </summary>
    public class LogoffViewModel : DialogViewModel<UserMode>
    {
        public LogoffViewModel()
        {
            DisplayName = "Logout";
            // Reads BaseApp.Instance, so it must be set before this dialog is created.
            DialogResult = BaseApp.Instance.UserMode;
        }

        public void Logoff()
        {
            Close(UserMode.Logoff);
        }

        public void Exit()
        {
            Close(UserMode.Exit);
        }

        public void Shutdown()
        {
            Close(UserMode.Shutdown);
        }

        public void Cancel()
        {
            IsCancel = true;
            Close(BaseApp.Instance.UserMode);
        }

        private void Close(UserMode mode)
        {
            DialogResult = mode;
            TryClose(true);
        }
    }

    /// <summary>
    /// Shown while the program shuts down.
    /// </summary>
    public class ShutdownViewModel : Screen
    {
        public ShutdownViewModel()
        {
            DisplayName = "Shutdown";
        }
    }
}
