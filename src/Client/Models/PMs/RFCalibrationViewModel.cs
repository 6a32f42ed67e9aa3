/*
 * Runs an RF power calibration screen for one RF channel at a time. Selecting a channel through
 * CurrentSelection reads that generator's serial numbers and power limits from config, then loads
 * its stored table of set points. If there is no stored table, 20 default rows are built instead.
 * Start queues the selected rows and locks the table, and each Next drives the generator to the
 * next queued set point and reads its forward power. When the queue is empty, or End is called,
 * CalcResult plots meter against set point and derives RFCalibratedMaxPower. Save writes the
 * limits and the table back to config in two formats, and Export fills an xlsx template with the
 * same data.
 */
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Torrozo.Core.Utilities;
using Caliburn.Micro;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.OperationCenter;
using Microsoft.Win32;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using System.Xml.Serialization;
using VirgoUI.Client.Models.Sys;

namespace VirgoUI.Client.Models.PMs
{
    /// <summary>
    /// View model for the calibration page. Its TableData, selectedIndexs and the enable flags are
    /// shared state between the Start, Next, End and CalcResult steps of a run.
    /// </summary>
    public class RFCalibrationViewModel : ModuleUiViewModelBase, OpenSEMI.ClientBase.ISupportMultipleSystem
    {
        /// <summary>
        /// One row of the calibration table, which Save serializes to XML and ChangeSelection
        /// deserializes. The two enable flags are XmlIgnore, so rows loaded from config start with
        /// both set to true.
        /// </summary>
        public class NotifiableCalibrationTableItem : NotifiableItem
        {
            [XmlIgnore]
            public bool IsSelectedEnable { get; set; } = true;

            [XmlIgnore]
            public bool SetPointEnable { get; set; } = true;

            public string DisplayName { get; set; }

            public bool IsSelected { get; set; }

            public float _setPoint;
            public float SetPoint
            {
                get
                {
                    return _setPoint;
                }
                set
                {
                    _setPoint = value;
                    InvokePropertyChanged("SetPoint");
                }
            }

            public float _forwardPowerUI;
            public float ForwardPowerUI
            {
                get
                {
                    return _forwardPowerUI;
                }
                set
                {
                    _forwardPowerUI = value;
                    InvokePropertyChanged("ForwardPowerUI");
                }
            }

            /// <summary>
            /// The setter also raises Difference and DifferenceBackground, because both are
            /// computed from this value.
            /// </summary>
            private float _forwardPowerMeter ;
            public float ForwardPowerMeter
            {
                get
                {
                    return _forwardPowerMeter;
                }
                set
                {
                    _forwardPowerMeter = value;
                    InvokePropertyChanged("ForwardPowerMeter");
                    InvokePropertyChanged("Difference");
                    InvokePropertyChanged("DifferenceBackground");
                }
            }

            /// <summary>
            /// Plain auto-property with no change notification. It is only zeroed by Start and
            /// written out by Export.
            /// </summary>
            public float ReflectedPower { get; set;}

            /// <summary>
            /// set point 与 forward power meter 的差值百分比
            /// </summary>
            public float Difference
            {
                get
                {
                    // Percentage deviation of the meter from the set point. For example, SetPoint
                    // 200 and meter 206 give (206-200)*100/200 = 3. A zero set point returns 0
                    // instead of dividing by zero.
                    return SetPoint == 0 ? 0 : (ForwardPowerMeter - SetPoint) * 100 / SetPoint;
                }
            }

            public string DifferenceBackground
            {
                get
                {
                    // A deviation of ±3 percent or less shows green. For example, 3 stays green
                    // and -3.5 turns red.
                    return Math.Abs(Difference) <= 3 ? "LightGreen" : "Red";
                }
            }
        }

        /// <summary>
        /// Refreshed from System.IsIdle on every property update cycle in
        /// InvokeAfterUpdateProperty.
        /// </summary>
        public bool SystemInManual { get; set; }

        /// <summary>
        /// Set to false while a set point is being applied and back to true once its forward power
        /// has been read. CalcResult clears it when the run ends.
        /// </summary>
        public bool IsNextEnable { get; set; }

