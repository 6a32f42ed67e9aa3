/*
 * Tests of the operate pages against the in-process RT, checking effects through the server's
 * shared state. The job test activates the overview, waits for its polling to pass the first
 * round, assigns a sequence to slots, creates a job and then pauses, resumes and stops it. The FA
 * test shows that commands take effect only for a role with write permission. The sequence dialog
 * test saves a sequence, builds the file tree and checks that only a file, not a folder, can be
 * returned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using MECF.Framework.Common.RecipeCenter;
using OpenSEMI.ClientBase;
using VirgoUI.Client.Models.Operate;
using VirgoUI.Client.Models.Operate.FA;
using VirgoUI.Client.Models.Operate.WaferAssociation;
using VirgoUI.Client.Models.Recipe;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class OperateTests
    {
        /// <summary>
        /// Gives access to the RT server's state, which the tests read to see what the client's
        /// commands did.
        /// </summary>
        private readonly RtFixture _rt;

        public OperateTests(RtFixture rt)
        {
            _rt = rt;
        }

        /// <summary>
        /// Reads a state value under the same lock the server takes on State, so the read does not
        /// race the server's writes.
        /// </summary>
        private object Data(string key)
        {
            lock (_rt.Server.State)
                return _rt.Server.State.Data[key];
        }

        [Fact]
        public void AJobIsCreatedFromTheSlotsSequencesAndControlled()
        {
            BaseApp.Instance = new BaseApp();
            var page = new OverViewModel();
            var polls = 0;
            // Counts change notices for PMALabel as a sign that the overview's poll has run.
            page.PropertyChanged += (s, e) => { if (e.PropertyName == "PMALabel") polls++; };
            ((IActivate)page).Activate();
            var lp1 = page.LP1WaferAssociation;
            // the first poll, which clears the lot box, is over once the second one has begun
            RtFixture.WaitFor(() => polls >= 2, "the overview's poll");

            lp1.SequenceName = @"Etch\Seq1";
            // SetSlot assigns the sequence to slots 2 to 9.
            lp1.SlotFrom = 2;
            lp1.SlotTo = 9;
            page.SetSlot(lp1);
            // SkipSlot then clears the single slot 4 from that range.
            lp1.SlotFrom = 4;
            lp1.SlotTo = 4;
            page.SkipSlot(lp1);
            page.CreateJob(lp1);

            // The job is named CJ_Local_ followed by the port, and the lot box is marked saved.
            Assert.Equal("CJ_Local_LP1", lp1.LotId);
            Assert.True(lp1.LotIdSaved);
            Assert.Equal("CJ_Local_LP1", Data("LP1.LocalJobName"));
            Assert.Equal("Executing", Data("LP1.LocalJobStatus"));
            // The recipe list holds one entry per slot, 25 in all, with an empty string where no
            // sequence runs.
            var slots = (List<string>)Data("LP1.CurrentRecipeList");
            Assert.Equal(25, slots.Count);
            Assert.Equal(new[] { "", @"Etch\Seq1", @"Etch\Seq1", "", @"Etch\Seq1", @"Etch\Seq1", @"Etch\Seq1", "" }, slots.Take(8));

            // Pause and Resume take the job name and change the status before they return, so the
            // state is read at once.
            page.Pause("CJ_Local_LP1");
            Assert.Equal("Paused", Data("LP1.LocalJobStatus"));
            page.Resume("CJ_Local_LP1");
            Assert.Equal("Executing", Data("LP1.LocalJobStatus"));
            // Stop waits until the overview's poll has picked up the running job.
            RtFixture.WaitFor(() => lp1.JobID == "CJ_Local_LP1", "the job on the overview");
            page.Stop("CJ_Local_LP1");
            // Stopping clears the job name and sets JobDone, after which the overview frees the
            // lot box.
            Assert.Equal("", Data("LP1.LocalJobName"));
            Assert.Equal(true, Data("LP1.JobDone"));
            RtFixture.WaitFor(() => lp1.LotId == "" && !lp1.LotIdSaved, "a free lot box after the job");
            // The RT records an event whose semicolon-separated explanation starts with the port
            // and job name.
            Assert.Contains(_rt.Server.State.Events, e => e.Explaination != null && e.Explaination.StartsWith("LP1;WS6;CJ_Local_LP1;5;"));
            ((IDeactivate)page).Deactivate(true);
        }

        [Fact]
        public void FaCommandsAreSentOnlyWithWritePermission()
        {
            // Role "1" lacks FA write permission, so FaRemote sends nothing and the status stays
            // OnlineLocal.
            RtFixture.LogIn("1");
            new FAViewModel().FaRemote();
            Assert.Equal("OnlineLocal", Data("System.ControlStatus"));

            // A new page is built after logging in as role "0", and its commands take effect.
            RtFixture.LogIn("0");
            var page = new FAViewModel();
            page.FaRemote();
            page.FaEnableSpooling();
            Assert.Equal("OnlineRemote", Data("System.ControlStatus"));
            Assert.Equal(true, Data("System.IsSpoolingEnable"));
            // Returns FA to local and spooling to off for later tests.
            page.FaLocal();
            page.FaDisableSpooling();
        }

        [Fact]
        public void TheSequenceDialogReturnsOnlyAFile()
        {
            // Saving Etch\Seq1 gives the tree one folder holding one sequence file.
            RecipeClient.Instance.Service.SaveRecipeByPath("Sequence", @"Etch\Seq1", "<Sequence />");
            var dialog = new SequenceDialogViewModel
            {
                Files = new ObservableCollection<FileNode>(RecipeSequenceTreeBuilder.GetFiles(RecipeClient.Instance.Service.GetSequenceNameList())),
            };
            // The tree's single top node holds the Etch folder as its single child.
            var folder = dialog.Files.Single().Files.Single();

            // Choosing a folder and pressing OK leaves the result null.
            dialog.TreeSelectChanged(folder);
            dialog.OK();
            Assert.Null(dialog.DialogResult);

            dialog.TreeSelectChanged(folder.Files.Single());
            dialog.OK();
            Assert.Equal(@"Etch\Seq1", dialog.DialogResult);
            Assert.False(dialog.IsCancel);
            // Deletes the folder so later runs start without it.
            RecipeClient.Instance.Service.DeleteFolderByPath("Sequence", "Etch");
        }
    }
}
