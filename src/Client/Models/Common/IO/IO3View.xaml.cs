/*
 * Code-behind and view model for the third I/O page, wired to IO3Provider and registered under
 * "IO3View" while the page is active. IO3Provider answers only "PLC1.AIList", so only the analog
 * input collection gets items. The output and digital collections stay empty, and GetIOs refreshes
 * the analog input values by name.
 */
using OpenSEMI.ClientBase;
using OpenSEMI.ClientBase.IO;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Common.IO
{
    /// <summary>
    /// IO3View.xaml 的交互逻辑
    /// </summary>
    public partial class IO3View : UserControl
    {
        public IO3View()
        {
            this.InitializeComponent();
        }
    }

    public class IO3ViewModel : BaseModel
    {
        public ObservableCollection<IOItem<short>> AIs { get; private set; }

        public ObservableCollection<AOItem> AOs { get; private set; }

        public ObservableCollection<IOItem<bool>> DIs { get; private set; }

        public ObservableCollection<IOItem<bool>> DOs { get; private set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.AIs = IO3Provider.Instance.InitIOData<short>("PLC1.AIList");
            this.AOs = IO3Provider.Instance.InitIOData("PLC1.AOList");
            this.DIs = IO3Provider.Instance.InitIOData<bool>("PLC1.DIList");
            this.DOs = IO3Provider.Instance.InitIOData<bool>("PLC1.DOList");
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // GetIOs is registered only between activation and deactivation, and it depends on the
            // collections created in OnInitialize.
            BaseApp.Instance.UIHandler.Register("IO3View", this.GetIOs);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            BaseApp.Instance.UIHandler.UnRegister("IO3View");
        }

        public void SetDO(IOItem<bool> _do)
        {
            // Toggles the output by sending the opposite of the item's current value.
            IO3Provider.Instance.SetDO(_do.Name, !_do.Value);
        }

        public void SetAO(AOItem _ao)
        {
            IO3Provider.Instance.SetAO(_ao.Name, _ao.Value);
        }

        public void GetIOs()
        {
            var aiValues = IO3Provider.Instance.GetIOData<short>("PLC1.AIList");
            var aoValues = IO3Provider.Instance.GetIOData<short>("PLC1.AOList");
            var diValues = IO3Provider.Instance.GetIOData<bool>("PLC1.DIList");
            // IO3Provider returns empty dictionaries for the AO, DI and DO requests, so the loops
            // below over AOs, DIs and DOs change nothing.
            var doValues = IO3Provider.Instance.GetIOData<bool>("PLC1.DOList");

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