        private AITRfData _currentSelectionRF;
        /// <summary>
        /// Reassigned on each update cycle from CurrentSelection. It falls back to an empty
        /// AITRfData object rather than null.
        /// </summary>
        public AITRfData CurrentSelectionRF
        {
            get
            {
                return _currentSelectionRF;
            }
            set
            {
                _currentSelectionRF = value;
                NotifyOfPropertyChange("CurrentSelectionRF");
            }
        }

        private AITRfData _rf1;
        /// <summary>
        /// Filled by the "Rf.DeviceData" subscription. GetRFbyDisplayName returns it for the
        /// "Source RF" entry.
        /// </summary>
        [Subscription("Rf.DeviceData")]
        public AITRfData Rf1
        {
            get { return _rf1; }
            set { _rf1 = value; }
        }

        private AITRfData _rfBias1;
        /// <summary>
        /// Filled by the "BiasRf.DeviceData" subscription. GetRFbyDisplayName returns it for the
        /// "Bias RF" entry.
        /// </summary>
        [Subscription("BiasRf.DeviceData")]
        public AITRfData RfBias1
        {
            get { return _rfBias1; }
            set { _rfBias1 = value; }
        }

        public ObservableCollection<IRenderableSeries> RenderableSeries { get; set; }

        /// <summary>
        /// Supplies the candidate channels that OnInitialize copies into CalibrationItems.
        /// </summary>
        public ICalibrationTableViewModelParameter CustomParameter { get; set; }
        public ObservableCollection<CalibrationTableItem> CalibrationItems { get; set; }

        /// <summary>
        /// ChangeSelection and InitTableData replace this collection outright rather than editing
        /// it, so they raise the TableData change themselves.
        /// </summary>
        public ObservableCollection<NotifiableCalibrationTableItem> TableData { get; set; }      

        private int _tableDataSelectedIndex;
        public int TableDataSelectedIndex
        {
            get { return _tableDataSelectedIndex; }
            set
            {
                _tableDataSelectedIndex = value;
                NotifyOfPropertyChange("TableDataSelectedIndex");
            }
        }

        private CalibrationTableItem _currentSelection = null;
        /// <summary>
        /// The setter loads the channel's config and table through ChangeSelection before it
        /// notifies the view. Setting it to null clears the table.
        /// </summary>
        public CalibrationTableItem CurrentSelection
        {
            get { return _currentSelection; }
            set
            {
                _currentSelection = value;
                ChangeSelection(_currentSelection);
                NotifyOfPropertyChange("CurrentSelection");
            }
        }

        private string _GeneratorSerialNumber = "";
        public string GeneratorSerialNumber
        {
            get { return _GeneratorSerialNumber; }
            set
            {
                _GeneratorSerialNumber = value;
                NotifyOfPropertyChange("GeneratorSerialNumber");
            }
        }

        private string _SensorSerialNumber = "";
        public string SensorSerialNumber
        {
            get { return _SensorSerialNumber; }
            set
            {
                _SensorSerialNumber = value;
                NotifyOfPropertyChange("SensorSerialNumber");
            }
        }

        /// <summary>
        /// Along with the next two limits, this is read as a double from config in ChangeSelection
        /// and written back by Save. CalcResult recomputes RFCalibratedMaxPower.
        /// </summary>
        private double _RFPhysicalMaxPower = 0L;
        public double RFPhysicalMaxPower
        {
            get { return _RFPhysicalMaxPower; }
            set
            {
                _RFPhysicalMaxPower = value;
                NotifyOfPropertyChange("RFPhysicalMaxPower");
            }
        }

        private double _CurrentRFMaxPower = 0L;
        public double CurrentRFMaxPower
        {
            get { return _CurrentRFMaxPower; }
            set
            {
                _CurrentRFMaxPower = value;
                NotifyOfPropertyChange("CurrentRFMaxPower");
            }
        }

