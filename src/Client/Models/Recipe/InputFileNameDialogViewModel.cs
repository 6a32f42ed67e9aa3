/*
 * Backs the dialog that asks for a file name: the text box writes FileName on every keystroke, and
 * the OK and Cancel buttons reach these methods through Caliburn.Micro name matching.
 */
using Caliburn.Micro;
using OpenSEMI.ClientBase;
using System.Windows.Input;

namespace VirgoUI.Client.Models.Recipe
{
    public class InputFileNameDialogViewModel : DialogViewModel<string>
    {
        public InputFileNameDialogViewModel(string dialogName = "")
        {
            this.DisplayName = dialogName;
        }
        public string FileName
        {
            get;set;
        }
        public void Cancel()
        {
            IsCancel = true;
            TryClose(false);
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // The cast assumes the view is an InputFileNameDialogView.
            InputFileNameDialogView tview = (InputFileNameDialogView)view;
            FocusManager.SetFocusedElement(tview, tview.tbName);
        }

        public void OK()
        {
            // FileName is passed through unchecked, so an empty or null name still closes the
            // dialog as accepted.
            DialogResult = FileName;
            IsCancel = false;
            TryClose(true);
        }
    }
}
