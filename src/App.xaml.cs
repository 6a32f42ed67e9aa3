using System.Windows;

namespace VirgoUI
{
    public partial class App : Application
    {
    }
}
