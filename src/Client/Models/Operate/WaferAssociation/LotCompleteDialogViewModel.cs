/*
 * Holds lot-completion details for two load ports, LP1 and LP2, each in its own
 * ModuleLotCompleteItem, and shows or hides each port's panel through a matching Visibility
 * property. Both panels start hidden, and callers reveal one with SetVisible. OK hides both panels
 * and clears IsDisplayed before closing with a true result, so the next display starts with
 * nothing shown.
 */
using MECF.Framework.Common.CommonData;
using OpenSEMI.ClientBase;
using System.Windows;

namespace VirgoUI.Client.Models.Operate.WaferAssociation
{
    public class ModuleLotCompleteItem : NotifiableItem
    {
        public string Module { get; set; }
        public string LotID { get; set; }
        public string WaferSize { get; set; }
        public string WaferNumber { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        /// <summary>
        /// Sets every field to an empty string. These auto-properties raise no change notification,
        /// so a bound view shows the cleared values only when it reads them again.
        /// </summary>
        public void Clear()
        {
            Module = "";
            LotID = "";
            WaferSize = "";
            WaferNumber = "";
            StartTime = "";
            EndTime = "";
        }
    }
    public class LotCompleteDialogViewModel : DialogViewModel<string>
    {
        public bool IsDisplayed { get; set; }
        public ModuleLotCompleteItem LP1LotComplete { get; set; }
        public ModuleLotCompleteItem LP2LotComplete { get; set; }
        public Visibility LP1Visibility { get; set; }
        public Visibility LP2Visibility { get; set; }
        public LotCompleteDialogViewModel()
        {
            LP1LotComplete = new ModuleLotCompleteItem();
            LP2LotComplete = new ModuleLotCompleteItem();
            LP1Visibility = Visibility.Hidden;
            LP2Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Only the exact names "LP1" and "LP2" have an effect, and any other name is ignored. The
        /// explicit notification is needed because the Visibility properties are plain
        /// auto-properties.
        /// </summary>
        public void SetVisible(string module, bool isVisible)
        {
            if (module == "LP1")
            {
                LP1Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;           
                NotifyOfPropertyChange("LP1Visibility");
            }
            if (module == "LP2")
            {
                LP2Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;           
                NotifyOfPropertyChange("LP2Visibility");
            }
        }
        public void OK()
        {
            this.IsCancel = false;
            IsDisplayed = false;
            SetVisible("LP1", false);
            SetVisible("LP2", false);
            TryClose(true);
        }
    }
}