        private double _RFCalibratedMaxPower = 0L;
        public double RFCalibratedMaxPower
        {
            get { return _RFCalibratedMaxPower; }
            set
            {
                _RFCalibratedMaxPower = value;
                NotifyOfPropertyChange("RFCalibratedMaxPower");
            }
        }

        /// <summary>
        /// Turned off by Start and back on by CalcResult, so saving is blocked while a run is in
        /// progress.
        /// </summary>
        public bool IsSaveEnable { get; set; } = true;

        private bool _IsSelectedAllEnable = false;
        public bool IsSelectedAllEnable
        {
            get { return _IsSelectedAllEnable; }
            set
            {
                _IsSelectedAllEnable = value;
                NotifyOfPropertyChange("IsSelectedAllEnable");
            }
        }

        /// <summary>
        /// Queue of TableData indexes still to be measured. Start fills it in row order and Next
        /// consumes it from the front.
        /// </summary>
        private List<int> selectedIndexs = new List<int>();

        #region 构造函数、初始化

        public RFCalibrationViewModel()
        {
            DisplayName = "Calibration Table ";
            CalibrationItems = new ObservableCollection<CalibrationTableItem>();
            TableData = new ObservableCollection<NotifiableCalibrationTableItem>();
            RenderableSeries = new ObservableCollection<IRenderableSeries>();

            IsSelectedAllEnable = true;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Builds the channel list only once, while CalibrationItems is still empty. Entries
            // that GetRFEnablebyDisplayName rejects are left out.
            if (CustomParameter != null && CustomParameter.Items != null && CalibrationItems.IsEmpty())
            {
                foreach (var item in CustomParameter.Items)
                {
                    if (GetRFEnablebyDisplayName(item.DisplayName))
                        CalibrationItems.Add(new CalibrationTableItem() { DisplayName = item.DisplayName, ItemEnableScName = item.ItemEnableScName, ItemTableScName = item.ItemTableScName });
                }
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
        }
        #endregion

        #region 功能
        /// <summary>
        /// Maps exactly two display names to their subscribed device data. Any other name gives
        /// null, and every caller returns early in that case.
        /// </summary>
        private AITRfData GetRFbyDisplayName(string displayName)
        {
            switch (displayName)
            {
                case "Source RF":
                    return Rf1;
                case "Bias RF":
                    return RfBias1;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only "Bias RF" is gated, by the config key SystemName + ".BiasRf.EnableBiasRF", which is
        /// cast directly to bool. Every other name counts as enabled.
        /// </summary>
        private bool GetRFEnablebyDisplayName(string displayName)
        {
            switch (displayName)
            {
                case "Bias RF":
                    return (bool)QueryDataClient.Instance.Service.GetConfig(SystemName + ".BiasRf.EnableBiasRF");
                default:
                    return true;
            }
        }

        protected void ChangeSelection(CalibrationTableItem item)
        {
            if (item is null)
            {
                TableData.Clear();
                return;
            }
            AITRfData rfData = GetRFbyDisplayName(item.DisplayName);
            if (rfData is null) return;

            // Config keys follow the pattern Module.DeviceName.Field. Save writes to the same five
            // keys.
            GeneratorSerialNumber = QueryDataClient.Instance.Service.GetConfig(rfData.Module + "." + rfData.DeviceName + ".GeneratorSerialNumber").ToString();
            SensorSerialNumber = QueryDataClient.Instance.Service.GetConfig(rfData.Module + "." + rfData.DeviceName + ".SensorSerialNumber").ToString();
            RFPhysicalMaxPower = (double)QueryDataClient.Instance.Service.GetConfig(rfData.Module + "." + rfData.DeviceName + ".RFPhysicalMaxPower");
            CurrentRFMaxPower = (double)QueryDataClient.Instance.Service.GetConfig(rfData.Module + "." + rfData.DeviceName + ".CurrentRFMaxPower");
            RFCalibratedMaxPower = (double)QueryDataClient.Instance.Service.GetConfig(rfData.Module + "." + rfData.DeviceName + ".RFCalibratedMaxPower");

            // The XML form of the table lives under ItemTableDetailScName. ItemTableScName holds
            // the compact form that Save writes.
            var table = QueryDataClient.Instance.Service.GetConfig(item.ItemTableDetailScName);
            // If the config value is null, the current TableData is kept, even though the header
            // values above have already been reloaded.
            if (table is null) return;

            var xmlContent = (string)table;

            // An empty string, or XML that fails to deserialize, falls back to the default rows.
            if (string.IsNullOrEmpty(xmlContent))
            {
                InitTableData(item);
            }
            else
            {
                try
                {
                    var data = CustomXmlSerializer.Deserialize<List<NotifiableCalibrationTableItem>>(xmlContent);
                    TableData = new ObservableCollection<NotifiableCalibrationTableItem>(data);
                    NotifyOfPropertyChange("TableData");
                }
                catch (Exception)
                {
                    InitTableData(item);
                }
            }
        }

        /// <summary>
        /// Builds 20 unselected rows with set points 100, 200, … 2000. Each row's UI and meter
        /// readings equal its set point, so every Difference starts at 0.
        /// </summary>
        private void InitTableData(CalibrationTableItem item)
        {
            var initData = new List<NotifiableCalibrationTableItem>();
            for (int i = 0; i < 20; i++)
            {
                initData.Add(new NotifiableCalibrationTableItem()
                {
                    DisplayName = item.DisplayName,
                    SetPoint = (i + 1) * 100,
                    ForwardPowerUI = (i + 1) * 100,
                    ForwardPowerMeter = (i + 1) * 100
                });
            }
            TableData = new ObservableCollection<NotifiableCalibrationTableItem>(initData);
            NotifyOfPropertyChange("TableData");
        }

        public void Save()
        {
            if (CurrentSelection is null) return;

            // The full rows, including selection and readings, go to the detail config as XML.
            string xmlContent = CustomXmlSerializer.Serialize(TableData);

            string xmlContentForSubTool = "";
            // Compact form of "setpoint#meter;" for each row. For example, rows 100/98 and 200/203
            // give "100#98;200#203;".
            foreach (var item in TableData)
            {
                xmlContentForSubTool += $"{ item.SetPoint}#{ item.ForwardPowerMeter };";
            }


            var rfData = GetRFbyDisplayName(CurrentSelection.DisplayName);
            if (rfData is null) return;

            InvokeClient.Instance.Service.DoOperation("System.SetConfig", rfData.Module + "." + rfData.DeviceName + ".GeneratorSerialNumber", GeneratorSerialNumber);
            InvokeClient.Instance.Service.DoOperation("System.SetConfig", rfData.Module + "." + rfData.DeviceName + ".SensorSerialNumber", SensorSerialNumber);
            InvokeClient.Instance.Service.DoOperation("System.SetConfig", rfData.Module + "." + rfData.DeviceName + ".RFPhysicalMaxPower", RFPhysicalMaxPower);
            InvokeClient.Instance.Service.DoOperation("System.SetConfig", rfData.Module + "." + rfData.DeviceName + ".CurrentRFMaxPower", CurrentRFMaxPower);
            InvokeClient.Instance.Service.DoOperation("System.SetConfig", rfData.Module + "." + rfData.DeviceName + ".RFCalibratedMaxPower", RFCalibratedMaxPower);

            // The table entries are written after the five channel values. Reload then re-reads
            // them, so TableData becomes a freshly deserialized copy of what was saved.
            InvokeClient.Instance.Service.DoOperation("System.SetConfig", CurrentSelection.ItemTableScName, xmlContentForSubTool);
            InvokeClient.Instance.Service.DoOperation("System.SetConfig", CurrentSelection.ItemTableDetailScName, xmlContent);
            Reload();
            MessageBox.Show("Save Successful !");
        }

        public void Reload()
        {
            ChangeSelection(CurrentSelection);
        }

        public void Start()
        {
            if (CurrentSelection is null) return;

            // Drops any indexes left over from a previous run before queuing the newly selected
            // rows.
            selectedIndexs = new List<int>();
            //首先对选中项进行赋默认值
            for (int i = 0; i < TableData.Count; i++)
            {
                // Selected rows have their readings zeroed and their index queued. Unselected rows
                // keep their values, but every row has its set point and checkbox locked.
                if (TableData[i].IsSelected)
                {
                    TableData[i].ForwardPowerUI = 0;
                    TableData[i].ForwardPowerMeter = 0;
                    TableData[i].ReflectedPower = 0;
                    selectedIndexs.Add(i);
                }
                IsSelectedAllEnable = false;
                TableData[i].SetPointEnable = false;
                TableData[i].IsSelectedEnable = false;
                TableData[i].InvokePropertyChanged("SetPointEnable");
                TableData[i].InvokePropertyChanged("IsSelectedEnable");
            }

            IsNextEnable = true;
            IsSaveEnable = false;

            // Starts measuring the first queued row straight away. Later rows wait for explicit
            // Next calls.
            Next();
        }

        /// <summary>
        /// Each call measures one queued row, and the call after the last one finishes the run. For
        /// example, with rows 2 and 5 selected: Start measures row 2, Next measures row 5, and the
        /// next Next calls CalcResult.
        /// </summary>
        public void Next()
        {
            //跳到下一选中行，开始校准
            if (selectedIndexs.Count > 0)
            {
                // Moves the grid selection to the row being measured before sending the set point.
                TableDataSelectedIndex = selectedIndexs[0];
                RFCalibration(TableData[TableDataSelectedIndex]);
                selectedIndexs.RemoveAt(0);
            }
            else
            {
                CalcResult();
            }

        }

        /// <summary>
        /// Aborts a run. It sets power to 0, switches RF off, discards the remaining queue and
        /// still computes a result from the rows already measured.
        /// </summary>
        public void End()
        {
            if (CurrentSelection is null) return;

            var rfData = GetRFbyDisplayName(CurrentSelection.DisplayName);
            if (rfData is null) return;

            InvokeClient.Instance.Service.DoOperation(rfData.Module + "." + rfData.DeviceName + "." + AITRfOperation.SetPower, 0);
            InvokeClient.Instance.Service.DoOperation(rfData.Module + "." + rfData.DeviceName + "." + AITRfOperation.RFONOFF, "false");
            selectedIndexs = new List<int>();
            TableDataSelectedIndex = 0;
            CalcResult();
        }

        /// <summary>
        /// IsSelected is an auto-property, so each row's change is raised manually to update the
        /// checkboxes.
        /// </summary>
        public void SelectedAll()
        {
            TableData.ForEachDo((x) =>
            {
                x.IsSelected = true;
                x.InvokePropertyChanged("IsSelected");
            });
        }

        public void UnselectedAll()
        {
            if (TableData != null && TableData.Count > 0)
                TableData.ForEachDo((x) =>
                {
                    x.IsSelected = false;
                    x.InvokePropertyChanged("IsSelected");
                });
        }

        public void Export()
        {
            // The default name is "RFCalibration" followed by a timestamp with second resolution.
            var SaveFile = new SaveFileDialog();
            SaveFile.DefaultExt = ".xlsx";
            SaveFile.FileName = "RFCalibration" + DateTime.Now.ToString("yyyyMMddHHmmss");
            SaveFile.Filter = "Excel数据表格文件(*.xlsx)|*.xlsx";
            var dialogResult = SaveFile.ShowDialog();
            var filename = SaveFile.FileName;
            // A cancelled dialog returns here, before any existing file is deleted.
            if (dialogResult != true) return;

            if (File.Exists(SaveFile.FileName))
            {
                File.Delete(SaveFile.FileName);
            }

            if (dialogResult == true)
            {
                // The template in the config directory is copied into memory and edited there.
                // This leaves the template file untouched, and SaveAs writes the result to the
                // chosen path.
                using (MemoryStream mem = new MemoryStream())
                {
                    using (FileStream file = File.OpenRead(Torrozo.Common.Util.PathManager.GetCfgDir() + "RFCalibration导出模板.xlsx"))
                    {
                        file.CopyTo(mem);
                    }
                    using (SpreadsheetDocument document = SpreadsheetDocument.Open(mem, true))
                    {
                        WorkbookPart workbookPart = document.WorkbookPart;
                        var sheet = workbookPart.WorksheetParts.First().Worksheet;
                        SheetData sheetData = sheet.GetFirstChild<SheetData>();

                        SharedStringTablePart shareStringPart;
                        if (workbookPart.GetPartsOfType<SharedStringTablePart>().Any())
                            shareStringPart = workbookPart.GetPartsOfType<SharedStringTablePart>().First();
                        else
                            shareStringPart = workbookPart.AddNewPart<SharedStringTablePart>();

                        // Row 2 of the template holds the header values. The StyleIndex of its
                        // existing cells is captured before they are removed, so that row needs at
                        // least six styled cells, because index 5 is used for Difference.
                        uint curRowIndex = 2;
                        var headRow = sheetData.GetRow(curRowIndex);
                        var styleIndexes = headRow.Elements<Cell>().Select(c => c.StyleIndex.Value).ToArray();

                        headRow.RemoveAllChildren();

                        // The five channel values replace the template cells in the same order
                        // that Save writes them to config.
                        headRow.AppendChild(new Cell().SetValue( GeneratorSerialNumber, shareStringPart, styleIndex: styleIndexes[0]));
                        headRow.AppendChild(new Cell().SetValue(SensorSerialNumber, shareStringPart, styleIndex: styleIndexes[1]));
                        headRow.AppendChild(new Cell().SetValue(RFPhysicalMaxPower, shareStringPart, styleIndex: styleIndexes[2]));
                        headRow.AppendChild(new Cell().SetValue(CurrentRFMaxPower, shareStringPart, styleIndex: styleIndexes[3]));
                        headRow.AppendChild(new Cell().SetValue( RFCalibratedMaxPower, shareStringPart, styleIndex: styleIndexes[4]));

                        // Data rows are appended starting at row 4, one row per TableData entry
                        // and in the same order, with explicit RowIndex values 4, 5, 6 and so on.
                        curRowIndex = 4;

                        for (int i = 0; i < TableData.Count; i++)
                        {
                            Row lowerRow = new Row { Height = 30 };
                            lowerRow.RowIndex = curRowIndex;
                            lowerRow.AppendChild(new Cell().SetValue(TableData[i].SetPoint, shareStringPart, styleIndex: styleIndexes[0]));
                            // The selection state is written as the text "True" or "False".
                            lowerRow.AppendChild(new Cell().SetValue(TableData[i].IsSelected.ToString(), shareStringPart, styleIndex: styleIndexes[1]));
                            lowerRow.AppendChild(new Cell().SetValue(TableData[i].ForwardPowerUI, shareStringPart, styleIndex: styleIndexes[2]));
                            lowerRow.AppendChild(new Cell().SetValue( TableData[i].ForwardPowerMeter, shareStringPart, styleIndex: styleIndexes[3]));
                            lowerRow.AppendChild(new Cell().SetValue(TableData[i].ReflectedPower, shareStringPart, styleIndex: styleIndexes[4]));
                            lowerRow.AppendChild(new Cell().SetValue( TableData[i].Difference, shareStringPart, styleIndex: styleIndexes[5]));

                            sheetData.AppendChild(lowerRow);

                            curRowIndex++;
                        }

                        // The workbook is saved into the in-memory package first, then SaveAs
                        // copies the package to the file.
                        workbookPart.Workbook.Save();
                        document.SaveAs(filename);
                        document.Close();
                    }
                    mem.Close();
                }

              
            }
        }

        /// <summary>
        /// Ends a run. It redraws the chart from the selected rows, unlocks every row, and derives
        /// the calibrated max power from their average deviation.
        /// </summary>
        private void CalcResult()
        {
            IsNextEnable = false;
            IsSaveEnable = true;
            // A new collection is assigned so that series from an earlier run are dropped, which
            // means the property change has to be raised.
            RenderableSeries = new ObservableCollection<IRenderableSeries>();
            NotifyOfPropertyChange("RenderableSeries");
            // The red line plots measured meter power against set point. The blue line plots set
            // point against itself as the ideal reference.
            var meterLine = new ChartDataLine(CurrentSelection.DisplayName + " ForwardPowerMeter/SetPoint", CurrentSelection.DisplayName + " ForwardPowerMeter/SetPoint", Color.FromRgb(System.Drawing.Color.Red.R, System.Drawing.Color.Red.G, System.Drawing.Color.Red.B));
            var setPointLine = new ChartDataLine(CurrentSelection.DisplayName + " SetPoint/SetPoint", CurrentSelection.DisplayName + " SetPoint/SetPoint", Color.FromRgb(System.Drawing.Color.Blue.R, System.Drawing.Color.Blue.G, System.Drawing.Color.Blue.B));
            for (int i = 0; i < TableData.Count; i++)
            {
                if (TableData[i].IsSelected)
                {
                    meterLine.Append(TableData[i].SetPoint, TableData[i].ForwardPowerMeter);
                    setPointLine.Append(TableData[i].SetPoint, TableData[i].SetPoint);
                }

                IsSelectedAllEnable = true;
                TableData[i].SetPointEnable = true;
                TableData[i].IsSelectedEnable = true;
                TableData[i].InvokePropertyChanged("SetPointEnable");
                TableData[i].InvokePropertyChanged("IsSelectedEnable");
            }
            RenderableSeries.Add(meterLine);
            RenderableSeries.Add(setPointLine);

            // With no selected rows, Average would throw on an empty sequence, so
            // RFCalibratedMaxPower keeps its previous value.
            if(TableData.Count(x=>x.IsSelected)== 0)
            {
                return;
            }

            float difference = TableData.Where(x => x.IsSelected).Average(x =>x.Difference);
            // For example, CurrentRFMaxPower 1000 with row differences -2 and -4 gives an average
            // of -3. That yields 1000*100/103 ≈ 970.87.
            RFCalibratedMaxPower = CurrentRFMaxPower * 100 / (100 - difference);
        }

        /// <summary>
        /// Applies one row's set point, turns RF on only if it is off, then reads the generator's
        /// forward power ten seconds later. Only ForwardPowerUI is filled here, while
        /// ForwardPowerMeter, which Difference and CalcResult use, keeps whatever value the row
        /// holds.
        /// </summary>
        public void RFCalibration(NotifiableCalibrationTableItem tableItem)
        {
            var rfData = GetRFbyDisplayName(tableItem.DisplayName);
            if (rfData is null) return;

            IsNextEnable = false;
            InvokeClient.Instance.Service.DoOperation(rfData.Module + "." + rfData.DeviceName + "." + AITRfOperation.SetPower, tableItem.SetPoint);
            if (!rfData.IsRfOn) InvokeClient.Instance.Service.DoOperation(rfData.Module + "." + rfData.DeviceName + "." + AITRfOperation.RFONOFF, "true");

            Task.Delay(10000).ContinueWith((x) =>
            {
                UpdateForwardPower(tableItem);
                IsNextEnable = true;
            });
        }

        private void UpdateForwardPower(NotifiableCalibrationTableItem tableItem)
        {
            // Matches by reference, so if TableData was replaced during the delay (for example by
            // Reload), the old row is no longer found and nothing is written.
            var data = TableData.FirstOrDefault(x => x == tableItem);
            if (data != null)
                data.ForwardPowerUI = GetRFbyDisplayName(tableItem.DisplayName).ForwardPower;
        }

        /// <summary>
        /// Runs after subscribed data updates. It refreshes the idle flag and the device data shown
        /// for the current channel.
        /// </summary>
        protected override void InvokeAfterUpdateProperty(Dictionary<string, object> data)
        {
            SystemInManual = (bool)QueryDataClient.Instance.Service.GetData("System.IsIdle");

            if (CurrentSelection != null)
                CurrentSelectionRF = GetRFbyDisplayName(CurrentSelection.DisplayName);
            if (CurrentSelectionRF == null)
                CurrentSelectionRF = new AITRfData();
        }
        #endregion

    }
}
