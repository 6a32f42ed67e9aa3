/*
 * Shows one equipment front-end module through a user control with two dependency properties: the
 * module data and whether a title is shown. Setting either only stores the value, as no change
 * callbacks are registered.
 */
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Controls
{
    public partial class EFEMFrontView : UserControl
    {
        public static readonly DependencyProperty UnitDataProperty =
            DependencyProperty.Register("UnitData",
                typeof(OpenSEMI.ClientBase.ModuleInfo),
                typeof(EFEMFrontView),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Defaults to true, so the title shows unless a binding or caller sets false; UnitData
        /// defaults to null.
        /// </summary>
        public static readonly DependencyProperty ShowTitleProperty =
            DependencyProperty.Register("ShowTitle",
                typeof(bool),
                typeof(EFEMFrontView),
                new UIPropertyMetadata(true));

        public EFEMFrontView()
        {
            InitializeComponent();
        }

        public OpenSEMI.ClientBase.ModuleInfo UnitData
        {
            get => (OpenSEMI.ClientBase.ModuleInfo)GetValue(UnitDataProperty);
            set => SetValue(UnitDataProperty, value);
        }

        public bool ShowTitle
        {
            get => (bool)GetValue(ShowTitleProperty);
            set => SetValue(ShowTitleProperty, value);
        }
    }
}
