/*
 * Load port control whose label, station, cassette state, door state and rotation are bound from
 * outside and also act as the data context of its own root element. A context-menu click sends the
 * station name and the menu item's Tag to the bound command. Rendering moves the cassette element
 * to the top when the door is open and to the bottom when it is closed. This works only because
 * every door state change forces a new render.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Torrozo.Sorter.Common;
using MECF.Framework.Common.Equipment;

namespace VirgoUI.Controls.Parts
{
    public partial class LoadPort : UserControl
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(LoadPort), new PropertyMetadata(null));
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(LoadPort), new PropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CassetteStateProperty = DependencyProperty.Register("CassetteState", typeof(LoadportCassetteState), typeof(LoadPort), new FrameworkPropertyMetadata(LoadportCassetteState.Unknown));
        public LoadportCassetteState CassetteState
        {
            get { return (LoadportCassetteState)GetValue(CassetteStateProperty); }
            set { SetValue(CassetteStateProperty, value); }
        }

        /// <summary>
        /// AffectsRender makes every DoorState change run OnRender again, and OnRender is the only
        /// place the cassette alignment is updated.
        /// </summary>
        public static readonly DependencyProperty DoorStateProperty = DependencyProperty.Register("DoorState", typeof(FoupDoorState), typeof(LoadPort), new FrameworkPropertyMetadata(FoupDoorState.Unknown, FrameworkPropertyMetadataOptions.AffectsRender));
        public FoupDoorState DoorState
        {
            get { return (FoupDoorState)GetValue(DoorStateProperty); }
            set { SetValue(DoorStateProperty, value); }
        }

        public static readonly DependencyProperty StationProperty = DependencyProperty.Register("Station", typeof(ModuleName), typeof(LoadPort), new PropertyMetadata(default(ModuleName)));
        public ModuleName Station
        {
            get { return (ModuleName)GetValue(StationProperty); }
            set { SetValue(StationProperty, value); }
        }

        public static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register("RotateAngle", typeof(int), typeof(LoadPort), new PropertyMetadata(0));
        public int RotateAngle
        {
            get { return (int)GetValue(RotateAngleProperty); }
            set { SetValue(RotateAngleProperty, value); }
        }

        public LoadPort()
        {
            InitializeComponent();
            // Setting the root's DataContext to the control itself lets bindings inside the XAML
            // reach these properties directly instead of using the DataContext inherited from the
            // parent view.
            root.DataContext = this;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var cmd = ((MenuItem)sender).Tag;
            // Station is turned into its enum name with ToString, so the receiver gets a string
            // followed by the Tag in a two-element array.
            Command.Execute(new object[] { Station.ToString(), cmd });
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Any other door state, such as Unknown, leaves the cassette at the alignment it last
            // had.
            if (DoorState == FoupDoorState.Open)
            {
                cassette.VerticalAlignment = VerticalAlignment.Top;
            }
            else if (DoorState == FoupDoorState.Close)
            {
                cassette.VerticalAlignment = VerticalAlignment.Bottom;
            }
        }
    }
}
