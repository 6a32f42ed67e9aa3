using System.Windows.Controls;
using System.Windows.Data;

namespace Torrozo.UI.RecipeEditor
{
    /// <summary>
    /// The recipe table: a row for each parameter, a column for each step, its values editable.
    /// </summary>
    public class RecipeEditorControl : UserControl
    {
        private readonly DataGrid _grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false };

        public RecipeEditorControl()
        {
            ControlViewModel = new RecipeEditorControlViewModel();
            ControlViewModel.Loaded += BuildColumns;
            _grid.ItemsSource = ControlViewModel.RecipeRows;
            Content = _grid;
        }

        public RecipeEditorControlViewModel ControlViewModel { get; private set; }

        public bool IsRecipeModified
        {
            get { return ControlViewModel.IsModified; }
        }

        /// <summary>
        /// Whether wafer barcodes are read: the table has no barcode column to show.
        /// </summary>
        public bool IsBarcodeEnabled { get; private set; }

        /// <summary>
        /// The user who edits the recipe.
        /// </summary>
        public string User { get; private set; }

        /// <summary>
        /// The end point settings that a new step starts with.
        /// </summary>
        public string EndPointDefaultValue { get; private set; }

        public string Culture { get; private set; }

        public void SetEnableBarcode(bool enable)
        {
            IsBarcodeEnabled = enable;
        }

        public void SetUser(string user)
        {
            User = user;
        }

        public void SetEndPointDefaultValue(string value)
        {
            EndPointDefaultValue = value;
        }

        public void UpdateCultureResource(string culture)
        {
            Culture = culture;
            BuildColumns();
        }

        private void BuildColumns()
        {
            _grid.Columns.Clear();
            _grid.Columns.Add(new DataGridTextColumn { Header = Culture == "zh-CN" ? "参数" : "Parameter", Binding = new Binding("DisplayName"), IsReadOnly = true });
            for (var i = 0; i < ControlViewModel.StepCount; i++)
                _grid.Columns.Add(new DataGridTextColumn { Header = (i + 1).ToString(), Binding = new Binding("Cells[" + i + "].Value") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged } });
        }
    }
}
