using OpenSEMI.ClientBase;

namespace VirgoUI.Client.Models.Sys
{
    /// <summary>
    /// A page of one chamber: its [Subscription] keys are read under the chamber's name.
    /// </summary>
    public class ModuleUiViewModelBase : UiViewModelBase, ISupportMultipleSystem
    {
        public string SystemName { get; set; }

        protected override string KeyPrefix
        {
            get { return SystemName + "."; }
        }
    }
}
