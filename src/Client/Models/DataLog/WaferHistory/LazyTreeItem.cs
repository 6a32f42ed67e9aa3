/*
 * Wraps a tree node's data so that its children load only on first expansion. A new node holds one
 * placeholder child, which lets a tree view show an expander. Setting IsExpanded swaps that
 * placeholder for the loader's results, and the placeholder is recognised by its generated ID.
 */
using Torrozo.Core.RT.Log;
using MECF.Framework.Common.CommonData;
using SciChart.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace VirgoUI.Client.Models.DataLog.WaferHistory
{
    public class LazyTreeItem<T> : INotifyPropertyChanged where T: ITreeItem<T>,new()
    {
        LazyTreeItem<T> dummyChild = null;
        T data;
        Func<T, List<LazyTreeItem<T>>> loader=null;
        bool isExpanded;

        /// <summary>
        /// Builds the placeholder: a fresh T whose ID is a new GUID string. Its SubItems and loader
        /// stay null.
        /// </summary>
        private LazyTreeItem()
        {

            data = new T();
            data.ID = Guid.NewGuid().ToString();
        }
        public LazyTreeItem(T data, Func<T, List<LazyTreeItem<T>>> loader)
        {
            this.data = data;
            this.loader = loader;
            dummyChild = new LazyTreeItem<T>();
            SubItems = new ObservableCollection<LazyTreeItem<T>>();
            SubItems.Add(dummyChild);
        }
       

        public T Data { get { return data; } }

        public ObservableCollection<LazyTreeItem<T>> SubItems { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public bool HasDummyChild
        {
            // True only while the single child's ID equals the placeholder's ID. Replacing
            // SubItems through its public setter changes this result.
            get { return SubItems.Count == 1 && SubItems.First().data.ID == dummyChild.data.ID; }
        }
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value != isExpanded)
                {
                    isExpanded = value;
                    this.OnPropertyChanged("IsExpanded");
                }
                // This check runs on every set, even when the value is unchanged or false, so the
                // first write of either value triggers the load. After that the placeholder is
                // gone and loader is never called again, even if it returned no items.
                if (HasDummyChild)
                {
                    SubItems.Remove(dummyChild);
                    var list = loader(data);
                    list.ForEachDo(x => SubItems.Add(x));
                }
            }
        }
    }
}
