using System.ComponentModel;
using System.Windows;
using NordaRa.Helper;
using NordaRa.Interfaces.ViewModels;
using NordaRa.Interfaces.Views;
using NordaRa.ViewModels;

namespace NordaRa.Views
{
    /// <summary>
    /// The connect dialog. Closing it with its own X hides it, so that it can be shown again.
    /// </summary>
    public partial class ConnectToServerWindow : Window, IConnectToServer
    {
        private readonly ConnectToServerViewModel _viewModel;
        private bool _isClosing = false;

        public ConnectToServerWindow()
        {
            InitializeComponent();
            _viewModel = (ConnectToServerViewModel)MelretroAppContainer.ResolveInstance<IConnectToServerViewModel>();
            DataContext = _viewModel;
        }

        #region IConnectToServer

        /// <summary>
        /// True while the dialog is shown.
        /// </summary>
        public bool IsConnectToServerLaunched
        {
            get { return IsVisible; }
        }

        /// <summary>
        /// Shows the dialog, started from the last connection's parameters.
        /// </summary>
        public void ShowWindow()
        {
            _viewModel.LoadConnectionParameters();
            PasswordInput.Password = _viewModel.Password;
            Owner = Application.Current.MainWindow;
            Show();
            Activate();
        }

        public void HideWindow()
        {
            Hide();
        }

        public void CloseWindow()
        {
            _isClosing = true;
            Close();
        }

        #endregion

        #region Event Handlers

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!_isClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void PasswordInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _viewModel.Password = PasswordInput.Password;
        }

        /// <summary>
        /// Lets the user pick a server from the instances found on the network.
        /// </summary>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            BrowseServersWindow browseServers = new BrowseServersWindow();
            MelretroAppContainer.RegisterInstance(typeof(IBrowseServers), browseServers);
            string serverName = browseServers.ShowBrowseServers();
            if (!string.IsNullOrEmpty(serverName))
            {
                _viewModel.EnteredHostName = serverName;
            }
        }

        #endregion
    }
}
