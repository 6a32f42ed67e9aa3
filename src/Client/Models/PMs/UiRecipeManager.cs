/*
 * Every method forwards its arguments unchanged to the service of the single shared RecipeClient
 * instance and returns that service's result as is. No state lives here, so calls need no
 * particular order. The chamber id string is the path key for every call except MoveRecipeFile,
 * which converts it to a module enum first.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.Util;
using MECF.Framework.Common.Equipment;
using MECF.Framework.Common.RecipeCenter;

namespace VirgoUI.Client.Models.PMs
{
    /// <summary>
    /// Each call reads Singleton&lt;RecipeClient&gt;.Instance.Service afresh, so it always uses
    /// whatever service that shared instance holds at that moment.
    /// </summary>
    class UiRecipeManager : IUiRecipeManager
    {
        public string LoadRecipe(string chamId, string receipeName)
        {
            return Singleton<RecipeClient>.Instance.Service.LoadRecipeByPath(chamId, receipeName);
        }

        public Tuple<string, string> LoadRunTimeRecipeInfo(string chamId)
        {
            return Singleton<RecipeClient>.Instance.Service.LoadRunTimeRecipeInfoByPath(chamId);
        }

        public IEnumerable<string> GetRecipes(string chamId, bool includeUsedRecipe)
        {
            // The includeUsedRecipe flag is passed straight through, and any filtering of used
            // recipes happens in the service.
            return Singleton<RecipeClient>.Instance.Service.GetRecipesByPath(chamId, includeUsedRecipe);
        }

        public bool DeleteRecipe(string chamId, string recipeName)
        {
            return Singleton<RecipeClient>.Instance.Service.DeleteRecipeByPath(chamId, recipeName);
        }

        public bool SaveAsRecipe(string chamId, string recipeName, string recipeContent)
        {
            return Singleton<RecipeClient>.Instance.Service.SaveAsRecipeByPath(chamId, recipeName, recipeContent);
        }

        public bool SaveRecipe(string chamId, string recipeName, string recipeContent)
        {
            return Singleton<RecipeClient>.Instance.Service.SaveRecipeByPath(chamId, recipeName, recipeContent);
        }

        public bool RenameRecipe(string chamId, string oldName, string newName)
        {
            return Singleton<RecipeClient>.Instance.Service.RenameRecipeByPath(chamId, oldName, newName);
        }

        public bool CreateFolder(string chamId, string folderName)
        {
            return Singleton<RecipeClient>.Instance.Service.CreateFolderByPath(chamId, folderName);
        }

        public bool MoveRecipeFile(string chamId, string folderName, string tragetFolderName)
        {
            // Unlike the other calls, the chamber id goes through ModuleNameString.ToEnum and the
            // enum-keyed MoveRecipeFile is called, so chamId must be a name that conversion
            // accepts.
            return Singleton<RecipeClient>.Instance.Service.MoveRecipeFile(ModuleNameString.ToEnum(chamId), folderName, tragetFolderName);
        }

        public bool DeleteFolder(string chamId, string foldName)
        {
            return Singleton<RecipeClient>.Instance.Service.DeleteFolderByPath(chamId, foldName);
        }

        public string GetXmlRecipeList(string chamId, bool includingUsedRecipe)
        {
            // This is the same listing request as GetRecipes, returned as one XML string from the
            // service.
            return Singleton<RecipeClient>.Instance.Service.GetXmlRecipeListByPath(chamId, includingUsedRecipe);
        }

        public bool RenameFolder(string chamId, string oldName, string newName)
        {
            return Singleton<RecipeClient>.Instance.Service.RenameFolderByPath(chamId, oldName, newName);
        }

        public string GetRecipeFormatXml(string chamId)
        {
            // Format and template are not cached here, so every call asks the service again.
            return Singleton<RecipeClient>.Instance.Service.GetRecipeFormatXmlByPath(chamId);
        }

        public string GetRecipeTemplate(string chamId)
        {
            return Singleton<RecipeClient>.Instance.Service.GetRecipeTemplateByPath(chamId);
        }
    }
}
