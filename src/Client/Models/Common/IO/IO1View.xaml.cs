/*
 * Hosts the first I/O page. At initialization the view model fills four collections (analog in,
 * analog out, digital in, digital out) from IO1Provider. While the page is active, GetIOs re-reads
 * current values and copies them onto the existing items by name. OnActivate registers GetIOs with
 * the UI handler under "IO1View" and OnDeactivate removes it. Writes go out through SetDO, which
 * toggles, and SetAO.
 */
using OpenSEMI.ClientBase;
using OpenSEMI.ClientBase.IO;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Common.IO
{
    /// <summary>
    /// IO1View.xaml 的交互逻辑
    /// </summary>
    public partial class IO1View : UserControl
    {
        public IO1View()
        {
            this.InitializeComponent();
        }
    }

    public class IO1ViewModel : BaseModel
    {
        private bool _TwoColumnMode = false;
        public bool TwoColumnMode
        {
            get { return _TwoColumnMode; }
            set
            {
                _TwoColumnMode = value;
                this.NotifyOfPropertyChange("TwoColumnMode");
            }
        }
        public ObservableCollection<IOItem<short>> AIs { get; private set; }

        public ObservableCollection<AOItem> AOs { get; private set; }

        public ObservableCollection<IOItem<bool>> DIs { get; private set; }

        public ObservableCollection<IOItem<bool>> DOs { get; private set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Switches to the two-column layout. The setter raises the change notification so
            // bound views pick up the new value.
            TwoColumnMode = true;
            this.AIs = IO1Provider.Instance.InitIOData<short>("PLC1.AIList");
            this.AOs = IO1Provider.Instance.InitIOData("PLC1.AOList");
            this.DIs = IO1Provider.Instance.InitIOData<bool>("PLC1.DIList");
            this.DOs = IO1Provider.Instance.InitIOData<bool>("PLC1.DOList");
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            BaseApp.Instance.UIHandler.Register("IO1View", this.GetIOs);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            BaseApp.Instance.UIHandler.UnRegister("IO1View");
        }

        /// <summary>
        /// Sends the inverse of the value the item currently holds, so each call flips the output.
        /// The item itself changes only when GetIOs next reads the new state back.
        /// </summary>
        public void SetDO(IOItem<bool> _do)
        {
            IO1Provider.Instance.SetDO(_do.Name, !_do.Value);
        }

        public void SetAO(AOItem _ao)
        {
            IO1Provider.Instance.SetAO(_ao.Name, _ao.Value);
        }

        /// <summary>
        /// Relies on OnInitialize having filled the four collections; a foreach over a collection
        /// that is still null throws. Items whose name is missing from the fresh data keep their
        /// old value. Names that were not loaded at initialization are never added here.
        /// </summary>
        public void GetIOs()
        {
            var aiValues = IO1Provider.Instance.GetIOData<short>("PLC1.AIList");
            var aoValues = IO1Provider.Instance.GetIOData<short>("PLC1.AOList");
            var diValues = IO1Provider.Instance.GetIOData<bool>("PLC1.DIList");
            var doValues = IO1Provider.Instance.GetIOData<bool>("PLC1.DOList");

            //=== update data
            foreach (var a in this.AIs)
            {
                if (aiValues.ContainsKey(a.Name))
                    a.Value = aiValues[a.Name];
            }

            foreach (var a in this.AOs)
            {
                if (aoValues.ContainsKey(a.Name))
                    a.Value = aoValues[a.Name];
            }

            foreach (var a in this.DIs)
            {
                if (diValues.ContainsKey(a.Name))
                    a.Value = diValues[a.Name];
            }

            foreach (var a in this.DOs)
            {
                if (doValues.ContainsKey(a.Name))
                    a.Value = doValues[a.Name];
            }
        }
    }
}
