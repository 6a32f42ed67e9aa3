/*
 * Queries the database for process and carrier history in a chosen time range and exposes the rows
 * to two bound grids. The date pickers set BeginDate and EndDate, and their date parts combine
 * with the time of day in UIBeginTime and UIEndTime. Query runs both lookups on the calling
 * thread. Each lookup posts its results to the dispatcher, which replaces the bound collection and
 * raises a change notification.
 */
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.DataCenter;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using DataTable = System.Data.DataTable;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

namespace VirgoUI.Client.Models.DataLog.WaferHistory
{
    public class WaferHistoryViewModel : OpenSEMI.ClientBase.BaseModel
    {
        public DateTime BeginDate { get; set; }
        public DateTime UIBeginTime { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime UIEndTime { get; set; }

        public ObservableCollection<HistoryProcessData> ProcessData { get; set; }
        public ObservableCollection<HistoryCarrierData> CarrierData { get; set; }

        public WaferHistoryViewModel()
        {
            DisplayName = "Wafer History";
            ProcessData = new ObservableCollection<HistoryProcessData>();
            CarrierData = new ObservableCollection<HistoryCarrierData>();
            // The time of day stored here is dropped, because BeginTime and EndTime read only
            // Year, Month and Day from these values.
            var dateTimeNow = DateTime.Now;
            EndDate = dateTimeNow;
            BeginDate = dateTimeNow;
            // The defaults span the whole day, 00:00:00.000 to 23:59:59.999, so picking the same
            // day in both pickers queries that full day.
            UIBeginTime = new DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day, 0, 0, 0, 0);
            UIEndTime = new DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day, 23, 59, 59, 999);
        }
      
        public void Query()
        {
            UpdateProcessData(BeginTime, EndTime);
            UpdateCarrierData(BeginTime, EndTime);
        }
        public void UpdateProcessData(DateTime begin, DateTime end)
        {
            try
            {
                // Both bounds are inclusive, and rows return ordered by process_begin_time
                // ascending. In this custom format '/' becomes the current culture's date
                // separator, and HH is the 24-hour clock.
                string sql = string.Format("SELECT * FROM \"process_data\" where \"process_begin_time\" >= '{0}' and \"process_begin_time\" <= '{1}'  order by \"process_begin_time\" ASC;",
                begin.ToString("yyyy/MM/dd HH:mm:ss.fff"), end.ToString("yyyy/MM/dd HH:mm:ss.fff"));
                var result = QueryDataClient.Instance.Service.QueryDBProcess(sql);
                // The database call has already finished at this point; only the collection swap
                // is queued to the UI thread. A new collection is assigned rather than cleared, so
                // NotifyOfPropertyChange is what makes the grid rebind. A null result shows an
                // empty grid.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ProcessData = new ObservableCollection<HistoryProcessData>();
                    if (result != null)
                    {
                        foreach (var p in result)
                        {
                            ProcessData.Add(p);
                        }
                    }
                    NotifyOfPropertyChange("ProcessData");
                }));
            }
            catch (Exception ex)
            {
                // Failures while formatting or running the query end here, and the grid keeps its
                // previous rows.
                LOG.Write(ex);
            }
        }
        public void UpdateCarrierData(DateTime begin, DateTime end)
        {
            try
            {
                // Follows the same pattern as UpdateProcessData, filtered and ordered on
                // load_time.
                string sql = string.Format("SELECT * FROM \"carrier_data\" where \"load_time\" >= '{0}' and \"load_time\" <= '{1}'  order by \"load_time\" ASC;",
               begin.ToString("yyyy/MM/dd HH:mm:ss.fff"), end.ToString("yyyy/MM/dd HH:mm:ss.fff"));
                var result = QueryDataClient.Instance.Service.QueryDBCarrier(sql);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CarrierData = new ObservableCollection<HistoryCarrierData>();
                    if (result != null)
                    {
                        foreach (var p in result)
                        {
                            CarrierData.Add(p);
                        }
                    }
                    NotifyOfPropertyChange("CarrierData");
                }));
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }

        private HistoryCarrierData selectedHistoryProcessData;
        public HistoryCarrierData SelectedHistoryProcessData
        {
            get { return selectedHistoryProcessData; }
            set
            {
                selectedHistoryProcessData = value;
            }
        }
        /// <summary>
        /// Holds the row selected in the carrier grid; neither selection setter raises a
        /// property-change notification.
        /// </summary>
        private HistoryCarrierData selectedHistoryCarrierData;
        public HistoryCarrierData SelectedHistoryCarrierData
        {
            get { return selectedHistoryCarrierData; }
            set
            {
                selectedHistoryCarrierData = value;
            }
        }

        /// <summary>
        /// Takes the date from BeginDate and the hour, minute and second from UIBeginTime;
        /// milliseconds become 0. With the defaults, a picked day starts at 00:00:00.000.
        /// </summary>
        private DateTime BeginTime { get { return new DateTime(BeginDate.Year, BeginDate.Month, BeginDate.Day, UIBeginTime.Hour, UIBeginTime.Minute, UIBeginTime.Second); } }
        /// <summary>
        /// Adds a fixed 999 ms so the inclusive end covers the whole last second; with the
        /// defaults, a picked day ends at 23:59:59.999.
        /// </summary>
        private DateTime EndTime { get { return new DateTime(EndDate.Year, EndDate.Month, EndDate.Day, UIEndTime.Hour, UIEndTime.Minute, UIEndTime.Second, 999); } }

    }

}
