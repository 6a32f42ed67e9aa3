/*
 * Declares the WCF contract of the RT's recipe store and the client that reaches it under the
 * endpoint name "RecipeService". The reading calls take a folder path and return recipe text, name
 * lists or XML. The calls that save, rename, delete, create or move take the same path plus names
 * and answer with a bool.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using MECF.Framework.Common.Equipment;
using Torrozo.Core.WCF;

namespace MECF.Framework.Common.RecipeCenter
{
    /// <summary>
    /// The RT's recipe store. A path names a chamber's recipe folder ("PMA", "PMA\Process",
    /// "System"); a recipe or folder name is relative to it, its parts joined by backslashes.
    /// </summary>
    [ServiceContract]
    public interface IRecipeService
    {
        [OperationContract]
        string LoadRecipeByPath(string path, string recipeName);

        /// <summary>
        /// The runtime recipe info comes back as a pair of strings.
        /// </summary>
        [OperationContract]
        Tuple<string, string> LoadRunTimeRecipeInfoByPath(string path);

        [OperationContract]
        IEnumerable<string> GetRecipesByPath(string path, bool includeUsedRecipe);

        [OperationContract]
        bool DeleteRecipeByPath(string path, string recipeName);

        [OperationContract]
        bool SaveAsRecipeByPath(string path, string recipeName, string recipeContent);

        [OperationContract]
        bool SaveRecipeByPath(string path, string recipeName, string recipeContent);

        [OperationContract]
        bool RenameRecipeByPath(string path, string oldName, string newName);

        [OperationContract]
        bool CreateFolderByPath(string path, string folderName);

        /// <summary>
        /// Unlike the other calls, this one selects the module with a ModuleName value rather than
        /// with a path string.
        /// </summary>
        [OperationContract]
        bool MoveRecipeFile(ModuleName module, string recipeName, string targetFolderName);

        [OperationContract]
        bool DeleteFolderByPath(string path, string folderName);

        /// <summary>
        /// The XML counterpart of GetRecipesByPath, taking the same kind of flag.
        /// </summary>
        [OperationContract]
        string GetXmlRecipeListByPath(string path, bool includingUsedRecipe);

        [OperationContract]
        bool RenameFolderByPath(string path, string oldName, string newName);

        [OperationContract]
        string GetRecipeFormatXmlByPath(string path);

        [OperationContract]
        string GetRecipeTemplateByPath(string path);

        /// <summary>
        /// The sequence files, by relative name.
        /// </summary>
        [OperationContract]
        List<string> GetSequenceNameList();
    }

    public class RecipeClient : RtClient<RecipeClient, IRecipeService>
    {
        public RecipeClient() : base("RecipeService")
        {
        }
    }
}
