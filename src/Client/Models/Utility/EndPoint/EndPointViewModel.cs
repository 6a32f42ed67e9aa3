/*
 * Backs the endpoint detection settings screen. It reads a permission level at construction and
 * fills a fixed list of algorithm names for selection. On every activation it fetches the stored
 * default value string from the configuration service into ConfigItem. Saving turns ConfigItem
 * back into a string and sends it as a set-config operation under the same key, but only when the
 * permission level is read-write. Because load and save share one key, the stored string must be
 * in the form EndPointConfigItem both reads and writes.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Torrozo.Core.UI.MVVM;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.OperationCenter;
using OpenSEMI.ClientBase;
using VirgoUI.Client.Models.Sys;
using Torrozo.Core.Util;

namespace VirgoUI.Client.Models.Utility.EndPoint
{
    class EndPointViewModel : ModuleUiViewModelBase, ISupportMultipleSystem
    {
        int MenuPermission;

        public class AlogarithmTypeItem
        {
            public string AlogarithmName { get; set; }
        }

        public EndPointViewModel()
        {
            // Read once here, so a permission change after the screen is built has no effect until
            // a new instance is made.
            MenuPermission = BaseApp.Instance.GetPermission("epd");
            SaveCommand = new DelegateCommand<object>(SaveConfig);

            // Created before any load so LoadConfig always has an object to fill.
            this.ConfigItem = new EndPointConfigItem();
            AlgorithmTypes = new List<AlogarithmTypeItem>()
            {
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Unknown"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Above_ABS_Value"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName ="Below_ABS_Value"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Drop_Percent"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Up_Percent"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Range_In"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Gradient"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Peek"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Valley"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Min_Drop_Percent"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Min_Up_Percent"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Max_Drop_Percent"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Max_Up_Percent"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Rise_Fall"
                },
                new AlogarithmTypeItem()
                {
                    AlogarithmName = "Fall_Rise"
                }
            };
        }
        public List<AlogarithmTypeItem> AlgorithmTypes
        {
            get; set;
        }


        public ICommand SaveCommand { get; private set; }

        public EndPointConfigItem ConfigItem { get; set; }

        #region Intialization

        protected override void OnActivate()
        {
            base.OnActivate();
            // Reloads on every activation, so unsaved edits are replaced by the stored value when
            // the screen is shown again.
            LoadConfig();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
        }
        #endregion

        public void LoadConfig()
        {
            // The direct cast throws if the service returns a non-string value; a null result
            // passes straight through to SetValue.
            string value = (string)Singleton<QueryDataClient>.Instance.Service.GetConfig("System.EndPoint.EndPointDefaultValue");

            this.ConfigItem.SetValue(value);
            // ConfigItem itself is not replaced, so raising this notification is what makes
            // bindings re-read its values after SetValue.
            NotifyOfPropertyChange("ConfigItem");
        }



        private void SaveConfig(object param)
        {
            // Any other permission value returns silently, with no message and nothing saved.
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE) return;

            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", "System.EndPoint.EndPointDefaultValue", this.ConfigItem.ToValue());
        }

        protected override void InvokeBeforeUpdateProperty(Dictionary<string, object> data)
        {
            base.InvokeBeforeUpdateProperty(data);
        }

    }
}
