using System.Windows;
using System.Windows.Data;

namespace VirgoUI.Client
{
    public partial class MainView : Window
    {
        public MainView()
        {
            InitializeComponent();
            // the view model's poll thread fills StatData: let the grid take its changes from there
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is TimeredMainViewModel model)
                    BindingOperations.EnableCollectionSynchronization(model.StatData, model.StatData);
            };
        }
    }
}
