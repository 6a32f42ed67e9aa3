/*
 * Presents one chamber's recipes to the editor UI and forwards each recipe and folder operation to
 * an IUiRecipeManager keyed by the chamber id. The System.RecipeSplit configuration value, read
 * again on each call through _recipeSplit, picks the storage key. With splitting on, operations
 * address a per-type sub-location formed as chamber id, backslash, recipe type. With it off, they
 * address the chamber directly and ignore the type. The recipe template XML from the manager is
 * parsed on demand to derive step permissions and the recipe version, each falling back to a
 * default when parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Torrozo.Core.Util;
using Torrozo.UI.RecipeEditor;
using MECF.Framework.Common.DataCenter;
using OpenSEMI.ClientBase;
using VirgoUI.Client.Models.Sys;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;

namespace VirgoUI.Client.Models.PMs
{
    class RecipeEditorViewModel : ModuleUiViewModelBase, ISupportMultipleSystem
    {
        /// <summary>
        /// The manager is assigned only in the two-argument constructor, and the chamber id there
        /// or through ChamberId. After the parameterless constructor both stay null, so members
        /// that reach the manager need these supplied first.
        /// </summary>
        private IUiRecipeManager _recipeManager;
        private string _chamberId;

        public ICommand OpenLocalRecipeCommand { get; set; }
        public ICommand RightClickCommand { get; set; }
        public ICommand RecipeHelpDocCommand { get; set; }
        public ICommand SaveRecipeCommand { get; set; }
        public ICommand UndoCommand { get; set; }
        public ICommand RedoCommand { get; set; }
        public ICommand ExpandGroupCommand { get; set; }
        public ICommand CollapseGroupCommand { get; set; }
        public ICommand ToggleHideSameCommand { get; set; }
        public ICommand RecipeExport2ExcelCommand { get; set; }
        public ICommand ShowDetailedErrInfoCommand { get; set; }
        public ICommand EditRecipeInfoCommand { get; set; }

        public Visibility SingleAppElementVisibility { get; set; }
        public Visibility RecipeInfoTextVisibility { get; set; }
        public bool IsUndoEnabled { get; set; }
        public bool IsRedoEnabled { get; set; }
        public object RecipeHead { get; set; }
        public string Errors { get; set; }
        public string RecipeInfo { get; set; }
        public ObservableCollection<RecipeRow> RecipeRows { get; set; }
        private SCValue _config = new SCValue();
        /// <summary>
        /// Read once when the object is built: 1 when recipe splitting is on, 0 when off. Later
        /// config changes do not update it, unlike _recipeSplit.
        /// </summary>
        public int ProcessTypeIndexSelection { get; set; } = (bool) Singleton<QueryDataClient>.Instance.Service.GetConfig("System.RecipeSplit") ? 1 : 0;
        private String _currentRecipeName = String.Empty;

        public RecipeEditorViewModel()
        {
        }

        public RecipeEditorViewModel(IUiRecipeManager recipeManager, string chamberId)
        {
            _recipeManager = recipeManager;
            _chamberId = chamberId;
        }

        public string ChamberId
        {
            get { return _chamberId; }
            set { _chamberId = value; }
        }

        /// <summary>
        /// RecipeSplitEnable and RecipeSplitDisable are always opposites, so exactly one of the two
        /// UI parts bound to them is shown.
        /// </summary>
        public Visibility RecipeSplitEnable
        {
            get
            {
                if ((bool) Singleton<QueryDataClient>.Instance.Service.GetConfig("System.RecipeSplit"))
                    return Visibility.Visible;
                else return Visibility.Collapsed;
            }
        }

        public Visibility RecipeSplitDisable
        {
            get
            {
                if ((bool) Singleton<QueryDataClient>.Instance.Service.GetConfig("System.RecipeSplit"))
                    return Visibility.Collapsed;
                else return Visibility.Visible;
            }
        }

        /// <summary>
        /// Fetched from the manager on every access; RecipePermission and RecipeVersion each
        /// request it again.
        /// </summary>
        public string RecipeTemplate
        {
            get { return _recipeManager.GetRecipeTemplate(_chamberId); }
        }

        public bool IsBarcodeEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Builds a map from step name to its permission flag out of the template's
        /// TableRecipeData/Step elements; a new dictionary is built on each read.
        /// </summary>
        public Dictionary<string, TorrozoTableRecipeFormatCatalogGroup> RecipePermission
        {
            get
            {
                try
                {
                    string xmlString = RecipeTemplate;
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(RecipeTemplate);
                    Dictionary<string, TorrozoTableRecipeFormatCatalogGroup> permissions = new Dictionary<string, TorrozoTableRecipeFormatCatalogGroup>();
                    System.Xml.XmlNodeList rcpXmlNodes = xmlDoc.SelectNodes("TableRecipeData/Step");
                    foreach (System.Xml.XmlNode rcpXmlNode in rcpXmlNodes)
                    {
                        TorrozoTableRecipeFormatCatalogGroup recipe = new TorrozoTableRecipeFormatCatalogGroup();

                        // Steps named "mos" in any letter case are left out of the map.
                        if (rcpXmlNode.Attributes["StepName"].Value.ToLower() != "mos")
                        {
                            recipe.DisplayName = rcpXmlNode.Attributes["StepName"].Value;
                            bool result = false;
                            // A Permission value that is not "true" or "false" (case-insensitive)
                            // leaves result false, so the step counts as not permitted.
                            bool.TryParse(rcpXmlNode.Attributes["Permission"].Value, out result);
                            recipe.HasPermission = result;
                            // Add throws on a repeated StepName. That, a missing attribute or
                            // unparsable XML lands in the catch, so the whole result becomes an
                            // empty dictionary rather than a partial one.
                            permissions.Add(recipe.DisplayName, recipe);
                        }
                    }
                    return permissions;
                }
                catch (Exception ex)
                {
                    LOG.Write(ex, 2);
                }
                return new Dictionary<string, TorrozoTableRecipeFormatCatalogGroup>();
            }
        }

        /// <summary>
        /// Returns the RecipeVersion attribute of the template's root element, or "1.0" when the
        /// template cannot be loaded or lacks that attribute.
        /// </summary>
        public string RecipeVersion()
        {
            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(RecipeTemplate);
                return xmlDoc.DocumentElement.Attributes["RecipeVersion"].Value;
            }
            catch (Exception ex)
            {
                LOG.Write(ex, 2);
            }
            return "1.0";
        }

        public string RecipeFormat
        {
            get { return _recipeManager.GetRecipeFormatXml(_chamberId); }
        }

        /// <summary>
        /// Always lists the chamber's root location, without the recipe type sub-location that
        /// GetRecipes uses when splitting is on.
        /// </summary>
        public IEnumerable<string> RecipeNames
        {
            get { return _recipeManager.GetRecipes(_chamberId, true); }
        }

        public String CurrentRecipeName
        {
            get { return _currentRecipeName; }
            // Raises the change notification on every assignment, including one with an unchanged
            // value.
            set 
            {
                if (value!=_currentRecipeName)
                    _currentRecipeName = value;
                InvokePropertyChanged("CurrentRecipeName");
            }
        }

        #region recipe

        public String LoadRecipe(string receipeName, String rcpType)
        {
            // Example with splitting on: chamber "PMA" and type "Process" give the key
            // "PMA\Process"; with it off the key is just "PMA".
            if (_recipeSplit)
            {
                return _recipeManager.LoadRecipe(_chamberId + "\\" + rcpType, receipeName);
            }
            else return _recipeManager.LoadRecipe(_chamberId, receipeName);
        }

        public IEnumerable<string> GetRecipes(string rcpType)
        {
            if (_recipeSplit)
            {
                return _recipeManager.GetRecipes(_chamberId + "\\" + rcpType, true);
            }
            else  return _recipeManager.GetRecipes(_chamberId, true);
        }

        public bool DeleteRecipe(string recipeName, string rcpType)
        {
            if (_recipeSplit)
            {
                return _recipeManager.DeleteRecipe(_chamberId + "\\" + rcpType, recipeName);
            }
            else return _recipeManager.DeleteRecipe(_chamberId, recipeName);
        }

        public bool SaveRecipe(string recipeName, string rcpType, string recipeContent)
        {
            if (_recipeSplit)
            {
                return _recipeManager.SaveRecipe(_chamberId + "\\" + rcpType, recipeName, recipeContent);
            }
            else return _recipeManager.SaveRecipe(_chamberId, recipeName, recipeContent);
        }

        /// <summary>
        /// Saves the same content under this chamber and then under its partner: "PMA" pairs with
        /// "PMB", and any other id pairs with "PMA". The &amp;&amp; skips the second save when the
        /// first fails, and the result is false if either fails. A failed second save does not undo
        /// the first.
        /// </summary>
        public bool SaveRecipeDouble(string recipeName, string rcpType, string recipeContent)
        {
            if (_recipeSplit)
            {
                return _recipeManager.SaveRecipe(_chamberId + "\\" + rcpType, recipeName, recipeContent)
                   && _recipeManager.SaveRecipe((_chamberId == "PMA" ? "PMB" : "PMA") + "\\" + rcpType, recipeName, recipeContent);

            }
            else return _recipeManager.SaveRecipe(_chamberId, recipeName, recipeContent)
                  && _recipeManager.SaveRecipe((_chamberId == "PMA" ? "PMB" : "PMA"), recipeName, recipeContent);
 
        }

        public bool SaveAsRecipe(string recipeName, string rcpType, string recipeContent)
        {
            if (_recipeSplit)
            {
                return _recipeManager.SaveAsRecipe(_chamberId + "\\" + rcpType, recipeName, recipeContent);
            }
            else return _recipeManager.SaveAsRecipe(_chamberId, recipeName, recipeContent);
        }
        public bool RenameRecipe(string oldName, string rcpType, string newName)
        {
            if (_recipeSplit)
            {
                return _recipeManager.RenameRecipe(_chamberId + "\\" + rcpType, oldName, newName);
            }
            else return _recipeManager.RenameRecipe(_chamberId, oldName, newName);
        }
        public bool CreateFolder(string folderName, string rcpType)
        {
            if (_recipeSplit)
            {
                return _recipeManager.CreateFolder(_chamberId + "\\" + rcpType, folderName);
            }
            else return _recipeManager.CreateFolder(_chamberId, folderName);
        }

        /// <summary>
        /// Unlike the other operations, the chamber id stays unchanged here and the recipe type is
        /// put in front of both folder paths instead.
        /// </summary>
        public bool MoveRecipeFile(string folderName, string rcpType, string tragetFolderName)
        {
            if (_recipeSplit)
            {
                // TrimEnd drops the trailing backslash left when the target is empty, e.g. type
                // "Clean" with target "" gives "Clean" rather than "Clean\".
                return _recipeManager.MoveRecipeFile(_chamberId, rcpType + "\\" + folderName, (rcpType + "\\" + tragetFolderName).TrimEnd('\\'));
            }
            else return _recipeManager.MoveRecipeFile(_chamberId, folderName, tragetFolderName);
        }

        public string GetXmlRecipeList(string rcpType)
        {
            if (_recipeSplit)
            {
                // A null list from the manager becomes an empty string, so callers never receive
                // null.
                return _recipeManager.GetXmlRecipeList(_chamberId + "\\" + rcpType, true) ?? "";
            }
            else return _recipeManager.GetXmlRecipeList(_chamberId, true) ?? "";
        }

        public bool DeleteFolder(string foldName, string rcpType)
        {
            if (_recipeSplit)
            {
                return _recipeManager.DeleteFolder(_chamberId + "\\" + rcpType, foldName);
            }
            else return _recipeManager.DeleteFolder(_chamberId, foldName);
        }

        public bool RenameFolder(string oldName, string rcpType, string newName)
        {
            if (_recipeSplit)
            {
                return _recipeManager.RenameFolder(_chamberId + "\\" + rcpType, oldName, newName);
            }
            else return _recipeManager.RenameFolder(_chamberId, oldName, newName);
        }
        #endregion
        public void UpdateAllConfig()
        {
        }

        /// <summary>
        /// Evaluated on every access, so each recipe operation follows the current
        /// System.RecipeSplit setting.
        /// </summary>
        public bool _recipeSplit => (bool) Singleton<QueryDataClient>.Instance.Service.GetConfig("System.RecipeSplit");

        public Visibility IsBarcodeVisibility { get; set; }
    }
}
