/*
 * Reads the current values for a list of status keys from the query data service and wraps each
 * non-null value as a State holding its key and its text form. The constructor fills Keys with a
 * fixed set of module status and robot blade and arm keys that a caller can pass to GetStates. On
 * any exception the error is logged and null is returned, not an empty list.
 */
using Torrozo.Core.RT.Log;
using MECF.Framework.Common.DataCenter;
using OpenSEMI.ClientBase.Handlers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VirgoUI.Client.Models.Sys
{
    public class StatesImp
    {
        private IQueryDataService DataService;

        public StatesImp(IQueryDataService dataService)
        {
            DataService = dataService;
            Keys = new List<string>() { "Aligner.Status", "LP1.Status", "LP2.Status","EFEM.Status", "LLA.Status", "LLB.Status", "TM.Status","PM1.Status", "PM2.Status",
            "PM3.Status", "PM4.Status", "PM5.Status", "PM6.Status", "Rt.Status", "Fa.Status","EfemRobot.BladeTarget", "EfemRobot.Arm1Extended", "EfemRobot.Arm2Extended", "TmRobot.BladeTarget" };
        }

        public List<State> GetStates(List<string> keys)
        {
            try
            {
                List<State> states = new List<State>();
                if (DataService.PollData(keys) != null)
                {
                    DataService.PollData(keys).ToList().ForEach(kv =>
                    {
                        // Keys whose value is null are dropped, so the result can be shorter than
                        // keys.
                        if (kv.Value != null)
                            states.Add(new State() { Key = kv.Key, DisplayValue = kv.Value.ToString() });
                    });
                }
                return states;
            }
            catch (Exception err)
            {
                LOG.Write(err);
                return null;
            }
        }

        public List<string> Keys { get; private set; }
    }
}
