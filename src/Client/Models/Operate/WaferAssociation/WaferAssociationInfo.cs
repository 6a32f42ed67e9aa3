using System.Collections.Generic;
using Caliburn.Micro;
using MECF.Framework.Common.OperationCenter;
using OpenSEMI.ClientBase;

namespace VirgoUI.Client.Models.Operate.WaferAssociation
{
    /// <summary>
    /// The job panel of a load port: its lot, the sequence chosen for a range of slots, and the
    /// job the RT runs for it.
    /// </summary>
    public class WaferAssociationInfo : PropertyChangedBase
    {
        private string _jobID = string.Empty;
        private string _jobStatus = string.Empty;
        private string _lotId = string.Empty;
        private bool _lotIdSaved;
        private string _sequenceName = string.Empty;
        private int _slotFrom = 1;
        private int _slotTo = 25;

        public ModuleInfo ModuleData { get; set; }

        public string JobID
        {
            get { return _jobID; }
            set { _jobID = value; NotifyOfPropertyChange("JobID"); }
        }

        public string JobStatus
        {
            get { return _jobStatus; }
            set { _jobStatus = value; NotifyOfPropertyChange("JobStatus"); }
        }

        /// <summary>
        /// Cleared when the job ends, which frees the lot ID for the next job.
        /// </summary>
        public string LotId
        {
            get { return _lotId; }
            set
            {
                _lotId = value;
                NotifyOfPropertyChange("LotId");
                if (string.IsNullOrEmpty(value))
                    LotIdSaved = false;
            }
        }

        /// <summary>
        /// Whether the lot ID has been given to a job that has not ended.
        /// </summary>
        public bool LotIdSaved
        {
            get { return _lotIdSaved; }
            set { _lotIdSaved = value; NotifyOfPropertyChange("LotIdSaved"); }
        }

        public string SequenceName
        {
            get { return _sequenceName; }
            set { _sequenceName = value; NotifyOfPropertyChange("SequenceName"); }
        }

        public int SlotFrom
        {
            get { return _slotFrom; }
            set { _slotFrom = value; NotifyOfPropertyChange("SlotFrom"); }
        }

        public int SlotTo
        {
            get { return _slotTo; }
            set { _slotTo = value; NotifyOfPropertyChange("SlotTo"); }
        }
    }

    /// <summary>
    /// Asks the RT to run and control a local job.
    /// </summary>
    public class WaferAssociationProvider
    {
        public static WaferAssociationProvider Instance { get; } = new WaferAssociationProvider();

        /// <param name="slotSequence">The sequence of each slot, slot 1 first; empty for none.</param>
        public void CreateJob(string jobId, string moduleId, List<string> slotSequence, bool autoStart)
        {
            InvokeClient.Instance.Service.DoOperation("System.CreateJob", jobId, moduleId, string.Join(";", slotSequence), autoStart);
        }

        public void Start(string jobId)
        {
            InvokeClient.Instance.Service.DoOperation("System.StartJob", jobId);
        }

        public void Pause(string jobId)
        {
            InvokeClient.Instance.Service.DoOperation("System.PauseJob", jobId);
        }

        public void Resume(string jobId)
        {
            InvokeClient.Instance.Service.DoOperation("System.ResumeJob", jobId);
        }

        public void Stop(string jobId)
        {
            InvokeClient.Instance.Service.DoOperation("System.StopJob", jobId);
        }

        public void AbortJob(string jobId)
        {
            InvokeClient.Instance.Service.DoOperation("System.AbortJob", jobId);
        }
    }
}
