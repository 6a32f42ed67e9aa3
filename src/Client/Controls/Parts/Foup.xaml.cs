/*
 * Holds four independent Visibility flags in WPF's dependency property system instead of fields,
 * so styles, bindings and code can all set them. Each is registered with AffectsRender, so any
 * change marks the control for a redraw. The flags share no state and need no call order.
 */
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Controls.Parts
{
    /// <summary>
    /// Interaction logic for Foup.xaml
    /// </summary>
    public partial class Foup : UserControl
    {
        public Foup()
        {
            // Loads the markup content and must run before the control is used.
            InitializeComponent();
        }

        public Visibility IdleVisibility
        {
            // When never set, this returns the registered default, Hidden; the cast holds because
            // the property is registered with the Visibility type.
            get { return (Visibility)GetValue(IdleVisibilityProperty); }
            set { SetValue(IdleVisibilityProperty, value); }
        }

        /// <summary>
        /// The registered name must match the wrapper's name, because XAML bindings call SetValue
        /// directly and skip the wrapper.
        /// </summary>
        public static readonly DependencyProperty IdleVisibilityProperty =
            DependencyProperty.Register("IdleVisibility", typeof(Visibility), typeof(Foup),
            new FrameworkPropertyMetadata(Visibility.Hidden,
            FrameworkPropertyMetadataOptions.AffectsRender
            ));

        public Visibility BusyVisibility
        {
            get { return (Visibility)GetValue(BusyVisibilityProperty); }
            set { SetValue(BusyVisibilityProperty, value); }
        }

        /// <summary>
        /// Same pattern as IdleVisibility; nothing here makes the flags exclusive, so several can
        /// be Visible at once.
        /// </summary>
        public static readonly DependencyProperty BusyVisibilityProperty =
            DependencyProperty.Register("BusyVisibility", typeof(Visibility), typeof(Foup),
            new FrameworkPropertyMetadata(Visibility.Hidden,
            FrameworkPropertyMetadataOptions.AffectsRender
            ));

        public Visibility CompleteVisibility
        {
            get { return (Visibility)GetValue(CompleteVisibilityProperty); }
            set { SetValue(CompleteVisibilityProperty, value); }
        }

        public static readonly DependencyProperty CompleteVisibilityProperty =
            DependencyProperty.Register("CompleteVisibility", typeof(Visibility), typeof(Foup),
            new FrameworkPropertyMetadata(Visibility.Hidden,
            FrameworkPropertyMetadataOptions.AffectsRender
            ));

        public Visibility ErrorVisibility
        {
            get { return (Visibility)GetValue(ErrorVisibilityProperty); }
            set { SetValue(ErrorVisibilityProperty, value); }
        }

        /// <summary>
        /// Like the other three, a new value that differs from the old one triggers a redraw.
        /// </summary>
        public static readonly DependencyProperty ErrorVisibilityProperty =
            DependencyProperty.Register("ErrorVisibility", typeof(Visibility), typeof(Foup),
            new FrameworkPropertyMetadata(Visibility.Hidden,
            FrameworkPropertyMetadataOptions.AffectsRender
            ));
    }
}
