/*
 * Builds a folder tree from relative file names split on backslashes. For each name the leading
 * parts are walked down from a single "Files" root, and folder nodes are created where missing.
 * The last part is then added as a file node. The returned list holds only the root.
 */
using System;
using System.Collections.Generic;

namespace VirgoUI.Client.Models.Recipe
{
    public class RecipeSequenceTreeBuilder
    {
        public static List<FileNode> GetFiles(List<string> filenames)
        {
            List<FileNode> filetrees = new List<FileNode>();
            // The root's FullPath is empty, so nodes directly under it get just their own name as
            // FullPath, with no leading backslash.
            FileNode root = new FileNode() { Name = "Files", IsFile = false ,FullPath=""};//创建根节点
            filetrees.Add(root);
            foreach (string name in filenames)
            {
                string[] paths = name.Split('\\');
                FileNode current = root;
                if (paths.Length > 1)
                {
                    for (int i = 0; i < paths.Length - 1; i++)
                    {
                        bool isFind = false;
                        for (int j = 0; j < current.Files.Count; j++)
                        {
                            // Only folders are matched, so a file and a folder with the same name
                            // can sit side by side.
                            if (current.Files[j].Name == paths[i] && current.Files[j].IsFile == false)
                            {
                                isFind = true;
                                current = current.Files[j];
                                break;
                            }
                        }
                        if(isFind==false)//文件夹节点不存在则创建文件夹节点
                        {
                            FileNode file = new FileNode() { Name = paths[i], IsFile = false };
                            // For "A\B\c", folder A gets FullPath "A" and B gets "A\B".
                            file.FullPath = current.FullPath == string.Empty ? paths[i] : current.FullPath +"\\"+ paths[i];
                            file.Parent = current;
                            current.Files.Add(file);
                            current = file;
                        }
                    }
                }

                // Files are never deduplicated: a name listed twice yields two nodes, and a name
                // without backslashes lands directly under the root.
                FileNode fileNode = new FileNode() { Name = paths[paths.Length - 1], IsFile = true };//创建最后一层文件节点
                fileNode.FullPath = current.FullPath == string.Empty ? paths[paths.Length - 1] : current.FullPath + "\\" + paths[paths.Length - 1];
                fileNode.Parent = current;
                current.Files.Add(fileNode);
            }
            return filetrees;
        }
    }
}
