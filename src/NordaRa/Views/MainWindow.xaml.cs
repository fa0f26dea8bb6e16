using System.Windows;
using System.Windows.Input;
using NordaRa.Helper;
using NordaRa.Interfaces.ViewModels;
using NordaRa.Interfaces.Views;
using NordaRa.Models;
using NordaRa.ViewModels;

namespace NordaRa.Views
{
    /// <summary>
    /// The main window: its own title bar with the tab and window buttons, and one page per tab.
    /// </summary>
    public partial class MainWindow : Window, IMainWindowView
    {
        #region Data Members

        private const string MaximizeImagePath = "pack://application:,,,/NordaRa/Images/Maximize.png";
        private const string RestoreImagePath = "pack://application:,,,/NordaRa/Images/Restore.png";

        #endregion

        public MainWindow()
        {
            InitializeComponent();
            MelretroAppContainer.RegisterInstance(typeof(IMainWindowView), this);
            MelretroAppContainer.RegisterInstance(typeof(IDashboardView), DashboardView);
            IMainWindowViewModel viewModel = MelretroAppContainer.ResolveInstance<IMainWindowViewModel>();
            viewModel.MaxButtonImagePath = MaximizeImagePath;
            DataContext = viewModel;
        }

        #region IMainWindowView

        /// <summary>
        /// Shows the page of the tab and hides the others.
        /// </summary>
        public void ShowTab(MainTabs maintab)
        {
            DashboardView.MakeVisible = MainTabs.Dashboard == maintab;
            LevelUpPage.MakeVisible = MainTabs.LevelUp == maintab;
            ResourcesPage.MakeVisible = MainTabs.Resources == maintab;
            MoreFreeToolsPage.MakeVisible = MainTabs.MoreFreeTools == maintab;
            switch (maintab)
            {
                case MainTabs.LevelUp:
                    LevelUpPage.ReloadPage();
                    break;
                case MainTabs.Resources:
                    ResourcesPage.ReloadPage();
                    break;
                case MainTabs.MoreFreeTools:
                    MoreFreeToolsPage.ReloadPage();
                    break;
            }
        }

        public void ShowWindow()
        {
            Show();
        }

        public void ExitWindow()
        {
            Close();
        }

        public void MinimizeWindow()
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Maximizes the window, or restores it; returns the image that the button shows next.
        /// </summary>
        public string MaximizeWindow(bool isRestore)
        {
            WindowState = isRestore ? WindowState.Normal : WindowState.Maximized;
            return isRestore ? MaximizeImagePath : RestoreImagePath;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Shows the Dashboard and connects: with the dialog, or to the last server where it was saved with auto-connect.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowTab(MainTabs.Dashboard);
            ICommand launchCommand = ((DashboardViewModel)DashboardView.DataContext).LaunchConnectToServerCommand;
            if (launchCommand.CanExecute(null))
            {
                launchCommand.Execute(null);
            }
        }

        private void Header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        #endregion
    }
}
