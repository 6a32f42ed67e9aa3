/*
 * Code-behind for a WPF recipe editor. It lists stored recipes in three tree views: the general
 * list and the trees on the Process and Clean tabs. The selected recipe is loaded into a table
 * grid, and the user can save, create, import, export, rename, delete, move and spreadsheet-export
 * recipes and folders. Every operation calls the view model created in the constructor, passing a
 * recipe type string worked out from the selected tab's ToString text, then rebuilds all three
 * trees from the view model's XML listings and reselects a path. Loaded reads the user's menu
 * permission, and the write actions return early unless it is read-write. Drag and drop runs
 * through MouseDown, MouseMove, DragEnter and Drop, which share OriginalItem, _lastMouseDown and
 * tragetFilePath; tragetFilePath is built partly as a side effect of GetAncestor.
 */
namespace VirgoUI.Client.Models.PMs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Torrozo.Core.Account;
    using Torrozo.Core.RT.Log;
    using Torrozo.Core.UI.View.Common;
    using Torrozo.UI.RecipeEditor;
    using Torrozo.UI.RecipeEditor.View;
    using ExcelLibrary.SpreadSheet;
    using Microsoft.Win32;
    using MECF.Framework.Common.DataCenter;
    using OpenSEMI.ClientBase;
    using System.Threading;
    using System.Diagnostics;
    using Torrozo.Core.Util;
    using System.Threading.Tasks;    
    using Application = System.Windows.Application;
    using Button = System.Windows.Controls.Button;
    using TabControl = System.Windows.Controls.TabControl;
    using MECF.Framework.Common.Equipment;
    using System.Xml;

    /// <summary>
    /// RecipeEditorView.xaml 的交互逻辑
    /// </summary>
    public partial class RecipeEditorView : UserControl
    {
        #region Variate

        /// <summary>
        /// Culture
        /// </summary>
        private string _culture;

        /// <summary>
        /// Last item selected
        /// </summary>
        private object OriginalItem;
        
        /// <summary>
        /// View model
        /// </summary>
        private RecipeEditorViewModel _viewModel;

        /// <summary>
        /// Target folder path for a drag-drop move. Drop seeds it with the nearest folder's name,
        /// and GetAncestor then prepends the names of enclosing folders while climbing the visual
        /// tree. Its value therefore depends on the order of those calls, and every GetAncestor
        /// call, including those in DragEnter, changes it.
        /// </summary>
        private string tragetFilePath = "";

        /// <summary>
        /// Raw permission value from BaseApp, looked up with the key "Recipe" plus the chamber id
        /// during Loaded. The button and save-menu handlers compare it directly with MP_READ_WRITE.
        /// </summary>
        private int MenuPermission;

        /// <summary>
        /// Two-state form of MenuPermission: ReadWrite only when the raw value equals
        /// MP_READ_WRITE, otherwise ReadOnly. The tree right-click handlers check this field
        /// instead of the raw value.
        /// </summary>
        private ViewPermission _permission;

        /// <summary>
        /// Position, in the active tree view's coordinates, where the left button last went down;
        /// MouseMove measures the drag distance from it.
        /// </summary>
        private Point _lastMouseDown;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the view model for the System module name and makes it the DataContext, so
        /// _viewModel and the DataContext casts in Loaded refer to the same instance. Setup that
        /// needs the user, the config and the recipe listings is left to the Loaded handler.
        /// </summary>
        public RecipeEditorView()
        {
            InitializeComponent();

            // 解决ContextMenu在Design模式下报错问题.
            this.buttonSaveTableRecipe.ContextMenu = null;

            DataContext = _viewModel = new RecipeEditorViewModel(new UiRecipeManager(), ModuleName.System.ToString());

            Loaded += RecipeEditorView_Loaded;
            Unloaded += RecipeEditorView_Unloaded;
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Changed system language
        /// </summary>
        /// <param name="s"></param>
        private void CultureChanged(string s)
        {
            // Stores the culture name so Loaded can skip the grid refresh when the thread culture
            // already matches it.
            this._culture = s;
            this.tableRecipeGrid.UpdateCultureResource(s);
        }

        #endregion

        #region Static Method

        /// <summary>
        /// Find visual upward
        /// </summary>
        /// <typeparam name="T">Find type</typeparam>
        /// <param name="source">Source virsual object</param>
        /// <returns>Finded ancestral virsual object</returns>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Matches the exact runtime type, so a subclass of T is not found. The check starts at
            // source itself and returns the first element whose type is T, or null once the top of
            // the visual tree is passed.
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source;
        }

        #endregion

        #region Event Method

        /// <summary>
        /// Unloaded
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void RecipeEditorView_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Loaded
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void RecipeEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            // The save button only opens the SetMenu drop-down; the actual save comes from its
            // SaveToSingle and SaveToDouble items.
            this.buttonSaveTableRecipe.Click += (object obj, RoutedEventArgs args) =>
                {
                    this.SetMenu.IsOpen = true;
                };

            // The menu label and ChamberId both come from the view model's SystemName. ChamberId
            // must be set before the permission lookup below, which builds its key from it.
            this.SaveToSingle.Header = "Save To " + ((RecipeEditorViewModel)this.DataContext).SystemName;

            this._viewModel.ChamberId = ((RecipeEditorViewModel)this.DataContext).SystemName;

            this.MenuPermission = BaseApp.Instance.GetPermission("Recipe" + this._viewModel.ChamberId);

            // Refreshes the grid's culture text only when the thread culture differs from the last
            // one applied. On the first load _culture is still null, so the refresh always happens
            // then.
            if (this._culture != Thread.CurrentThread.CurrentCulture.Name)
            {
                this._culture = Thread.CurrentThread.CurrentCulture.Name;
                this.tableRecipeGrid.UpdateCultureResource(_culture);
            }

            // Config is refreshed before IsBarcodeEnabled is read and passed to the grid. The
            // end-point default is read from the system config and passed as a string, or as null
            // when the stored value is not a string.
            this._viewModel.UpdateAllConfig();
            this.tableRecipeGrid.SetEnableBarcode(_viewModel.IsBarcodeEnabled);
            this.tableRecipeGrid.SetUser(BaseApp.Instance.UserContext.LoginName);
            this.tableRecipeGrid.SetEndPointDefaultValue(Singleton<QueryDataClient>.Instance.Service.GetConfig("System.EndPoint.EndPointDefaultValue") as string);
    
            // All three trees are rebuilt from the view model's XML listings on each load.
            this.UpdateRecipeFileList();
            this.UpdateProcessRecipeFileList();
            this.UpdateCleanRecipeFileList();

            this.Name = "recipeEditor";
            // Any value other than MP_READ_WRITE gives read-only. Only the read-only case has a
            // switch arm: it disables reload, the grid and the save button, and read-write leaves
            // the controls as they were.
            _permission = MenuPermission == (int)MenuPermissionEnum.MP_READ_WRITE ? ViewPermission.ReadWrite : ViewPermission.ReadOnly;
            switch (_permission)
            {
                case ViewPermission.ReadOnly:
                    buttonReloadTableRecipe.IsEnabled = false;
                    this.tableRecipeGrid.IsEnabled = false;
                    buttonSaveTableRecipe.IsEnabled = false;
                    break;
            }

        }

        /// <summary>
        /// 选择表格配方文件
        /// </summary>
        /// <param name="sender">传入参数</param>
        /// <param name="e">传入参数</param>
        private void treeViewRcpList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Unsaved grid edits trigger a Yes/No prompt. Yes saves; if the save fails, the old
            // node is reselected and the method returns, so the clicked recipe is not loaded. No
            // discards the edits. After a successful save or a No, loading continues with the new
            // item.
            if (this.tableRecipeGrid.IsRecipeModified)
            {
                switch (MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgSaveCurrentRecipe"].ToString(), this._viewModel.CurrentRecipeName),
                    Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question))
                {
                    case MessageBoxResult.Yes:
                        if (SaveRecipe())
                        {
                            var newNode = e.NewValue as TreeViewFileItem;
                            if (newNode != null) newNode.IsSelected = true;
                        }
                        else
                        {
                            var oldNode = e.OldValue as TreeViewFileItem;
                            if (oldNode != null) oldNode.IsSelected = true;
                            return;
                        }
                        break;
                    case MessageBoxResult.No:
                        var node = e.NewValue as TreeViewFileItem;
                        if (node != null) node.IsSelected = true;
                        break;
                }
            }

            // Folder nodes and a cleared selection are not TreeViewFileItem, so they load nothing
            // and the grid keeps its current content.
            var fileItem = e.NewValue as TreeViewFileItem;
            if (fileItem == null)
                return;

            try
            {
                // Set current recipe name
                _viewModel.CurrentRecipeName = fileItem.FileName;
                string xmlRecipeData = "";
                string rcpType = "";
                // Tab detection compares the text that TabItem.ToString produces (type name,
                // header and content). It matches only the tabs headed Process or Clean whose
                // content renders as nothing. Otherwise rcpType stays empty and is passed to the
                // view model as is. The same comparison is repeated throughout this class.
                if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                {
                    rcpType = "Process";
                }
                else  if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                {
                    rcpType = "Clean";
                }
                // The view model returns the recipe as XML text, and the grid reads it against
                // RecipeFormat, the layout description that the spreadsheet export also parses.
                xmlRecipeData = _viewModel.LoadRecipe(fileItem.FileName, rcpType);
                tableRecipeGrid.ControlViewModel.LoadRecipe(_viewModel.RecipeFormat, xmlRecipeData);
            }
            catch (Exception exception)
            {
                // Load failures are logged and shown. CurrentRecipeName has already been switched
                // to the new file by this point.
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(exception.Message, Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(),
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 保存表格配方文件
        /// </summary>
        /// <returns>操作结果(成功或失败)</returns>
        private bool SaveRecipe(string saveTo = "Single")
        {
            // Returns true on success. If the grid has validation errors, the warning needs a Yes;
            // No or Cancel returns false without saving. saveTo picks SaveRecipe for "Single" and
            // SaveRecipeDouble for "Double"; any other value saves nothing and still returns true.
            bool ret = true;

            try
            {
                if (tableRecipeGrid.ControlViewModel.Errors.Count <= 0 ||
                    MessageBox.Show(Application.Current.Resources["GlobalLableMsgRecipeSaveInfo"].ToString(),
                    Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(),
                    MessageBoxButton.YesNoCancel, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    string rcpType = "";
                   
                    if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                    {
                        rcpType = "Process";
                    }
                    else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                    {
                        rcpType = "Clean";
                    }

                    if (saveTo == "Single")
                        ret = _viewModel.SaveRecipe(_viewModel.CurrentRecipeName,
                            rcpType,
                            tableRecipeGrid.ControlViewModel.GetRecipeContentString());
                    else if (saveTo == "Double")
                        ret = _viewModel.SaveRecipeDouble(_viewModel.CurrentRecipeName,
                            rcpType,
                            tableRecipeGrid.ControlViewModel.GetRecipeContentString());

                    // After a successful save, the grid reloads what the view model now holds, so
                    // it shows the content as read back rather than the edited buffer.
                    if (ret)
                    {
                        // This method is called from UI event handlers on the UI thread, so Invoke
                        // runs the reload synchronously before SaveRecipe returns.
                        this.tableRecipeGrid.Dispatcher.Invoke(new Action(() => { tableRecipeGrid.ControlViewModel.LoadRecipe(_viewModel.RecipeFormat, _viewModel.LoadRecipe(_viewModel.CurrentRecipeName, rcpType)); }));
                    }
                }
                else
                {
                    ret = false;
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one from the view model, is logged, reported with a
                // fixed message and turned into false. The selection handler then restores the old
                // node.
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(Application.Current.Resources["GlobalLableMsgRecipeSaveException"].ToString(),
                    Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(),
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// TreeView mouse right button
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void treeViewRcpList_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only read-write users get a menu. The menu is rebuilt on every right click, for
            // whichever tree the selected tab shows.
            if (_permission != ViewPermission.ReadWrite) return;
            TreeView currentTreeView = treeViewRcpList;
            if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
            {
                currentTreeView = treeViewProcessRcpList;
            }
            else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
            {
                currentTreeView = treeViewCleanRcpList;
            }
            currentTreeView.ContextMenu = new ContextMenu();
            MenuItem menuItem = new MenuItem();
            
            menuItem = new MenuItem();
            // The root tag is a single backslash. PerformCreateRecipe and the folder handler
            // append another separator, so a recipe named r1 created here becomes two backslashes
            // followed by r1; SelectRecipe drops the empty parts when it reselects.
            menuItem.Tag = @"\";
            menuItem.Click += menuItem_MouseClick_CreateRecipe;
            menuItem.Header = Application.Current.Resources["GlobalLableMenuNewRecipe"];
            currentTreeView.ContextMenu.Items.Add(menuItem);

            menuItem = new MenuItem();
            menuItem.Tag = @"\";
            menuItem.Click += menuItem_MouseClick_ImportRecipe;
            menuItem.Header = Application.Current.Resources["GlobalLableMenuImportRecipe"];
            currentTreeView.ContextMenu.Items.Add(menuItem);

            currentTreeView.ContextMenu.Items.Add(new Separator());

            menuItem = new MenuItem();
            menuItem.Tag = @"\";
            menuItem.Click += menuItem_MouseClick_CreateFolder;
            menuItem.Header = Application.Current.Resources["GlobalLableMenuNewFolder"];
            currentTreeView.ContextMenu.Items.Add(menuItem);
      

            currentTreeView.ContextMenu.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// TreeViewItem mouse right button
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void TreeViewItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_permission != ViewPermission.ReadWrite) return;
            // Hit testing starts at the element actually clicked. The search climbs to the
            // enclosing file node first, and only if there is none to the enclosing folder node.
            // The node is focused and selected so that handlers reading SelectedItem act on it.
            TreeViewItem objItem = (TreeViewItem)VisualUpwardSearch<TreeViewFileItem>(e.OriginalSource as DependencyObject);
            if (objItem != null)
            {
                objItem.Focus();
                objItem.IsSelected = true;

                objItem.ContextMenu = new ContextMenu();

                MenuItem menuItem = null;
                
                menuItem = new MenuItem();
                // Each item's Tag copies the node's Tag, which CreateTreeViewItems sets to the
                // full recipe path. The click handlers therefore receive the full name, not the
                // shorter displayed one.
                menuItem.Tag = objItem.Tag as string;
                menuItem.Click += menuItem_MouseClick_ExportRecipe;
                menuItem.Header = Application.Current.Resources["GlobalLableMenuExportRecipe"];
                objItem.ContextMenu.Items.Add(menuItem);

                menuItem = new MenuItem();
                menuItem.Tag = objItem.Tag as string;
                menuItem.Click += menuItem_MouseClick_ExportExcel;
                menuItem.Header = Application.Current.Resources["GlobalLableMenuExportRecipeAsExcel"];
                objItem.ContextMenu.Items.Add(menuItem);

             

               


                menuItem = new MenuItem();
                menuItem.Tag = objItem.Tag as string;
                menuItem.Click += menuItem_MouseClick_SaveAs;
                menuItem.Header = Application.Current.Resources["GlobalLableMenuSaveAs"];
                objItem.ContextMenu.Items.Add(menuItem);

                menuItem = new MenuItem();
                menuItem.Tag = objItem.Tag as string;
                menuItem.Click += menuItem_MouseClick_RenameRecipe;
                menuItem.Header = Application.Current.Resources["GlobalLableMenuRenameRecipe"];
                objItem.ContextMenu.Items.Add(menuItem);

                menuItem = new MenuItem();
                menuItem.Tag = objItem.Tag as string;
                menuItem.Click += menuItem_MouseClick_DeleteRecipe;
                menuItem.Header = Application.Current.Resources["GlobalLableMenuDeleteRecipe"];
                objItem.ContextMenu.Items.Add(menuItem);
 

                objItem.ContextMenu.Visibility = Visibility.Visible;
            }
            else
            {  
                // Folder menu items carry the folder's full path. It serves as the parent for new
                // recipes, imports and subfolders, and as the target of rename and delete.
                objItem = (TreeViewItem)VisualUpwardSearch<TreeViewFolderItem>(e.OriginalSource as DependencyObject);
                if (objItem != null)
                {
                    objItem.Focus();
                    objItem.IsSelected = true;

                    objItem.ContextMenu = new ContextMenu();

                    MenuItem menuItem = null;

                    menuItem = new MenuItem();
                    menuItem.Tag = objItem.Tag as string;
                    menuItem.Click += menuItem_MouseClick_CreateRecipe;
                    menuItem.Header = Application.Current.Resources["GlobalLableMenuNewRecipe"];
                    objItem.ContextMenu.Items.Add(menuItem);

                    menuItem = new MenuItem();
                    menuItem.Tag = objItem.Tag as string;
                    menuItem.Click += menuItem_MouseClick_ImportRecipe;
                    menuItem.Header = Application.Current.Resources["GlobalLableMenuImportRecipe"];
                    objItem.ContextMenu.Items.Add(menuItem);

                    objItem.ContextMenu.Items.Add(new Separator());

                    menuItem = new MenuItem();
                    menuItem.Tag = objItem.Tag as string;
                    menuItem.Click += menuItem_MouseClick_CreateFolder;
                    menuItem.Header = Application.Current.Resources["GlobalLableMenuNewFolder"];
                    objItem.ContextMenu.Items.Add(menuItem);

                    menuItem = new MenuItem();
                    menuItem.Tag = objItem.Tag as string;
                    menuItem.Click += menuItem_MouseClick_RenameFolder;
                    menuItem.Header = Application.Current.Resources["GlobalLableMenuRenameFolder"];
                    objItem.ContextMenu.Items.Add(menuItem);

                    menuItem = new MenuItem();
                    menuItem.Tag = objItem.Tag as string;
                    menuItem.Click += menuItem_MouseClick_DeleteFolder;
                    menuItem.Header = Application.Current.Resources["GlobalLableMenuDeleteFolder"];
                    objItem.ContextMenu.Items.Add(menuItem);
 

                    objItem.ContextMenu.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Reload button click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void buttonCodeReload_Click(object sender, RoutedEventArgs e)
        {
            // Reload discards unsaved grid edits by loading the current recipe again from the view
            // model. Only Yes proceeds; No and Cancel do nothing.
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE) return;
            if (MessageBox.Show(Application.Current.Resources["GlobalLableMsgRecipeReloadInfo"].ToString(),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.YesNoCancel) == MessageBoxResult.Yes)
            {
                this.tableRecipeGrid.Dispatcher.Invoke(new Action(() =>
                {
                    string rcpType = "";
                    if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                    {
                        rcpType = "Process";
                    }
                    else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                    {
                        rcpType = "Clean";
                    }
                    tableRecipeGrid.ControlViewModel.LoadRecipe(_viewModel.RecipeFormat, _viewModel.LoadRecipe(_viewModel.CurrentRecipeName, rcpType));
                }));
            }
        }

        /// <summary>
        /// Handler for the single-save item of the save drop-down. It re-checks the raw permission
        /// and does not use SaveRecipe's result.
        /// </summary>
        private void SaveToSingle_Click(object sender, RoutedEventArgs e)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE) return;
            SaveRecipe("Single");
        }

        /// <summary>
        /// Same as the single save, but routes to SaveRecipeDouble through the "Double" mode.
        /// </summary>
        private void SaveToDouble_Click(object sender, RoutedEventArgs e)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE) return;
            SaveRecipe("Double");
        }

        /// <summary>
        /// Normalises the path and walks the active tree to select it. Example: \A\B\r1 splits into
        /// A, B and r1 (empty parts are dropped) and fileName becomes A\B\r1 with no leading
        /// separator; folders A and B are expanded and the file node with that FileName is
        /// selected. An empty or separator-only name leaves no parts, so the index -1 access throws
        /// and is logged.
        /// </summary>
        private void SelectRecipe(string recipeName)
        {
            try
            {
                var folders = recipeName.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                var fileName = "";
                for (int i = 0; i < folders.Length - 1; i++) fileName = fileName + folders[i] + "\\";
                fileName += folders[folders.Length - 1];

                var currentTreeView = treeViewRcpList;
                if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                {
                    currentTreeView = treeViewProcessRcpList;
                }
                else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                {
                    currentTreeView = treeViewCleanRcpList;
                }
                selectRecipe(currentTreeView, folders, 0, fileName);
            }
            catch (Exception e)
            {
                LOG.Write(e);
            }
        }
        /// <summary>
        /// Recursive step. At the last path part, it selects the file node whose FileName equals
        /// the full fileName. Otherwise, or if no file matched, it expands the first folder whose
        /// FolderName equals the current part and descends into it. Every level returns null, so
        /// callers cannot tell whether a match was found, and a missing folder just ends the walk.
        /// </summary>
        private ItemsControl selectRecipe(ItemsControl currentNode, string[] paths, int index, string fileName)
        {
            if (currentNode == null)
                return null;

            if (index == paths.Length - 1)
            {
                foreach (var item in currentNode.Items)
                {
                    var o = item as TreeViewFileItem;
                    if (o != null && o.FileName == fileName)
                    {
                        o.IsSelected = true;
                        return null;
                    }
                }
            }

            foreach (var item in currentNode.Items)
            {
                var o = item as TreeViewFolderItem;
                if (o != null && o.FolderName == paths[index])
                {
                    o.IsExpanded = true;
                    selectRecipe(o, paths, index + 1, fileName);
                    break;
                }
            }

            return null;
        }

        /// <summary>
        /// Update recipe file list
        /// </summary>
        private void UpdateRecipeFileList()
        {
            // The empty type string asks for the listing shown in the first tree; the Process and
            // Clean variants below do the same for their tabs. Items are cleared before
            // rebuilding, so selection and expansion are lost and callers reselect afterwards.
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(_viewModel.GetXmlRecipeList(""));
            treeViewRcpList.Items.Clear();
            CreateTreeViewItems(xmlDoc.DocumentElement, treeViewRcpList);
        }

        private void UpdateProcessRecipeFileList()
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(_viewModel.GetXmlRecipeList("Process"));
            treeViewProcessRcpList.Items.Clear();
            CreateTreeViewItems(xmlDoc.DocumentElement, treeViewProcessRcpList);
        }

        private void UpdateCleanRecipeFileList()
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(_viewModel.GetXmlRecipeList("Clean"));

            treeViewCleanRcpList.Items.Clear();
            CreateTreeViewItems(xmlDoc.DocumentElement, treeViewCleanRcpList);
        }


        /// <summary>
        /// Create tree view items
        /// </summary>
        /// <param name="curElementNode">Current element node</param>
        /// <param name="itemsControl">treeView control</param>
        private void CreateTreeViewItems(XmlElement curElementNode, ItemsControl itemsControl)
        {
            // Walks the listing recursively. File elements become file nodes keyed by the full
            // Name attribute; Folder elements become folder nodes labelled with the last path
            // segment and filled from their own children; other element names are skipped. Each
            // File or Folder element needs a Name attribute, or the lookup throws.
            foreach (XmlElement node in curElementNode.ChildNodes)
            {
                if (node.Name == "File")
                {
                    var s = node.Attributes["Name"].Value;
                    // Example: the Name A\B\r1 gives the tooltip r1. With no backslash,
                    // LastIndexOf returns -1 and the whole name is kept.
                    s = s.Substring(s.LastIndexOf('\\') + 1);
                    // File nodes get the full name as both FileName and Tag. Menu actions later
                    // use Tag, while selection and loading use FileName.
                    var item = new TreeViewFileItem(node.Attributes["Name"].Value);
                    item.Tag = node.Attributes["Name"].Value;
                    item.ToolTip = s;
                    itemsControl.Items.Add(item);
                }
                else if (node.Name == "Folder")
                {
                    var s = node.Attributes["Name"].Value;
                    s = s.Substring(s.LastIndexOf('\\') + 1);
                    var item = new TreeViewFolderItem(s);
                    item.Tag = node.Attributes["Name"].Value;
                    CreateTreeViewItems(node, item);
                    // Folders are added collapsed; SelectRecipe expands the ones on its path.
                    item.IsExpanded = false;
                    itemsControl.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// SaveAs menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_SaveAs(object sender, RoutedEventArgs e)
        {
            // Copies the recipe named in the menu Tag to a new name. The source is loaded with the
            // current tab's type and saved through SaveAsRecipe, so the grid's unsaved edits are
            // not part of the copy. The dialog starts with the full source name, folders included.
            try
            {
                // Recipe name 
                var item = sender as MenuItem;
                var recipeName = item.Tag as string;

                var inputDlg = new RecipeNameInputDlg(Application.Current.Resources["GlobalLableMsgInputRecipeName"].ToString())
                {
                    InputText = recipeName,
                    Owner = Application.Current.MainWindow
                };
                if (inputDlg.ShowDialog() == true)
                {
                    // New recipe name
                    var newName = inputDlg.InputText;

                    string rcpType = "";
                    if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                    {
                        rcpType = "Process";
                    }
                    else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                    {
                        rcpType = "Clean";
                    }

                    if (_viewModel.SaveAsRecipe(newName, rcpType, _viewModel.LoadRecipe(recipeName, rcpType)))
                    {
                        // All three trees are rebuilt, then the new name is selected in the active
                        // tree. That fires the selection handler, which loads it into the grid.
                        UpdateRecipeFileList();
                        UpdateProcessRecipeFileList();
                        UpdateCleanRecipeFileList();
                        SelectRecipe(newName);
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeSaveAsFailed"].ToString(), newName),
                            Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch (Exception exception)
            {
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeSaveAsException"].ToString(), exception.Message),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Create folder menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_CreateFolder(object sender, RoutedEventArgs e)
        {
            // The menu Tag is the parent path, not a new name. Example: the folder tag A with
            // input B creates A\B; the root tag with input B creates two backslashes followed by
            // B. The file selected before the refresh is reselected afterwards.
            try
            {
                var item = sender as MenuItem;
                string NewFolderName = item.Tag as string;
                var recipe = "";
                var currentTreeView = treeViewRcpList;
                if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                {
                    currentTreeView = treeViewProcessRcpList;
                    recipe = "Process";
                }
                else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                {
                    currentTreeView = treeViewCleanRcpList;
                    recipe = "Clean";
                }
                var folder = currentTreeView.SelectedItem as TreeViewFileItem;

                var inputDlg = new RecipeNameInputDlg(Application.Current.Resources["GlobalLableMsgInputFolderName"].ToString())
                {
                    Owner = Application.Current.MainWindow
                };
                if (inputDlg.ShowDialog() == true)
                {
                    // recipe stays empty for the first tree and is passed through unchanged.
                    _viewModel.CreateFolder(NewFolderName + "\\" + inputDlg.InputText, recipe);
                    UpdateRecipeFileList();
                    UpdateCleanRecipeFileList();
                    UpdateProcessRecipeFileList();
                    if (folder != null) SelectRecipe(folder.FileName);
                }
            }
            catch (Exception exception)
            {
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeFolderNewFailed"].ToString(), exception.Message),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString());
            }
        }

        /// <summary>
        /// Create recipe menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_CreateRecipe(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            var folderName = item.Tag as string;
            PerformCreateRecipe(folderName);
        }

        /// <summary>
        /// Delete folder menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_DeleteFolder(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            var folderName = item.Tag as string;
            PerformDeleteFolder(folderName);
        }

        /// <summary>
        /// Delete folder
        /// </summary>
        /// <param name="folderName">Folder name</param>
        private void PerformDeleteFolder(string folderName)
        {
            // Deletes the folder after confirmation, rebuilds the trees and tries to reselect the
            // file that was selected before. If that file was inside the deleted folder,
            // SelectRecipe finds nothing.
            try
            {
                var recipe = "";
                var currentTreeView = treeViewRcpList;
                if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                {
                    currentTreeView = treeViewProcessRcpList;
                    recipe = "Process";
                }
                else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                {
                    currentTreeView = treeViewCleanRcpList;
                    recipe = "Clean";
                }
                var selectedItem = currentTreeView.SelectedItem as TreeViewFileItem;
                if (MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeDeleteFolderInfo"].ToString(), folderName),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(),
                        MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    _viewModel.DeleteFolder(folderName, recipe);
                    UpdateRecipeFileList();
                    UpdateProcessRecipeFileList();
                    UpdateCleanRecipeFileList();
                    if (selectedItem != null) SelectRecipe(selectedItem.FileName);
                }
            }
            catch (Exception exception)
            {
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeDeleteFolderException"].ToString(), exception.Message),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Rename folder menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_RenameFolder(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            var folderName = item.Tag as string;
            PerformRenameFolder(folderName);
        }

        /// <summary>
        /// Rename folder
        /// </summary>
        /// <param name="folderName">Folder name</param>
        private void PerformRenameFolder(string folderName)
        {
            try
            {
                // Only the last segment is renamed: for A\B with input C, the parent is A and the
                // new path is A\C. A top-level folder has index -1, so the parent is empty and the
                // new path is \C with a leading separator. The trees are rebuilt only when the
                // view model reports success, and nothing is reselected.
                var index = folderName.LastIndexOf('\\');
                var oldName = folderName.Substring(index + 1);

                var inputDlg = new RecipeNameInputDlg(string.Format(Application.Current.Resources["GlobalLableMsgRecipeRenameFolderInfo"].ToString(), oldName),
                    Application.Current.Resources["GlobalLableMsgInputFolderName"].ToString()) 
                {
                    Owner = Application.Current.MainWindow
                };
                if (inputDlg.ShowDialog() == true)
                {
                    var parent = index == -1 ? "" : folderName.Substring(0, index);
                    var recipe = "";
                    if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                    {
                        recipe = "Process";
                    }
                    else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                    {
                        recipe = "Clean";
                    }
                    var newName = parent + "\\" + inputDlg.InputText;
                    if (!_viewModel.RenameFolder(folderName, recipe, newName))
                    {
                        MessageBox.Show(Application.Current.Resources["GlobalLableMsgRecipeRenameFolderFailed"].ToString(),
                            Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        UpdateRecipeFileList();
                        UpdateProcessRecipeFileList();
                        UpdateCleanRecipeFileList();
                    }
                }
            }
            catch (Exception exception)
            {
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeRenameFolderException"].ToString(), exception.Message),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Import recipe menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_ImportRecipe(object sender, RoutedEventArgs e)
        {
            // Imports each chosen .rcp file in turn. The user names it (the default is the file
            // name without extension), the XML gets the view model's RecipeVersion attribute, and
            // it is saved with SaveAsRecipe under the menu Tag folder. A file that is not XML
            // makes LoadXml throw, which ends the whole loop in the catch below.
            try
            {
                MenuItem item = sender as MenuItem;
                var folderName = item.Tag as string;

                // Import file
                var openFileDlg = new OpenFileDialog
                {
                    DefaultExt = ".rcp",
                    Filter = "Recipe file (.rcp)|*.rcp",
                    Multiselect = true,
                };
                if (openFileDlg.ShowDialog() == true)
                {
                    foreach (var file in openFileDlg.FileNames)
                    {
                        using (var sr = new StreamReader(file))
                        {
                            // error marks a file to keep: a cancelled name dialog or a failed save
                            // leaves the source file in place.
                            var error = false;
                            var content = sr.ReadToEnd();

                            var inputDlg = new RecipeNameInputDlg(Application.Current.Resources["GlobalLableMsgRecipeImportInfo"].ToString(),
                                Application.Current.Resources["GlobalLableMsgInputRecipeName"].ToString()) 
                            {
                                Owner = Application.Current.MainWindow
                            };                        
                            inputDlg.InputText = System.IO.Path.GetFileNameWithoutExtension(file);
                            if (inputDlg.ShowDialog() == true)
                            {
                                // Import target file
                                string fileName = (item.Tag as string) + "\\" + inputDlg.InputText;

                                // Convert old fromat data to new format
                                var doc = new XmlDocument();
                                doc.LoadXml(content);
                                // SetAttribute overwrites an existing RecipeVersion, so every
                                // imported file carries the view model's current version whatever
                                // it held before.
                                doc.DocumentElement.SetAttribute("RecipeVersion", _viewModel.RecipeVersion());
                                var recipe = "";
                                if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                                {
                                    recipe = "Process";
                                }
                                else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                                {
                                    recipe = "Clean";
                                }
                                if (!_viewModel.SaveAsRecipe(fileName, recipe, doc.OuterXml))
                                {
                                    error = true;
                                    MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeImportFailed"].ToString(), fileName),
                                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                            }
                            else
                            {
                                error = true;
                            }

                            // The reader is closed before the delete because it still holds the
                            // file open. The source file is removed only when the user confirmed a
                            // name and the save succeeded.
                            sr.Close();
                            if (!error) File.Delete(file);

                            // The trees are rebuilt and a selection is tried after every file,
                            // including cancelled ones, where the dialog's text may name no stored
                            // recipe.
                            UpdateRecipeFileList();
                            UpdateProcessRecipeFileList();
                            UpdateCleanRecipeFileList();
                            SelectRecipe((item.Tag as string) + "\\" + inputDlg.InputText);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeImportException"].ToString(), exception.Message),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Delete recipe menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_DeleteRecipe(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            var recipeName = item.Tag as string;
            recipeName = PerformDeleteRecipe(recipeName);
        }

        /// <summary>
        /// Delete recipe
        /// </summary>
        /// <param name="recipeName">recipe name</param>
        private string PerformDeleteRecipe(string recipeName)
        {
            // The display name drops the folder part. A\r1 has its last backslash at index 1, so
            // the substring starts at 2 and shows r1; a name with no backslash starts at 0. The
            // full name kept in filename is what gets deleted. The short name is returned even
            // when the user declines or the delete throws.
            try
            {
                var filename = recipeName;
                var index = recipeName.LastIndexOf("\\");
                if (index < 0) index = 0;
                else index++;
                recipeName = recipeName.Substring(index);

                if (MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeDeleteInfo"].ToString(),
                        recipeName), Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(),
                        MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    var recipe = "";
                    if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                    {
                        recipe = "Process";
                    }
                    else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                    {
                        recipe = "Clean";
                    }
                    _viewModel.DeleteRecipe(filename, recipe);

                    UpdateRecipeFileList();
                    UpdateProcessRecipeFileList();
                    UpdateCleanRecipeFileList();
                }
            }
            catch (Exception exception)
            {
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeDeleteException"].ToString(), exception.Message),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return recipeName;
        }

        /// <summary>
        /// Rename recipe menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_RenameRecipe(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            var recipeName = item.Tag as string;
            PerformRenameRecipe(recipeName);
        }

        /// <summary>
        /// Rename recipe
        /// </summary>
        /// <param name="recipeName">Recipe name</param>
        private void PerformRenameRecipe(string recipeName)
        {
            try
            {
                // Renames within the same folder: A\r1 with input r2 becomes A\r2, and a top-level
                // r1 becomes plain r2 with no leading separator, unlike the folder rename. The
                // trees are rebuilt and the new name selected only when RenameRecipe returns true.
                var index = recipeName.LastIndexOf('\\');
                var oldName = recipeName.Substring(index + 1);
                var recipe = "";
                var currentTreeView = treeViewRcpList;
                if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                {
                    currentTreeView = treeViewProcessRcpList;
                    recipe = "Process";
                }
                else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                {
                    currentTreeView = treeViewCleanRcpList;
                    recipe = "Clean";
                }
                var objItem = currentTreeView.SelectedItem as TreeViewItem;

                var inputDlg = new RecipeNameInputDlg(
                     string.Format(Application.Current.Resources["GlobalLableMsgRecipeRenameInfo"].ToString(), oldName),
                     Application.Current.Resources["GlobalLableMsgInputRecipeName"].ToString()) 
                     {
                        InputText = oldName,
                        Owner = Application.Current.MainWindow
                     };

                if (inputDlg.ShowDialog() == true)
                {
                    // Get parent name and construct new recipe name
                    string newName = index == -1 ? inputDlg.InputText : recipeName.Substring(0, index) + @"\" + inputDlg.InputText;

                    bool renamed = _viewModel.RenameRecipe(recipeName, recipe, newName);

                    if (renamed)
                    {
                        UpdateRecipeFileList();
                        UpdateProcessRecipeFileList();
                        UpdateCleanRecipeFileList();
                        SelectRecipe(newName);
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeRenameFailed"].ToString(), newName),
                            Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch (Exception exception)
            {
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeRenameException"].ToString(), exception.Message),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Export recipe menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_ExportRecipe(object sender, RoutedEventArgs e)
        {
            try
            {
                // Writes the stored recipe XML, as the view model loads it for the current tab,
                // unchanged to the chosen file; unsaved grid edits are not included. The suggested
                // file name is the last path segment.
                var item = sender as MenuItem;
                var recipeName = item.Tag as string;

                var saveFileDlg = new SaveFileDialog();
                saveFileDlg.FileName = recipeName.Substring(recipeName.LastIndexOf('\\') + 1);
                saveFileDlg.DefaultExt = ".rcp";
                saveFileDlg.Filter = Application.Current.Resources["GlobalLableMsgRecipeExportFilter"].ToString();

                if (saveFileDlg.ShowDialog() == true)
                {
                    using (var sw = new StreamWriter(saveFileDlg.FileName))
                    {
                        string recipe = "";
                        if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                        {
                            recipe = "Process";
                        }
                        else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                        {
                            recipe = "Clean";
                        }

                        sw.Write(_viewModel.LoadRecipe(recipeName, recipe));
                        sw.Close();
                    }
                }
            }
            catch (Exception exception)
            {
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeExportFailed"].ToString(), exception.Message),
                       Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Export excel menu item click
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="e">Arguments value</param>
        private void menuItem_MouseClick_ExportExcel(object sender, RoutedEventArgs e)
        {
            // Builds a spreadsheet from the recipe format (row labels) and the stored recipe data
            // (one column per step). Recipe and format are read on the UI thread, then the work
            // moves to a background task. The handler returns before the file is written, and the
            // result message comes from that task.
            var item = sender as MenuItem;
            var recipeName = item.Tag as string;

            var saveFileDlg = new SaveFileDialog();
            saveFileDlg.FileName = recipeName.Substring(recipeName.LastIndexOf('\\') + 1);
            saveFileDlg.DefaultExt = ".xls";
            saveFileDlg.Filter = Application.Current.Resources["GlobalLableMsgRecipeExportExcelFilter"].ToString();

            if (saveFileDlg.ShowDialog() != true)
                return;

            string fileName = saveFileDlg.FileName;

            string xmlRecipeData = "";
            string recipe = "";
            if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
            {
                recipe = "Process";
            }
            else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
            {
                recipe = "Clean";
            }
            xmlRecipeData = _viewModel.LoadRecipe(recipeName, recipe);

            
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(_viewModel.RecipeFormat);

            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Any existing file at the chosen path is deleted first, and the workbook
                        // is then saved as a new file.
                        if (File.Exists(fileName))
                            File.Delete(fileName);

                        var workbook = new Workbook();

                        Worksheet worksheet = new Worksheet("First Sheet");

                        // Label layout has one row per format Step, starting at row 1. Column 0
                        // gets each Catalog name at its first row, column 1 each Group name at its
                        // first row, and column 2 every Step name. stepIndex tracks catalog rows,
                        // capIndex group rows and groupIndex step rows. Example: a catalog with
                        // groups of 3 and 2 steps puts the catalog at row 1, the groups at rows 1
                        // and 4, and the steps at rows 1 to 5.
                        XmlNodeList xmlNodeList = doc.SelectNodes("/TableRecipeFormat/Catalog");

                        int capIndex = 0;
                        int groupIndex = 0;
                        int stepIndex = 0;
                        List<string> controlNames = new List<string>();
                        foreach (XmlElement xmlElement in xmlNodeList)
                        {
                            XmlNodeList groupNodeList = xmlElement.SelectNodes("Group/Step");

                            string catalogName = xmlElement.Attributes["DisplayName"].Value;
                            worksheet.Cells[stepIndex + 1, 0] = new Cell(catalogName);
                            // stepIndex advances by all the Group/Step nodes in the catalog, so
                            // the next catalog starts below them.
                            stepIndex += groupNodeList.Count;

                            var xmlElements = xmlElement.SelectNodes("Group");

                            foreach(XmlElement group in xmlElements)
                            {
                                XmlNodeList stepNodeList = group.SelectNodes("Step");
                                
                                string groupName = group.Attributes["DisplayName"].Value;
                                worksheet.Cells[capIndex + 1, 1] = new Cell(groupName);
                                capIndex += stepNodeList.Count;

                                foreach (XmlElement xml in stepNodeList)
                                {
                                    string stepName = xml.Attributes["DisplayName"].Value;
                                    worksheet.Cells[groupIndex + 1, 2] = new Cell(stepName);
                                    // ControlName order follows the label rows, so controlNames[j]
                                    // is the data key for row j + 1.
                                    controlNames.Add(xml.Attributes["ControlName"].Value);
                                    groupIndex++;
                                }
                            }
                        }

                        var xmlRecipdoc = new XmlDocument();
                        xmlRecipdoc.LoadXml(xmlRecipeData);
                        // Each recipe Step element becomes one data column.
                        XmlNodeList xmllist = xmlRecipdoc.SelectNodes("/TableRecipeData/Step");

                        for (int i = 0; i < xmllist.Count; i++)
                        {
                            // Flattens the step's attributes, and those of its children and
                            // grandchildren, into one lookup. Dictionary.Add throws on a repeated
                            // attribute name, which ends the export in the catch below.
                            var recipeData = new Dictionary<string, string>();

                            foreach (XmlAttribute attr in (xmllist[i] as XmlElement).Attributes)
                            {
                                recipeData.Add(attr.Name, attr.Value);
                            }

                            foreach (XmlElement xa in xmllist[i].ChildNodes)
                            {
                                foreach (XmlAttribute attr in xa.Attributes)
                                {
                                    recipeData.Add(attr.Name, attr.Value);
                                }

                                foreach (XmlElement x in xa.ChildNodes)
                                {
                                    foreach (XmlAttribute attr in x.Attributes)
                                    {
                                        recipeData.Add(attr.Name, attr.Value);
                                    }
                                }
                            }

                            var count = recipeData.LongCount();
                            

                            // Row 0 of column 3 holds the recipe name; it is written again with
                            // the same value on every step pass.
                            worksheet.Cells[0, 3] = new Cell(recipeName);

                            // Widths are set for columns 1 through the number of control names, on
                            // each step pass. A control name missing from the step's data makes
                            // the dictionary indexer throw, and the export fails.
                            for (int j = 0; j < controlNames.Count; j++)
                            {
                                worksheet.Cells.ColumnWidth[(ushort)(j + 1)] = 4000;

                                string value = recipeData[controlNames[j]];
                                double d;
                                // Values that parse as double (using the current culture) are
                                // stored as numeric cells, others as text. Step i goes into column
                                // i + 3, so the first step shares column 3 with the recipe name in
                                // row 0.
                                if(double.TryParse(value, out d))
                                {
                                    worksheet.Cells[j + 1, i + 3] = new Cell(d);
                                }
                                else
                                {
                                    worksheet.Cells[j + 1, i + 3] = new Cell(value);
                                }
                            }
                        }
                        
                        workbook.Worksheets.Add(worksheet);
                        // The success message is shown from the background task once Save has
                        // written the file.
                        workbook.Save(fileName);

                        MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeExportExcelOk"].ToString(), recipeName, fileName),
                            Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception exception)
                    {
                        Torrozo.Core.RT.Log.LOG.Write(exception);
                        MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeExportExcelFailed"].ToString(), exception.Message),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                });
        }

        /// <summary>
        /// Creates a recipe next to the selection. A selected file A\r1 gives folder A; a top-level
        /// file or no selection gives an empty folder; a selected folder gives its Tag path.
        /// PerformCreateRecipe then adds a separator, so the empty case yields \name.
        /// </summary>
        private void ButtonNew(object sender, RoutedEventArgs e)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE) return;
            var currentTreeView = treeViewRcpList;
            if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
            {
                currentTreeView = treeViewProcessRcpList;
            }
            else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
            {
                currentTreeView = treeViewCleanRcpList;
            }
            var item = currentTreeView.SelectedItem;
            var folderName = "";
            var fileItem = item as TreeViewFileItem;
            if (fileItem != null)
            {
                var fileName = fileItem.FileName;
                if (fileName.Contains(@"\")) folderName = fileName.Substring(0, fileName.LastIndexOf('\\'));
            }
            else
            {
                var folderItem = item as TreeViewFolderItem;
                if (folderItem != null)
                {
                    folderName = folderItem.Tag as string;
                }
            }
            PerformCreateRecipe(folderName);
        }

        /// <summary>
        /// Dispatches on the kind of selected node: files are renamed by FileName, folders by their
        /// Tag path; with nothing selected it does nothing.
        /// </summary>
        private void ButtonRename(object sender, RoutedEventArgs e)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE) return;
            var currentTreeView = treeViewRcpList;
            if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
            {
                currentTreeView = treeViewProcessRcpList;
            }
            else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
            {
                currentTreeView = treeViewCleanRcpList;
            }
            var node = currentTreeView.SelectedItem;
            var fileNode = node as TreeViewFileItem;
            if (fileNode != null)
            {
                var fileName = fileNode.FileName;
                PerformRenameRecipe(fileNode.FileName);
            }
            else
            {
                var fileItem = node as TreeViewFolderItem;
                if (fileItem != null)
                {
                    PerformRenameFolder(fileItem.Tag as string);
                }
            }
         }

        /// <summary>
        /// Same dispatch as rename. It goes through the same confirmation prompts as the
        /// context-menu delete, and does nothing without a selection.
        /// </summary>
        private void ButtonDelete(object sender, RoutedEventArgs e)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE) return;
            var currentTreeView = treeViewRcpList;
            if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
            {
                currentTreeView = treeViewProcessRcpList;
            }
            else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
            {
                currentTreeView = treeViewCleanRcpList;
            }
            var node = currentTreeView.SelectedItem;
            var fileNode = node as TreeViewFileItem;
            if (fileNode != null)
            {
                var fileName = fileNode.FileName;
                PerformDeleteRecipe(fileNode.FileName);
            }
            else
            {
                var fileItem = node as TreeViewFolderItem;
                if (fileItem != null)
                {
                    PerformDeleteFolder(fileItem.Tag as string);
                }
            }
        }

        /// <summary>
        /// New recipes start from the view model's RecipeTemplate and are saved with SaveAsRecipe
        /// under folderName, a backslash and the typed name. On success the trees are rebuilt and
        /// the new name selected, which loads it into the grid.
        /// </summary>
        private void PerformCreateRecipe(string folderName)
        {
            try
            {
                var inputDlg = new RecipeNameInputDlg(Application.Current.Resources["GlobalLableMsgInputRecipeName"].ToString())
                {
                    Owner = Application.Current.MainWindow
                };
                if (inputDlg.ShowDialog() == true)
                {
                    var fullName = folderName + "\\" + inputDlg.InputText;
                    var recipe = "";
                    if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                    {
                        recipe = "Process";
                    }
                    else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                    {
                        recipe = "Clean";
                    }
                    if (!_viewModel.SaveAsRecipe(fullName, recipe, _viewModel.RecipeTemplate))
                    {
                        MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeCreateFailed"].ToString(), fullName),
                            Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        UpdateRecipeFileList();
                        UpdateProcessRecipeFileList();
                        UpdateCleanRecipeFileList();
                        SelectRecipe(folderName + "\\" + inputDlg.InputText);
                    }
                }
            }
            catch (Exception exception)
            {
                Torrozo.Core.RT.Log.LOG.Write(exception);
                MessageBox.Show(string.Format(Application.Current.Resources["GlobalLableMsgRecipeCreateException"].ToString(), exception.Message),
                        Application.Current.Resources["GlobalLableTitleRecipeEditor"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void TreeViewRcpList_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // Each GetAncestor call here also prepends folder names to tragetFilePath; Drop
                // reassigns that field before using it.
                if (GetAncestor<TreeViewFileItem>(e.Source as DependencyObject) != null)
                { // Source is File

                    // The drop is refused (Effects set to None) when the target file is the
                    // dragged item itself or shares its visual parent, when the target folder is
                    // the dragged folder, or when the pointer is over bare tree background. Other
                    // targets keep the effect already in e.Effects. OriginalItem is the element
                    // captured in MouseMove when the drag started.
                    if (GetAncestor<TreeViewFileItem>(e.Source as DependencyObject) == GetAncestor<TreeViewFileItem>(OriginalItem as DependencyObject) || //Drag into itself
                        (VisualTreeHelper.GetParent(GetAncestor<TreeViewFileItem>(e.Source as DependencyObject)) == VisualTreeHelper.GetParent(GetAncestor<TreeViewFileItem>(OriginalItem as DependencyObject)))) //Drag into same parent folder
                        e.Effects = DragDropEffects.None;

                }
                else if (GetAncestor<TreeViewFolderItem>(e.Source as DependencyObject) != null)
                { // Source is Folder

                    if (GetAncestor<TreeViewFolderItem>(e.Source as DependencyObject) == GetAncestor<TreeViewFolderItem>(OriginalItem as DependencyObject)) //Drag into itself
                        e.Effects = DragDropEffects.None;
                }
                else if (e.Source is TreeView)
                {
                    e.Effects = DragDropEffects.None;
                }

                e.Handled = true;
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }
        private void TreeViewRcpList_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Moves the selected file to the folder under the drop point. Dropping on a file
                // inside a folder, or on a folder, targets that folder; dropping on a top-level
                // file targets the root with an empty path. Only a selected file is handled: any
                // other selection fails the TreeViewFileItem cast, and the exception is logged.
                var recipe = "";
                var currentTreeView = treeViewRcpList;
                if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                {
                    currentTreeView = treeViewProcessRcpList;
                    recipe = "Process";
                }
                else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                {
                    currentTreeView = treeViewCleanRcpList;
                    recipe = "Clean";
                }
                var objItem = currentTreeView.SelectedItem as TreeViewItem;
                if (GetAncestor<TreeViewFileItem>(e.Source as DependencyObject) != null)
                {
                    if (GetAncestor<TreeViewFolderItem>(e.Source as DependencyObject) != null)
                    {
                        var objCurrentDirectory = GetAncestor<TreeViewFolderItem>(e.Source as DependencyObject);
                        // Seeds the path with the nearest folder's name. The GetAncestor<TreeView>
                        // call that follows climbs to the tree and prepends each enclosing folder.
                        // Example: dropping into B inside A gives B, then A\B.
                        tragetFilePath = objCurrentDirectory.FolderName;
                        var currenttTreeView = GetAncestor<TreeView>(objCurrentDirectory);

                        _viewModel.MoveRecipeFile(((TreeViewFileItem)objItem).FileName, recipe, tragetFilePath);

                    }
                    else
                    {
                        // With no enclosing folder, the path stays empty and the climb finds no
                        // folder to prepend.
                        tragetFilePath = "";
                        var currenttTreeView = GetAncestor<TreeView>(e.Source as DependencyObject);

                        _viewModel.MoveRecipeFile(((TreeViewFileItem)objItem).FileName, recipe, tragetFilePath);
                    }
                }
                else if (GetAncestor<TreeViewFolderItem>(e.Source as DependencyObject) != null)
                {
                    var objCurrentDirectory = GetAncestor<TreeViewFolderItem>(e.Source as DependencyObject);
                    tragetFilePath = objCurrentDirectory.FolderName;
                    var currenttTreeView = GetAncestor<TreeView>(objCurrentDirectory);

                    _viewModel.MoveRecipeFile(((TreeViewFileItem)objItem).FileName, recipe, tragetFilePath);
                }
                UpdateRecipeFileList();
                UpdateProcessRecipeFileList();
                UpdateCleanRecipeFileList();
                // Reselects the moved file under its new path. The target A\B and the file X\r1
                // give A\B\r1; an empty target gives \r1, whose empty leading part SelectRecipe
                // drops. Any extension on the file name is removed first.
                SelectRecipe(tragetFilePath + @"\" + Path.GetFileNameWithoutExtension(((TreeViewFileItem)objItem).FileName));

            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }
        /// <summary>
        /// Records a left-button press in the active tree's coordinates as the origin for drag
        /// detection.
        /// </summary>
        private void TreeViewRcpList_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var currentTreeView = treeViewRcpList;
            if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
            {
                currentTreeView = treeViewProcessRcpList;
            }
            else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
            {
                currentTreeView = treeViewCleanRcpList;
            }
            if (e.ChangedButton == MouseButton.Left)
            {
                _lastMouseDown = e.GetPosition(currentTreeView);
            }
        }
        private void TreeViewRcpList_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                var currentTreeView = treeViewRcpList;
                if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Process Content:")
                {
                    currentTreeView = treeViewProcessRcpList;
                }
                else if (Rcptype.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Clean Content:")
                {
                    currentTreeView = treeViewCleanRcpList;
                }
                // While the left button is held, OriginalItem is updated to the element under the
                // pointer on each move. A drag starts once the pointer moves more than 2 units on
                // either axis from the press point: a press at (10,10) then a move to (13,10)
                // starts one, a move to (11,11) does not. DoDragDrop blocks until the drop ends,
                // so OriginalItem keeps the element from the move that started the drag.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point currentPosition = e.GetPosition(currentTreeView);
                    OriginalItem = e.OriginalSource;
                    if ((Math.Abs(currentPosition.X - _lastMouseDown.X) > 2.0) ||
                        (Math.Abs(currentPosition.Y - _lastMouseDown.Y) > 2.0))
                    {
                        if (currentTreeView.SelectedItem is TreeViewItem)
                        {
                                // The selected tree item is the drag source and sender is the
                                // data; only Move is offered.
                                DragDropEffects finalDropEffect = System.Windows.DragDrop.DoDragDrop(currentTreeView.SelectedItem as TreeViewItem, sender, DragDropEffects.Move);
                                                      
                        }
                    }
                }
            }
         catch (Exception ex)
            {
                LOG.Write(ex);
            }

        }
      
        /// <summary>
        /// Climbs from reference's parent and returns the first element that is a T, or null at the
        /// top. Unlike VisualUpwardSearch, it skips reference itself and also accepts subclasses.
        /// As a side effect, each TreeViewFolderItem reached inside the loop has its FolderName and
        /// a backslash prepended to tragetFilePath, so the field grows on every call; Drop uses
        /// this to turn one folder name into a full path.
        /// </summary>
        public T GetAncestor<T>(DependencyObject reference) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(reference);

            while (!(parent is T) && parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent);
                // The first parent is tested for T but never prepended. When T is
                // TreeViewFolderItem, the found folder is prepended before the loop exits.
                if (parent is TreeViewFolderItem) tragetFilePath = tragetFilePath.Insert(0, ((TreeViewFolderItem)parent).FolderName + @"\");
            }

            if (parent != null) return (T)parent;
            else return null;

        }

        #endregion
    }
}
