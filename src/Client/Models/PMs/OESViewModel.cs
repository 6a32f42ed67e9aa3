/*
 * Backs the OES page of one process module, exposing the channel index for binding. Each time the
 * page is activated, the index is reloaded from the module's EPD channel-number setting.
 */
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.Util;

using MECF.Framework.Common.DataCenter;

using VirgoCommon;
using VirgoUI.Client.Models.Sys;

using OpenSEMI.ClientBase;

namespace VirgoUI.Client.Models.PMs
{
    public class OESViewModel : ModuleUiViewModelBase, ISupportMultipleSystem
    {
        /// <summary>
        /// Stays 0 until the first activation loads it from configuration.
        /// </summary>
        private int _channelIdx = 0;

        public int ChannelIdx
        {
            get => _channelIdx;
            set
            {
                _channelIdx = value;
                NotifyOfPropertyChange("ChannelIdx");
            }


        }

        public OESViewModel() { }


        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // The cast unboxes the config value, so it must be stored as a boxed int; a boxed
            // value of any other numeric type throws InvalidCastException.
            ChannelIdx = (int)Singleton<QueryDataClient>.Instance.Service.GetConfig(SystemName + ".EPD.ChannelNumber");
        }

    }
}
