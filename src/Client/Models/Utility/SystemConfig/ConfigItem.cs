using Caliburn.Micro;

namespace VirgoUI.Client.Models.Utility.SystemConfig
{
    /// <summary>
    /// One config value: its name in its section, its full key, its type and its value as text.
    /// </summary>
    public class ConfigItem : PropertyChangedBase
    {
        private string _value;

        public string Name { get; set; }
        public string Path { get; set; }
        public DataType Type { get; set; }

        public string Value
        {
            get { return _value; }
            set { _value = value; NotifyOfPropertyChange("Value"); }
        }
    }
}
