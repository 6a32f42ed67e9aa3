/*
 * OverView is a WPF user control whose constructor only builds the interface declared in its XAML.
 */
using OpenSEMI.ClientBase;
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
