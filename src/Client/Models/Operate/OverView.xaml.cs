using VirgoUI.Client.Platform;
using Aitex.ControlEx;
using Aitex.Core.RT.Alarm;
using MECF.Framework.Common.SubstrateTrackings;
using OpenSEMI.ClientBase;
using OpenSEMI.ClientBase.SubstrateViewBase;
using OpenSEMI.Ctrlib.Controls;
using System.Windows;
using System.Windows.Controls;
using VirgoCommon;

namespace VirgoUI.Client.Models.Operate
{
	/// <summary>
	/// Interaction logic for OverView.xaml
	/// </summary>
	public partial class OverView : UserControl
	{
		public OverView()
		{
			InitializeComponent();
		}
	}
}
