/*
 * One node of the recipe folder tree, either a folder or a file as IsFile says, with its children
 * in Files, a link to its Parent, and a backslash-joined FullPath below the root.
 */
using Caliburn.Micro;
using System.Collections.ObjectModel;

namespace VirgoUI.Client.Models.Recipe
{
    public class FileNode:PropertyChangedBase
    {
        private string name=string.Empty;
        public FileNode()
        {
            // Every node starts as an empty folder; the tree builder sets IsFile on leaves.
            Files = new ObservableCollection<FileNode>();
            IsFile = false;
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                NotifyOfPropertyChange("Name");
            }
        }
        public string FullPath { get; set; }
        public FileNode Parent { get; set; }
        public ObservableCollection<FileNode> Files { get; set; }

        public bool IsFile { get; set; }
    }
}
