/*
 * Edits the parameters of a connection and starts it. LoadConnectionParameters fills the fields
 * from the shared HostInformation, decrypting a remembered password. ConnectCommand runs Connect,
 * which first writes the remember and auto-connect choices back to that HostInformation and then
 * asks IConnectToServerModel to connect by SQL Server or Windows authentication. Connect leaves
 * its result in _isConnected. OnConnectCompleted reads it to hide the window or to warn which
 * field is empty, and OnConnectError shows the message of a thrown exception. Cancel asks the
 * model to stop the attempt, then hides the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using NordaRa.Exceptions;
using NordaRa.Helper;
using NordaRa.Interfaces.Models;
using NordaRa.Interfaces.ViewModels;
using NordaRa.Interfaces.Views;
using NordaRa.Models;

namespace NordaRa.ViewModels
{
    /// <summary>
    /// The connect dialog: the server, the authentication and the remembered choices.
    /// </summary>
    public class ConnectToServerViewModel : ViewModelBase, IConnectToServerViewModel
    {
        #region Data Members

        /// <summary>
        /// These strings are both the entries offered in AuthenticationTypes and the values that
        /// IsSqlServerAuthentication compares against, so the list and the comparison stay in step.
        /// </summary>
        private const string _windowsAuthentication = "Windows Authentication";
        private const string _sqlServerAuthentication = "SQL Server Authentication";

        private readonly ObservableCollection<string> _hostNames = new ObservableCollection<string>();
        private readonly List<string> _authenticationTypes = new List<string> { _windowsAuthentication, _sqlServerAuthentication };
        private string _enteredHostName = string.Empty;
        private string _hostNameSelected;
        /// <summary>
        /// Starts on Windows authentication, so IsSqlServerAuthentication is false until the user
        /// changes it.
        /// </summary>
        private string _authenticationTypeSelected = _windowsAuthentication;
        private string _userName = string.Empty;
        private string _password = string.Empty;
        private bool _isRemember;
        private bool _isAutoConnect;
        private bool _isConnected;
        private ICommand _connectCommand;
        private ICommand _cancelCommand;

        #endregion

        #region Properties

        public ObservableCollection<string> HostNames
        {
            get { return _hostNames; }
        }

        public string EnteredHostName
        {
            get { return _enteredHostName; }
            set
            {
                _enteredHostName = value;
                NotifyPropertyChanged("EnteredHostName");
            }
        }

        public string HostNameSelected
        {
            get { return _hostNameSelected; }
            set
            {
                _hostNameSelected = value;
                NotifyPropertyChanged("HostNameSelected");
            }
        }

        /// <summary>
        /// [0] Windows Authentication, [1] SQL Server Authentication.
        /// </summary>
        public List<string> AuthenticationTypes
        {
            get { return _authenticationTypes; }
        }

        public string AuthenticationTypeSelected
        {
            get { return _authenticationTypeSelected; }
            set
            {
                _authenticationTypeSelected = value;
                NotifyPropertyChanged("AuthenticationTypeSelected");
                // IsSqlServerAuthentication is computed from this field, so its change is raised
                // here as well.
                NotifyPropertyChanged("IsSqlServerAuthentication");
            }
        }

        /// <summary>
        /// True for SQL Server authentication, which takes a user name and a password.
        /// </summary>
        public bool IsSqlServerAuthentication
        {
            get { return _sqlServerAuthentication == _authenticationTypeSelected; }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                NotifyPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// The password; the window's password box hands it over.
        /// </summary>
        public string Password
        {
            get { return _password; }
            // Raises no change notification, so a binding that reads Password is not refreshed
            // when LoadConnectionParameters sets it.
            set { _password = value; }
        }

        public bool IsRemember
        {
            get { return _isRemember; }
            set
            {
                _isRemember = value;
                NotifyPropertyChanged("IsRemember");
            }
        }

        public bool IsAutoConnect
        {
            get { return _isAutoConnect; }
            set
            {
                _isAutoConnect = value;
                NotifyPropertyChanged("IsAutoConnect");
            }
        }

        public ICommand ConnectCommand => _connectCommand ?? (_connectCommand = new AsyncRelayCommand(Connect, null, OnConnectCompleted, OnConnectError));
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(Cancel));

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the dialog from the remembered servers and the last connection's parameters.
        /// </summary>
        public void LoadConnectionParameters()
        {
            HostInformation hostInfo = MelretroAppContainer.ResolveInstance<HostInformation>();
            // Cleared first, so calling LoadConnectionParameters again does not list the servers
            // twice.
            HostNames.Clear();
            foreach (string server in hostInfo.ConnectedServers)
            {
                HostNames.Add(server);
            }
            ConnectionInfo parameters = hostInfo.ConnectionParameters;
            // Both fields get the same value, and a null server name becomes an empty string.
            EnteredHostName = HostNameSelected = parameters.ServerName ?? string.Empty;
            // Any AuthType other than SQLServer selects the Windows entry at index 0.
            AuthenticationTypeSelected = AuthenticationType.SQLServer == parameters.AuthType ? AuthenticationTypes[1] : AuthenticationTypes[0];
            UserName = parameters.UserName ?? string.Empty;
            IsRemember = parameters.RememberMe;
            IsAutoConnect = parameters.IsAutoConnected;
            // A remembered password is restored only when RememberMe is set; an empty
            // EncryptedString decrypts to an empty string.
            Password = parameters.RememberMe ? CryptoHelper.Decrypt(parameters.EncryptedString) : string.Empty;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Stores the choices, then connects (on the command's worker thread).
        /// </summary>
        private void Connect(object obj)
        {
            HostInformation hostInfo = MelretroAppContainer.ResolveInstance<HostInformation>();
            hostInfo.IsAutoConnected = IsAutoConnect;
            hostInfo.ConnectionParameters.IsAutoConnected = IsAutoConnect;
            hostInfo.ConnectionParameters.RememberMe = IsRemember;
            // Stored before the attempt, so the choices are kept even if the connection fails.
            // Turning Remember off clears any password stored before.
            hostInfo.ConnectionParameters.EncryptedString = IsRemember ? CryptoHelper.Encrypt(Password) : string.Empty;
            IConnectToServerModel model = MelretroAppContainer.ResolveInstance<IConnectToServerModel>();
            try
            {
                // The SQL Server overload takes the user name and password; the Windows overload
                // takes only the server. OnConnectCompleted reads the result from here.
                _isConnected = IsSqlServerAuthentication
                    ? model.Connect(UserName, Password, EnteredHostName, AuthenticationType.SQLServer)
                    : model.Connect(EnteredHostName, AuthenticationType.Windows, ProfilingStatus.InProgress);
            }
            catch (Exception ex)
            {
                // Reset, so a success from an earlier attempt is not reported after a failure.
                _isConnected = false;
                // GetBaseException takes the innermost exception, so the message shown is that of
                // the root cause, and the original stays as the inner exception.
                throw new ConnectToServerException(ex.GetBaseException().Message, ex);
            }
        }

        /// <summary>
        /// Hides the dialog once connected; else says what is missing.
        /// </summary>
        private void OnConnectCompleted(object obj)
        {
            if (_isConnected)
            {
                MelretroAppContainer.ResolveInstance<IConnectToServer>().HideWindow();
                return;
            }
            // Checks run in order: the server, then the user name, then the password. For example,
            // with server "DB01" and user "sa" filled in, a failed connect shows "Enter a
            // password.".
            string missing = string.IsNullOrEmpty(EnteredHostName) ? "Enter the name of a server."
                : string.IsNullOrEmpty(UserName) ? "Enter a user name."
                : "Enter a password.";
            MelretroAppContainer.ResolveInstance<IMelretroMessageBox>().ShowWindow(missing, MelretroMessageBoxIcon.Warning);
        }

        private void OnConnectError(Exception ex)
        {
            MelretroAppContainer.ResolveInstance<IMelretroMessageBox>().ShowWindow(ex.Message, MelretroMessageBoxIcon.Error);
        }

        private void Cancel(object obj)
        {
            // The model cancels the attempt before the window is hidden.
            MelretroAppContainer.ResolveInstance<IConnectToServerModel>().CancelConnectToInstance();
            MelretroAppContainer.ResolveInstance<IConnectToServer>().HideWindow();
        }

        #endregion
    }
}
