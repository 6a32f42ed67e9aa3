/*
 * Hosts one chamber's clean settings as a user control whose CleanData property can be bound from
 * the parent view.
 */
using System.Windows;
using System.Windows.Controls;
using OpenSEMI.Ctrlib;

namespace VirgoUI.Client.Models.Recipe.Clean
{
    /// <summary>
    /// ChamberClean.xaml 的交互逻辑
    /// </summary>
    public partial class ChamberClean : UserControl
    {
        /// <summary>
        /// The default CleanItem in this metadata is created once and shared by every ChamberClean
        /// that never sets CleanData.
        /// </summary>
        public static readonly DependencyProperty CleanDataProperty = DependencyProperty.Register("CleanData", typeof(CleanItem), typeof(ChamberClean), new UIPropertyMetadata(new CleanItem()));

        public ChamberClean()
        {
            this.InitializeComponent();
        }

        public CleanItem CleanData
        {
            get { return (CleanItem)GetValue(CleanDataProperty); }
            set
            {
                SetValue(CleanDataProperty, value);
            }
        }
    }
}
