/*
 * Animates a three-joint single-arm robot drawing and keeps its wafer-present flag in step with
 * pick and place moves. Setting StationPosition builds a Pick/Place/Move context menu for each
 * station and homes the robot to "System". Menu items run MoveCommand, while a new RobotMoveInfo
 * triggers a re-render in which OnRender starts the same kind of move. Every move retracts the
 * joints to the current station's start pose and turns the whole robot to the target's X angle.
 * Unless the action is Move, it then extends to the target's end pose and updates WaferPresent.
 * Each step starts from the previous step's completion callback, so the stages run strictly in
 * sequence.
 */
namespace VirgoUI.Client.Controls.Parts
{
    using MECF.Framework.Common.CommonData;
    using OpenSEMI.ClientBase;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Bolt.Toolkit.Wpf.Data;
    using VirgoUI.Controls.Common;


    public partial class SingleArmRobot : UserControl, INotifyPropertyChanged
    {

        private const int AnimationTimeout = 3000;

        /// <summary>
        /// Passed as the time argument to every joint and base Rotate call, so all three joints of
        /// a pose animate together over the same span; the constructor passes 0 there instead to
        /// set its initial pose at once.
        /// </summary>
        protected int moveTime = 300;

        public static readonly DependencyProperty RotateAngleProperty =
            DependencyProperty.Register("RotateAngle", typeof(int), typeof(SingleArmRobot), new PropertyMetadata(0));

        /// <summary>
        /// Key into StationPosition for where the arm now is. MoveRobot retracts using this
        /// station's start pose, so it must always name an existing key.
        /// </summary>
        private string CurrentPosition { get; set; }

        /// <summary>
        /// Compared together with CurrentPosition in OnRender, so a new RobotMoveInfo with the same
        /// target but a different action still starts a move.
        /// </summary>
        private RobotAction CurrentAction { get; set; }

        public int MoveTime
        {
            get
            {
                return this.moveTime;
            }

            set
            {
                this.moveTime = value;
            }
        }

        public int RotateAngle
        {
            get
            {
                return (int)GetValue(RotateAngleProperty);
            }

            set
            {
                SetValue(RotateAngleProperty, value);
            }
        }

        /// <summary>
        /// Assigning a new dictionary rebuilds Menu and homes the robot through
        /// StationPositionChangedCallback.
        /// </summary>
        public static readonly DependencyProperty StationPositionProperty =
            DependencyProperty.Register("StationPosition", typeof(Dictionary<string, StationPosition>),
                typeof(SingleArmRobot), new PropertyMetadata(null, StationPositionChangedCallback));
        private List<System.Windows.Controls.MenuItem> menu;

        public Dictionary<string, StationPosition> StationPosition
        {
            get
            {
                return (Dictionary<string, StationPosition>)GetValue(StationPositionProperty);
            }

            set
            {
                SetValue(StationPositionProperty, value);
            }
        }

