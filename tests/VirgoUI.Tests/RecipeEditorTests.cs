/*
 * Exercises the recipe table editor, the chamber clean settings page and the file name dialog
 * against the RT server shared by the "RT" collection. The editor test loads PMA's format and
 * template, edits a cell, saves through the recipe manager and reloads. The clean test changes
 * settings through page methods, then reads the server's Config and Data maps directly. The dialog
 * test checks what OK and Cancel leave behind.
 */
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using OpenSEMI.ClientBase;
using Torrozo.UI.RecipeEditor;
using VirgoUI.Client.Models.PMs;
using VirgoUI.Client.Models.Recipe;
using VirgoUI.Client.Models.Recipe.Clean;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class RecipeEditorTests
    {
        /// <summary>
        /// Shared with every class in the "RT" collection; kept here to read the server's state
        /// after the page calls.
        /// </summary>
        private readonly RtFixture _rt;

        public RecipeEditorTests(RtFixture rt)
        {
            _rt = rt;
        }

        [Fact]
        public void ANewRecipeIsEditedInTheTableAndSaved()
        {
            IUiRecipeManager recipes = new UiRecipeManager();
            var table = new RecipeEditorControlViewModel();

            // LoadRecipe takes the format XML first and the content second; for a new recipe the
            // template serves as the content.
            table.LoadRecipe(recipes.GetRecipeFormatXml("PMA"), recipes.GetRecipeTemplate("PMA"));

            Assert.Empty(table.Errors);
            // The 8 rows and StepTime's default of "10" come from PMA's format and template, so
            // these asserts change if those do.
            Assert.Equal(8, table.RecipeRows.Count);
            var time = table.RecipeRows.Single(r => r.ControlName == "StepTime");
            Assert.Equal("10", time.Cells.Single().Value);
            // A fresh load is unmodified; writing a single cell is enough to set IsModified.
            Assert.False(table.IsModified);
            time.Cells[0].Value = "25";
            Assert.True(table.IsModified);

            // Reading the saved content back through LoadRecipe shows that 25 was stored, and that
            // the content carries RecipeVersion="1.0".
            Assert.True(recipes.SaveRecipe("PMA", "Etch25", table.GetRecipeContentString()));
            table.LoadRecipe(recipes.GetRecipeFormatXml("PMA"), recipes.LoadRecipe("PMA", "Etch25"));
            Assert.Equal("25", table.RecipeRows.Single(r => r.ControlName == "StepTime").Cells[0].Value);
            Assert.Contains("RecipeVersion=\"1.0\"", recipes.LoadRecipe("PMA", "Etch25"));
            // Removes Etch25 so other tests that list PMA's recipes on the shared server don't see
            // it.
            recipes.DeleteRecipe("PMA", "Etch25");

            // Malformed content doesn't throw here; it is reported through Errors.
            table.LoadRecipe(recipes.GetRecipeFormatXml("PMA"), "<not a recipe");
            Assert.NotEmpty(table.Errors);
        }

        [Fact]
        public void CleanSettingsAreReadAndWrittenPerChamber()
        {
            // Role "0" is logged in first so the client application and its menus exist before the
            // page is activated.
            RtFixture.LogIn("0");
            var page = new PMCleanViewModel { SystemName = "PMB", Permission = (int)MenuPermissionEnum.MP_READ_WRITE };
            var announced = new System.Collections.Generic.List<string>();
            // The handler is fed while the page is active, so the list is locked both here and
            // where it is read.
            page.CleanDataPM.PropertyChanged += (s, e) => { lock (announced) announced.Add(e.PropertyName); };
            ((IActivate)page).Activate();
            lock (announced)
                Assert.Contains(announced, n => n == "" || n == "IdleCleanIdleTimeSetPoint");
            Assert.Equal(60, page.CleanDataPM.IdleCleanIdleTimeSetPoint);
            Assert.Equal(120, page.CleanDataPM.PreJobIdleTimeSetPoint);
            Assert.False(page.IsReadOnly);
            // Waits at most 30 × 100 ms = 3 s for IdleCleanNextRunTime to become non-zero; it
            // stops early but never fails on timeout.
            for (var i = 0; i < 30 && page.CleanDataPM.IdleCleanNextRunTime == 0; i++)
                Thread.Sleep(100);

            // Setting the idle time to 90 and then resetting gives a next run time of 90 on the
            // server, as the asserts below read.
            page.IdleCleanSetTime("PMB", "90");
            page.IdleCleanResetTime("PMB");
            page.JobCleanIsEnableChanged("PMB", true);

            var state = _rt.Server.State;
            Assert.Equal(90, state.Config["PMB.IdleClean.IdleCleanTime"]);
            Assert.Equal(90, state.Data["PMB.IdleCleanNextRunTime"]);
            Assert.Equal(true, state.Config["PMB.JobClean.IsEnabled"]);
            ((IDeactivate)page).Deactivate(true);
            // With read-only permission and no SystemName set, the page reports IsReadOnly.
            Assert.True(new PMCleanViewModel { Permission = (int)MenuPermissionEnum.MP_READ }.IsReadOnly);
        }

        [Fact]
        public void TheFileNameDialogGivesTheNameOnlyOnOk()
        {
            // Only OK copies FileName into DialogResult; Cancel sets IsCancel and leaves
            // DialogResult null.
            var dialog = new InputFileNameDialogViewModel("Save As") { FileName = "Etch" };
            dialog.OK();
            Assert.Equal("Etch", dialog.DialogResult);

            var cancelled = new InputFileNameDialogViewModel { FileName = "Etch" };
            cancelled.Cancel();
            Assert.True(cancelled.IsCancel);
            Assert.Null(cancelled.DialogResult);
        }
    }
}
