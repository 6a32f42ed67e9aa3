/*
 * Chooses how a tree item is drawn: FileTemplate when the item's IsFile is true, FolderTemplate
 * otherwise, with both templates set from outside; an item that is not a FileNode makes the cast
 * throw.
 */
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.Recipe
{
    public class FolderOrFileTemplateSelector:DataTemplateSelector
    {
        public DataTemplate FolderTemplate
        {
            get;
            set;
        }
        public DataTemplate FileTemplate
        {
            get;
            set;
        }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FileNode file = (FileNode)item;
            if (!file.IsFile)
                return FolderTemplate;
            else
                return FileTemplate;
        }
    }
}