        /// <summary>
        /// AffectsRender makes each new value invalidate the visual, which is what calls OnRender
        /// and starts the move.
        /// </summary>
        public static readonly DependencyProperty RobotMoveInfoProperty = DependencyProperty.Register(
            "RobotMoveInfo", typeof(RobotMoveInfo), typeof(SingleArmRobot),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public RobotMoveInfo RobotMoveInfo
        {
            get
            {
                return (RobotMoveInfo)GetValue(RobotMoveInfoProperty);
            }

            set
            {
                SetValue(RobotMoveInfoProperty, value);
            }
        }

        public static readonly DependencyProperty Wafer1Property =
            DependencyProperty.Register("Wafer1", typeof(WaferInfo), typeof(SingleArmRobot), new PropertyMetadata(null));

        public WaferInfo Wafer1
        {
            get
            {
                return (WaferInfo)GetValue(Wafer1Property);
            }

            set
            {
                SetValue(Wafer1Property, value);
            }
        }

        public static readonly DependencyProperty Wafer2Property =
            DependencyProperty.Register("Wafer2", typeof(WaferInfo), typeof(SingleArmRobot), new PropertyMetadata(null));

        public WaferInfo Wafer2
        {
            get
            {
                return (WaferInfo)GetValue(Wafer2Property);
            }

            set
            {
                SetValue(Wafer2Property, value);
            }
        }

        public static readonly DependencyProperty StationProperty =
        DependencyProperty.Register("Station", typeof(string), typeof(SingleArmRobot), new PropertyMetadata("Robot"));

        public string Station
        {
            get
            {
                return (string)GetValue(StationProperty);
            }

            set
            {
                SetValue(StationProperty, value);
            }
        }

        public static readonly DependencyProperty CreateDeleteWaferCommandProperty =
            DependencyProperty.Register("CreateDeleteWaferCommand", typeof(ICommand), typeof(SingleArmRobot), new PropertyMetadata(null));

        public static readonly DependencyProperty MoveWaferCommandProperty =
           DependencyProperty.Register("MoveWaferCommand", typeof(ICommand), typeof(SingleArmRobot), new PropertyMetadata(null));

        public ICommand CreateDeleteWaferCommand
        {
            get
            {
                return (ICommand)GetValue(CreateDeleteWaferCommandProperty);
            }

            set
            {
                SetValue(CreateDeleteWaferCommandProperty, value);
            }
        }

        public ICommand MoveWaferCommand
        {
            get
            {
                return (ICommand)GetValue(MoveWaferCommandProperty);
            }

            set
            {
                SetValue(MoveWaferCommandProperty, value);
            }
        }

        /// <summary>
        /// Set true after a Pick and false after a Place, once the reach animation has completed.
        /// </summary>
        public static readonly DependencyProperty WaferPresentProperty =
            DependencyProperty.Register("WaferPresent", typeof(bool), typeof(SingleArmRobot), 
            new PropertyMetadata(false));

        public bool WaferPresent
        {
            get
            {
                return (bool)GetValue(WaferPresentProperty);
            }

            set
            {
                SetValue(WaferPresentProperty, value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public List<MenuItem> Menu
        {
            get
            {
                return this.menu;
            }

            set
            {
                this.menu = value;
                // Menu is a plain property, not a dependency property, so bindings under root
                // (whose DataContext is this control) need this notification to pick up a rebuilt
                // list.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Menu"));
            }
        }

        /// <summary>
        /// Created in the constructor before StationPosition is assigned, because the change
        /// callback copies it into every menu item; if it were set later, the items would hold
        /// null.
        /// </summary>
        private ICommand MoveCommand { get; set; }

        /// <summary>
        /// Builds a new dictionary on every read. StartPosition.X is the turn of the whole robot
        /// toward the station, and Root, Arm and Hand are the three joint angles, retracted at
        /// StartPosition and reaching at EndPosition. For PMA the robot turns to 180 and the joints
        /// go from 160/191/99 to 90/360/0. System and EfemRobot use the same pose for start and
        /// end, so reaching there moves nothing.
        /// </summary>
        public Dictionary<string, StationPosition> EfemStationPosition
        {
            get
            {
                return new Dictionary<string, StationPosition>()
                {
                    { "System", new StationPosition() { StartPosition = new RobotPosition() { Root = 160, Arm = 191, Hand = 99 }, EndPosition = new RobotPosition() { Root = 160, Arm = 191, Hand = 99 } } },
                    { "EfemRobot", new StationPosition() { StartPosition = new RobotPosition() { Root = 160, Arm = 191, Hand = 99 }, EndPosition = new RobotPosition() { Root = 160, Arm = 191, Hand = 99 } } },
                    { "LP1", new StationPosition() { StartPosition = new RobotPosition() { X = 0, Root = 160, Arm = 191, Hand = 99 }, EndPosition = new RobotPosition() { Root = 140, Arm = 260, Hand = 50 } } },
                    { "Cooling1", new StationPosition() { StartPosition = new RobotPosition() { X = 63, Root = 160, Arm = 191, Hand = 99 }, EndPosition = new RobotPosition() { Root = 140, Arm = 260, Hand = 50 } } },
                    { "PMA", new StationPosition() { StartPosition = new RobotPosition() { X = 180, Root = 160, Arm = 191, Hand = 99 }, EndPosition = new RobotPosition() { Root = 90, Arm = 360, Hand = 0 } } }
                };
            }
        }

        public SingleArmRobot()
        {
            this.InitializeComponent();
            root.DataContext = this;
            this.MoveCommand = new RelayCommand(MoveTo);

            // Sets an initial joint pose with zero time before any station pose is applied.
            canvas1.Rotate(90, true, 0);
            canvas2.Rotate(180, true, 0);
            canvas3.Rotate(180, true, 0);

            // Must come before StationPosition is assigned: the assignment fires the callback,
            // whose homing move reads StationPosition[CurrentPosition], and a null key would
            // throw.
            this.CurrentPosition = "System";
            this.StationPosition = this.EfemStationPosition;
        }

        /// <summary>
        /// Expects a non-null dictionary, since the loop reads it directly. Each station key
        /// becomes a submenu with Pick, Place and Move items whose command parameter carries that
        /// key and action. The callback ends by moving to "System", so that key must exist in any
        /// dictionary assigned here.
        /// </summary>
        private static void StationPositionChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var robot = (SingleArmRobot)d;
            var value = (Dictionary<string, StationPosition>)e.NewValue;
            var menu = new List<System.Windows.Controls.MenuItem>();
            foreach (var item in value)
            {
                var m = new System.Windows.Controls.MenuItem() { Header = item.Key };
                m.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Pick", Command = robot.MoveCommand, CommandParameter = new RobotMoveInfo() { BladeTarget = item.Key, Action = RobotAction.Pick } }); ;
                m.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Place", Command = robot.MoveCommand, CommandParameter = new RobotMoveInfo() { BladeTarget = item.Key, Action = RobotAction.Place } }); ;
                m.Items.Add(new System.Windows.Controls.MenuItem() { Header = "Move", Command = robot.MoveCommand, CommandParameter = new RobotMoveInfo() { BladeTarget = item.Key, Action = RobotAction.Move } } );
                menu.Add(m);
            }

            robot.Menu = menu;
            robot.MoveTo(new RobotMoveInfo() { BladeTarget = "System", Action = RobotAction.None });
        }

        /// <summary>
        /// Drives the animation from rendering. A move starts only when RobotMoveInfo differs from
        /// the last handled target or action; repeated renders with the same info do nothing.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (this.RobotMoveInfo == null)
            {
                return;
            }

            var changed = !(this.CurrentPosition == this.RobotMoveInfo.BladeTarget && this.CurrentAction == this.RobotMoveInfo.Action);
            if (changed)
            {
                this.LogMsg($"Target: {this.CurrentPosition} - {this.RobotMoveInfo.BladeTarget}");
                // Dispatcher.Invoke runs this synchronously on the UI thread. It must come before
                // CurrentPosition is updated, because MoveRobot retracts from the old station
                // first. Example: at LP1 with a Pick at PMA, the joints retract to LP1's start
                // pose, the robot turns to 180, then reaches to PMA's end pose.
                this.Invoke(() => this.MoveRobot(this.RobotMoveInfo));
                this.CurrentAction = this.RobotMoveInfo.Action;
                this.CurrentPosition = this.RobotMoveInfo.BladeTarget;
            }
        }

        private void MoveRobot(RobotMoveInfo moveInfo, Action onComplete = null)
        {
            // Stops running joint animations so a new move does not compete with one still in
            // flight.
            this.canvas1.Stop();
            this.canvas2.Stop();
            this.canvas3.Stop();
            var target = moveInfo.BladeTarget;
            // An empty target leaves the robot stopped where it is.
            if (string.IsNullOrEmpty(target))
            {
                return;
            }

            // MoveToStart calls back only from the root joint's animation. RotateTo starts when
            // that finishes, while the arm and hand joints run alongside it over the same time.
            this.MoveToStart(this.CurrentPosition, () => this.RotateTo(target, () =>
            {
                // A Move ends after the turn, leaving the arm retracted and WaferPresent
                // unchanged.
                if (moveInfo.Action == RobotAction.Move)
                {
                    return;
                }

                // The wafer flag changes only in the completion callback of the second reach, so
                // WaferPresent flips after the arm has extended.
                this.MoveToEnd(target, () =>
                {
                    this.MoveToEnd(target, () => this.UpdateWafer(moveInfo));
                });
            }));
        }

        /// <summary>
        /// Turns the whole root element to the station's StartPosition.X. The dictionary indexer
        /// throws KeyNotFoundException for a station that is not a key.
        /// </summary>
        private void RotateTo(string station, Action onComplete = null)
        {
            var pos = this.StationPosition[station];
            this.root.Rotate(pos.StartPosition.X, true, this.MoveTime, 0.0, 0.0, onComplete);
        }

        /// <summary>
        /// Retracts the three joints to the station's start pose; only the root joint's animation
        /// reports completion.
        /// </summary>
        private void MoveToStart(string station, Action onComplete = null)
        {
            var pos = this.StationPosition[station];
            this.canvas1.Rotate(pos.StartPosition.Root, true, this.MoveTime, 0.0, 0.0, onComplete);
            this.canvas2.Rotate(pos.StartPosition.Arm, true, this.MoveTime);
            this.canvas3.Rotate(pos.StartPosition.Hand, true, this.MoveTime);

            // Set when the animation starts, not when it finishes.
            this.CurrentPosition = station;
        }

        private void MoveToEnd(string station, Action onComplete = null)
        {
            // Runs from completion callbacks, so it clears arm and hand animations, which have no
            // callback of their own, before the reach starts.
            this.canvas1.Stop();
            this.canvas2.Stop();
            this.canvas3.Stop();

            var pos = this.StationPosition[station];
            this.canvas1.Rotate(pos.EndPosition.Root, true, this.MoveTime, 0.0, 0.0, onComplete);
            this.canvas2.Rotate(pos.EndPosition.Arm, true, this.MoveTime);
            this.canvas3.Rotate(pos.EndPosition.Hand, true, this.MoveTime);

            this.CurrentPosition = station;
        }

        /// <summary>
        /// None and Move leave WaferPresent as it is; only Pick and Place change it.
        /// </summary>
        private void UpdateWafer(RobotMoveInfo moveInfo, Action onComplete = null)
        {
            switch (moveInfo.Action)
            {
                case RobotAction.None:
                    break;
                case RobotAction.Pick:
                    this.WaferPresent = true;
                    break;
                case RobotAction.Place:
                    this.WaferPresent = false;
                    break;
            }
        }

        /// <summary>
        /// Blocks until the action has run on the control's dispatcher thread.
        /// </summary>
        private void Invoke(System.Action action)
        {
            this.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Writes to the console with a fixed "Robot" prefix.
        /// </summary>
        private void LogMsg(string msg)
        {
            var name = "Robot";
            Console.WriteLine("{0} {1}", name, msg);
        }

        /// <summary>
        /// Entry point for the menu command; the parameter must be a RobotMoveInfo, which every
        /// menu item supplies. Unlike OnRender it leaves CurrentAction unchanged, and
        /// CurrentPosition changes only inside MoveToStart and MoveToEnd.
        /// </summary>
        private void MoveTo(object target)
        {
            this.MoveRobot((RobotMoveInfo)target);
        }
    }
}
