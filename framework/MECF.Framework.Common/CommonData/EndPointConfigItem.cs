/*
 * Keeps end point detection settings as strings and converts them to and from one "Name=Value;..."
 * text, matching each public property by name through reflection.
 */
using System.Collections.Generic;
using System.Linq;

namespace MECF.Framework.Common.CommonData
{
    /// <summary>
    /// The default end point detection settings, kept by the RT as "Name=Value;Name=Value".
    /// </summary>
    public class EndPointConfigItem : NotifiableItem
    {
        public string AlgorithmType { get; set; }
        public string ExposureTime { get; set; }
        public string WaveLengthA { get; set; }
        public string WaveLengthB { get; set; }
        public string PrefilterTime { get; set; }
        public string PostfilterTime { get; set; }
        public string Delay { get; set; }
        public string MinimalTime { get; set; }
        public string MaximalTime { get; set; }
        public string Threshold { get; set; }

        public void SetValue(string value)
        {
            // Each field splits at its first '=' only, so "Threshold=a=b" gives Threshold "a=b";
            // fields without '=' are dropped, and a name given twice makes ToDictionary throw.
            var fields = (value ?? "").Split(';').Select(f => f.Split(new[] { '=' }, 2)).Where(f => f.Length == 2)
                .ToDictionary(f => f[0], f => f[1]);
            foreach (var property in GetType().GetProperties())
                property.SetValue(this, fields.TryGetValue(property.Name, out var field) ? field : null);
            InvokePropertyChanged();
        }

        public string ToValue()
        {
            // A null property is written as "Name=", which SetValue reads back as an empty string.
            return string.Join(";", GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(this)));
        }
    }
}
