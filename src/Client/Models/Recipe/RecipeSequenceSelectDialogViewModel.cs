/*
 * Lets the user pick one file from a tree of FileNode items. The view reports each selection
 * change through TreeSelectChanged, and OK returns the selected file's FullPath. Files must be set
 * before the dialog is shown.
 */
using Caliburn.Micro;
using OpenSEMI.ClientBase;
using System.Collections.ObjectModel;
using Action = System.Action;

namespace VirgoUI.Client.Models.Recipe
{
    public class RecipeSequenceSelectDialogViewModel : DialogViewModel<string>
    {
        private FileNode currentFileNode;

        public void TreeSelectChanged(FileNode file)
        {
            currentFileNode = file;
        }

        /// <summary>
        /// 确实当前选择的文件
        /// </summary>
        public void OK()
        {
            // OK does nothing while nothing or a folder is selected, so the dialog stays open
            // until a file is chosen or Cancel is pressed.
            if(currentFileNode!=null)
            {
                if(currentFileNode.IsFile)
                {
                    DialogResult = currentFileNode.FullPath;
                    IsCancel = false;
                    TryClose(true);
                }
            }
        }

        public void Cancel()
        {
            IsCancel = true;
            TryClose(false);
        }

        public ObservableCollection<FileNode> Files { get; set; }
    }
}
