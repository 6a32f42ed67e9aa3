/*
 * Holds references to the tool's modules, fetched by name from ModuleManager.ModuleInfos, and
 * handles wafer drag-and-drop and slot right-click menus. Each Init method fills one group of
 * properties. OnInitialize calls none of them, so a property stays null until its Init method
 * runs.
 */
namespace VirgoUI.Client.Models
{
    using System.Windows;
    using System.Windows.Input;
    using OpenSEMI.Ctrlib.Controls;
    using OpenSEMI.ClientBase;

    public class UnitModel : OpenSEMI.ClientBase.BaseModel
    {
        public ModuleInfo FOUPA { get; set; }
        public ModuleInfo FOUPB { get; set; }

        public ModuleInfo TM { get; set; }

        public ModuleInfo EFEM { get; set; }

        public ModuleInfo Aligner { get; set; }
        public ModuleInfo LLA { get; set; }
        public ModuleInfo LLB { get; set; }

        public ModuleInfo PM1 { get; set; }
        public ModuleInfo PM2 { get; set; }
        public ModuleInfo PM3 { get; set; }
        public ModuleInfo PM4 { get; set; }
        public ModuleInfo PM5 { get; set; }
        public ModuleInfo PM6 { get; set; }
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected void InitTM()
        {
            this.TM = ModuleManager.ModuleInfos["TMRobot"];
        }

        protected void InitLL()
        {
            this.LLA = ModuleManager.ModuleInfos["LLA"];
            this.LLB = ModuleManager.ModuleInfos["LLB"];
        }

        protected void InitEFEM()
        {
            // The EFEM robot and the aligner are filled together by this one method.
            this.EFEM = ModuleManager.ModuleInfos["EfemRobot"];
            this.Aligner = ModuleManager.ModuleInfos["Aligner"];
        }

        protected void InitFOUP()
        {
            // Load ports LP1 and LP2 map to FOUPA and FOUPB.
            this.FOUPA = ModuleManager.ModuleInfos["LP1"];
            this.FOUPB = ModuleManager.ModuleInfos["LP2"];
        }

        protected void InitPM()
        {
            this.PM1 = ModuleManager.ModuleInfos["PM1"];
            this.PM2 = ModuleManager.ModuleInfos["PM2"];
            this.PM3 = ModuleManager.ModuleInfos["PM3"];
            this.PM4 = ModuleManager.ModuleInfos["PM4"];
            this.PM5 = ModuleManager.ModuleInfos["PM5"];
            this.PM6 = ModuleManager.ModuleInfos["PM6"];
        }

        /// <summary>
        /// Hands the drag source and drop target to WaferMoveManager. Any exception is logged as an
        /// error with its message and swallowed, so a failed transfer does not propagate out of the
        /// drop handler.
        /// </summary>
        public void OnWaferTransfer(DragDropEventArgs args)
        {
            try
            {
                WaferMoveManager.Instance.TransferWafer(args.TranferFrom, args.TranferTo, 0f);
            }
            catch (System.Exception ex)
            {
                Torrozo.Core.RT.Log.LOG.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Acts only on right-button releases. The sender is cast with as, so a sender that is not
        /// a Slot reaches GetSlotMenus as null. When a menu comes back it is attached to the event
        /// source; otherwise the source keeps whatever ContextMenu it already had.
        /// </summary>
        public void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                var control = sender as Slot;
                var menu = ContextMenuManager.Instance.GetSlotMenus(control);
                if (menu != null)
                {
                    ((FrameworkElement)e.Source).ContextMenu = menu;
                }
            }
        }

    }
}
