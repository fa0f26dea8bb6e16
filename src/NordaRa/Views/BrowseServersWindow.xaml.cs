/*
 * Shows a modal dialog listing SQL Server machines that the view model finds on a background
 * thread, and returns the chosen machine name or null. The constructor binds the view model and
 * prepares the worker, Window_Loaded gives the view model the UI synchronization context, and
 * ShowBrowseServers starts the worker and blocks in ShowDialog. ProcessCompleted and HideDailog
 * queue their work on the dispatcher, so either may be called from the worker thread.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using NordaRa.Interfaces.Views;
using NordaRa.Interfaces.ViewModels;
using TracerX;
using NordaRa.Helper;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Threading;

namespace NordaRa.Views
{
    /// <summary>
    /// Interaction logic for BrowseServersWindow.xaml
    /// </summary>
    public partial class BrowseServersWindow : Window, IBrowseServers
    {        
        IBrowseServersViewModel _iBrowseServersViewModel = null;
        readonly Thread _task;
        public BrowseServersWindow()
        {
            InitializeComponent();
            _iBrowseServersViewModel = MelretroAppContainer.ResolveInstance(typeof(IBrowseServersViewModel)) 
                as IBrowseServersViewModel;
            this.DataContext = _iBrowseServersViewModel;
            this.Hide();
            Mouse.OverrideCursor = Cursors.Wait;

            // The thread is only created here and ShowBrowseServers starts it; a Thread can be
            // started once, so each window serves a single call.
            _task = new Thread(() => _iBrowseServersViewModel.PopulateHostNames());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_iBrowseServersViewModel != null)
            {
                // This runs on the UI thread, so Invoke executes synchronously and hands the view
                // model that thread's synchronization context.
                _iBrowseServersViewModel.ViewContext = this.Dispatcher.Invoke(() => SynchronizationContext.Current);
            }
        }

        public string ShowBrowseServers()
        {
            _iBrowseServersViewModel.InitialText = "Loading...";
            _task.Start();
            // ShowDialog blocks until the window closes, so the selection is read only after
            // HideDailog or another close.
            this.ShowDialog();
            return _iBrowseServersViewModel.SelectedMachineName != null 
                ? _iBrowseServersViewModel.SelectedMachineName.MachineName
                : null;
        }

        /// <summary>
        /// Hides and closes the browse dialog and stops the search thread
        /// </summary>
        public void HideDailog()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Restores the cursor that the constructor set to Wait for the whole application.
                Mouse.OverrideCursor = Cursors.Arrow;
                this.Hide();
                this.Close();
                try
                {
                    // Stops the search if it is still filling the list; any exception from the
                    // abort is swallowed.
                    if (_task.IsAlive)
                    {
                        _task.Abort();
                    }
                }
                catch
                {
                }
            }));
        }

        /// <summary>
        /// CallBack function that will be invoked from the viewmodel
        /// when the BrowseDialog job is finished.
        /// </summary>
        public void ProcessCompleted()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Arrow;
                OkButton.IsEnabled = true;
                // A non-null but empty list swaps the grid for a message; a null list leaves the
                // grid shown.
                if (_iBrowseServersViewModel.MachineNames != null && _iBrowseServersViewModel.MachineNames.Count == 0)
                {
                    serverListDataGrid.Visibility = System.Windows.Visibility.Hidden;
                    NoInstanceMessage.Visibility = System.Windows.Visibility.Visible;
                    NoInstanceMessage.Text = "No instance of SQL Server found on the local area network.";
                }
                // Sorting by MachineName is skipped for zero or one row, since there is nothing to
                // order.
                if (serverListDataGrid.Items != null && serverListDataGrid.Items.Count > 1)
                    this.serverListDataGrid.Items.SortDescriptions.Add(new SortDescription("MachineName", ListSortDirection.Ascending));
            }));
        }

        private void btn_CloseBrowseServers_Click(object sender, RoutedEventArgs e)
        {
            this.HideDailog();
        }

        private void SelectServerInstance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter marks the key press for the view model and closes the dialog only when OK can
            // run; any other key clears the flag.
            if (e.Key == Key.Return)
            {
                ((IBrowseServersViewModel)this.DataContext).IsEnterKeyPressed = true;
                if (((IBrowseServersViewModel)this.DataContext).OKCommand.CanExecute(null))
                {
                    this.HideDailog();
                }
            }
            else
            {
                ((IBrowseServersViewModel)this.DataContext).IsEnterKeyPressed = false;
            }
        }
    }
}
