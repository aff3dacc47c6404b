using System.Windows;
using EvraZo.ViewModels;

namespace EvraZo.Views
{
    /// <summary>
    /// The add-in's one window. All that it shows is bound to MainWindowViewModel.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainWindowViewModel();
        }
    }
}
