/*
 * Animates a two-arm robot drawing by rotating nested canvases and sliding a translate transform.
 * A move comes either from a bound RobotMoveInfo or from a context menu built from station keys.
 * Setting StationPosition runs the change callback, which turns each "Arm.Module" key of its
 * Rotations table into a menu entry whose Pick, Place and Move items call MoveTo, and then moves
 * to the first key. OnRender starts MoveRobot when the bound target or action differs from the
 * last one played. MoveRobot chains callbacks: fold both arms to Home, rotate the root and
 * translate to the station, then for Pick or Place swing the chosen arm into an extend pose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Torrozo.Core.UI.MVVM;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.Equipment;
using OpenSEMI.ClientBase;
using Bolt.Toolkit.Wpf.Data;
using VirgoUI.Controls.Common;

namespace VirgoUI.Client.Models.Controls
{
    /// <summary>
    /// Pose table for the drawing. Rotations maps station keys to the X offset Translate slides to.
    /// Each int array is an eight-angle pose that Action applies, reading indices 0 to 2 for
    /// canvas1 to canvas3 and 4 to 6 for canvas21 to canvas23.
    /// </summary>
    public class VTMRobotPosition
    {
        /// <summary>
        /// Keys are split on '.' elsewhere, so every key must hold the arm name before a dot and
        /// the module type after it; the arm part is parsed as RobotArm.
        /// </summary>
        public Dictionary<string, int> Rotations;
        /// <summary>
        /// MoveRobot picks ArmA poses Arm1 (Flipper), Arm3 (Buffer, Aligner2), Arm4 (Aligner1),
        /// Arm7 (Cooling1), Arm8 (Cooling2) and Arm5 for any other module; ArmB uses Arm2, Arm31,
        /// Arm41, Arm71, Arm81 and Arm6 in the same order.
        /// </summary>
        public int[] Arm1Extend;
        public int[] Arm2Extend;
        /// <summary>
        /// Neutral pose applied at the start of every MoveRobot, so the arms fold before the base
        /// turns and slides.
        /// </summary>
        public int[] Home;
        public int[] Arm3Extend;
        public int[] Arm4Extend;
        public int[] Arm5Extend;
        public int[] Arm6Extend;
        internal int[] Arm31Extend;
        internal int[] Arm41Extend;
        public int[] Arm7Extend;
        public int[] Arm71Extend;
        public int[] Arm8Extend;
        public int[] Arm81Extend;
    }

    public class RobotConstant
    {
        public const string RobotRetract = "0";
        public const string RobotExtend = "1";
        public const string UnknownTarget = "Unknown";
    }

	/// <summary>
	/// Interaction logic for ATMDualArmRobot.xaml
	/// </summary>
	public partial class ATMDualArmRobot : UserControl , INotifyPropertyChanged
	{
        private const int AnimationTimeout = 3000;

        /// <summary>
        /// Blade target last played from OnRender; compared with RobotMoveInfo.BladeTarget to
        /// decide whether a new animation is needed.
        /// </summary>
        private string CurrentPosition;

        public event PropertyChangedEventHandler PropertyChanged;

	    #region DependencyProperty
        /// <summary>
        /// Target X offset of the base; Translate sets it from Rotations and TranslateTo animates
        /// the translate transform toward it.
        /// </summary>
        public static readonly DependencyProperty TranslateXProperty = DependencyProperty.Register(
                name: "TranslateX",
                propertyType: typeof(int),
                ownerType: typeof(ATMDualArmRobot),
                typeMetadata: new PropertyMetadata(default(int)));
        public int TranslateX
        {
            get { return (int)GetValue(TranslateXProperty); }
            set { SetValue(TranslateXProperty, value); }
        }

        public static readonly DependencyProperty StationProperty = DependencyProperty.Register(
            name: "Station",
            propertyType: typeof(ModuleName),
            ownerType: typeof(ATMDualArmRobot),
            typeMetadata: new PropertyMetadata((ModuleName)42));
        public ModuleName Station
        {
            get { return (ModuleName)GetValue(StationProperty); }
            set { SetValue(StationProperty, value); }
        }


        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            name: "Command",
            propertyType: typeof(ICommand),
            ownerType: typeof(ATMDualArmRobot),
            typeMetadata: new PropertyMetadata(default(ICommand)));
        public ICommand Command 
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// AffectsRender makes a new RobotMoveInfo value invalidate rendering, so OnRender runs and
        /// can start the animation without a change callback.
        /// </summary>
        public static readonly DependencyProperty RobotMoveInfoProperty = DependencyProperty.Register(
            name: "RobotMoveInfo",
            propertyType: typeof(RobotMoveInfo),
            ownerType: typeof(ATMDualArmRobot),
            typeMetadata: new FrameworkPropertyMetadata(default(RobotMoveInfo), FrameworkPropertyMetadataOptions.AffectsRender));
        public RobotMoveInfo RobotMoveInfo
        {
            get { return (RobotMoveInfo)GetValue(RobotMoveInfoProperty); }
            set { SetValue(RobotMoveInfoProperty, value); }
        }
        

        /// <summary>
        /// The shared callback rebuilds the menu and moves the drawing whenever a new table is
        /// assigned, including the one set in the constructor.
        /// </summary>
        public static readonly DependencyProperty StationPositionProperty = DependencyProperty.Register(
        name: "StationPosition",
        propertyType: typeof(VTMRobotPosition),
        ownerType: typeof(ATMDualArmRobot),
        typeMetadata: new PropertyMetadata(default(VTMRobotPosition), PropertyChangedCallback));
        public VTMRobotPosition StationPosition
        {
            get { return (VTMRobotPosition)GetValue(StationPositionProperty); }
            set { SetValue(StationPositionProperty, value); }
        }

        public static readonly DependencyProperty RobotWafersProperty = DependencyProperty.Register(
            name: "RobotWafers",
            propertyType: typeof(WaferInfo[]),
            ownerType: typeof(ATMDualArmRobot),
            typeMetadata: new PropertyMetadata(default(WaferInfo[]), PropertyChangedCallback));
        public WaferInfo[] RobotWafers
        {
            get { return (WaferInfo[])GetValue(RobotWafersProperty); }
            set { SetValue(RobotWafersProperty, value); }
        }

        public static readonly DependencyProperty Wafer1Property = DependencyProperty.Register(
            name: "Wafer1",
            propertyType: typeof(WaferInfo),
            ownerType: typeof(ATMDualArmRobot),
            typeMetadata: new PropertyMetadata(default(WaferInfo)));
        public WaferInfo Wafer1
        {
            get { return (WaferInfo)GetValue(Wafer1Property); }
            set { SetValue(Wafer1Property, value); }
        }

        public static readonly DependencyProperty Wafer2Property = DependencyProperty.Register(
            name: "Wafer2",
            propertyType: typeof(WaferInfo),
            ownerType: typeof(ATMDualArmRobot),
            typeMetadata: new PropertyMetadata(default(WaferInfo)));
        public WaferInfo Wafer2
        {
            get { return (WaferInfo)GetValue(Wafer2Property); }
            set { SetValue(Wafer2Property, value); }
        }


        #endregion
        #region Properties
        /// <summary>
        /// Action last played from OnRender, paired with CurrentPosition so a repeat of the same
        /// target and action does not replay.
        /// </summary>
        private RobotAction CurrentAction { get; set; }

	    /// <summary>
	    /// Duration in milliseconds of each rotation and translation step; a pick runs its Home,
	    /// translate and extend steps one after another.
	    /// </summary>
	    protected readonly int MoveTime = 300;
        /// <summary>
        /// Root canvas angle per module type, the part after the dot in a station key; Translate
        /// applies it with zero duration before sliding.
        /// </summary>
        Dictionary<string, int> CanvasRotates = new Dictionary<string, int> {{ "System", 90 }, { "EfemRobot", 90 }, { "LP", 90 }, { "PM", 270 }, { "Aligner", 0 }};
        #endregion
        /// <summary>
        /// Applies the initial angles with zero duration so the drawing starts in place. It then
        /// assigns StationPosition, which through the change callback builds the menu and moves to
        /// the first Rotations entry before CurrentPosition is set to "System".
        /// </summary>
        public ATMDualArmRobot()
		{
		    // Only critical binding trace messages are emitted; the level is set on the static
		    // DataBindingSource, so it affects all bindings in the process.
		    PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;

            this.InitializeComponent();

		    // Bindings inside the XAML root resolve against the control's own properties, such as
		    // Menu.
		    this.root.DataContext = this;
		    this.canvasRoot.Rotate(90, true, 0);
            this.canvas1.Rotate(200, true, 0);
            this.canvas2.Rotate(260, true, 0);
            this.canvas3.Rotate(-100, true, 0);

		    canvas21.Rotate(140, true, 0);
		    canvas22.Rotate(100, true, 0);
		    canvas23.Rotate(120, true, 0);

		    // All offsets here are 0, so TranslateTo animates only if the transform currently sits
		    // away from 0; otherwise only the root rotation and the arm poses change.
		    this.StationPosition = new VTMRobotPosition()
		    {
		        Rotations = new Dictionary<string, int>
		        {
                    { $"{RobotArm.Both}.System", 0},
                    { $"{RobotArm.ArmA}.System", 0},
                    { $"{RobotArm.ArmA}.LP", 0},
                    { $"{RobotArm.ArmA}.Aligner1", 0 },
                    { $"{RobotArm.ArmA}.PM", 0 },
                    { $"{RobotArm.ArmB}.System", 0},
                    { $"{RobotArm.ArmB}.LP", 0},
                    { $"{RobotArm.ArmB}.Aligner1", 0 },
                    { $"{RobotArm.ArmB}.PM", 0 }
                },

                Home = new[] { 0, 180, 180, 0, 0, 180, 180, 0 },
                Arm1Extend = new[] { 4, 180, 180, 0, 4, 360, 0, 0 },
                Arm2Extend = new[] { -4, 360, 0, 0, -4, 180, 180, 0 },
                Arm3Extend = new[] { -30, 210, 180, 0, -30, 390, 0, 0 },
                Arm31Extend = new[] { -60, 60, 0, 0, 0, 180, 180, 0 },
                Arm4Extend = new[] { 44, 136, 180, 0, 90, 270, 0, 0 },
                Arm41Extend = new[] { 36, 324, 0, 0, 37, 143, 180, 0 },
                Arm5Extend = new[] { 0, 180, 180, 0, 0, 360, 0, 0 },
                Arm6Extend = new[] { 0, 360, 0, 0, 0, 180, 180, 0 },
                Arm7Extend = new[] { -35, 35, 180, 0, -30, 30, 0, 0 },
                Arm71Extend = new[] { -50, 50, 0, 0, -40, 220, 180, 0 },
                Arm8Extend = new[] { 80, 100, 180, 0, 80, -80, 0, 0 },
                Arm81Extend = new[] { 44, 316, 0, 0, 44, 140, 180, 0 }
            };

		    ModuleName now = ModuleName.System;
		    this.CurrentPosition = now.ToString();
		}


	    /// <summary>
	    /// Shared by StationPosition and RobotWafers. For a non-null StationPosition, each
	    /// Rotations key such as "ArmB.PM" becomes a top-level menu item with Pick, Place and Move
	    /// children. Their parameter carries that key and the arm parsed from the text before the
	    /// dot.
	    /// </summary>
	    private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
	    {
            ATMDualArmRobot robot = (ATMDualArmRobot)d;

	        switch (e.Property.Name)
	        {
	            case nameof(StationPosition):
	                if (e.NewValue != null)
	                {
	                    var stationPositions = ((VTMRobotPosition)e.NewValue).Rotations;
	                    List<MenuItem> menu = new List<MenuItem>();
	                    foreach (var station in stationPositions)
	                    {
	                        string text = station.Key;
                            MenuItem item = new MenuItem {Header = text};
                            RobotArm arm;
	                        // If the prefix is not a RobotArm name, TryParse leaves arm at the
	                        // enum default and the menu item is still built.
	                        Enum.TryParse(text.Split('.')[0], out arm);
	                        item.Items.Add(new MenuItem { Header = RobotAction.Pick.ToString(), Command = robot.MoveCommand, CommandParameter = new RobotMoveInfo { BladeTarget = station.Key, Action = RobotAction.Pick, ArmTarget = arm } });
	                        item.Items.Add(new MenuItem { Header = RobotAction.Place.ToString(), Command = robot.MoveCommand, CommandParameter = new RobotMoveInfo { BladeTarget = station.Key, Action = RobotAction.Place, ArmTarget = arm } });
	                        item.Items.Add(new MenuItem { Header = RobotAction.Move.ToString(), Command = robot.MoveCommand, CommandParameter = new RobotMoveInfo { BladeTarget = station.Key, Action = RobotAction.Move, ArmTarget = arm } });
	                        menu.Add(item);
	                    }
	                    robot.Menu = menu;

	                    // With Action None and no ArmTarget set, this only folds to Home and
	                    // translates. The first key is whichever entry the dictionary enumerates
	                    // first, and an empty Rotations table makes First throw.
	                    robot.MoveTo(new RobotMoveInfo
	                    {
	                        BladeTarget = stationPositions.First().Key,
	                        Action = RobotAction.None
	                    });
	                }

	                break;



	            case nameof(RobotWafers):
	                break;
	        }
	    }

        /// <summary>
        /// The setter raises PropertyChanged because Menu is a plain CLR property; without it,
        /// bound controls would not see a rebuilt list.
        /// </summary>
        public List<MenuItem> Menu
        {
            get { return menu; }
            set
            {
                menu = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Menu)));
            }
        }

	    /// <summary>
	    /// Each read returns a new command wrapping MoveTo; the menu items keep the instance read
	    /// when the menu was built.
	    /// </summary>
	    public ICommand MoveCommand
	    {
            get { return new DelegateCommand<object>(MoveTo); }
	    }
        private List<System.Windows.Controls.MenuItem> menu;
        #region Animation
        /// <summary>
        /// Runs on each render pass, including those caused by a new RobotMoveInfo. Moves started
        /// from the menu go through MoveTo and leave CurrentPosition and CurrentAction unchanged,
        /// so the next render still compares against the last bound move.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
	    {
            base.OnRender(drawingContext);

            // In the designer no animation starts.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            if (this.RobotMoveInfo != null)
	        {
	            bool playAnimation = CurrentPosition != RobotMoveInfo.BladeTarget
	                                 || CurrentAction != RobotMoveInfo.Action;

	            if (playAnimation)
	            {
					// Called from the render pass on the UI thread, so Dispatcher.Invoke runs
					// MoveRobot at once; the animations themselves continue after OnRender
					// returns.
					Invoke(()=>MoveRobot(RobotMoveInfo));
	                // The fields are updated after the move starts, so a later render with the
	                // same target and action does nothing.
	                CurrentAction = RobotMoveInfo.Action;
	                CurrentPosition = RobotMoveInfo.BladeTarget;
                }
	        }
        }

        private void UpdateWafer(RobotMoveInfo moveInfo)
	    {
	        switch (moveInfo.ArmTarget)
	        {
	            case RobotArm.ArmA:
                    break;

                case RobotArm.ArmB:
                    break;

                case RobotArm.Both:
                    break;
	        }

	    }

        /// <summary>
        /// Queues all six arm rotations on one storyboard so they run together for MoveTime and
        /// raise a single Completed. If every Rotate call returns false, the storyboard is never
        /// begun, so onComplete is called directly to keep the callback chain going.
        /// </summary>
        private void Action(int[] angles, Action onComplete = null)
        {
            Storyboard storyboard = new Storyboard();
            storyboard.Completed += (s, e) => onComplete?.Invoke();

            List<bool> rotations = new List<bool>
            {
                canvas1.Rotate(storyboard, angles[0], true, MoveTime),
                canvas2.Rotate(storyboard, angles[1], true, MoveTime),
                canvas3.Rotate(storyboard, angles[2], true, MoveTime),
                canvas21.Rotate(storyboard, angles[4], true, MoveTime),
                canvas22.Rotate(storyboard, angles[5], true, MoveTime),
                canvas23.Rotate(storyboard, angles[6], true, MoveTime)
            };
            if (rotations.Any(x => x == true))
            {
                storyboard.Begin();
            }
            else
                onComplete?.Invoke();
        }
        /// <summary>
        /// Station must have the form "Arm.Module" and be a key in Rotations, or the split or
        /// dictionary lookup throws. Example: "ArmA.PM" yields module "PM", found in CanvasRotates,
        /// so canvasRoot turns to 270 at once. "ArmA.Aligner1" matches no key because "Aligner"
        /// does not contain "Aligner1", so the root keeps its angle. A null station returns without
        /// calling onComplete, which ends the chain.
        /// </summary>
        private void Translate(string station, Action onComplete = null)
        {
            if (station == null)
                return;

            if (CanvasRotates.Keys.Any(s=> s.Contains(station.Split('.')[1])))
                this.canvasRoot.Rotate(CanvasRotates[station.Split('.')[1]], true, 0);

            int v = this.StationPosition.Rotations[station];
            this.TranslateX = v;
            TranslateTo(onComplete);
        }

	    /// <summary>
	    /// Animates translate.X from its current value to TranslateX over MoveTime; when it is
	    /// already there, onComplete runs immediately so the next step still happens.
	    /// </summary>
	    private void TranslateTo(Action onComplete)
	    {
	        if (translate.X != this.TranslateX)
	        {
	            DoubleAnimation animation = new DoubleAnimation(
	                fromValue: translate.X,
	                toValue: TranslateX,
	                duration: new Duration(TimeSpan.FromMilliseconds(MoveTime)));
	            animation.Completed += (s, e) => onComplete?.Invoke();
	            translate.BeginAnimation(TranslateTransform.XProperty, animation);
	        }
	        else
	        {
	            onComplete?.Invoke();
	        }
	    }

	    /// <summary>
	    /// Stops the canvases' running animations, then chains three steps through callbacks: Home
	    /// pose, Translate to the station, then an extend pose for Pick or Place. Example: ArmB
	    /// Place at "ArmB.Aligner1" gives module "Aligner1" and so Arm41Extend. Move, None, or an
	    /// arm other than ArmA or ArmB end after translating and call updateWafer directly.
	    /// </summary>
	    private void MoveRobot( RobotMoveInfo moveInfo)
	    {
	        Action updateWafer = () => UpdateWafer(moveInfo);

            canvas1.Stop();
            canvas2.Stop();
            canvas3.Stop();

            canvas2.Stop();
            canvas21.Stop();
            canvas22.Stop();
            canvas23.Stop();

            string station = moveInfo.BladeTarget;
            RobotArm arm = moveInfo.ArmTarget;

            this.Action(this.StationPosition.Home, () => this.Translate(moveInfo.BladeTarget, () =>
                 {
                     bool hasAction = false;
                     // The text after the dot selects the extend pose. The comparisons are exact,
                     // so an unlisted module type falls to Arm5Extend or Arm6Extend.
                     string moduleType = moveInfo.BladeTarget.Split('.')[1];
                     if (moveInfo.ArmTarget == RobotArm.ArmA)
                     {
                         switch (moveInfo.Action)
                         {
                             case RobotAction.None:
                                  break;

                             case RobotAction.Pick:
                             case RobotAction.Place:
                                 if (moduleType == "Flipper")
                                     this.Action(this.StationPosition.Arm1Extend, updateWafer);
                                 else if (moduleType == "Buffer" || moduleType == "Aligner2")
                                     this.Action(this.StationPosition.Arm3Extend, updateWafer);
                                 else if (moduleType == "Aligner1")
                                     this.Action(this.StationPosition.Arm4Extend, updateWafer);
                                 else if (moduleType == "Cooling1")
                                     this.Action(this.StationPosition.Arm7Extend, updateWafer);
                                 else if (moduleType == "Cooling2")
                                     this.Action(this.StationPosition.Arm8Extend, updateWafer);
                                 else
                                     this.Action(this.StationPosition.Arm5Extend, updateWafer);
                                 hasAction = true;
                                 break;

                             case RobotAction.Move:
                                  break;
                         }
                     }
                     else if (moveInfo.ArmTarget == RobotArm.ArmB)
                     {
                         switch (moveInfo.Action)
                         {
                             case RobotAction.None:
                                  break;
                             case RobotAction.Pick:
                             case RobotAction.Place:
                                 if (moduleType == "Flipper")
                                     this.Action(this.StationPosition.Arm2Extend, updateWafer);
                                 else if (moduleType == "Buffer" || moduleType == "Aligner2")
                                     this.Action(this.StationPosition.Arm31Extend, updateWafer);
                                 else if (moduleType == "Aligner1")
                                     this.Action(this.StationPosition.Arm41Extend, updateWafer);
                                 else if (moduleType == "Cooling1")
                                     this.Action(this.StationPosition.Arm71Extend, updateWafer);
                                 else if (moduleType == "Cooling2")
                                     this.Action(this.StationPosition.Arm81Extend, updateWafer);
                                 else
                                     this.Action(this.StationPosition.Arm6Extend, updateWafer);
                                 hasAction = true;
                                 break;

                             case RobotAction.Move:
                                  break;
                         }
                     }

                     // Makes updateWafer run once on every path: through the extend animation's
                     // completion when one was started, otherwise here.
                     if (!hasAction)
                         updateWafer?.Invoke();
                 }));
        }



	    /// <summary>
	    /// The command parameter must be a RobotMoveInfo; the cast throws on any other type.
	    /// </summary>
	    private void MoveTo(object obj)
	    {
	        RobotMoveInfo robotMove = (RobotMoveInfo) obj;
	        MoveRobot(robotMove);
        }

	    #endregion

        /// <summary>
        /// Runs the delegate synchronously on the thread that owns the control.
        /// </summary>
        private void Invoke(Action action)
        {
            this.Dispatcher.Invoke(action);
        }
		
        private void LogMsg(string msg)
        {
            string leafName = "ATMRobot";
            Console.WriteLine("{0} {1}", leafName, msg);
        }
    }
}
