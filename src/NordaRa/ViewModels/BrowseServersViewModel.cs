/*
 * Lists the instances of SQL Server found on the network and lets the user pick one.
 * PopulateHostNames asks SqlDataSourceEnumerator for the instances and builds one display name per
 * instance; if the search throws, it logs the error and lists none. The list is then assigned
 * through ViewContext on the window's thread, and the IBrowseServers view is told the search has
 * ended. OKCommand can run only while a machine is selected, and it hides the dialog through the
 * view the container resolves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Sql;
using System.Threading;
using System.Windows.Input;
using NordaRa.Helper;
using NordaRa.Interfaces.ViewModels;
using NordaRa.Interfaces.Views;
using NordaRa.Models;
using TracerX;

namespace NordaRa.ViewModels
{
    /// <summary>
    /// The server browser: the instances of SQL Server found on the network.
    /// </summary>
    public class BrowseServersViewModel : ViewModelBase, IBrowseServersViewModel
    {
        #region Data Members

        /// <summary>
        /// Captured from the thread that creates the view model; PopulateHostNames sends through
        /// it, so it must be set before that call if the creating thread has no context.
        /// </summary>
        private SynchronizationContext _viewContext = SynchronizationContext.Current;
        private string _initialText;
        private ObservableCollection<HostMachineInfo> _machineNames = new ObservableCollection<HostMachineInfo>();
        private HostMachineInfo _selectedMachineName;
        private bool _isEnterKeyPressed;
        private ICommand _okCommand;

        #endregion

        #region Properties

        /// <summary>
        /// The context of the window's thread.
        /// </summary>
        public SynchronizationContext ViewContext
        {
            get { return _viewContext; }
            set { _viewContext = value; }
        }

        public string InitialText
        {
            get { return _initialText; }
            set
            {
                _initialText = value;
                NotifyPropertyChanged("InitialText");
            }
        }

        public ObservableCollection<HostMachineInfo> MachineNames
        {
            get { return _machineNames; }
            set
            {
                _machineNames = value;
                NotifyPropertyChanged("MachineNames");
            }
        }

        public HostMachineInfo SelectedMachineName
        {
            get { return _selectedMachineName; }
            set
            {
                _selectedMachineName = value;
                NotifyPropertyChanged("SelectedMachineName");
            }
        }

        public bool IsEnterKeyPressed
        {
            get { return _isEnterKeyPressed; }
            set { _isEnterKeyPressed = value; }
        }

        /// <summary>
        /// Closes the dialog once a server is selected.
        /// </summary>
        public ICommand OKCommand => _okCommand ?? (_okCommand = new RelayCommand(
            x => MelretroAppContainer.ResolveInstance<IBrowseServers>().HideDailog(),
            x => SelectedMachineName != null));

        #endregion

        #region Public Methods

        /// <summary>
        /// Lists the instances found on the network (run on the window's search thread).
        /// </summary>
        public void PopulateHostNames()
        {
            // Clearing the selection first makes OKCommand's condition false while the search
            // runs.
            SelectedMachineName = null;
            List<HostMachineInfo> machines = new List<HostMachineInfo>();
            try
            {
                foreach (DataRow source in SqlDataSourceEnumerator.Instance.GetDataSources().Rows)
                {
                    // A null InstanceName gives DBNull, whose ToString is empty, so a default
                    // instance shows as the bare server name: ServerName "DB01" with InstanceName
                    // "SALES" gives "DB01\SALES", and with no instance name it gives "DB01".
                    string instanceName = source["InstanceName"].ToString();
                    machines.Add(new HostMachineInfo
                    {
                        MachineName = string.IsNullOrEmpty(instanceName)
                            ? source["ServerName"].ToString()
                            : source["ServerName"] + "\\" + instanceName
                    });
                }
            }
            catch (Exception ex)
            {
                MelretroAppContainer.ResolveInstance<Logger>().Error("Browse servers failed " + ex.Message);
                // Drops the entries added before the failure, so the list ends up empty rather
                // than partial.
                machines.Clear();
            }
            // Send blocks until the assignment has run on the window's thread, and one new
            // collection replaces the old one, so bindings see a single MachineNames change.
            ViewContext.Send(x => MachineNames = new ObservableCollection<HostMachineInfo>(machines), null);
            // Reached after both success and failure, and only after Send has returned, so the
            // list is already in place when the view hears the search is done.
            MelretroAppContainer.ResolveInstance<IBrowseServers>().ProcessCompleted();
        }

        #endregion
    }
}
