/*
 * Lets the user pick a sequence file from a tree. The view reports each selection through
 * TreeSelectChanged, and OK returns that node's FullPath as the dialog result.
 */
using OpenSEMI.ClientBase;
using System.Collections.ObjectModel;
using VirgoUI.Client.Models.Recipe;

namespace VirgoUI.Client.Models.Operate.WaferAssociation
{
    public class SequenceDialogViewModel: DialogViewModel<string>
    {
        private FileNode currentFileNode;
        public ObservableCollection<FileNode> Files { get; set; }

        public void TreeSelectChanged(FileNode file)
        {
            currentFileNode = file;
        }

        /// <summary>
        /// When nothing is selected or the selected node is not a file, this does nothing and the
        /// dialog stays open.
        /// </summary>
        public void OK()
        {
            if (currentFileNode != null)
            {
                if (currentFileNode.IsFile)
                {
                    this.DialogResult = currentFileNode.FullPath;
                    this.IsCancel = false;
                    this.TryClose(true);
                }
            }
        }
        public void Cancel()
        {
            this.IsCancel = true;
            this.TryClose(false);
        }
    }
}
