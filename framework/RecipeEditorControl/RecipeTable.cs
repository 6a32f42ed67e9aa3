using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace Torrozo.UI.RecipeEditor
{
    public enum ViewPermission
    {
        ReadOnly,
        ReadWrite,
    }

    /// <summary>
    /// A group of a recipe format's parameters, and whether the user may edit it.
    /// </summary>
    public class TorrozoTableRecipeFormatCatalogGroup
    {
        public string DisplayName { get; set; }
        public bool HasPermission { get; set; }
    }

    /// <summary>
    /// One parameter's value in one step.
    /// </summary>
    public class RecipeCell : INotifyPropertyChanged
    {
        private string _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }
    }

    /// <summary>
    /// One parameter of the recipe format, with its value in each step.
    /// </summary>
    public class RecipeRow
    {
        public string Catalog { get; set; }
        public string Group { get; set; }
        public string DisplayName { get; set; }
        public string ControlName { get; set; }
        public List<RecipeCell> Cells { get; set; }
    }

    /// <summary>
    /// The table of a recipe: its format's parameters as rows and its steps as columns.
    /// </summary>
    public class RecipeEditorControlViewModel
    {
        private XElement _recipe = new XElement("TableRecipeData");

        public RecipeEditorControlViewModel()
        {
            RecipeRows = new ObservableCollection<RecipeRow>();
            Errors = new List<string>();
        }

        public ObservableCollection<RecipeRow> RecipeRows { get; private set; }

        /// <summary>
        /// What made the last recipe unreadable.
        /// </summary>
        public List<string> Errors { get; private set; }

        public int StepCount { get; private set; }

        public bool IsModified { get; set; }

        public event Action Loaded;

        /// <summary>
        /// Reads the format's parameters (TableRecipeFormat/Catalog/Group/Step with ControlName)
        /// and the recipe's steps (TableRecipeData/Step, a value being the attribute of the
        /// parameter's ControlName on the step or below it).
        /// </summary>
        public void LoadRecipe(string formatXml, string recipeXml)
        {
            RecipeRows.Clear();
            Errors.Clear();
            try
            {
                _recipe = string.IsNullOrEmpty(recipeXml) ? new XElement("TableRecipeData") : XElement.Parse(recipeXml);
                var steps = _recipe.Elements("Step").ToList();
                StepCount = steps.Count;
                foreach (var parameter in XElement.Parse(formatXml).Descendants("Step"))
                {
                    var controlName = (string)parameter.Attribute("ControlName");
                    RecipeRows.Add(new RecipeRow
                    {
                        Catalog = (string)parameter.Parent?.Parent?.Attribute("DisplayName"),
                        Group = (string)parameter.Parent?.Attribute("DisplayName"),
                        DisplayName = (string)parameter.Attribute("DisplayName"),
                        ControlName = controlName,
                        Cells = steps.Select(step => new RecipeCell
                        {
                            Value = step.DescendantsAndSelf().Select(e => (string)e.Attribute(controlName)).FirstOrDefault(v => v != null),
                        }).ToList(),
                    });
                }
            }
            catch (Exception ex)
            {
                Errors.Add(ex.Message);
            }
            foreach (var cell in RecipeRows.SelectMany(r => r.Cells))
                cell.PropertyChanged += (s, e) => IsModified = true;
            IsModified = false;
            Loaded?.Invoke();
        }

        /// <summary>
        /// The recipe with the table's values: each value as the attribute of its parameter on
        /// its step.
        /// </summary>
        public string GetRecipeContentString()
        {
            var recipe = new XElement(_recipe.Name, _recipe.Attributes());
            for (var i = 0; i < StepCount; i++)
            {
                var step = new XElement("Step");
                foreach (var row in RecipeRows.Where(r => !string.IsNullOrEmpty(r.ControlName) && r.Cells[i].Value != null))
                    step.SetAttributeValue(row.ControlName, row.Cells[i].Value);
                recipe.Add(step);
            }
            return recipe.ToString();
        }
    }
}
