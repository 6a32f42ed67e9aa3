/*
 * Fills a selection dialog each time it is activated: the 100 newest process runs from the
 * process_data table, and one node per chamber holding that chamber's monitor data items. PMB is
 * listed only when System.PMBIsInstalled is true. A chamber's items come from monitor list B when
 * its bias RF is enabled, else from list A. The user checks entries in the bound collections. OK
 * copies the checked runs and item names into SelectedRecipes and SelectedParameters and closes
 * with true; Cancel closes with false.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Caliburn.Micro;
using MECF.Framework.Common.DataCenter;
using Torrozo.Core.Util;
using Virgo_D.UI.Config;

namespace VirgoUI.Client.Models.History.ProcessHistory
{
    /// <summary>
    /// The dialog that chooses recipe runs and data items to draw: it lists the latest runs and
    /// the data items of each chamber (with bias RF items where it has bias RF); OK hands the checked ones on.
    /// </summary>
    public class SelectDataViewModel : Screen
    {
        public SelectDataViewModel()
        {
            SelectedRecipes = new ObservableCollection<RecipeItem>();
            SelectedParameters = new ObservableCollection<string>();
            Runs = new ObservableCollection<RecipeItem>();
            Parameters = new ObservableCollection<ParameterNode>();
        }

        public ObservableCollection<RecipeItem> Runs { get; private set; }

        public ObservableCollection<ParameterNode> Parameters { get; private set; }

        public ObservableCollection<RecipeItem> SelectedRecipes { get; private set; }

        public ObservableCollection<string> SelectedParameters { get; private set; }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Both lists are rebuilt on each activation, so checks made in an earlier showing are
            // dropped.
            Runs.Clear();
            // Sorted newest first, so the limit keeps the latest 100 runs; a time that is not a
            // DateTime, such as the end of a run with no end time, becomes null.
            var runs = QueryDataClient.Instance.Service.QueryData("SELECT * FROM \"process_data\" order by \"process_begin_time\" DESC limit 100;");
            foreach (DataRow row in runs.Rows)
                Runs.Add(new RecipeItem
                {
                    Recipe = row["recipe_name"].ToString(),
                    Guid = row["guid"].ToString(),
                    Chamber = row["process_in"].ToString(),
                    StartTime = row["process_begin_time"] is DateTime begin ? begin.ToString("yyyy-MM-dd HH:mm:ss.fff") : null,
                    EndTime = row["process_end_time"] is DateTime end ? end.ToString("yyyy-MM-dd HH:mm:ss.fff") : null,
                });

            Parameters.Clear();
            // The (bool) casts here and below need each config value to be a boxed bool, or they
            // throw.
            var chambers = (bool)QueryDataClient.Instance.Service.GetConfig("System.PMBIsInstalled") ? new[] { "PMA", "PMB" } : new[] { "PMA" };
            foreach (var chamber in chambers)
            {
                var node = new ParameterNode { Name = chamber, ChildNodes = new ObservableCollection<ParameterNode>() };
                var module = (bool)QueryDataClient.Instance.Service.GetConfig(chamber + ".BiasRf.EnableBiasRF") ? "B" : "A";
                foreach (var item in Singleton<SystemConfigManager>.Instance.GetMonitorDataList(module))
                    node.ChildNodes.Add(new ParameterNode { Name = chamber + "." + item.Item1, ParentNode = node });
                Parameters.Add(node);
            }
        }

        public void OK()
        {
            foreach (var run in Runs.Where(r => r.Selected))
                SelectedRecipes.Add(run);
            // A checked chamber node counts as checking every item under it, even items left
            // unchecked themselves.
            foreach (var item in Parameters.SelectMany(p => p.ChildNodes).Where(n => n.Selected || n.ParentNode.Selected))
                SelectedParameters.Add(item.Name);
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }
    }
}
