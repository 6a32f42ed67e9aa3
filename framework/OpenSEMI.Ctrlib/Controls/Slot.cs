using System;
using System.Windows.Controls;

namespace OpenSEMI.Ctrlib.Controls
{
    /// <summary>
    /// A wafer slot of a module.
    /// </summary>
    public class Slot : Control
    {
        public string ModuleID { get; set; }
        public int SlotID { get; set; }
    }

    /// <summary>
    /// A wafer dragged from one slot to another.
    /// </summary>
    public class DragDropEventArgs : EventArgs
    {
        public DragDropEventArgs(Slot from, Slot to)
        {
            TranferFrom = from;
            TranferTo = to;
        }

        public Slot TranferFrom { get; private set; }
        public Slot TranferTo { get; private set; }
    }
}
