/*
 * Wafer control that holds one WaferInfo as a bindable dependency property for its XAML layout to
 * display. It has no change callback, so new values reach the view only through bindings.
 */
using System.Windows;
using System.Windows.Controls;
using OpenSEMI.ClientBase;

namespace VirgoUI.Controls.Parts
{
    public partial class WaferCtrl : UserControl
    {
        public WaferCtrl()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty WaferDataProperty = DependencyProperty.Register("WaferData", typeof(WaferInfo), typeof(WaferCtrl), new PropertyMetadata(null));
        public WaferInfo WaferData
        {
            get { return (WaferInfo)GetValue(WaferDataProperty); }
            set { SetValue(WaferDataProperty, value); }
        }
    }
}
