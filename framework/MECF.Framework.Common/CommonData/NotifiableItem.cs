/*
 * Base for items that report changed properties through PropertyChanged; derived classes call
 * InvokePropertyChanged after changing values.
 */
using System.ComponentModel;

namespace MECF.Framework.Common.CommonData
{
    public class NotifiableItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void InvokePropertyChanged(string propertyName)
        {
            // Nothing is raised while no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Tells that every property may have changed.
        /// </summary>
        public void InvokePropertyChanged()
        {
            InvokePropertyChanged(string.Empty);
        }
    }
}
