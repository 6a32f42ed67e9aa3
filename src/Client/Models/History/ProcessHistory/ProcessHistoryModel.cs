/*
 * Defines the row shown in the run list and a selectable tree node for parameters. RecipeItem is a
 * plain data holder whose times are kept as text, and the view exports those strings unchanged.
 * ParameterNode raises a change notification only for Selected, so bound check boxes update while
 * Name and the child and parent links do not.
 */
using Aitex.Core.UI.View.Smart;
using Torrozo.Core.Util;
using Caliburn.Micro;
using ExcelLibrary.SpreadSheet;
using MECF.Framework.Common.Equipment;
using System;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Threading;
namespace VirgoUI.Client.Models.History.ProcessHistory
{
    /// <summary>
    /// One recipe run row in the list. Its properties are read by the list export in column order
    /// Start, End, Chamber, Guid, RecipeRunGuid, Recipe and Status.
    /// </summary>
    public class RecipeItem
    {
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool Selected { get; set; }
        public string Recipe { get; set; }
        /// <summary>
        /// transfer guid
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// RecipeRunGuid guid
        /// </summary>
        public string RecipeRunGuid { get; set; }
        /// <summary>
        /// 来源
        /// </summary>
        public string Chamber { get; set; }
        /// <summary>
        /// recipe running status
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// recipe start time 
        /// </summary>
        public string StartTime { get; set; }
        /// <summary>
        /// recipe end time 
        /// </summary>
        public string EndTime { get; set; }
        public string LotID { get; set; }
        public string SlotID { get; set; }
    }
    /// <summary>
    /// A node in a parameter tree that is linked both down through ChildNodes and up through
    /// ParentNode; both links are set from outside.
    /// </summary>
    public class ParameterNode : PropertyChangedBase
    {
        bool _Selected = false;
        public bool Selected
        {
            get => _Selected;
            // The notification fires on every set, even when the value does not change.
            set { _Selected = value; NotifyOfPropertyChange("Selected"); }
        }
        public string Name { get; set; }
        public ObservableCollection<ParameterNode> ChildNodes { get; set; }
        public ParameterNode ParentNode { get; set; }
    }

}
