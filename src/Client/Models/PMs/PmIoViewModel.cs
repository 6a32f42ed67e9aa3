/*
 * Backs a per-system I/O page: it fetches the PLC's digital and analog input and output lists,
 * wraps each entry in an item object held both in a bindable collection and in a dictionary keyed
 * by its poll name, and refreshes values by polling those keys. GetIOs does the refreshing; it is
 * registered with the UI handler while the page is active and unregistered on deactivation. SetAO
 * and SetDO send writes as service operations, gated by the IO permission read in OnInitialize.
 * SystemName must be set before initialization, since every query name, key and registration is
 * built from it.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using OpenSEMI.ClientBase;
using OpenSEMI.ClientBase.IO;
using Torrozo.Core.Util;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.OperationCenter;
using MECF.Framework.Common.IOCore;
using System.Windows.Data;
using System.Windows;
using System;

namespace VirgoUI.Client.Models.PMs
{
    /// <summary>
    /// One-way converter that drops everything up to and including the first underscore, e.g.
    /// "PM1_Valve" becomes "Valve"; non-string values pass through unchanged.
    /// </summary>
    public class DisplayNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var str = value as string;
            if (str != null)
            {
                // With no underscore IndexOf gives -1, so Substring(0) returns the whole string.
                var start = str.IndexOf('_');
                return str.Substring(start + 1);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Analog output item that adds an editable target value beside the polled Value; only NewValue
    /// is sent by SetAO.
    /// </summary>
    public class AOItem32 : IOItem<float>
    {
        /// <summary>
        /// Value the user wants to write, starting at 0 and kept apart from Value so polling does
        /// not overwrite the entry.
        /// </summary>
        public static readonly DependencyProperty NewValueProperty =
            DependencyProperty.Register("NewValue", typeof(float), typeof(AOItem32),
            new PropertyMetadata(0f));

        public float NewValue
        {
            get { return (float)GetValue(NewValueProperty); }
            set { SetValue(NewValueProperty, value); }
        }

        /// <summary>
        /// Starts true; the view can use it to mark whether the entered text has been applied.
        /// </summary>
        public static readonly DependencyProperty TextSavedProperty =
            DependencyProperty.Register("TextSaved", typeof(bool), typeof(AOItem32),
            new PropertyMetadata(true));

        public bool TextSaved
        {
            get { return (bool)GetValue(TextSavedProperty); }
            set { SetValue(TextSavedProperty, value); }
        }
    }

    public class PmIoViewModel : BaseModel, ISupportMultipleSystem
    {
        /// <summary>
        /// Stays 0 until OnInitialize reads it, so writes are refused before then.
        /// </summary>
        private int MenuPermission = 0;

        private bool _TwoColumnMode = false;
        public bool TwoColumnMode
        {
            get { return this._TwoColumnMode; }
            set
            {
                this._TwoColumnMode = value;
                this.NotifyOfPropertyChange("TwoColumnMode");
            }
        }

        public string SystemName { get; set; }

        public ObservableCollection<IOItem<float>> AIs { get; private set; }

        public ObservableCollection<AOItem32> AOs { get; private set; }

        public ObservableCollection<IOItem<bool>> DIs { get; private set; }

        public ObservableCollection<IOItem<bool>> DOs { get; private set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.TwoColumnMode = true;
            // Permission key is "IO" plus the system name, e.g. "IOPM1" for SystemName "PM1".
            MenuPermission = BaseApp.Instance.GetPermission("IO" + SystemName);
            this.BuildIoSchema();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Registration key must match the one in OnDeactivate, so polling stops when the page
            // is left.
            BaseApp.Instance.UIHandler.Register(this.SystemName + "IOView", GetIOs);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            BaseApp.Instance.UIHandler.UnRegister(this.SystemName + "IOView");
        }

        public void SetAO(AOItem32 aoItem)
        {
            // Anything below full read-write access silently ignores the request.
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetAoValue32", aoItem.Name, aoItem.NewValue);
        }

        public void SetDO(IOItem<bool> doItem)
        {
            if (MenuPermission != (int)MenuPermissionEnum.MP_READ_WRITE)
                return;
            // Sends the inverse of the last polled value, so each call toggles the output.
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetDoValue", doItem.Name, !doItem.Value);
        }

        /// <summary>
        /// Same item instances as in the collections, keyed by poll name: digital keys use "IO."
        /// and analog keys "IO32." before the item name. A repeated name in a PLC list makes
        /// Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, IOItem<bool>> _diMap = new Dictionary<string, IOItem<bool>>();
        private Dictionary<string, IOItem<bool>> _doMap = new Dictionary<string, IOItem<bool>>();
        private Dictionary<string, IOItem<float>> _aiMap = new Dictionary<string, IOItem<float>>();
        private Dictionary<string, AOItem32> _aoMap = new Dictionary<string, AOItem32>();


        public void BuildIoSchema()
        {
            // Each collection is built only while still null, so repeated calls don't duplicate
            // items; a null list from the service leaves it null and the next call queries again.
            if (DIs == null)
            {
                var diList = (List<NotifiableIoItem>)Singleton<QueryDataClient>.Instance.Service.GetData(SystemName + ".PLC.DIItemList");
                if (diList != null)
                {
                    DIs = new ObservableCollection<IOItem<bool>>();
                    foreach (var obj in diList)
                    {
                        var item = new IOItem<bool> { Index = obj.Index, Name = obj.Name, Value = obj.BoolValue, Address = obj.Address };
                        this.DIs.Add(item);
                        this._diMap.Add("IO." + obj.Name, item);
                    }
                }
                // Raised even when the list was null, so bindings re-read the property either way.
                this.NotifyOfPropertyChange("DIs");
            }

            if (DOs == null)
            {
                var doList = (List<NotifiableIoItem>)Singleton<QueryDataClient>.Instance.Service.GetData(SystemName + ".PLC.DOItemList");
                if (doList != null)
                {
                    DOs = new ObservableCollection<IOItem<bool>>();
                    foreach (var obj in doList)
                    {
                        var item = new IOItem<bool> { Index = obj.Index, Name = obj.Name, Value = obj.BoolValue, Address = obj.Address };
                        this.DOs.Add(item);
                        this._doMap.Add("IO." + obj.Name, item);
                    }
                }
                this.NotifyOfPropertyChange("DOs");
            }

            if (AIs == null)
            {
                var aiList = (List<NotifiableIoItem>)Singleton<QueryDataClient>.Instance.Service.GetData(SystemName + ".PLC.AIItemList");
                if (aiList != null)
                {
                    AIs = new ObservableCollection<IOItem<float>>();
                    foreach (var obj in aiList)
                    {
                        // The initial analog value comes from ShortValue, the same field used for
                        // outputs below.
                        var item = new IOItem<float>() { Index = obj.Index, Name = obj.Name, Value = obj.ShortValue, Address = obj.Address };
                        this.AIs.Add(item);
                        this._aiMap.Add("IO32." + obj.Name, item);
                    }
                }
                this.NotifyOfPropertyChange("AIs");
            }

            if (AOs == null)
            {
                var aoList = (List<NotifiableIoItem>)Singleton<QueryDataClient>.Instance.Service.GetData(SystemName + ".PLC.AOItemList");
                if (aoList != null)
                {
                    AOs = new ObservableCollection<AOItem32>();
                    foreach (var obj in aoList)
                    {
                        var item = new AOItem32() { Index = obj.Index, Name = obj.Name, Value = obj.ShortValue, Address = obj.Address };
                        this.AOs.Add(item);
                        this._aoMap.Add("IO32." + obj.Name, item);
                    }
                }
                this.NotifyOfPropertyChange("AOs");
            }
        }

        public void GetIOs()
        {
            // One PollData round trip per I/O kind, asking for all keys of that map at once.
            var diValueMap = Singleton<QueryDataClient>.Instance.Service.PollData(this._diMap.Keys);
            foreach (var kv in this._diMap)
            {
                // Keys missing from the reply keep their previous value. The cast unboxes, so the
                // returned object must be exactly a bool here and a float for the analog maps.
                if (diValueMap.ContainsKey(kv.Key))
                    this._diMap[kv.Key].Value = (bool)diValueMap[kv.Key];
            }

            var doValueMap = Singleton<QueryDataClient>.Instance.Service.PollData(this._doMap.Keys);
            foreach (var kv in this._doMap)
            {
                if (doValueMap.ContainsKey(kv.Key))
                    this._doMap[kv.Key].Value = (bool)doValueMap[kv.Key];
            }

            var aiValueMap = Singleton<QueryDataClient>.Instance.Service.PollData(this._aiMap.Keys);
            foreach (var kv in this._aiMap)
            {
                // Only the polled Value changes; an AOItem32's NewValue is left as the user
                // entered it.
                if (aiValueMap.ContainsKey(kv.Key))
                    this._aiMap[kv.Key].Value = (float)aiValueMap[kv.Key];
            }

            var aoValueMap = Singleton<QueryDataClient>.Instance.Service.PollData(this._aoMap.Keys);
            foreach (var kv in this._aoMap)
            {
                if (aoValueMap.ContainsKey(kv.Key))
                    this._aoMap[kv.Key].Value = (float)aoValueMap[kv.Key];
            }
        }
    }
}
