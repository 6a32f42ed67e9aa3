/*
 * Loads the client's system configuration from one local XML file and two default XML files, then
 * answers lookups from them. Initialize must run first; until then the three documents are empty,
 * so lookups return null or an empty list. Single values come from the local file, with default A
 * as the fallback. The monitor data list falls back to default A or B according to the caller's
 * type. Default B is read nowhere else.
 */
using Torrozo.Common.Util;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using MECF.Framework.Common.DataCenter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Virgo_D.UI.Config
{
    class SystemConfigManager : Singleton<SystemConfigManager>
    {
        /// <summary>
        /// Local file values take precedence; a node absent here is looked up in a default document
        /// instead.
        /// </summary>
        XmlDocument _domLocal = new XmlDocument();
        XmlDocument _domDefaultA = new XmlDocument();
        XmlDocument _domDefaultB = new XmlDocument();

        public void Initialize()
        {
            try
            {
                var fileName = PathManager.GetCfgDir() + @"\SystemConfig.xml";
                if (File.Exists(fileName))
                {
                    _domLocal.Load(fileName);
                }

                var defaultBFileName = PathManager.GetCfgDir() + @"\SystemConfigB.default.xml";
                // When the queried setting System.PMBIsInstalled is false, both default files
                // switch to their _1PM variants. The result is cast to bool, so a null result
                // throws into the catch below.
                if (!(bool)Singleton<QueryDataClient>.Instance.Service.GetConfig("System.PMBIsInstalled"))
                {
                    defaultBFileName = PathManager.GetCfgDir() + @"\SystemConfigB_1PM.default.xml";
                }

                var defaultFileName = PathManager.GetCfgDir() + @"\SystemConfigA.default.xml";
                if (!(bool)Singleton<QueryDataClient>.Instance.Service.GetConfig("System.PMBIsInstalled"))
                {
                    defaultFileName = PathManager.GetCfgDir() + @"\SystemConfigA_1PM.default.xml";
                }
                // A missing default file is skipped, and its document stays empty.
                if (File.Exists(defaultFileName))
                {
                    _domDefaultA.Load(defaultFileName);
                }
                if (File.Exists(defaultBFileName))
                {
                    _domDefaultB.Load(defaultBFileName);
                }

                // Startup fails only when both the local file and default A are absent; a missing
                // default B alone is tolerated.
                if (!File.Exists(defaultFileName) && !File.Exists(fileName)) throw new ApplicationException(string.Format("did not find the system config file {0} ", fileName));
            }
            catch (Exception err)
            {
                // Any failure here, including the config query, is logged and then rethrown to the
                // caller.
                LOG.Write(err);
                throw;
            }
        }

        public string GetUiLayoutXmlFile()
        {
            return GetValue("/SystemConfig/uiLayoutXmlFile");
        }

        public string GetTopviewLogoFile()
        {
            return GetValue("/SystemConfig/topViewLogoFile");
        }

        private string GetValue(string path)
        {
            // Default A is the only fallback, so a path found only in default B yields null.
            var xmlElement = _domLocal.SelectSingleNode(path) as XmlElement;
            if (xmlElement == null)
            {
                xmlElement = _domDefaultA.SelectSingleNode(path) as XmlElement;
            }

            if (xmlElement == null) return null;
            return xmlElement.GetAttribute("value");
        }

        public List<Tuple<string, string, string, bool>> GetMonitorDataList(string type)
        {
            var ret = new List<Tuple<string, string, string, bool>>();

            var xmlNodeList = _domLocal.SelectNodes(@"/SystemConfig/DataElements/DataElement");
            // Defaults are used only when the local file has no DataElement nodes at all. Any type
            // other than "A", including null, selects default B.
            if (xmlNodeList == null || xmlNodeList.Count == 0)
            {
                if (type == "A")
                    xmlNodeList = _domDefaultA.SelectNodes(@"/SystemConfig/DataElements/DataElement");
                else
                {
                    xmlNodeList = _domDefaultB.SelectNodes(@"/SystemConfig/DataElements/DataElement");
                }
            }
            if (xmlNodeList != null)
                foreach (XmlElement element in xmlNodeList)
                {
                    // Each tuple holds dbName, displayName, cn and the isPressureAxis flag. The
                    // flag is false when the attribute is missing or empty and true for "True".
                    // bool.Parse throws on any text other than true or false.
                    ret.Add(Tuple.Create(element.GetAttribute("dbName"), element.GetAttribute("displayName"),
                        element.GetAttribute("cn"), !string.IsNullOrEmpty(element.GetAttribute("isPressureAxis")) && bool.Parse(element.GetAttribute("isPressureAxis"))));
                }

            return ret;
        }
    }
}
