/*
 * Converts a wafer status into the brush that colours it. Idle and Created give green, Skipped
 * gives orange, Aborted gives orange-red and Stopped gives red. None, null or any other status
 * gives null, so no colour is set. Conversion runs one way only, and ConvertBack always throws.
 */
using Torrozo.Core.Common;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace VirgoUI.Converter
{
    public class WaferStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            // This unboxing cast throws InvalidCastException if the bound value is not a
            // WaferStatus.
            var state = (WaferStatus)value;
            switch (state)
            {
                case WaferStatus.None: return null;
                case WaferStatus.Idle: return Brushes.Green;
                case WaferStatus.Skipped: return Brushes.Orange;
                case WaferStatus.Aborted: return Brushes.OrangeRed;
                case WaferStatus.Stopped: return Brushes.Red;
                case WaferStatus.Created: return Brushes.Green;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
