/*
 * Reads the first I/O group's digital and analog points from the query data service and sends
 * output writes through the invoke service. A request type such as "PLC1.DIList" selects the data
 * key "System.io1.DIList". The fetched list is filtered to items whose Provider is "System.io1".
 * GetIOData turns the result into a name-to-value dictionary for refreshing, and InitIOData turns
 * it into display items. Digital lists yield BoolValue and analog lists yield ShortValue. SetAO
 * and SetDO forward a point name and value to server operations without reading anything back.
 */
using OpenSEMI.ClientBase;
using OpenSEMI.ClientBase.IO;
using OpenSEMI.ClientBase.ServiceProvider;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torrozo.Core.Util;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.IOCore;
using MECF.Framework.Common.OperationCenter;

namespace VirgoUI.Client.Models.Common.IO
{
    public class IO1Provider : IProvider
    {
        /// <summary>
        /// Holds the single shared instance and stays null until Instance is first read.
        /// </summary>
        private static IO1Provider _Instance;
        public static IO1Provider Instance
        {
            get
            {
                // The first read builds the provider and runs Create once, and later reads return
                // the same object. There is no lock around this check.
                if (_Instance == null)
                {
                    _Instance = new IO1Provider();
                    _Instance.Create();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Fetched items whose Provider differs from this value are skipped, so only this group's
        /// points reach the results.
        /// </summary>
        private const string Provider = "System.io1";

        public void Create()
        {
        }

        /// <summary>
        /// Returns a map from point name to current value for one list type, and an unrecognised
        /// type gives an empty dictionary. A repeated name does not throw: the indexer assignment
        /// keeps the later item's value. Example: type "PLC1.AIList" with T = short reads
        /// "System.io1.AIList" and maps each matching item's Name to its ShortValue.
        /// </summary>
        public Dictionary<string, T> GetIOData<T>(string type)
        {
            Dictionary<string, T> dict = new Dictionary<string, T>();

            if (type == "PLC1.DIList")
            {
                // The service returns object. When it is not null it must be a
                // List<NotifiableIoItem>, or the cast throws InvalidCastException. A null result
                // leaves this list out.
                object value = Singleton<QueryDataClient>.Instance.Service.GetData("System.io1.DIList");
                if (value != null)
                {
                    List<NotifiableIoItem> ios = (List<NotifiableIoItem>)value;
                    for (int i = 0; i < ios.Count; i++)
                    {
                        if (ios[i].Provider != Provider) continue;
                        // This test passes only when a boxed bool is a T, for example T = bool.
                        // With T = short the items are skipped, so a mismatched T yields an empty
                        // dictionary rather than an invalid cast.
                        if (default(bool) is T)
                        {
                            dict[ios[i].Name] = (T)(object)ios[i].BoolValue;
                        }
                         
                    }
                }
            }

            if (type == "PLC1.DOList")
            {
                object value = Singleton<QueryDataClient>.Instance.Service.GetData("System.io1.DOList");
                if (value != null)
                {
                    List<NotifiableIoItem> ios = (List<NotifiableIoItem>)value;
                    for (int i = 0; i < ios.Count; i++)
                    {
                        if (ios[i].Provider != Provider) continue;
                        if (default(bool) is T)
                        {
                            dict[ios[i].Name] = (T)(object)ios[i].BoolValue;
                        }

                    }
                }
            }

            if (type == "PLC1.AIList")
            {
                object value = Singleton<QueryDataClient>.Instance.Service.GetData("System.io1.AIList");
                if (value != null)
                {
                    List<NotifiableIoItem> ios = (List<NotifiableIoItem>)value;
                    for (int i = 0; i < ios.Count; i++)
                    {
                        if (ios[i].Provider != Provider) continue;
                        // The analog branches mirror the digital ones: values are kept only when a
                        // boxed short is a T, so calling them with T = bool returns nothing.
                        if (default(short) is T)
                        {
                            dict[ios[i].Name] = (T)(object)ios[i].ShortValue;
                        }

                    }
                }
            }

            if (type == "PLC1.AOList")
            {
                object value = Singleton<QueryDataClient>.Instance.Service.GetData("System.io1.AOList");
                if (value != null)
                {
                    List<NotifiableIoItem> ios = (List<NotifiableIoItem>)value;
                    for (int i = 0; i < ios.Count; i++)
                    {
                        if (ios[i].Provider != Provider) continue;
                        if (default(short) is T)
                        {
                            dict[ios[i].Name] = (T)(object)ios[i].ShortValue;
                        }

                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Builds display items carrying Index, Name, Address and the current value. Unlike
        /// GetIOData, a repeated name appends a second item rather than overwriting the first.
        /// "PLC1.AOList" has no branch here, so it returns an empty collection; analog outputs come
        /// from the non-generic overload below.
        /// </summary>
        public ObservableCollection<IOItem<T>> InitIOData<T>(string type)
        {
            ObservableCollection<IOItem<T>> dict = new ObservableCollection<IOItem<T>>();

            if (type == "PLC1.DIList")
            {
                object value = Singleton<QueryDataClient>.Instance.Service.GetData("System.io1.DIList");
                if (value != null)
                {
                    List<NotifiableIoItem> ios = (List<NotifiableIoItem>)value;
                    for (int i = 0; i < ios.Count; i++)
                    {
                        if (ios[i].Provider != Provider) continue;

                        if (default(bool) is T)
                        {
                            dict.Add(new IOItem<T>()
                            {
                                Index = ios[i].Index,
                                Name = ios[i].Name,
                                Value = (T)(object)ios[i].BoolValue,
                                Address = ios[i].Address
                            });
                        }
                    }
                }
            }

            if (type == "PLC1.DOList")
            {
                object value = Singleton<QueryDataClient>.Instance.Service.GetData("System.io1.DOList");
                if (value != null)
                {
                    List<NotifiableIoItem> ios = (List<NotifiableIoItem>)value;
                    for (int i = 0; i < ios.Count; i++)
                    {
                        if (ios[i].Provider != Provider) continue;
                        if (default(bool) is T)
                        {
                            dict.Add(new IOItem<T>()
                            {
                                Index = ios[i].Index,
                                Name = ios[i].Name,
                                Value = (T)(object)ios[i].BoolValue,
                                Address = ios[i].Address
                            });
                        }

                    }
                }
            }

            if (type == "PLC1.AIList")
            {
                object value = Singleton<QueryDataClient>.Instance.Service.GetData("System.io1.AIList");
                if (value != null)
                {
                    List<NotifiableIoItem> ios = (List<NotifiableIoItem>)value;
                    for (int i = 0; i < ios.Count; i++)
                    {
                        if (ios[i].Provider != Provider) continue;
                        if (default(short) is T)
                        {

                            dict.Add(new IOItem<T>()
                            {
                                Index = ios[i].Index,
                                Name = ios[i].Name,
                                Value = (T)(object)ios[i].ShortValue,
                                Address = ios[i].Address
                            });
                        }
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Non-generic overload for analog outputs, which produces AOItem entries filled from
        /// ShortValue. Any type other than "PLC1.AOList" returns an empty collection.
        /// </summary>
        public ObservableCollection<AOItem> InitIOData(string type)
        {
            ObservableCollection<AOItem> dict = new ObservableCollection<AOItem>();

            if (type == "PLC1.AOList")
            {
                object value = Singleton<QueryDataClient>.Instance.Service.GetData("System.io1.AOList");
                if (value != null)
                {
                    List<NotifiableIoItem> ios = (List<NotifiableIoItem>)value;
                    for (int i = 0; i < ios.Count; i++)
                    {
                        if (ios[i].Provider != Provider) continue;

                        dict.Add(new AOItem ()
                        {
                            Index = ios[i].Index,
                            Name = ios[i].Name,
                            Value = ios[i].ShortValue,
                            Address = ios[i].Address
                        });
                    }
                }
            }




            return dict;
        }

        /// <summary>
        /// Passes the named analog output value to the "System.SetAoValue" operation. The name is
        /// not checked against the loaded points here.
        /// </summary>
        public void SetAO(string name, float value)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetAoValue", name, value);
        }

        /// <summary>
        /// Digital outputs follow the same pattern through "System.SetDoValue". The new state
        /// appears locally only after the next read through GetIOData.
        /// </summary>
        public void SetDO(string name, bool value)
        {
            Singleton<InvokeClient>.Instance.Service.DoOperation("System.SetDoValue", name, value);
        }
    }
}
