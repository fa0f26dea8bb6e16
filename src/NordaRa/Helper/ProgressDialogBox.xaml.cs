using System;
using System.ComponentModel;
using System.Windows;
using NordaRa.Models;
using NordaRa.ViewModels;

namespace NordaRa.Helper
{
    /// <summary>
    /// Shows that a column profile is in progress, and the messages of the table profile,
    /// the export and the Profile button. The container keeps one instance: closing it hides it.
    /// </summary>
    public partial class ProgressDialogBox : Window
    {
        /// <summary>
        /// What the dialog shows.
        /// </summary>
        public enum Views
        {
            TableProfile,
            ColumnProfile,
            Export,
            NoProfiledColumns,
            NoRowMessage
        }

        #region Data Members

        /// <summary>
        /// The message of the exception that ended the last column profile.
        /// </summary>
        public static string exceptionMessage;

        private DashboardViewModel _dashboardViewModel;
        private Views _view;
        private bool _havePermissionForProfiling = true;

        #endregion

        public ProgressDialogBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// False once the table profile has failed for want of the VIEW SERVER STATE permission.
        /// </summary>
        public bool HavePermissionForProfiling
        {
            get { return _havePermissionForProfiling; }
            set { _havePermissionForProfiling = value; }
        }

        #region Public Methods

        /// <summary>
        /// Shows the dialog for the view.
        /// </summary>
        /// <param name="dashboardViewModel">The view model whose profile the ColumnProfile view follows.</param>
        /// <param name="showModal">Whether to wait until the dialog is closed.</param>
        /// <param name="message">The message of the TableProfile and Export views.</param>
        /// <param name="topMost">Whether the dialog stays above other windows.</param>
        /// <param name="owner">The owner window, or null.</param>
        /// <param name="view">What to show.</param>
        public void Show(DashboardViewModel dashboardViewModel, bool showModal, string message, bool topMost, Window owner, Views view)
        {
            if (dashboardViewModel != null && _dashboardViewModel == null)
            {
                _dashboardViewModel = dashboardViewModel;
                _dashboardViewModel.PropertyChanged += DashboardViewModel_PropertyChanged;
            }
            _view = view;
            switch (view)
            {
                case Views.ColumnProfile:
                    message = "Profiling the table. This may take a while on large tables.";
                    break;
                case Views.TableProfile:
                    if (!HavePermissionForProfiling)
                    {
                        message = "The login does not have the permission (VIEW SERVER STATE) to profile this table.";
                        HavePermissionForProfiling = true;
                    }
                    break;
                case Views.NoProfiledColumns:
                    message = "The table has no columns of the selected data types.";
                    break;
                case Views.NoRowMessage:
                    message = "The table has no rows.";
                    break;
            }
            SetContent(message, Views.ColumnProfile == view);
            Owner = owner;
            Topmost = topMost;
            Hide();
            if (showModal)
            {
                ShowDialog();
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// Hides the dialog.
        /// </summary>
        public void HideWindow()
        {
            Hide();
        }

        /// <summary>
        /// Hides the dialog, so that the same instance can be shown again.
        /// </summary>
        public new void Close()
        {
            Hide();
        }

        #endregion

        #region Private Methods

        private void SetContent(string message, bool inProgress)
        {
            MessageText.Text = message;
            ProgressIndicator.Visibility = inProgress ? Visibility.Visible : Visibility.Collapsed;
            CancelButton.Visibility = inProgress ? Visibility.Visible : Visibility.Collapsed;
            OkButton.Visibility = inProgress ? Visibility.Collapsed : Visibility.Visible;
        }

        private void DashboardViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("ProfilingStatus" != e.PropertyName)
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Views.ColumnProfile != _view)
                {
                    return;
                }
                if (ProfilingStatus.Exception == _dashboardViewModel.ProfilingStatus)
                {
                    SetContent(exceptionMessage, false);
                }
                else if (ProfilingStatus.LostConnection == _dashboardViewModel.ProfilingStatus)
                {
                    SetContent("The connection to the server was lost.", false);
                }
            }));
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _dashboardViewModel.CancelProfile();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        #endregion
    }
}
