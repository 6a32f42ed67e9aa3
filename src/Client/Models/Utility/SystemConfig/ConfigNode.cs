/*
 * Holds one node of a configuration tree for binding: a name, a display name, a path, child nodes
 * and the items directly under it. Trees nest by putting ConfigNode instances in SubNodes. Each
 * setter stores the value and then raises a change notification, so a bound view refreshes
 * whenever a property is replaced.
 */
using System.Collections.Generic;
using Caliburn.Micro;

namespace VirgoUI.Client.Models.Utility.SystemConfig
{
    public class ConfigNode : PropertyChangedBase
    {
        public string Name
        {
            set
            {
                name = value;
                // The property name is a literal string, so renaming a property means updating
                // this string too, or bindings stop refreshing. Notification fires even when the
                // value is unchanged.
                NotifyOfPropertyChange("Name");
            }
            get
            {
                return name;
            }
        }
        public string NameView
        {
            set
            {
                nameView = value;
                NotifyOfPropertyChange("NameView");
            }
            get
            {
                return nameView;
            }
        }
        public string Path
        {
            set
            {
                path = value;
                NotifyOfPropertyChange("Path");
            }
            get
            {
                return path;
            }
        }
        public List<ConfigNode> SubNodes
        {
            set
            {
                _subNodes = value;
                NotifyOfPropertyChange("SubNodes");
            }
            get
            {
                return _subNodes;
            }
        }
        public List<ConfigItem> Items
        {
            set
            {
                _items = value;
                NotifyOfPropertyChange("Items");
            }
            get
            {
                return _items;
            }
        }
        private string name = string.Empty;
        private string nameView = string.Empty;
        private string path = string.Empty;
        /// <summary>
        /// Both lists start as null, not empty, so code walking the tree must check for null before
        /// iterating.
        /// </summary>
        private List<ConfigNode> _subNodes = null;
        private List<ConfigItem> _items = null;
    }
}
