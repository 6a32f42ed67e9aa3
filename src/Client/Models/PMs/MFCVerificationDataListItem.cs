/*
 * Holds one row of MFC verification results for data binding: setpoint, calculated value, elapsed
 * time, deviation, pressure and a pass or fail result. Each setter stores its value and raises a
 * change notification by name, even when the value is the same as before.
 */
using Torrozo.Core.UI.MVVM;

using MECF.Framework.Common.CommonData;

using System;

namespace VirgoUI.Client.Models.PMs
{
    public class MFCVerificationDataListItem : NotifiableItem
    {
        /// <summary>
        /// Each field backs the property of the same name; only Result changes the stored value on
        /// the way out.
        /// </summary>
        private float _Setpoint;
        private float _CalculateValue;
        private float _ElapseTime;
        private float _deviation;
        private string _result;
        private string _resultBackground;
        private float _pressure;

        public float Setpoint
        {
            get
            {
                return _Setpoint;
            }
            set
            {
                _Setpoint = value;
                InvokePropertyChanged("Setpoint");
            }
        }

        public float CalculateValue
        {
            get
            {
                return _CalculateValue;
            }
            set
            {
                _CalculateValue = value;
                InvokePropertyChanged("CalculateValue");
            }
        }

        public float ElapseTime
        {
            get
            {
                return _ElapseTime;
            }
            set
            {
                _ElapseTime = value;
                InvokePropertyChanged("ElapseTime");
            }
        }

        public float Deviation
        {
            get
            {
                return _deviation;
            }
            set
            {
                _deviation = value;
                InvokePropertyChanged("Deviation");
            }
        }

        public string Result
        {
            get
            {
                // The stored text is parsed as a boolean: "True" or "true" gives "OK", while
                // "False" or null gives "Failed". Any other text, such as "1", makes
                // Convert.ToBoolean throw a FormatException, so the setter must be given boolean
                // text.
                return Convert.ToBoolean(_result) ? "OK" : "Failed";
            }
            set
            {
                _result = value;
                InvokePropertyChanged("Result");
            }
        }

        /// <summary>
        /// Kept as independent text; nothing here derives it from Result, so whoever fills the row
        /// must set both together.
        /// </summary>
        public string ResultBackground
        {
            get
            {
                return _resultBackground;
            }
            set
            {
                _resultBackground = value;
                InvokePropertyChanged("ResultBackground");
            }
        }

        public float Pressure
        {
            get
            {
                return _pressure;
            }
            set
            {
                _pressure = value;
                InvokePropertyChanged("Pressure");
            }
        }

    }
}
