using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using OpenSEMI.ClientBase;

namespace VirgoUI.Client.Dialog
{
    public static class WindowManagerExtensions
    {
        /// <summary>
        /// Shows a modal dialog in a plain tool window without resizing.
        /// </summary>
        public static bool? ShowDialogWithNoStyle(this WindowManager windowManager, object rootModel)
        {
            return windowManager.ShowDialog(rootModel, null, new Dictionary<string, object>
            {
                { "WindowStyle", WindowStyle.ToolWindow },
                { "ResizeMode", ResizeMode.NoResize },
                { "SizeToContent", SizeToContent.WidthAndHeight },
                { "WindowStartupLocation", WindowStartupLocation.CenterOwner },
            });
        }
    }

    /// <summary>
    /// Asks whether the wafers to load are thick or thin.
    /// </summary>
    public class ThicknessDialogViewModel : DialogViewModel<string>
    {
        public ThicknessDialogViewModel()
        {
            DisplayName = "Wafer Thickness";
        }

        public void Thick()
        {
            Close("Thick");
        }

        public void Thin()
        {
            Close("Thin");
        }

        public void Cancel()
        {
            IsCancel = true;
            TryClose(false);
        }

        private void Close(string thickness)
        {
            DialogResult = thickness;
            TryClose(true);
        }
    }

    public class WaferTransferCondition
    {
        public bool IsPassCooling { get; set; }
        public int CoolingTime { get; set; }
    }

    /// <summary>
    /// Asks how wafers are moved: through the cooling station or not, and for how long.
    /// </summary>
    public class WaferTransferDialogViewModel : DialogViewModel<WaferTransferCondition>
    {
        public WaferTransferDialogViewModel(string message, bool isPassCooling, bool showCooling, string title)
        {
            Message = message;
            ShowCooling = showCooling;
            DisplayName = string.IsNullOrEmpty(title) ? "Wafer Transfer" : title;
            DialogResult = new WaferTransferCondition { IsPassCooling = isPassCooling };
        }

        public string Message { get; private set; }

        /// <summary>
        /// Whether the cooling choice is offered.
        /// </summary>
        public bool ShowCooling { get; private set; }

        public void OK()
        {
            IsCancel = false;
            TryClose(true);
        }

        public void Cancel()
        {
            IsCancel = true;
            TryClose(false);
        }
    }
}
