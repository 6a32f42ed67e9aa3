using System.Windows;

namespace OpenSEMI.ClientBase.IO
{
    /// <summary>
    /// One IO point shown on an IO page; Value is bindable.
    /// </summary>
    public class IOItem<T> : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(T), typeof(IOItem<T>), new PropertyMetadata(default(T)));

        public int Index { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    /// <summary>
    /// An analog output point.
    /// </summary>
    public class AOItem : IOItem<short>
    {
    }
}
