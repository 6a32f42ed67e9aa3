/*
 * A stand-in for the Xceed WPF toolkit, which no registry serves: the CheckComboBox that the
 * program's XAML names, as a list in which several items can be chosen.
 */
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class CheckComboBox : ListBox
    {
        public CheckComboBox()
        {
            SelectionMode = SelectionMode.Multiple;
        }
    }
}
