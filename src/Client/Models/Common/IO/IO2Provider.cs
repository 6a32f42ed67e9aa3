/*
 * Reads the controller's input/output point lists from the data service and reshapes them for the
 * I/O screens. Each method maps a screen key such as PLC1.DIList to the matching System.io2 list
 * and casts the returned object to a list of NotifiableIoItem. It keeps only items whose Provider
 * is System.io2. GetIOData returns a name-to-value map, and the InitIOData overloads build
 * bindable rows carrying index, name, address and value. Digital lists use BoolValue and analog
 * lists use ShortValue, and every call fetches the list again through GetData.
 */
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.IOCore;
using MECF.Framework.Common.OperationCenter;
using OpenSEMI.ClientBase;
using OpenSEMI.ClientBase.IO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VirgoUI.Client.Models.Common.IO
{
    public class IO2Provider : OpenSEMI.ClientBase.ServiceProvider.IProvider
    {
        private static IO2Provider _Instance = null;
        /// <summary>
        /// Every branch skips items whose Provider differs from this value.
        /// </summary>
        private const string Provider = "System.io2";
        /// <summary>
        /// The first read constructs the provider and calls Create before returning it; later reads
        /// return the same object.
        /// </summary>
        public static IO2Provider Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new IO2Provider();
                    _Instance.Create();
                }
                return _Instance;
            }
        }
        public void Create()
        {
        }

        /// <summary>
        /// Builds a name-to-value map for one list. type must equal one of the four keys exactly,
        /// since == compares ordinally and case-sensitively; any other value returns an empty
        /// dictionary. Names are the keys, so when a name repeats, the last item's value wins.
        /// </summary>
        public Dictionary<string, T> GetIOData<T>(string type)
        {
            Dictionary<string, T> data = new Dictionary<string, T>();
            if (type == "PLC1.DIList")
            {
                // A null result leaves the map empty. A non-null result of any type other than
                // List<NotifiableIoItem> makes the cast below throw InvalidCastException.
                var obj = QueryDataClient.Instance.Service.GetData("System.io2.DIList");
                if (obj != null)
                {
                    var diData = (List<NotifiableIoItem>)obj;
                    for (int i = 0; i < diData.Count; i++)
                    {
                        if (diData[i].Provider != Provider) continue;
                        var z = true; ;
                        // z is T holds only when a boxed bool can be viewed as T, for example when
                        // T is bool or object. For any other T the digital branches add nothing,
                        // so GetIOData<int>("PLC1.DIList") returns an empty map.
                        if (z is T)
                        {
                            // The value is boxed to object first because C# cannot cast bool
                            // directly to an open type parameter T.
                            data[diData[i].Name] = (T)((object)(diData[i].BoolValue));
                        }
                    }
                }
            }

            if (type == "PLC1.DOList")
            {
                var obj = QueryDataClient.Instance.Service.GetData("System.io2.DOList");
                if (obj != null)
                {
                    var doData = (List<NotifiableIoItem>)obj;
                    for (int i = 0; i < doData.Count; i++)
                    {
                        if (doData[i].Provider != Provider) continue;
                        var z = true; ;
                        if (z is T)
                        {
                            data[doData[i].Name] = (T)((object)(doData[i].BoolValue));
                        }
                    }
                }
            }


            if (type == "PLC1.AIList")
            {
                var obj = QueryDataClient.Instance.Service.GetData("System.io2.AIList");
                if (obj != null)
                {
                    var aiData = (List<NotifiableIoItem>)obj;
                    for (int i = 0; i < aiData.Count; i++)
                    {
                        if (aiData[i].Provider != Provider) continue;
                        // The analog branches have no type guard. ShortValue is boxed as a short,
                        // so unboxing it to a T such as int throws InvalidCastException, and the
                        // exception leaves this method.
                        data[aiData[i].Name] = (T)((object)(aiData[i].ShortValue));
                    }
                }
            }
            if (type == "PLC1.AOList")
            {
                var obj = QueryDataClient.Instance.Service.GetData("System.io2.AOList");
                if (obj != null)
                {
                    var aoData = (List<NotifiableIoItem>)obj;
                    for (int i = 0; i < aoData.Count; i++)
                    {
                        if (aoData[i].Provider != Provider) continue;
                        data[aoData[i].Name] =(T)((object) (aoData[i].ShortValue));
                    }
                }
            }


            return data;
        }

        /// <summary>
        /// Uses the same key matching and Provider filtering as GetIOData, but turns each matching
        /// point into an IOItem row, in the service list's order. Repeated names stay as separate
        /// rows. PLC1.AOList matches no branch here and yields an empty collection.
        /// </summary>
        public ObservableCollection<IOItem<T>> InitIOData<T>(string type)
        {
            ObservableCollection<IOItem<T>> data = new ObservableCollection<IOItem<T>>();
            if (type == "PLC1.DIList")
            {
                var obj = QueryDataClient.Instance.Service.GetData("System.io2.DIList");
                if (obj != null)
                {
                    var diData = (List<NotifiableIoItem>)obj;
                    for (int i = 0; i < diData.Count; i++)
                    {
                        if (diData[i].Provider != Provider) continue;
                        var z = true; ;
                        if (z is T)
                        {
                            data.Add(new IOItem<T>()
                            {
                                Index = diData[i].Index,
                                Name = diData[i].Name,
                                Value = (T)((object)(diData[i].BoolValue)),
                                Address = diData[i].Address
                            });
                        }
                    }
                }
            }

            if (type == "PLC1.DOList")
            {
                var obj = QueryDataClient.Instance.Service.GetData("System.io2.DOList");
                if (obj != null)
                {
                    var doData = (List<NotifiableIoItem>)obj;
                    for (int i = 0; i < doData.Count; i++)
                    {
                        if (doData[i].Provider != Provider) continue;
                        var z = true; ;
                        if (z is T)
                        {
                            data.Add(new IOItem<T>()
                            {
                                Index = doData[i].Index,
                                Name = doData[i].Name,
                                Address = doData[i].Address,
                                Value = (T)((object)(doData[i].BoolValue))
                            });
                        }
                    }
                }
            }


            if (type == "PLC1.AIList")
            {
                var obj = QueryDataClient.Instance.Service.GetData("System.io2.AIList");
                if (obj != null)
                {
                    var aiData = (List<NotifiableIoItem>)obj;
                    for (int i = 0; i < aiData.Count; i++)
                    {
                        if (aiData[i].Provider != Provider) continue;
                        data.Add(new IOItem<T>()
                        {
                            Index = aiData[i].Index,
                            Name = aiData[i].Name,
                            Address = aiData[i].Address,
                            Value = (T)((object)(aiData[i].ShortValue))
                        });
                    }
                }
            }
            return data;
        }
        /// <summary>
        /// Builds AOItem rows for PLC1.AOList only; any other key returns an empty collection.
        /// ShortValue is assigned directly, without the generic cast.
        /// </summary>
        public ObservableCollection<AOItem> InitIOData(string type)
        {
            ObservableCollection<AOItem> data = new ObservableCollection<AOItem>();

            if (type == "PLC1.AOList")
            {
                var obj = QueryDataClient.Instance.Service.GetData("System.io2.AOList");
                if (obj != null)
                {
                    var aoData = (List<NotifiableIoItem>)obj;
                    for (int i = 0; i < aoData.Count; i++)
                    {
                        if (aoData[i].Provider != Provider) continue;
                        data.Add(new AOItem()
                        {
                            Index = aoData[i].Index,
                            Name = aoData[i].Name,
                            Value = (aoData[i].ShortValue),
                            Address = aoData[i].Address
                        });
                    }
                }
            }


            return data;
        }

        public void SetAO(string name, float value)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetAoValue", name, value);
        }

        public void SetDO(string name, bool value)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetDoValue", name, value);
        }
    }
}
