/*
 * Declares the client's recipe operations, each scoped by a chamber id: loading, listing, saving,
 * renaming, deleting and moving recipes, managing folders, and fetching the recipe format and
 * template as strings. Most operations return a bool result, while loads and lookups return
 * strings.
 */
using Torrozo.Core.Common;
using Torrozo.Core.Util;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.RecipeCenter;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace VirgoUI.Client.Models.PMs
{
    internal interface IUiRecipeManager
    {
        string LoadRecipe(string chamId, string receipeName);

        /// <summary>
        /// The runtime recipe info comes back as a pair of strings rather than as a recipe body.
        /// </summary>
        Tuple<string, string> LoadRunTimeRecipeInfo(string chamId);

        IEnumerable<string> GetRecipes(string chamId, bool includeUsedRecipe);

        bool DeleteRecipe(string chamId, string recipeName);

        /// <summary>
        /// SaveAsRecipe and SaveRecipe share one signature: a recipe name and the full recipe
        /// content as a string.
        /// </summary>
        bool SaveAsRecipe(string chamId, string recipeName, string recipeContent);

        bool SaveRecipe(string chamId, string recipeName, string recipeContent);

        bool RenameRecipe(string chamId, string oldName, string newName);

        bool CreateFolder(string chamId, string folderName);

        bool MoveRecipeFile(string chamId, string folderName, string tragetFolderName);

        bool DeleteFolder(string chamId, string foldName);

        string GetXmlRecipeList(string chamId, bool includingUsedRecipe);

        bool RenameFolder(string chamId, string oldName, string newName);

        string GetRecipeFormatXml(string chamId);

        string GetRecipeTemplate(string chamId);
    }
}
