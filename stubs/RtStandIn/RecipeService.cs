using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using MECF.Framework.Common.Equipment;
using MECF.Framework.Common.RecipeCenter;

namespace RtStandIn
{
    /// <summary>
    /// Keeps each recipe as a file "name.rcp" in a folder per path below the recipe folder; the
    /// backslashes of a path or name separate folders; those that lead a name stand for the path's root.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RecipeService : IRecipeService
    {
        private const string Extension = ".rcp";
        private static readonly char[] BadChars = "/:*?\"<>|".ToCharArray();
        private readonly string _root;
        private readonly RtState _state;

        public RecipeService(RtState state)
        {
            _state = state;
            _root = state.RecipeFolder;
        }

        private string Folder(string path, string name = null)
        {
            var parts = (path + (string.IsNullOrEmpty(name) ? "" : "\\" + name.TrimStart('\\'))).Split('\\');
            if (parts.Any(p => p.Length == 0 || p == "." || p == ".." || p.IndexOfAny(BadChars) >= 0))
                throw new ArgumentException("bad recipe name: " + name);
            return Path.Combine(new[] { _root }.Concat(parts).ToArray());
        }

        private string File(string path, string name)
        {
            return Folder(path, name) + Extension;
        }

        private static string Relative(string root, string fullName)
        {
            return fullName.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '\\');
        }

        private static bool Try(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string LoadRecipeByPath(string path, string recipeName)
        {
            return ReadText(File(path, recipeName));
        }

        /// <summary>
        /// The recipe that the chamber runs (its data "RecipeName") and its content; null when it
        /// runs none.
        /// </summary>
        public Tuple<string, string> LoadRunTimeRecipeInfoByPath(string path)
        {
            lock (_state)
                return _state.Data.TryGetValue(path.Split('\\')[0] + ".RecipeName", out var name) && !string.IsNullOrEmpty(name as string)
                    ? Tuple.Create((string)name, LoadRecipeByPath(path, (string)name)) : null;
        }

        public IEnumerable<string> GetRecipesByPath(string path, bool includeUsedRecipe)
        {
            var folder = Folder(path);
            if (!Directory.Exists(folder)) return new List<string>();
            return Directory.GetFiles(folder, "*" + Extension, SearchOption.AllDirectories)
                .Select(f => Relative(folder, f.Substring(0, f.Length - Extension.Length))).OrderBy(n => n).ToList();
        }

        public bool DeleteRecipeByPath(string path, string recipeName)
        {
            return Try(() => System.IO.File.Delete(Existing(File(path, recipeName))));
        }

        public bool SaveAsRecipeByPath(string path, string recipeName, string recipeContent)
        {
            return SaveRecipeByPath(path, recipeName, recipeContent);
        }

        public bool SaveRecipeByPath(string path, string recipeName, string recipeContent)
        {
            return Try(() =>
            {
                var file = File(path, recipeName);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                System.IO.File.WriteAllText(file, recipeContent);
            });
        }

        public bool RenameRecipeByPath(string path, string oldName, string newName)
        {
            return Try(() =>
            {
                var target = File(path, newName);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                System.IO.File.Move(Existing(File(path, oldName)), target);
            });
        }

        public bool CreateFolderByPath(string path, string folderName)
        {
            return Try(() => Directory.CreateDirectory(Folder(path, folderName)));
        }

        public bool MoveRecipeFile(ModuleName module, string recipeName, string targetFolderName)
        {
            var leaf = recipeName.Split('\\').Last();
            return RenameRecipeByPath(module.ToString(), recipeName, string.IsNullOrEmpty(targetFolderName) ? leaf : targetFolderName + "\\" + leaf);
        }

        public bool DeleteFolderByPath(string path, string folderName)
        {
            return Try(() => Directory.Delete(Folder(path, folderName), true));
        }

        public string GetXmlRecipeListByPath(string path, bool includingUsedRecipe)
        {
            var folder = Folder(path);
            var root = new XElement("Folder");
            if (Directory.Exists(folder))
                AddEntries(root, folder, folder);
            return root.ToString();
        }

        private static void AddEntries(XElement parent, string root, string folder)
        {
            foreach (var sub in Directory.GetDirectories(folder).OrderBy(d => d))
            {
                var element = new XElement("Folder", new XAttribute("Name", Relative(root, sub)));
                AddEntries(element, root, sub);
                parent.Add(element);
            }
            foreach (var file in Directory.GetFiles(folder, "*" + Extension).OrderBy(f => f))
                parent.Add(new XElement("File", new XAttribute("Name", Relative(root, file.Substring(0, file.Length - Extension.Length)))));
        }

        public bool RenameFolderByPath(string path, string oldName, string newName)
        {
            return Try(() => Directory.Move(Folder(path, oldName), Folder(path, newName)));
        }

        public string GetRecipeFormatXmlByPath(string path)
        {
            return LoadSetting(path, "RecipeFormat");
        }

        public string GetRecipeTemplateByPath(string path)
        {
            return LoadSetting(path, "RecipeTemplate");
        }

        /// <summary>
        /// The sequences are the recipes of the path "Sequence".
        /// </summary>
        public List<string> GetSequenceNameList()
        {
            return GetRecipesByPath("Sequence", false).ToList();
        }

        /// <summary>
        /// The chamber's recipe format or template, as the settings file holds it.
        /// </summary>
        private string LoadSetting(string path, string element)
        {
            var chamber = path.Split('\\')[0];
            var setting = _state.Settings.Elements(element).FirstOrDefault(e => (string)e.Attribute("chamber") == chamber);
            return setting == null ? string.Empty : setting.Elements().First().ToString();
        }

        private static string ReadText(string file)
        {
            return System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file) : string.Empty;
        }

        private static string Existing(string file)
        {
            if (!System.IO.File.Exists(file)) throw new FileNotFoundException(file);
            return file;
        }
    }
}
