/*
 * Code-behind for the wafer association screen: it only loads the XAML markup, and all layout and
 * bindings live in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Torrozo.Core.Util;
using MECF.Framework.Common.OperationCenter;


namespace VirgoUI.Client.Models.Operate.WaferAssociation
{
    /// <summary>
    /// WaferAssociationView.xaml 的交互逻辑
    /// </summary>
    public partial class WaferAssociationView : UserControl
    {
        public WaferAssociationView()
        {
            InitializeComponent();

        }


    }
}
