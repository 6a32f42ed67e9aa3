using System.Windows.Controls;

namespace OpenSEMI.Ctrlib.Controls
{
    /// <summary>
    /// The text box of the program's forms.
    /// </summary>
    public class TextBoxEx : TextBox
    {
    }
}
