/*
 * Holds the endpoint-detection channel for one chamber. On each activation it reads
 * SystemName.EPD.ChannelNumber from config into ChannelIdx, whose setter notifies the bound view.
 */
using System.Windows.Controls;
using Torrozo.Core.RT.Event;
using Torrozo.Core.Util;
using MECF.Framework.Common.DataCenter;
using OpenSEMI.ClientBase;
using VirgoUI.Client.Models.Sys;

namespace VirgoUI.Client.Models.PMs
{
    public class EPDViewModel : ModuleUiViewModelBase, ISupportMultipleSystem
    {

        #region Properties
        public int ChannelIdx
        {
            get => _channelIdx;
            set
            {
                _channelIdx = value;
                NotifyOfPropertyChange(() => ChannelIdx);
            }
        }
        private int _channelIdx = 0;
        #endregion

       public EPDViewModel()
        {
           
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // The cast unboxes the config value, so it throws if that value is null or is not a
            // boxed int.
            ChannelIdx = (int)Singleton<QueryDataClient>.Instance.Service.GetConfig($"{SystemName}.EPD.ChannelNumber") ;
        }
    }
}
