/*
 * A user control that shows one wafer association panel. Its data comes through the WAInfo
 * dependency property, which the XAML can bind to, and the code-behind only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using MECF.Framework.Common.Equipment;
using Torrozo.Core.RT.Log;
using OpenSEMI.ClientBase;
using Torrozo.Core.Util;
using MECF.Framework.Common.CommonData;

namespace VirgoUI.Client.Models.Operate.WaferAssociation
{
    /// <summary>
    /// WaferAssociationUnit.xaml 的交互逻辑
    /// </summary>
    public partial class WaferAssociationUnit : UserControl
    {
        /// <summary>
        /// The property is registered with a null default, so the panel has no association data
        /// until a binding or a caller sets WAInfo.
        /// </summary>
        public static readonly DependencyProperty WAInfoProperty = DependencyProperty.Register("WAInfo", typeof(WaferAssociationInfo), typeof(WaferAssociationUnit), new UIPropertyMetadata(null));

        public WaferAssociationUnit()
        {
            InitializeComponent();
        }

        public WaferAssociationInfo WAInfo
        {
            get { return (WaferAssociationInfo)GetValue(WAInfoProperty); }
            set { SetValue(WAInfoProperty, value); }
        }
    }
}
