/*
 * Backs the chamber clean screen: on activation it reads one chamber's idle clean and job clean
 * settings from the config store, and it writes each operator edit straight back through
 * System.SetConfig or a reset operation. All edits land in the shared CleanDataPM item, whose
 * properties raise no notifications themselves, so each change is followed by an explicit
 * InvokePropertyChanged. Each data update refreshes MenuPermission and copies the subscribed
 * next-run countdowns into that item. Idle purge uses system-wide keys, while idle clean and job
 * clean keys are prefixed with SystemName and so apply per chamber.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Torrozo.Core.RT.Event;
using Torrozo.Core.Util;
using Caliburn.Micro;
using MECF.Framework.Common;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.Equipment;
using MECF.Framework.Common.OperationCenter;
using MECF.Framework.Common.RecipeCenter;
using OpenSEMI.ClientBase;
using VirgoUI.Client.Models.Sys;

namespace VirgoUI.Client.Models.Recipe.Clean
{
    public class PMCleanViewModel : ModuleUiViewModelBase, ISupportMultipleSystem
    {
        /// <summary>
        /// Filled from BaseApp on every data update. The edits guarded by it need read-write, and
        /// it is 0 before the first update, so those methods do nothing until then.
        /// </summary>
        private int MenuPermission;
        /// <summary>
        /// Depends on the base class Permission, not on MenuPermission; read permission makes the
        /// screen read-only.
        /// </summary>
        public bool IsReadOnly => Permission == (int)MenuPermissionEnum.MP_READ;
        public bool IsEnableEdit => !IsReadOnly;
        /// <summary>
        /// Next-run countdowns tagged with subscription keys; InvokeAfterUpdateProperty copies them
        /// into CleanDataPM, which is where the view reads them.
        /// </summary>
        [Torrozo.Core.Util.Subscription("IdlePurgeNextRunTime")]
        public int IdlePurgeNextRunTimePM { get; set; }
        [Torrozo.Core.Util.Subscription("IdleCleanNextRunTime")]
        public int IdleCleanNextRunTimePM { get; set; }
        /// <summary>
        /// The single item the view binds to; methods change it in place and raise its
        /// notifications by name.
        /// </summary>
        public CleanItem CleanDataPM { get; set; }

        /// <summary>
        /// SystemName may still be null here, so ChamberModule falls back to an empty string until
        /// OnActivate sets it; both saved flags start as true.
        /// </summary>
        public PMCleanViewModel()
        {
            this.DisplayName = " CleanViewModel";
            CleanDataPM = new CleanItem
            {
                ChamberModule = SystemName is null ? "" : SystemName,
                ModuleName = "",
                IdlePurgeIsSaved = true,
                IdleCleanIsSaved = true,
            };
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected override void InvokeBeforeUpdateProperty(System.Collections.Generic.Dictionary<string, object> data)
        {
            base.InvokeBeforeUpdateProperty(data);
        }

        /// <summary>
        /// MenuPermission is refreshed first, so later edits see the latest level. The countdowns
        /// are copied after base.InvokeAfterUpdateProperty runs and are announced by name, because
        /// CleanItem does not notify on its own.
        /// </summary>
        protected override void InvokeAfterUpdateProperty(System.Collections.Generic.Dictionary<string, object> data)
        {
            MenuPermission = OpenSEMI.ClientBase.BaseApp.Instance.GetPermission("Clean" + SystemName);
            base.InvokeAfterUpdateProperty(data);
            CleanDataPM.IdleCleanNextRunTime = IdleCleanNextRunTimePM;
            CleanDataPM.IdlePurgeNextRunTime = IdlePurgeNextRunTimePM;
            CleanDataPM.InvokePropertyChanged("IdleCleanNextRunTime");
            CleanDataPM.InvokePropertyChanged("IdlePurgeNextRunTime");
        }
        #region function from clean
        //idle Purge
        public void IdlePurgeIsEnableChanged(string ModuleName, bool isEnabled)
        {
            // Writes a system-wide key, not one prefixed with SystemName, and runs without the
            // MenuPermission check.
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
            {
                "System.IdlePurge.IsEnabled",
                isEnabled.ToString()
            });
        }

        public void IdlePurgeSetTime(string module, string value)
        {
            int result;
            // int.TryParse accepts a sign and surrounding spaces, so "-5" or " 30 " pass and are
            // sent exactly as typed, while "3.5" or "" show a warning and write nothing.
            if (string.IsNullOrEmpty(value) || !int.TryParse(value, out result))
            {
                DialogBox.ShowWarning("Time not valid");
                return;
            }
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
            {
                    "System.IdlePurge.IdlePurgeTime",
                    value
            });
            // Marked saved only once DoOperation has returned, then raised by name for the view.
            CleanDataPM.IdlePurgeIsSaved = true;
            CleanDataPM.InvokePropertyChanged("IdlePurgeIsSaved");
        }

        public void IdlePurgeResetTime(string module)
        {
            // Passes the caller's module through unchanged, unlike the idle clean reset, which
            // uses SystemName.
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.ResetIdlePurgeTime", new object[]
            {
                module
            });
        }

        public void IdlePurgeSelectRecipe(string module)
        {
            
        }

        public void SelectRecipe(string path)
        {
            var dialog = new RecipeSequenceSelectDialogViewModel();
            dialog.DisplayName = "Select Recipe";
            // Lists recipes under the path of ModuleName.System, without the leading empty entry
            // that the other pickers add.
            string module = ModuleName.System.ToString();
            var list2 = Singleton<RecipeClient>.Instance.Service.GetRecipesByPath($"{module}", false).ToList<string>();
            dialog.Files = new ObservableCollection<FileNode>(RecipeSequenceTreeBuilder.GetFiles(list2));
            WindowManager wm = new WindowManager();
            var dialogResult = wm.ShowDialog(dialog);
            if (dialogResult == true)
            {

            }
        }

        //idle Clean
        public void IdleCleanIsEnableChanged(string ModuleName, bool isEnabled)
        {
            // Per-chamber switch, written at once with no MenuPermission check. CleanDataPM is not
            // touched, so the bound control keeps its own state until the next OnActivate.
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
            {
                this.SystemName + ".IdleClean.IsEnabled",
                isEnabled.ToString()
            });
        }

        public void IdleCleanSetTime(string module, string value)
        {
            // Returns silently at any other permission level, and does so before validation, so
            // such users see no warning.
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            int result;
            if (string.IsNullOrEmpty(value) || !int.TryParse(value, out result))
            {
                DialogBox.ShowWarning("Time not valid");
                return;
            }
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
            {
                this.SystemName + ".IdleClean.IdleCleanTime",
                value
            });
            // The saved flag is set and announced after the write, as for idle purge.
            CleanDataPM.IdleCleanIsSaved = true;
            CleanDataPM.InvokePropertyChanged("IdleCleanIsSaved");
        }

        /// <summary>
        /// Stores the pre-job idle time under JobClean.IdleCleanTime, the key that OnActivate reads
        /// back into PreJobIdleTimeSetPoint.
        /// </summary>
        public void PreJobSetIdleTime(string module, string value)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            int result;
            if (string.IsNullOrEmpty(value) || !int.TryParse(value, out result))
            {
                DialogBox.ShowWarning("Time not valid");
                return;
            }
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
            {
                this.SystemName + ".JobClean.IdleCleanTime",
                value
            });
            CleanDataPM.PreJobIdleTimeIsSaved = true;
            CleanDataPM.InvokePropertyChanged("PreJobIdleTimeIsSaved");
        }

        public void IdleCleanResetTime(string module)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            // A null or empty SystemName is sent as an empty string.
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.ResetIdleCleanTime", string.IsNullOrEmpty(this.SystemName) ? "" : this.SystemName);
        }

        /// <summary>
        /// Needs read-write MenuPermission. Opens a modal recipe picker and, on confirmation, stores the
        /// chosen recipe both locally and in config.
        /// </summary>
        public void IdleCleanSelectRecipe(string module)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            var dialog = new RecipeSequenceSelectDialogViewModel();
            dialog.DisplayName = "Select Recipe";
            var list = new System.Collections.Generic.List<string>();
            
            // The module argument is replaced by SystemName, so recipes always come from this
            // chamber's path.
            module = SystemName;
            // An empty string heads the list handed to the tree builder, ahead of the chamber's
            // recipes.
            list.Add("");
            list.AddRange(Singleton<RecipeClient>.Instance.Service.GetRecipesByPath(string.IsNullOrEmpty(module) ? "" : module, false).ToList<string>());
            dialog.Files = new ObservableCollection<FileNode>(RecipeSequenceTreeBuilder.GetFiles(list));
            WindowManager wm = new WindowManager();
            var dialogResult = wm.ShowDialog(dialog);
            // Only a confirmed dialog changes anything. The local item is updated and announced
            // before the config write is sent.
            if (dialogResult == true)
            {
                CleanDataPM.IdleCleanRecipe = dialog.DialogResult;
                CleanDataPM.InvokePropertyChanged("IdleCleanRecipe");
                Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
                {
                    this.SystemName + ".IdleClean.IdleCleanRecipe",
                    dialog.DialogResult
                });
            }
        }

        public void JobCleanIsEnableChanged(string module, bool isEnabled)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
            {
                this.SystemName + ".JobClean.IsEnabled",
                isEnabled.ToString()
            });
        }

        /// <summary>
        /// The pre-job and complete-job switches write their own keys at once, separate from
        /// JobClean.IsEnabled, and none of these switches checks MenuPermission.
        /// </summary>
        public void PreJobIsEnableChanged(string module, bool isEnabled)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
            {
                SystemName + ".JobClean.EnablePreJobClean",
                isEnabled.ToString()
            });
        }

        public void CompleteJobIsEnableChanged(string module, bool isEnabled)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
            {
                SystemName + ".JobClean.EnableCompleteJobClean",
                isEnabled.ToString()
            });
        }

        /// <summary>
        /// Same flow as IdleCleanSelectRecipe, writing JobClean.PreJobCleanRecipe.
        /// </summary>
        public void PreJobSelectRecipe(string module)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            var dialog = new RecipeSequenceSelectDialogViewModel();
            dialog.DisplayName = "Select Recipe";
            var list = new System.Collections.Generic.List<string>();
            
            module = SystemName;
            list.Add("");
            list.AddRange(Singleton<RecipeClient>.Instance.Service.GetRecipesByPath(string.IsNullOrEmpty(module) ? "" : module, false).ToList<string>());
            dialog.Files = new ObservableCollection<FileNode>(RecipeSequenceTreeBuilder.GetFiles(list));
            WindowManager wm = new WindowManager();
            var dialogResult = wm.ShowDialog(dialog);
            if (dialogResult == true)
            {
                CleanDataPM.PreJobRecipe = dialog.DialogResult;
                CleanDataPM.InvokePropertyChanged("PreJobRecipe");
                Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
                {
                        this.SystemName + ".JobClean.PreJobCleanRecipe",
                        dialog.DialogResult
                });
            }
        }

        /// <summary>
        /// Same flow again, writing JobClean.CompleteJobCleanRecipe.
        /// </summary>
        public void CompleteJobSelectRecipe(string module)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            var dialog = new RecipeSequenceSelectDialogViewModel();
            dialog.DisplayName = "Select Recipe";
            
            module = SystemName;
            var list = new System.Collections.Generic.List<string>();
            list.Add("");
            list.AddRange(Singleton<RecipeClient>.Instance.Service.GetRecipesByPath(string.IsNullOrEmpty(module) ? "" : module, false).ToList<string>());
            dialog.Files = new ObservableCollection<FileNode>(RecipeSequenceTreeBuilder.GetFiles(list));
            WindowManager wm = new WindowManager();
            var dialogResult = wm.ShowDialog(dialog);
            if (dialogResult == true)
            {
                CleanDataPM.CompleteJobRecipe = dialog.DialogResult;
                CleanDataPM.InvokePropertyChanged("CompleteJobRecipe");
                Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetConfig", new object[2]
                {
                    this.SystemName + ".JobClean.CompleteJobCleanRecipe",
                    dialog.DialogResult
                });
            }
        }
        #endregion

        protected override void OnActivate()
        {
            base.OnActivate();
            // The nine per-chamber keys are fetched in one poll. Idle purge keys are not read, so
            // those fields keep their constructor values.
            var subList = new System.Collections.Generic.List<string>()
            {
              SystemName+".IdleClean.IsEnabled",
              SystemName+".IdleClean.IdleCleanRecipe",
              SystemName+".IdleClean.IdleCleanTime",
              SystemName+".JobClean.IsEnabled",
              SystemName+".JobClean.PreJobCleanRecipe",
              SystemName+".JobClean.CompleteJobCleanRecipe",
              SystemName+".JobClean.EnablePreJobClean",
              SystemName+".JobClean.EnableCompleteJobClean",
              SystemName+".JobClean.IdleCleanTime",
            };
            var data = Singleton<QueryDataClient>.Instance.Service.PollConfig(subList);
            CleanDataPM.ChamberModule = SystemName;
            // Each cast expects the polled value to have exactly that type. A null or differently
            // typed value under an int or bool key makes the unboxing throw, while a null recipe
            // simply stays null.
            CleanDataPM.IdleCleanIdleTimeSetPoint = (int)data[SystemName + ".IdleClean.IdleCleanTime"];
            CleanDataPM.IdleCleanIsEnable = (bool)data[SystemName + ".IdleClean.IsEnabled"];
            CleanDataPM.IdleCleanRecipe = (string)data[SystemName + ".IdleClean.IdleCleanRecipe"];

            CleanDataPM.JobCleanIsEnable = (bool)data[SystemName + ".JobClean.IsEnabled"];
            CleanDataPM.PreJobRecipe = (string)data[SystemName + ".JobClean.PreJobCleanRecipe"];
            CleanDataPM.PreJobIsEnable = (bool)data[SystemName + ".JobClean.EnablePreJobClean"];
            CleanDataPM.CompleteJobRecipe = (string)data[SystemName + ".JobClean.CompleteJobCleanRecipe"];
            CleanDataPM.CompleteJobIsEnable = (bool)data[SystemName + ".JobClean.EnableCompleteJobClean"];
            CleanDataPM.PreJobIdleTimeSetPoint = (int)data[SystemName + ".JobClean.IdleCleanTime"];
            CleanDataPM.InvokePropertyChanged();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
        }
    }
}
