/*
 * Loadlock control exposing a wafer, two door states and a command as dependency properties, so
 * its XAML and parent views can bind them. Each context menu item carries a command word in its
 * Tag, and a click forwards that word with the wafer's module ID to the bound command. Both door
 * states read Unknown until a binding supplies a value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torrozo.Sorter.Common;
using OpenSEMI.ClientBase;

namespace VirgoUI.Controls.Parts
{
    public partial class Loadlock : UserControl
    {
        public Loadlock()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty WaferDataProperty = DependencyProperty.Register("WaferData", typeof(WaferInfo), typeof(Loadlock), new PropertyMetadata(null));
        public WaferInfo WaferData
        {
            get { return (WaferInfo)GetValue(WaferDataProperty); }
            set { SetValue(WaferDataProperty, value); }
        }

        public static readonly DependencyProperty ATMDoorStateProperty = DependencyProperty.Register("ATMDoorState", typeof(FoupDoorState), typeof(Loadlock), new PropertyMetadata(FoupDoorState.Unknown));
        public FoupDoorState ATMDoorState
        {
            get { return (FoupDoorState)GetValue(ATMDoorStateProperty); }
            set { SetValue(ATMDoorStateProperty, value); }
        }

        public static readonly DependencyProperty VTMDoorStateProperty = DependencyProperty.Register("VTMDoorState", typeof(FoupDoorState), typeof(Loadlock), new PropertyMetadata(FoupDoorState.Unknown));
        public FoupDoorState VTMDoorState
        {
            get { return (FoupDoorState)GetValue(VTMDoorStateProperty); }
            set { SetValue(VTMDoorStateProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(Loadlock), new PropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var cmd = ((MenuItem)sender).Tag;
            // The command receives a two-element array, with the module ID first and the Tag
            // second. Command and WaferData must both be set before the menu is used, because a
            // null in either makes this line throw.
            Command.Execute(new object[] { WaferData.ModuleID, cmd });
        }
    }
}
