/*
 * Parses the config tree XML from the data service into ConfigNode sections and ConfigItem values
 * when the page is activated. The view selects a section through SelectNode and sends an edited
 * item through SetValue. SetValue converts the text to the item's type and calls the
 * System.SetConfig operation with the item's full dotted path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.OperationCenter;
using OpenSEMI.ClientBase;

namespace VirgoUI.Client.Models.Utility.SystemConfig
{
    /// <summary>
    /// The RT's config as a tree of sections; a changed item is sent back with System.SetConfig.
    /// </summary>
    public class SystemConfigViewModel : BaseModel
    {
        private ConfigNode _currentNode;

        public SystemConfigViewModel()
        {
            DisplayName = "System Config";
            ConfigNodes = new List<ConfigNode>();
        }

        public List<ConfigNode> ConfigNodes { get; private set; }

        public ConfigNode CurrentNode
        {
            get { return _currentNode; }
            set { _currentNode = value; NotifyOfPropertyChange("CurrentNode"); }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // The root element only supplies the top-level sections; its path is empty, so their
            // paths are their bare names.
            ConfigNodes = ToNode(XElement.Parse(QueryDataClient.Instance.Service.GetConfigTree()), "").SubNodes;
            NotifyOfPropertyChange("ConfigNodes");
        }

        private static ConfigNode ToNode(XElement section, string path)
        {
            var node = new ConfigNode { Name = (string)section.Attribute("Name") ?? "", Path = path };
            node.NameView = node.Name;
            // Joins names with dots, so an item Name in section Sub of section System gets the
            // path System.Sub.Name.
            var prefix = path == "" ? "" : path + ".";
            node.SubNodes = section.Elements("Section").Select(s => ToNode(s, prefix + (string)s.Attribute("Name"))).ToList();
            // A Type attribute that is missing or names no DataType member makes Enum.Parse throw,
            // so no tree loads.
            node.Items = section.Elements("Item").Select(i => new ConfigItem
            {
                Name = (string)i.Attribute("Name"),
                Path = prefix + (string)i.Attribute("Name"),
                Type = (DataType)Enum.Parse(typeof(DataType), (string)i.Attribute("Type")),
                Value = (string)i.Attribute("Value"),
            }).ToList();
            return node;
        }

        public void SelectNode(ConfigNode node)
        {
            CurrentNode = node;
        }

        /// <summary>
        /// Sends the item's value to the RT, as its type.
        /// </summary>
        public void SetValue(ConfigItem item)
        {
            // Without read-write permission the change is dropped with no message.
            if (Permission != (int)MenuPermissionEnum.MP_READ_WRITE) return;
            object value;
            // The invariant culture means '.' is the decimal separator whatever the locale. Text
            // that does not parse throws before anything is sent.
            switch (item.Type)
            {
                case DataType.Int:
                    value = int.Parse(item.Value, CultureInfo.InvariantCulture);
                    break;
                case DataType.Double:
                    value = double.Parse(item.Value, CultureInfo.InvariantCulture);
                    break;
                case DataType.Bool:
                    // Accepts only true or false, in any letter case.
                    value = bool.Parse(item.Value);
                    break;
                default:
                    value = item.Value;
                    break;
            }
            InvokeClient.Instance.Service.DoOperation("System.SetConfig", item.Path, value);
        }
    }
}
