/*
 * Code-behind for a user control with two bindable dependency properties, the module info to show
 * and a title switch. The constructor builds the control's visual tree from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using OpenSEMI.ClientBase;

namespace VirgoUI.Client.Models.Controls
{
    /// <summary>
    /// Interaction logic for FOUPFrontView.xaml
    /// </summary>
    public partial class FOUPFrontView : UserControl
    {
        /// <summary>
        /// Registered without a default value, so UnitData stays null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty UnitDataProperty = DependencyProperty.Register("UnitData",
           typeof(ModuleInfo), typeof(FOUPFrontView), new UIPropertyMetadata());

        public ModuleInfo UnitData
        {
            get { return (ModuleInfo)GetValue(UnitDataProperty); }
            set { SetValue(UnitDataProperty, value); }
        }

        /// <summary>
        /// The metadata default is true, so ShowTitle reads true unless it is set or bound.
        /// </summary>
        public static readonly DependencyProperty ShowTitleProperty = DependencyProperty.Register("ShowTitle",
            typeof(bool), typeof(FOUPFrontView), new UIPropertyMetadata(true));

        public bool ShowTitle
        {
            get { return (bool)GetValue(ShowTitleProperty); }
            set { SetValue(ShowTitleProperty, value); }
        }

        public FOUPFrontView()
        {
            InitializeComponent();
        }
    }
}
