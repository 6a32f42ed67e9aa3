/*
 * Drives a two-arm robot drawing by rotating six nested canvases, three joints per arm, and
 * translating the root element. A table maps "Arm.Station" keys to a start pose and an end pose. A
 * move comes either from a per-station menu item, built when StationPosition is set, or from a new
 * RobotMoveInfo, which invalidates rendering so that OnRender starts it. MoveRobot chains the
 * steps through completion callbacks: fold both arms, translate, fold at the target, extend the
 * chosen arm, then update the wafer-present flags. CurrentPosition and CurrentAction hold the last
 * target, so repeated renders do not restart the same move.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Bolt.Toolkit.Wpf.Data;
using VirgoUI.Controls.Common;

namespace VirgoUI.Client.Models.Controls
{
    public partial class AtmRobot : UserControl, INotifyPropertyChanged
    {
        private const int AnimationTimeout = 3000;
        public static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register(
            "RotateAngle", typeof(int), typeof(AtmRobot), new PropertyMetadata(0));

        public static readonly DependencyProperty TranslateXProperty = DependencyProperty.Register(
            "TranslateX", typeof(int), typeof(AtmRobot), new PropertyMetadata(0));

        public static readonly DependencyProperty Wafer1Property = DependencyProperty.Register(
            "Wafer1", typeof(OpenSEMI.ClientBase.WaferInfo), typeof(AtmRobot), new PropertyMetadata(null));

        public static readonly DependencyProperty Wafer2Property = DependencyProperty.Register(
            "Wafer2", typeof(OpenSEMI.ClientBase.WaferInfo), typeof(AtmRobot), new PropertyMetadata(null));

        public static readonly DependencyProperty StationProperty = DependencyProperty.Register(
            "Station", typeof(string), typeof(AtmRobot), new PropertyMetadata("Robot"));

        /// <summary>
        /// AffectsRender makes every new RobotMoveInfo invalidate the visual, which runs OnRender;
        /// in this class that is how the property leads to a move.
        /// </summary>
        public static readonly DependencyProperty RobotMoveInfoProperty = DependencyProperty.Register(
           "RobotMoveInfo", typeof(MECF.Framework.Common.CommonData.RobotMoveInfo)
           , typeof(AtmRobot), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty WaferPresentAProperty = DependencyProperty.Register(
            "WaferPresentA", typeof(bool), typeof(AtmRobot), new PropertyMetadata(false));

        public static readonly DependencyProperty WaferPresentBProperty = DependencyProperty.Register(
            "WaferPresentB", typeof(bool), typeof(AtmRobot), new PropertyMetadata(false));

        public static readonly DependencyProperty CreateDeleteWaferCommandProperty = DependencyProperty.Register(
            "CreateDeleteWaferCommand", typeof(ICommand), typeof(AtmRobot), new PropertyMetadata(null));

        public static readonly DependencyProperty MoveWaferCommandProperty = DependencyProperty.Register(
            "MoveWaferCommand", typeof(ICommand), typeof(AtmRobot), new PropertyMetadata(null));

        /// <summary>
        /// Replacing the dictionary runs StationPositionChangedCallback, which rebuilds the menu
        /// and moves to the first key; changing entries of the same dictionary in place does not
        /// run it.
        /// </summary>
        public static readonly DependencyProperty StationPositionProperty = DependencyProperty.Register(
            "StationPosition", typeof(Dictionary<string, StationPosition>), typeof(AtmRobot),
            new PropertyMetadata(null, StationPositionChangedCallback));

        private List<MenuItem> menu;

        /// <summary>
        /// Duration argument passed to every rotate and translate animation in this class; 300
        /// unless MoveTime is set.
        /// </summary>
        private int moveTime = 300;
        public AtmRobot()
        {
            InitializeComponent();
            // Bindings under root resolve against this control's own properties.
            root.DataContext = this;
            // Must be set before StationPosition below, because the change callback calls MoveTo
            // and the move chain looks up StationPosition[CurrentPosition].
            CurrentPosition = "ArmA.System";
            // Must also exist before StationPosition is assigned, since the callback copies
            // uc.MoveCommand into each menu item; a null here would leave those menu commands
            // null.
            MoveCommand = new RelayCommand(MoveTo);

            // Every station appears once per arm, as ArmA.X and ArmB.X, because MoveToStart finds
            // the other arm's entry by swapping the prefix. All ArmA start poses are Root 145, Arm
            // 240, Hand 244 and all ArmB start poses are Root 35, Arm 120, Hand 474, so the fold
            // is the same everywhere and only the end poses differ.
            StationPosition = new Dictionary<string, StationPosition>
            {
                ["ArmA.System"] = new StationPosition() { StartPosition = new RobotPosition() { X = 0, Root = 145, Arm = 240, Hand = 244 }, EndPosition = new RobotPosition() { Root = 145, Arm = 240, Hand = 244 } },
                ["ArmB.System"] = new StationPosition() { StartPosition = new RobotPosition() { X = 0, Root = 35, Arm = 120, Hand = 474 }, EndPosition = new RobotPosition() { Root = 35, Arm = 120, Hand = 474 } },
                ["ArmA.LP1"] = new StationPosition() { StartPosition = new RobotPosition() { X = 0, Root = 145, Arm = 240, Hand = 244 }, EndPosition = new RobotPosition() { Root = 133, Arm = 278, Hand = 38 } },
                ["ArmB.LP1"] = new StationPosition() { StartPosition = new RobotPosition() { X = 0, Root = 35, Arm = 120, Hand = 474 }, EndPosition = new RobotPosition() { Root = 58, Arm = 82, Hand = 310 } },
                ["ArmA.Cooling1"] = new StationPosition() { StartPosition = new RobotPosition() { X = 0, Root = 145, Arm = 240, Hand = 244 }, EndPosition = new RobotPosition() { Root = 172, Arm = 271, Hand = 97 } },
                ["ArmB.Cooling1"] = new StationPosition() { StartPosition = new RobotPosition() { X = 0, Root = 35, Arm = 120, Hand = 474 }, EndPosition = new RobotPosition() { Root = 177, Arm = 282, Hand = 83 } },
                ["ArmA.PMA"] = new StationPosition() { StartPosition = new RobotPosition() { X = 0, Root = 145, Arm = 240, Hand = 244 }, EndPosition = new RobotPosition() { Root = 233, Arm = 77, Hand = -37 } },
                ["ArmB.PMA"] = new StationPosition() { StartPosition = new RobotPosition() { X = 0, Root = 35, Arm = 120, Hand = 474 }, EndPosition = new RobotPosition() { Root = -63, Arm = -65, Hand = 40 } },
            };

            // Snaps arm A's three joints to its start pose (145, 240, 244) with a zero duration,
            // passed where other calls pass MoveTime.
            canvas1.Rotate(145, true, 0, 0, 0);
            canvas2.Rotate(240, true, 0, 0, 0);
            canvas3.Rotate(244, true, 0, 0, 0);

            // Same for arm B with its start pose 35, 120, 474.
            canvas21.Rotate(35, true, 0, 0, 0);
            canvas22.Rotate(120, true, 0, 0, 0);
            canvas23.Rotate(474, true, 0, 0, 0);
        }

        /// <summary>
        /// Key of the station last moved to, in "Arm.Station" form; starts at ArmA.System and is
        /// compared with RobotMoveInfo.BladeTarget in OnRender.
        /// </summary>
        private string CurrentPosition { get; set; }
        /// <summary>
        /// Last action taken from RobotMoveInfo; together with CurrentPosition it decides whether a
        /// render starts a new move.
        /// </summary>
        private MECF.Framework.Common.CommonData.RobotAction CurrentAction { get; set; }

        public int MoveTime { get => moveTime; set => moveTime = value; }

        public int TranslateX
        {
            get => (int)GetValue(TranslateXProperty);
            set => SetValue(TranslateXProperty, value);
        }

        public OpenSEMI.ClientBase.WaferInfo Wafer1
        {
            get => (OpenSEMI.ClientBase.WaferInfo)GetValue(Wafer1Property);
            set => SetValue(Wafer1Property, value);
        }

        public OpenSEMI.ClientBase.WaferInfo Wafer2
        {
            get => (OpenSEMI.ClientBase.WaferInfo)GetValue(Wafer2Property);
            set => SetValue(Wafer2Property, value);
        }

        public string Station
        {
            get => (string)GetValue(StationProperty);
            set => SetValue(StationProperty, value);
        }

        public MECF.Framework.Common.CommonData.RobotMoveInfo RobotMoveInfo
        {
            get => (MECF.Framework.Common.CommonData.RobotMoveInfo)GetValue(RobotMoveInfoProperty);
            set => SetValue(RobotMoveInfoProperty, value);
        }

        public bool WaferPresentA
        {
            get => (bool)GetValue(WaferPresentAProperty);
            set => SetValue(WaferPresentAProperty, value);
        }

        public bool WaferPresentB
        {
            get => (bool)GetValue(WaferPresentBProperty);
            set => SetValue(WaferPresentBProperty, value);
        }
        public ICommand CreateDeleteWaferCommand
        {
            get => (ICommand)GetValue(CreateDeleteWaferCommandProperty);
            set => SetValue(CreateDeleteWaferCommandProperty, value);
        }

        public ICommand MoveWaferCommand
        {
            get => (ICommand)GetValue(MoveWaferCommandProperty);
            set => SetValue(MoveWaferCommandProperty, value);
        }

        public Dictionary<string, StationPosition> StationPosition
        {
            get => (Dictionary<string, StationPosition>)GetValue(StationPositionProperty);
            set => SetValue(StationPositionProperty, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Plain property with manual notification; StationPositionChangedCallback replaces the
        /// whole list, and the event lets bound views refresh.
        /// </summary>
        public List<MenuItem> Menu
        {
            get => menu;
            set
            {
                menu = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Menu)));
            }
        }

        private ICommand MoveCommand { get; set; }

        /// <summary>
        /// Handler of MoveCommand; the parameter must be a RobotMoveInfo, as the menu items supply,
        /// or the cast throws.
        /// </summary>
        private void MoveTo(object target)
        {
            MoveRobot((MECF.Framework.Common.CommonData.RobotMoveInfo)target);
        }
        /// <summary>
        /// Builds one menu item per key with Pick, Place and Move children, each sending a
        /// RobotMoveInfo with that key as BladeTarget. Expects a non-null, non-empty dictionary,
        /// since it iterates it and ends with First().
        /// </summary>
        private static void StationPositionChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = (AtmRobot)d;
            var position = (Dictionary<string, StationPosition>)e.NewValue;

            var items = new List<MenuItem>();
            foreach (var pair in position)
            {
                var station = new MenuItem { Header = pair.Key };
                var arm = new MECF.Framework.Common.CommonData.RobotArm { };
                // The arm comes from the key's prefix: "ArmB.LP1" splits to "ArmB" and parses to
                // RobotArm.ArmB. A prefix that is not an enum name leaves arm at the enum's
                // default value.
                Enum.TryParse(pair.Key.Split('.')[0], out arm);
                station.Items.Add(new MenuItem
                {
                    Header = "Pick",
                    Command = uc.MoveCommand,
                    CommandParameter = new MECF.Framework.Common.CommonData.RobotMoveInfo() {
                        BladeTarget = pair.Key, Action = MECF.Framework.Common.CommonData.RobotAction.Pick, ArmTarget = arm }
                });
                station.Items.Add(new MenuItem
                {
                    Header = "Place",
                    Command = uc.MoveCommand,
                    CommandParameter = new MECF.Framework.Common.CommonData.RobotMoveInfo() { BladeTarget = pair.Key,
                        Action = MECF.Framework.Common.CommonData.RobotAction.Place,ArmTarget= arm}
                });
                station.Items.Add(new MenuItem
                {
                    Header = "Move",
                    Command = uc.MoveCommand,
                    CommandParameter = new MECF.Framework.Common.CommonData.RobotMoveInfo() { BladeTarget = pair.Key,
                        Action =  MECF.Framework.Common.CommonData.RobotAction.Move, ArmTarget = arm }
                });
                items.Add(station);
            }

            uc.Menu = items;


            // Runs the full chain to the first key with MoveToLoc and ArmTarget left at its
            // default; UpdateWafer returns early for MoveToLoc, so the wafer flags stay unchanged.
            uc.MoveTo(new MECF.Framework.Common.CommonData.RobotMoveInfo() { BladeTarget = position.First().Key,Action =  MECF.Framework.Common.CommonData.RobotAction.MoveToLoc });
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Keeps moves from running while the control is shown in the designer.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (RobotMoveInfo != null)
            {
                // A render starts a move only when the target or the action differs from the last
                // one handled and the action is not DoNothing; other re-renders fall through. For
                // example, with CurrentPosition ArmA.System, a Pick at ArmA.LP1 moves, but the
                // same info rendered again does not.
                var needUpdate = CurrentPosition != RobotMoveInfo.BladeTarget || CurrentAction != RobotMoveInfo.Action;
                needUpdate = needUpdate && RobotMoveInfo.Action != MECF.Framework.Common.CommonData.RobotAction.DoNothing;
                if (needUpdate)
                {
                    LogMsg($" RobotMoveInfo, action:{RobotMoveInfo.Action}  armTarget:{RobotMoveInfo.ArmTarget} bladeTarget:{RobotMoveInfo.BladeTarget}");
                    // Dispatcher.Invoke runs MoveRobot synchronously on the UI thread; the two
                    // fields below are updated once the chain has started, not when its animations
                    // finish.
                    Invoke(new Action(()=>MoveRobot(RobotMoveInfo)));
                    CurrentAction = RobotMoveInfo.Action;
                    CurrentPosition = RobotMoveInfo.BladeTarget;
                }
            }
        }

        private void Invoke(Action action)
        {
            Dispatcher.Invoke(action);
        }

        private void LogMsg(string msg)
        {
            const string logCategory = "ATM Robot";
            // Writes to standard output with the category prefix, e.g. "ATM Robot Rotate to 0".
            Console.WriteLine("{0} {1}", logCategory, msg);
        }
        private void MoveRobot(MECF.Framework.Common.CommonData.RobotMoveInfo moveInfo)
        {
             // All six joint canvases are stopped before a new chain is built on them.
             canvas1.Stop();
             canvas2.Stop();
             canvas3.Stop();
             canvas21.Stop();
             canvas22.Stop();
             canvas23.Stop();
            var target = moveInfo.BladeTarget;
            var arm = moveInfo.ArmTarget;
            // Trace for Pick with ArmB at ArmB.LP1, starting from ArmA.System: both arms fold to
            // the System start poses, the root translates from System's Z to LP1's, both arms fold
            // to the LP1 start poses, ArmB extends to Root 58, Arm 82, Hand 310, then
            // WaferPresentB becomes true. For Move the chain stops after the second fold.
            MoveToStart(arm, CurrentPosition, () => TranslateTo(target, () => MoveToStart(arm, target, () => {
                if (moveInfo.Action != MECF.Framework.Common.CommonData.RobotAction.Move) { MoveToEnd(arm, target, () => UpdateWafer(moveInfo)); }
               
                }))); 
        }

        /// <summary>
        /// Turns the container to the station's StartPosition.X; every entry in the default table
        /// has X 0.
        /// </summary>
        private void RotateTo(string station, Action onComplete = null)
        {
            var position = StationPosition[station];
            LogMsg($"Rotate to {position.StartPosition.X}");
            container.Rotate(position.StartPosition.X, true, MoveTime, 0, 0, onComplete);
        }

        /// <summary>
        /// Reads the start Z from CurrentPosition, so it must run before the second MoveToStart in
        /// MoveRobot sets CurrentPosition to the target.
        /// </summary>
        private void TranslateTo(string station, Action onComplete = null)
        {
            var position = StationPosition[station];
            LogMsg($"Translate to {position.StartPosition.Z}");

            Translate(StationPosition[CurrentPosition].StartPosition.Z, position.StartPosition.Z, onComplete);
        }

        /// <summary>
        /// Folds both arms to one station's start pose whatever the arm, which is only logged. For
        /// "ArmA.PMA", arm A uses that entry and arm B uses "ArmB.PMA"; the key with the other
        /// prefix must exist, or the dictionary lookup throws KeyNotFoundException.
        /// </summary>
        private void MoveToStart(MECF.Framework.Common.CommonData.RobotArm arm, string station, Action onComplete = null)
        {
            LogMsg($"{arm} Move to start {station}");
            var aPosition = station.Contains("ArmA") ? StationPosition[station] : StationPosition[station.Replace("ArmB", "ArmA")];
            var bPosition = station.Contains("ArmB") ? StationPosition[station] : StationPosition[station.Replace("ArmA", "ArmB")];

            var storyboard = new Storyboard();
            // Completed fires only if Begin is called, hence the direct call below when nothing is
            // animated.
            storyboard.Completed += (s, e) => onComplete?.Invoke();

           
            var shouldUpdate = new List<bool>();
            shouldUpdate.Add(canvas1.Rotate(storyboard, aPosition.StartPosition.Root, true, MoveTime, 0, 0));
            shouldUpdate.Add(canvas2.Rotate(storyboard, aPosition.StartPosition.Arm, true, MoveTime, 0, 0));
            shouldUpdate.Add(canvas3.Rotate(storyboard, aPosition.StartPosition.Hand, true, MoveTime, 0, 0));

            shouldUpdate.Add(canvas21.Rotate(storyboard, bPosition.StartPosition.Root, true, MoveTime, 0, 0));
            shouldUpdate.Add(canvas22.Rotate(storyboard, bPosition.StartPosition.Arm, true, MoveTime, 0, 0));
            shouldUpdate.Add(canvas23.Rotate(storyboard, bPosition.StartPosition.Hand, true, MoveTime, 0, 0));

            // If every Rotate call returned false, the storyboard is never begun, so onComplete is
            // invoked directly to keep the MoveRobot chain going.
            if (shouldUpdate.Any(x => x))
            {
                storyboard.Begin();
            }
            else
            {
                onComplete?.Invoke();
            }
            // Set when the animation starts, not when it completes.
            CurrentPosition = station;
        }

        /// <summary>
        /// Extends only the chosen arm, or both for AB, to the station's end pose; any other
        /// RobotArm value adds nothing and calls onComplete at once. AB drives both arms with the
        /// same EndPosition, taken from the station key itself.
        /// </summary>
        private void MoveToEnd(MECF.Framework.Common.CommonData.RobotArm arm, string station, Action onComplete = null)
        {
            LogMsg($"{arm} move to end {station}");
            var position = StationPosition[station];


            var storyboard = new Storyboard();
            storyboard.Completed += (s, e) => onComplete?.Invoke();

            
            var shouldUpdate = new List<bool>();
            if (arm == MECF.Framework.Common.CommonData.RobotArm.ArmA || arm == MECF.Framework.Common.CommonData.RobotArm.AB)
            {
                shouldUpdate.Add(canvas1.Rotate(storyboard, position.EndPosition.Root, true, MoveTime, 0, 0));
                shouldUpdate.Add(canvas2.Rotate(storyboard, position.EndPosition.Arm, true, MoveTime, 0, 0));
                shouldUpdate.Add(canvas3.Rotate(storyboard, position.EndPosition.Hand, true, MoveTime, 0, 0));
            }

            if (arm == MECF.Framework.Common.CommonData.RobotArm.ArmB || arm == MECF.Framework.Common.CommonData.RobotArm.AB)
            {
                shouldUpdate.Add(canvas21.Rotate(storyboard, position.EndPosition.Root, true, MoveTime, 0, 0));
                shouldUpdate.Add(canvas22.Rotate(storyboard, position.EndPosition.Arm, true, MoveTime, 0, 0));
                shouldUpdate.Add(canvas23.Rotate(storyboard, position.EndPosition.Hand, true, MoveTime, 0, 0));
            }

            if (shouldUpdate.Any(x => x))
            {
                storyboard.Begin();
            }
            else
            {
                onComplete?.Invoke();
            }
            CurrentPosition = station;
        }

        /// <summary>
        /// Pick sets the flag true and Place sets it false, while MoveToLoc and Move return without
        /// touching the flags. Any other action reaches the second switch with present false. An
        /// arm value other than ArmA, ArmB or AB changes nothing.
        /// </summary>
        private void UpdateWafer(MECF.Framework.Common.CommonData.RobotMoveInfo moveInfo)
        {
            var present = false;
                switch (moveInfo.Action)
                {
                    case MECF.Framework.Common.CommonData.RobotAction.MoveToLoc:
                    case MECF.Framework.Common.CommonData.RobotAction.Move:
                        return;
                    case MECF.Framework.Common.CommonData.RobotAction.Pick:
                        present = true;
                        break;
                    case MECF.Framework.Common.CommonData.RobotAction.Place:
                        present = false;
                        break;
                }


                switch (moveInfo.ArmTarget)
                {
                    case MECF.Framework.Common.CommonData.RobotArm.ArmA:
                        WaferPresentA = present;
                        break;
                    case MECF.Framework.Common.CommonData.RobotArm.ArmB:
                        WaferPresentB = present;
                        break;
                    case MECF.Framework.Common.CommonData.RobotArm.AB:
                        WaferPresentA = present;
                        WaferPresentB = present;
                        break;
                }


        }
        /// <summary>
        /// Hands the root element, both endpoints and MoveTime to AnimationHelper.TranslateX;
        /// onComplete continues the MoveRobot chain.
        /// </summary>
        private void Translate(int start, int target, Action onComplete = null)
        {
            AnimationHelper.TranslateX(root, start, target, MoveTime, onComplete);
        }
    }
}
