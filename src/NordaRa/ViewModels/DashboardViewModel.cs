/*
 * Holds the dashboard's state and commands: it tracks the SQL Server connection status, loads the
 * database and table lists, and runs column profiling with chosen type groups and per-type
 * thresholds. The connect-to-server model's OnConneting and OnConnetionComplete events drive the
 * status text and the host bookkeeping, and they start a background thread that fetches databases.
 * LaunchConnectToServerUI takes one of three paths: it auto-fills and runs the connect view model,
 * it shows the connect window, or, after a disconnect, it aborts the tracked fetch threads and
 * reloads. Profiling starts when ProfilingStatus is assigned InProgress. The class's own
 * PropertyChanged handler then runs ExecuteProfile through an AsyncRelayCommand, and its callbacks
 * move ProfilingStatus to Success, Interrupted, Cancelled, LostConnection or Exception.
 * Dependencies come from the application container, and the connection handlers are detached when
 * that container raises OnDispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NordaRa.Helper;
using NordaRa.Interfaces.Models;
using NordaRa.Interfaces.ViewModels;
using NordaRa.Interfaces.Views;
using NordaRa.Models;
using TracerX;

namespace NordaRa.ViewModels
{
    /// <summary>
    /// Bindable dashboard state. Most properties raise NotifyPropertyChanged from ViewModelBase,
    /// which the class also listens to itself. The threshold, variance and record-count setters
    /// raise no notification.
    /// </summary>
    public class DashboardViewModel : ViewModelBase, IDashboardViewModel
    {
        #region Data Members

        /// <summary>
        /// Filled from SynchronizationContext.Current in InitComponent, so it holds the context of
        /// whichever thread built the view model.
        /// </summary>
        private SynchronizationContext _viewContext;
        private IDashboardModel _dashboardModel;
        private string _serverConnectionStatus;
        private ICommand _launchConnectToServerCommand;

        #region Server Connection Message Variables

        /// <summary>
        /// Status texts for ServerConnectionStatus. CanLaunchCondition and LaunchCondition compare
        /// the status against _connecting, so that exact text also serves as the marker of a
        /// connect in progress.
        /// </summary>
        public const string _notConnected = "Not connected to an instance of SQL Server.";
        public const string _connecting = "Connecting…";
        public const string _connectionFailed = " Failed connection to an instance of SQL Server.";
        public const string _connected = "Connected to the instance";
        public const string _lostConnection = "Lost connection to";
        public const string _connect = "Connect";
        public const string _disconnect = "Disconnected";
        /// <summary>
        /// Checked by CanLaunchCondition, LaunchCondition and the auto-connect branch. The manual
        /// branch of LaunchConnectToServerUI sets it back to false after showing the connect
        /// window.
        /// </summary>
        private bool _isConnectInProgress = false;
        private IConnectToServer _connectToServerHandler;
        private IConnectToServerModel _connectToServerModel;
        /// <summary>
        /// Shared host record. It is resolved in InitComponent or HostInfo and replaced by the
        /// HostInformation passed to OnConnetionComplete on a successful connect. It carries the
        /// connected server names, the saved ConnectionInfo entries, the current
        /// ConnectionParameters and LastConnectedServer.
        /// </summary>
        private HostInformation _hostInformation;
        private Logger _log;
        /// <summary>
        /// Created and stopped in InitComponent, then stopped and disposed again in app_OnDispose.
        /// </summary>
        private System.Timers.Timer _timer;
        private bool _isUpdateGoingOn;
        private bool _isRefreshGoingOn;
        private string _connectContent;
        private string _disconnectContent;
        private string _instancedetailtext;
        private string _tooltipContent;
        private bool _isprogressactive;
        private bool _isConnectEnable;

        #endregion

        private string _serverName;
        private ObservableCollection<DataProfilerProperties> dataProfilerProperties;
        private ObservableCollection<ColumnValueDistributionProperties> columnValueDistributionProperties;
        private ObservableCollection<TableProfileProperties> tableProfileProperties;
        private DataTable profileData;
        /// <summary>
        /// Set by DisconnectServerUI. Once it is true, LaunchConnectToServerUI takes the reload
        /// branch instead of prompting for a connection. Nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool issourceupdated = false;
        private DataTable datatBaseList;
        private DataTable tableList;
        private string selectedDataBase;
        private string selectedTableWithSchema;
        private string selectedTable;
        private string tableSchema;
        private string _applyChangeStatus;
        private string _executeCommandStatus;
        private ICommand _launchCommand;
        /// <summary>
        /// The field starts at InProgress, but a run begins only when the ProfilingStatus setter
        /// raises its notification. The setter does not compare the old and new values, so
        /// assigning InProgress again starts another run.
        /// </summary>
        ProfilingStatus profilingStatus = ProfilingStatus.InProgress;
        private ICommand _requestToNavigate;
        // DataProfilerProperties
        private bool includeText = true;
        /// <summary>
        /// Type-group switches. Convert.ToInt16 turns each one into 0 or 1 before it goes to the
        /// model; for example, IncludeText true is sent as 1.
        /// </summary>
        private bool includeNumeric = true;
        private bool includeLargeObj = false;
        private bool includeDate = true;
        private bool includeProfileColumnValueDistribution = false;
        /// <summary>
        /// Profiling limits passed straight to FetchColumnProfile. DistinctValueMinimun is an int;
        /// the null, variance and record-count limits are decimals.
        /// </summary>
        private int distinctValueMinimun = 200;
        private decimal noOfNulls = 90m;
        private decimal varianceOfOtherDataType = 2m;
        private decimal noOfRecOfThreshold = 50m;

        #region Thresholds

        // Thresholds
        private decimal charValue = 80m;
        /// <summary>
        /// Per-data-type thresholds, each defaulting to 80. ExecuteProfile passes them in the
        /// model's parameter order, not the order in which they are declared here.
        /// </summary>
        private decimal varcharValue = 80m;
        private decimal ncharValue = 80m;
        private decimal nvarcharValue = 80m;
        private decimal bitValue = 80m;
        private decimal binaryValue = 80m;
        private decimal varbinaryValue = 80m;

        private decimal varcharMaxValue = 80m;
        private decimal textValue = 80m;

        private decimal nvarcharMaxValue = 80m;
        private decimal ntextValue = 80m;

        private decimal varbinaryMaxValue = 80m;
        private decimal imageValue = 80m;

        private decimal xmlValue = 80m;
        private decimal tinyIntValue = 80m;
        private decimal smallIntValue = 80m;
        private decimal intValue = 80m;
        private decimal bigIntValue = 80m;
        private decimal decimalOrNumericValue = 80m;
        private decimal numericValue = 80m;
        private decimal smallMoneyValue = 80m;
        private decimal moneyValue = 80m;
        private decimal floatValue = 80m;
        private decimal realValue = 80m;
        private decimal dateTimeValue = 80m;
        private decimal dateTime2Value = 80m;
        private decimal smallDateTimeValue = 80m;
        private decimal dateValue = 80m;
        private decimal timeValue = 80m;
        private decimal dateTimeOffSetValue = 80m;

        #endregion

        private ObservableCollection<DataProfilerProperties> dataProfilerResults;
        private IDashboardView _dashboardView;
        /// <summary>
        /// The most recent fetch thread started by StartUpdatingUI; that thread is also kept in
        /// CurrentThreadList.
        /// </summary>
        private Thread _task;
        private string _statusText;
        private bool _isDashboardEnabled = true;
        private bool isdraged = false;
        public bool IsDashboardEnabled
        {
            get { return _isDashboardEnabled; }
            set
            {
                _isDashboardEnabled = value;
                NotifyPropertyChanged("IsDashboardEnabled");
            }
        }

        private DataGridLength _dataGridColWidth;
        private Dictionary<string, object> Commands = new Dictionary<string, object>();
        private string selecteddb = string.Empty;
        /// <summary>
        /// Holds every thread started by StartUpdatingUI. Entries are not removed when a thread
        /// ends. The reload branch of LaunchConnectToServerUI aborts every entry and clears the
        /// list.
        /// </summary>
        private List<Thread> CurrentThreadList = new List<Thread>();
        public bool IsDraged
        {
            get { return isdraged; }
            set
            {
                isdraged = value;
                NotifyPropertyChanged("IsDraged");
            }
        }

        #endregion

        #region Properties
        public string ApplyChangeStatus
        {
            get { return _applyChangeStatus; }
            set
            {
                _applyChangeStatus = value;
                NotifyPropertyChanged("ApplyChangeStatus");
            }
        }
       
        public string StatusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                NotifyPropertyChanged("StatusText");
            }
        }

        public string ExecuteCommandStatus
        {
            get { return _executeCommandStatus; }
            set
            {
                _executeCommandStatus = value;
                NotifyPropertyChanged("ExecuteCommandStatus");
            }
        }

        

        /// <summary>
        /// ExecuteProfile replaces the whole collection on each run, so bindings receive new
        /// results through this setter's notification.
        /// </summary>
        public ObservableCollection<DataProfilerProperties> DataProfilerProperties
        {
            get
            {
                return dataProfilerProperties;
            }

            set
            {
                dataProfilerProperties = value;
                NotifyPropertyChanged("DataProfilerProperties");
            }
        }

        /// <summary>
        /// Replaced only when the model exposes a non-null distribution list, so a run that yields
        /// none leaves the previous run's rows in place.
        /// </summary>
        public ObservableCollection<ColumnValueDistributionProperties> ColumnValueDistributionProperties
        {
            get
            {
                return columnValueDistributionProperties;
            }

            set
            {
                columnValueDistributionProperties = value;
                NotifyPropertyChanged("ColumnValueDistributionProperties");
            }
        }

        public ObservableCollection<TableProfileProperties> TableProfileProperties
        {
            get
            {
                return tableProfileProperties;
            }

            set
            {
                tableProfileProperties = value;
                NotifyPropertyChanged("TableProfileProperties");
            }
        }

        public DataTable DataBaseList
        {
            get { return datatBaseList; }
            set
            {
                datatBaseList = value;
                NotifyPropertyChanged("DataBaseList");
            }
        }

        /// <summary>
        /// FetchDataTables reads it through the property and the profiling calls read the backing
        /// field; both see the same value.
        /// </summary>
        public string SelectedDataBase
        {
            get { return selectedDataBase; }
            set
            {
                selectedDataBase = value;
                NotifyPropertyChanged("SelectedDataBase");
            }
        }

        /// <summary>
        /// Sent to the model together with TableSchema as separate table and schema arguments.
        /// </summary>
        public string SelectedTable
        {
            get { return selectedTable; }
            set
            {
                selectedTable = value;
                NotifyPropertyChanged("SelectedTable");
            }
        }

        public string SelectedTableWithSchema
        {
            get { return selectedTableWithSchema; }
            set
            {
                selectedTableWithSchema = value;
                NotifyPropertyChanged("SelectedTableWithSchema");
            }
        }

        public string TableSchema
        {
            get { return tableSchema; }
            set
            {
                tableSchema = value;
                NotifyPropertyChanged("TableSchema");
            }
        }

        /// <summary>
        /// Assigning this property has effects. InProgress starts a profiling run and
        /// LostConnection rewrites the connection status, both through
        /// DashboardViewModel_PropertyChanged. The profiling callbacks in this class also assign
        /// it, which re-enters that handler.
        /// </summary>
        public ProfilingStatus ProfilingStatus
        {
            get
            {
                return profilingStatus;
            }

            set
            {
                profilingStatus = value;
                NotifyPropertyChanged("ProfilingStatus");
            }
        }

        public DataTable TableList
        {
            get { return tableList; }
            set
            {
                tableList = value;
                NotifyPropertyChanged("TableList");
            }
        }

        public bool IncludeText
        {
            get { return includeText; }
            set
            {
                includeText = value;
                NotifyPropertyChanged("IncludeText");
            }
        }

        public bool IncludeNumeric
        {
            get { return includeNumeric; }
            set
            {
                includeNumeric = value;
                NotifyPropertyChanged("IncludeNumeric");
            }
        }

        public bool IncludeLargeObjects
        {
            get { return includeLargeObj; }
            set
            {
                includeLargeObj = value;
                NotifyPropertyChanged("IncludeLargeObjects");
            }
        }

        public bool IncludeDate
        {
            get { return includeDate; }
            set
            {
                includeDate = value;
                NotifyPropertyChanged("IncludeDate");
            }
        }

        public bool IncludeProfileColumnValueDistribution
        {
            get { return includeProfileColumnValueDistribution; }
            set
            {
                includeProfileColumnValueDistribution = value;
                NotifyPropertyChanged("IncludeProfileColumnValueDistribution");
            }
        }

        public int DistinctValueMinimun
        {
            get { return distinctValueMinimun; }
            set
            {
                distinctValueMinimun = value;
                NotifyPropertyChanged("DistinctValueMinimun");
            }
        }

        public decimal NoOfNulls
        {
            get { return noOfNulls; }
            set
            {
                noOfNulls = value;
                NotifyPropertyChanged("NoOfNulls");
            }
        }

        /// <summary>
        /// No change notification, so a value set from code does not reach bound controls.
        /// </summary>
        public decimal VarianceOfOther
        {
            get { return varianceOfOtherDataType; }
            set
            {
                varianceOfOtherDataType = value;
            }
        }

        public decimal NoOfRecOfThreshold
        {
            get { return noOfRecOfThreshold; }
            set
            {
                noOfRecOfThreshold = value;
            }
        }

        // Thresholds
        public decimal CharValue
        {
            get { return charValue; }
            set
            {
                charValue = value;
            }
        }

        public decimal VarcharValue
        {
            get { return varcharValue; }
            set
            {
                varcharValue = value;
            }
        }

        public decimal NcharValue
        {
            get { return ncharValue; }
            set
            {
                ncharValue = value;
            }
        }

        public decimal NvarcharValue
        {
            get { return nvarcharValue; }
            set
            {
                nvarcharValue = value;
            }
        }

        public decimal BitValue
        {
            get { return bitValue; }
            set
            {
                bitValue = value;
            }
        }

        public decimal BinaryValue
        {
            get { return binaryValue; }
            set
            {
                binaryValue = value;
            }
        }

        public decimal VarbinaryValue
        {
            get { return varbinaryValue; }
            set
            {
                varbinaryValue = value;
            }
        }


        public decimal VarcharMaxValue
        {
            get { return varcharMaxValue; }
            set
            {
                varcharMaxValue = value;
            }
        }

        public decimal TextValue
        {
            get { return textValue; }
            set
            {
                textValue = value;
            }
        }

        public decimal NvarcharMaxValue
        {
            get { return nvarcharMaxValue; }
            set
            {
                nvarcharMaxValue = value;
            }
        }

        public decimal NtextValue
        {
            get { return ntextValue; }
            set
            {
                ntextValue = value;
            }
        }

        public decimal VarbinaryMaxValue
        {
            get { return varbinaryMaxValue; }
            set
            {
                varbinaryMaxValue = value;
            }
        }

        public decimal ImageValue
        {
            get { return imageValue; }
            set
            {
                imageValue = value;
            }
        }

        public decimal XmlValue
        {
            get { return xmlValue; }
            set
            {
                xmlValue = value;
            }
        }

        public decimal TinyIntValue
        {
            get { return tinyIntValue; }
            set
            {
                tinyIntValue = value;
            }
        }

        public decimal SmallIntValue
        {
            get { return smallIntValue; }
            set
            {
                smallIntValue = value;
            }
        }

        public decimal IntValue
        {
            get { return intValue; }
            set
            {
                intValue = value;
            }
        }

        public decimal BigIntValue
        {
            get { return bigIntValue; }
            set
            {
                bigIntValue = value;
            }
        }

        public decimal DecimalOrNumericValue
        {
            get { return decimalOrNumericValue; }
            set
            {
                decimalOrNumericValue = value;
            }
        }

        public decimal NumericValue
        {
            get { return numericValue; }
            set
            {
                numericValue = value;
            }
        }

        public decimal SmallMoneyValue
        {
            get { return smallMoneyValue; }
            set
            {
                smallMoneyValue = value;
            }
        }

        public decimal MoneyValue
        {
            get { return moneyValue; }
            set
            {
                moneyValue = value;
            }
        }

        public decimal FloatValue
        {
            get { return floatValue; }
            set
            {
                floatValue = value;
            }
        }

        public decimal RealValue
        {
            get { return realValue; }
            set
            {
                realValue = value;
            }
        }

        public decimal DateTimeValue
        {
            get { return dateTimeValue; }
            set
            {
                dateTimeValue = value;
            }
        }

        public decimal DateTime2Value
        {
            get { return dateTime2Value; }
            set
            {
                dateTime2Value = value;
            }
        }

        public decimal SmallDateTimeValue
        {
            get { return smallDateTimeValue; }
            set
            {
                smallDateTimeValue = value;
            }
        }

        public decimal DateValue
        {
            get { return dateValue; }
            set
            {
                dateValue = value;
            }
        }

        public decimal TimeValue
        {
            get { return timeValue; }
            set
            {
                timeValue = value;
            }
        }

        public decimal DateTimeOffSetValue
        {
            get { return dateTimeOffSetValue; }
            set
            {
                dateTimeOffSetValue = value;
            }
        }

        public DataGridLength DataGridColWidth
        {
            get { return _dataGridColWidth; }
            set
            {
                _dataGridColWidth = value;
                NotifyPropertyChanged("DataGridColWidth");
            }
        }
        public string TooltipContent
        {
            get
            {
                return _tooltipContent;
            }

            set
            {
                _tooltipContent = value;
                NotifyPropertyChanged("TooltipContent");
            }
        }

        public string ConnectContent
        {
            get
            {
                return _connectContent;
            }
            set
            {
                _connectContent = value;
                NotifyPropertyChanged("ConnectContent");
            }
        }

        /// <summary>
        /// OnConnetionComplete writes "Disconnected from &lt;server&gt;." through the field. This
        /// setter raises no notification.
        /// </summary>
        public string DisconnectContent
        {
            get
            {
                return _disconnectContent;
            }
            set
            {
                _disconnectContent = value;
            }
        }

        public bool IsSpecialCondition { get; set; }
        public string InstanceDetailText
        {
            get
            {
                return _instancedetailtext;
            }
            set
            {
                _instancedetailtext = value;
                NotifyPropertyChanged("InstanceDetailText");
            }
        }

        public bool IsUpdateGoingOn
        {
            get
            {
                return _isUpdateGoingOn;
            }
            set
            {
                _isUpdateGoingOn = value;
                NotifyPropertyChanged("IsUpdateGoingOn");
            }
        }
        public bool IsRefreshGoingOn
        {
            get
            {
                return _isRefreshGoingOn;
            }
            set
            {
                _isRefreshGoingOn = value;
                NotifyPropertyChanged("IsRefreshGoingOn");
            }
        }
        public bool IsProgressActive
        {
            get
            {
                return _isprogressactive;
            }
            set
            {
                _isprogressactive = value;
                NotifyPropertyChanged("IsProgressActive");
            }
        }

        public string ServerName
        {
            get
            {
                return _serverName;
            }
            set
            {
                _serverName = value;
                NotifyPropertyChanged("ServerName");
            }
        }

        /// <summary>
        /// This is command handles Connect UI
        /// </summary>
        public ICommand LaunchConnectToServerCommand => _launchConnectToServerCommand ?? (_launchConnectToServerCommand = new RelayCommand(LaunchConnectToServerUI, CanLaunchCondition));
        /// <summary>
        /// A second RelayCommand, cached separately, with the same handler and condition as
        /// LaunchConnectToServerCommand. Each command is created on its first read.
        /// </summary>
        public ICommand LaunchCommand => _launchCommand ?? (_launchCommand = new RelayCommand(LaunchConnectToServerUI, CanLaunchCondition));

        /// <summary>
        /// Connection Command Execute Condition
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>true if connection is not persisting ,otherwise false</returns>
        private bool CanLaunchCondition(object obj)
        {
            // Example: once OnConnecting has set the status to the connecting text, this returns
            // false. When OnConnetionComplete replaces that text, it returns true again, provided
            // _isConnectInProgress is false.
            return ServerConnectionStatus != _connecting && !_isConnectInProgress;
        }


        /// <summary>
        /// This field gets latest synchronousCpntext
        /// </summary>
        public SynchronizationContext ViewContext
        {
            get
            {
                return _viewContext;
            }
            set
            {
                _viewContext = value;
            }
        }
        /// <summary>
        /// This Gets the dispalyed mesage on connection with server
        /// </summary>
        public string ServerConnectionStatus
        {
            get
            {
                return _serverConnectionStatus;
            }

            set
            {
                _serverConnectionStatus = value;
                NotifyPropertyChanged("ServerConnectionStatus");
            }
        }
        /// <summary>
        /// OnConnetionComplete raises OnBeginProcess and then OnEndProcess back to back after a
        /// successful connect. OnAnyError raises only OnEndProcess. Both events are checked for
        /// subscribers before being raised.
        /// </summary>
        public event ProcessInformer OnBeginProcess;
        public event ProcessInformer OnEndProcess;

        public bool IsConnectEnable
        {
            get
            {
                return _isConnectEnable;
            }
            set
            {
                _isConnectEnable = value;
                NotifyPropertyChanged("IsConnectEnable");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The class subscribes to its own PropertyChanged before InitComponent, so assignments
        /// made during initialization already pass through the handler. None of them touches
        /// ProfilingStatus, so no profiling starts during construction.
        /// </summary>
        public DashboardViewModel()
        {

            _dashboardModel = MelretroAppContainer.ResolveInstance<IDashboardModel>();
            var connection = MelretroAppContainer.ResolveInstance<IConnectToServerModel>();
            PropertyChanged += DashboardViewModel_PropertyChanged;
            InitComponent();
        }

        /// <summary>
        /// Reacts only to ProfilingStatus changes. InProgress builds a fresh AsyncRelayCommand for
        /// the run: ExecuteProfile is the work, CanProfile the condition, and OnCompletedProfile
        /// and OnProfileError the outcomes. LostConnection puts the current ServerName into the
        /// status text. Every other state is ignored here.
        /// </summary>
        private void DashboardViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (nameof(ProfilingStatus) == e.PropertyName)
            {
                switch (ProfilingStatus)
                {
                    case ProfilingStatus.InProgress:
                        {
                            AsyncRelayCommand command = new AsyncRelayCommand(
                                ExecuteProfile,
                                CanProfile,
                                OnCompletedProfile,
                                OnProfileError,
                                null);

                            command.Execute(null);
                            break;
                        }
                    case ProfilingStatus.LostConnection:
                        {
                            // Both the field and the property are assigned; only the property
                            // assignment raises the notification.
                            _serverConnectionStatus = "Lost connection to " + ServerName;
                            ServerConnectionStatus = "Lost connection to " + ServerName;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Blocks a new run only when the previous outcome was Interrupted. Cancelled, Exception,
        /// Success and LostConnection still allow one.
        /// </summary>
        private bool CanProfile(object obj)
        {
            return ProfilingStatus != ProfilingStatus.Interrupted;
        }
        /// <summary>
        /// Classifies the failure by SqlException.Number, taken from the exception itself or from
        /// its direct inner exception and compared as a string. Example: an exception wrapping a
        /// SqlException with Number 53 yields "53", which sets LostConnection and, through the
        /// handler, the lost-connection status text. A failure with no SqlException leaves the
        /// string empty and falls through to the final branch.
        /// </summary>
        private void OnProfileError(Exception obj)
        {
            string serverSeverity = string.Empty;
            if (obj is SqlException)
            {
                serverSeverity = ((SqlException)obj).Number.ToString();
            }
            else if (obj.InnerException != null && obj.InnerException is SqlException)
            {
                serverSeverity = ((SqlException)(obj.InnerException)).Number.ToString();
            }
            if (serverSeverity == "1231" || serverSeverity == "1236"
                || serverSeverity == "53" || serverSeverity == "-1" || serverSeverity == "2")
            {
                ProfilingStatus = ProfilingStatus.LostConnection;
            }
            else if (serverSeverity == "0")
            {
                // A number of 0 keeps Cancelled if ProfilingStatus already holds it and otherwise
                // records Interrupted. Interrupted makes CanProfile refuse later runs. The
                // progress dialog is hidden in this branch only.
                ProfilingStatus = ProfilingStatus.Cancelled == ProfilingStatus ? ProfilingStatus.Cancelled : ProfilingStatus.Interrupted;
                HideProgressDialog();
            }
            else
            {
                // The progress dialog's message is the trimmed inner-exception message when there
                // is one, otherwise the outer message. The message is stored before the Exception
                // status is assigned.
                if (obj.InnerException != null)
                {
                    ProgressDialogBox.exceptionMessage = obj.InnerException.Message.Trim();

                }
                else
                {
                    ProgressDialogBox.exceptionMessage = obj.Message.Trim();
                }
                ProfilingStatus = ProfilingStatus.Exception;
            }
        }
        /// <summary>
        /// Success path: the status changes first, then the progress dialog is hidden.
        /// </summary>
        private void OnCompletedProfile(object obj)
        {
            ProfilingStatus = ProfilingStatus.Success;
            HideProgressDialog();
        }
        /// <summary>
        /// The AsyncRelayCommand's work. Each bool switch becomes 0 or 1, and the current
        /// profilingStatus is passed along with the limits and thresholds. On failure the error is
        /// logged and rethrown, which lets the command's error callback, OnProfileError, see it.
        /// </summary>
        private void ExecuteProfile(object obj)
        {
            try
            {

                DataProfilerProperties = new ObservableCollection<DataProfilerProperties>(_dashboardModel.FetchColumnProfile(selectedDataBase, tableSchema, selectedTable, Convert.ToInt16(IncludeText),
                        Convert.ToInt16(IncludeNumeric), Convert.ToInt16(IncludeDate), Convert.ToInt16(IncludeLargeObjects), DistinctValueMinimun, NoOfRecOfThreshold, noOfNulls, varianceOfOtherDataType,
                        tinyIntValue, smallIntValue, intValue, bigIntValue, realValue, floatValue, moneyValue, smallMoneyValue, smallDateTimeValue, dateTimeValue, 80m, dateValue, dateTime2Value,
                        decimalOrNumericValue, numericValue, charValue, varcharValue, ncharValue, nvarcharValue, binaryValue, varbinaryValue, xmlValue, profilingStatus,
                        Convert.ToInt16(IncludeProfileColumnValueDistribution), varcharMaxValue, nvarcharMaxValue, varbinaryMaxValue, textValue, ntextValue, timeValue));

                // The model fills ColumnValueDistributionProperties as part of FetchColumnProfile,
                // so this check has to follow that call.
                if (_dashboardModel.ColumnValueDistributionProperties != null)
                {

                    ColumnValueDistributionProperties = new ObservableCollection<ColumnValueDistributionProperties>(_dashboardModel.ColumnValueDistributionProperties);
                }

            }
            catch (Exception ex)
            {
                _log.Error("Error in profiling " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Resolves the dialog from the container on every call instead of keeping a reference.
        /// </summary>
        private void HideProgressDialog()
        {
            var obj = MelretroAppContainer.ResolveInstance(typeof(ProgressDialogBox)) as ProgressDialogBox;
            obj.HideWindow();
        }

        /// <summary>
        /// Delegates to the model. It does nothing when no model was resolved.
        /// </summary>
        public void CancelProfile()
        {
            if (_dashboardModel != null)
            {
                _dashboardModel.CancelProfile();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the initial UI texts, then resolves the logger, the models and the host record.
        /// RegisterEvents must run after _connectToServerModel is resolved, because it subscribes
        /// only when that field is non-null.
        /// </summary>
        private void InitComponent()
        {
            IsUpdateGoingOn = false;
            IsRefreshGoingOn = false;
            ConnectContent = _connect;
            InstanceDetailText = "";
            TooltipContent = "Connect to SQL Server instance";
            ServerConnectionStatus = _notConnected;
            // Captures the constructing thread's context. On a WPF UI thread that is the
            // dispatcher's synchronization context.
            ViewContext = SynchronizationContext.Current;
            _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
            _dashboardModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardModel)) as IDashboardModel;
            _connectToServerModel = MelretroAppContainer.ResolveInstance(typeof(IConnectToServerModel)) as IConnectToServerModel;
            RegisterEvents();
            var container = MelretroAppContainer.ResolveInstance(typeof(MelretroAppContainer)) as MelretroAppContainer;
            // Hooks app_OnDispose, so the timer and both connection event handlers are released
            // when the container is disposed.
            container.OnDispose += app_OnDispose;
            _timer = new System.Timers.Timer();
            _timer.Stop();
            _instancedetailtext = "";
            // Resolves the shared host record only when nothing has set it yet.
            if (_hostInformation == null)
            {
                _hostInformation = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
            }
        }

        /// <summary>
        /// /This handles Command navigate to user forumm
        /// </summary>
        public ICommand RequestoToNavigate
        {
            get
            {
                // The command is created once, on first read, and reused after that.
                return _requestToNavigate ?? (_requestToNavigate = new RelayCommand(Hyperlink_RequestNavigate));

            }
        }
        /// <summary>
        /// Navigates to user forum
        /// </summary>
        /// <param name="obj">parameter</param>
        private void Hyperlink_RequestNavigate(object obj)
        {
            // Hands a fixed web address to Process.Start, which opens it with the system's default
            // handler.
            Process.Start("http://community.vendor.example/free-tool-forums/f/378/");
        }

        /// <summary>
        /// Undoes RegisterEvents and releases the timer. The log lines mark entry and exit.
        /// </summary>
        private void app_OnDispose()
        {
            _log.Info("Enter In On App Dispose DashboardView");
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
            if (_connectToServerModel != null)
            {
                _connectToServerModel.OnConneting -= OnConnecting;
                _connectToServerModel.OnConnetionComplete -= OnConnetionComplete;
            }
            _log.Info("Exit From On App Dispose DashboardView");
        }

        /// <summary>
        /// Handlers attach only when the connect model resolved. Each call adds another
        /// subscription, and app_OnDispose removes one of each.
        /// </summary>
        private void RegisterEvents()
        {
            if (_connectToServerModel != null)
            {
                _connectToServerModel.OnConneting += OnConnecting;
                _connectToServerModel.OnConnetionComplete += OnConnetionComplete;
            }
        }

        /// <summary>
        /// Set to true after a successful connect and on the prompting paths of
        /// LaunchConnectToServerUI. The reload branch clears StatusText only while this is false,
        /// then sets it to false.
        /// </summary>
        public bool IsServerAdded { get; set; }

        /// <summary>
        /// Handles the result of a connect attempt. On success it adopts the passed HostInformation
        /// as the shared record, records the server name and its ConnectionInfo, switches the
        /// button text to the disconnect wording and starts the database fetch. On failure it only
        /// clears the progress flag and writes failure texts.
        /// </summary>
        private void OnConnetionComplete(HostInformation connectionStatus)
        {
            _log.Info("Enter In On Connetion Complete");

            // Example: a connected result for server SRV1 gives "Connected to the instance SRV1.".
            // Any other status gives the failed-connection text, which begins with a space.
            ServerConnectionStatus = connectionStatus.Status == ConnectionStatus.Connected ? "Connected to the instance " + connectionStatus.ConnectionParameters.ServerName + "." : _connectionFailed;
            if (connectionStatus.Status == ConnectionStatus.Connected)
            {
                ServerName = connectionStatus.ConnectionParameters.ServerName;
                _hostInformation = connectionStatus;
                // Duplicate check that ignores case by upper-casing both sides. With "srv1"
                // already listed, connecting to "SRV1" adds nothing.
                if (!_hostInformation.ConnectedServers.Any(x => x.ToUpper() == connectionStatus.ConnectionParameters.ServerName.ToUpper()))
                {
                    _hostInformation.ConnectedServers.Add(connectionStatus.ConnectionParameters.ServerName);
                }
                // Created on demand so the lookup and the Add below always have a list to work on.
                if (_hostInformation.ConnectionParametersList == null)
                {
                    _hostInformation.ConnectionParametersList = new List<ConnectionInfo>();
                }
                TooltipContent = "Disconnect from SQL Server";
                if (OnBeginProcess != null)
                {
                    OnBeginProcess();
                }

                if (OnEndProcess != null)
                {
                    OnEndProcess();
                }

                ConnectContent = _disconnect;

                // Looks for a saved entry for the same server, again ignoring case. An existing
                // entry gets its user name, password, auth type, remember flag and auto-connect
                // flag overwritten from this attempt.
                var connection_Parameter = _hostInformation.ConnectionParametersList.Where(c => c.ServerName.ToUpper() == connectionStatus.ConnectionParameters.ServerName.ToUpper()).FirstOrDefault();
                if (connection_Parameter != null)
                {
                    _disconnectContent = "Disconnected from " + connection_Parameter.ServerName + ".";
                    connection_Parameter.UserName = connectionStatus.ConnectionParameters.UserName;
                    connection_Parameter.Password = connectionStatus.ConnectionParameters.Password;
                    connection_Parameter.AuthType = connectionStatus.ConnectionParameters.AuthType;
                    connection_Parameter.RememberMe = connectionStatus.ConnectionParameters.RememberMe;
                    connection_Parameter.IsAutoConnected = connectionStatus.IsAutoConnected;
                }

                if (connection_Parameter == null)
                {
                    _disconnectContent = "Disconnected from " + connectionStatus.ConnectionParameters.ServerName + ".";
                    // IsAutoConnected is set on the attempt's parameters before cloning, so the
                    // stored copy carries it.
                    connectionStatus.ConnectionParameters.IsAutoConnected = connectionStatus.IsAutoConnected;
                    _hostInformation.ConnectionParametersList.Add(connectionStatus.ConnectionParameters.Clone(connectionStatus.ConnectionParameters));
                }

                // Filled here only when empty. A few steps below, LastConnectedServer is
                // overwritten with a fresh clone of ConnectionParameters in every case.
                if (_hostInformation.LastConnectedServer == null)
                {
                    _hostInformation.LastConnectedServer = _hostInformation.ConnectionParameters.Clone(_hostInformation.ConnectionParameters);
                }

                #region fetching db and table list
                // Runs StartUpdatingUI with the HostInformation as its argument. That launches a
                // FetchDataBases thread unless the argument's ToString text is "ActionCommand". No
                // error callback is given to this command.
                AsyncRelayCommand updateCommand = new AsyncRelayCommand(new Action<Object>((x) => StartUpdatingUI(connectionStatus)), null, new Action<Object>((x) => OnUpdaeUICompleted()), null, null);
                updateCommand.Execute(null);

                #endregion Messages
                _hostInformation.LastConnectedServer = _hostInformation.ConnectionParameters.Clone(_hostInformation.ConnectionParameters);
                IsDraged = false;

                ExecuteCommandStatus = String.Empty;
                ApplyChangeStatus = String.Empty;
                // These texts report the outcome of the 'Add Server' action. The command status
                // texts are emptied first so only this message shows.
                StatusText = "The action 'Add Server' was completed successfully.";

                IsServerAdded = true;
            }
            else
            {
                // Failure path. On success the progress flag is instead cleared at the end of
                // FetchDataBases.
                IsProgressActive = false;
                ExecuteCommandStatus = String.Empty;
                ApplyChangeStatus = String.Empty;
                StatusText = "The action 'Add Server' failed.";
            }
            _log.Info("Exit From On Connetion Complete");
        }
        /// <summary>
        /// Empty completion callback shared by both fetch commands. The fetch itself runs on its
        /// own thread, and FetchDataBases clears the progress flag when it finishes.
        /// </summary>
        private void OnUpdaeUICompleted()
        {
        }
        /// <summary>
        /// Raised when a connect attempt starts. It shows progress and sets the connecting text,
        /// which makes CanLaunchCondition return false until OnConnetionComplete replaces that
        /// text.
        /// </summary>
        private void OnConnecting()
        {
            IsProgressActive = true;
            ServerConnectionStatus = _connecting;

            LaunchConnectToServerCommand.CanExecute(null);
        }

        /// <summary>
        /// Error callback for the reload command. Errors whose message contains neither "thread"
        /// nor "enumeration" are dropped without logging. Example: "Collection was modified;
        /// enumeration operation may not execute." passes the check and is logged, shown in a
        /// message box, and followed by the connect window.
        /// </summary>
        private void OnAnyError(Exception obj)
        {
            if (!obj.Message.Contains("thread") && !obj.Message.Contains("enumeration"))
            {
                return;
            }
            _log.Error(obj.Message, obj.StackTrace, obj);
            var messageBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBox)) as IMelretroMessageBox;
            if (messageBox != null)
                messageBox.ShowWindow(obj.Message, MelretroMessageBoxIcon.Error);
            if (_connectToServerHandler == null)
                _connectToServerHandler = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer;
            _connectToServerHandler.ShowWindow();

            // IsRefreshGoingOn is cleared only when OnEndProcess has subscribers. The progress and
            // connect-enable flags below are reset either way.
            if (OnEndProcess != null)
            {
                OnEndProcess();
                IsRefreshGoingOn = false;
            }
            IsProgressActive = false;
            IsConnectEnable = true;
        }




        /// <summary>
        /// Starts FetchDataBases on a new thread when the argument is null or its text is anything
        /// but "ActionCommand". The thread is recorded in CurrentThreadList so a later reload can
        /// abort it.
        /// </summary>
        private void StartUpdatingUI(object obj)
        {
            if (obj == null || obj.ToString() != "ActionCommand")
            {
                _task = new Thread(() => FetchDataBases());
                _task.Start();
                CurrentThreadList.Add(_task);
            }
        }


        /// <summary>
        /// Runs on the thread started by StartUpdatingUI, so its notifications are raised from that
        /// thread. Assigning null first raises a change that empties the bound list before the
        /// model's result arrives. A null result is logged and leaves the list null. The progress
        /// flag is cleared whatever the outcome.
        /// </summary>
        public void FetchDataBases()
        {
            DataBaseList = null;
            DataBaseList = _dashboardModel.FetchDataBases();
            if (DataBaseList != null)
            {

                datatBaseList = DataBaseList;
            }
            else
            {
                _log.Info("DataBaseList Null");
            }

            IsProgressActive = false;
        }
        /// <summary>
        /// Same pattern as FetchDataBases, for the tables of SelectedDataBase, but it runs on the
        /// caller's thread.
        /// </summary>
        public void FetchDataTables()
        {
            TableList = null;
            TableList = _dashboardModel.PopulateDataTables(SelectedDataBase);
            if (TableList != null)
            {

                tableList = TableList;
            }
            else
            {
                _log.Info("TableList Null");
            }

            IsProgressActive = false;
        }
        /// <summary>
        /// Asks the model directly; no state in this view model changes.
        /// </summary>
        public bool PermissionForProfiling()
        {
            return _dashboardModel.PermissionForProfiling();
        }

        /// <summary>
        /// Wraps the model's table profile in a new collection. The arguments go in database,
        /// table, schema order, unlike FetchColumnProfile, which takes database, schema, table.
        /// </summary>
        public void FetchTableProfile()
        {
            TableProfileProperties = new ObservableCollection<TableProfileProperties>(_dashboardModel.FetchTableProfile(selectedDataBase, selectedTable, tableSchema));
        }

        /// <summary>
        /// Sends the switches as "0" or "1" strings in the order text, date, numeric, large
        /// objects. With the defaults this is "1", "1", "1", "0".
        /// </summary>
        public string FetchProfiledColumnCount()
        {
            return _dashboardModel.FetchProfiledColumnCount(selectedDataBase, selectedTable, tableSchema, Convert.ToInt16(includeText).ToString(),
                Convert.ToInt16(includeDate).ToString(), Convert.ToInt16(includeNumeric).ToString(), Convert.ToInt16(includeLargeObj).ToString());
        }
        #region ICommand
        private HostInformation HostInfo
        {
            get
            {
                // Resolves and stores the host record on first use, so HostInfo and
                // _hostInformation refer to the same object afterwards.
                return _hostInformation ?? (_hostInformation = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation);
            }
        }

        public DataTable ProfileData
        {
            get
            {
                return profileData;
            }

            set
            {
                profileData = value;
                NotifyPropertyChanged("ProfileData");
            }
        }


        /// <summary>
        /// Command Execute Condition
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>true if Connection is not Persisting and Instance List count is less than 10</returns>
        private bool LaunchCondition(object obj)
        {
            bool canlaunch = false;
            // Adds a cap to CanLaunchCondition's checks: fewer than 10 saved connections are
            // required. With 10 entries in ConnectionParametersList the result is false, and a
            // null list counts as under the cap.
            var isUpdateCountless = (HostInfo.ConnectionParametersList != null) ? (HostInfo.ConnectionParametersList.Count < 10) : true;
            canlaunch = ServerConnectionStatus != _connecting && !_isConnectInProgress && isUpdateCountless;
            return canlaunch;
        }

        /// <summary>
        /// Lauch Connect To Server UI
        /// </summary>
        /// <param name="obj"></param>
        void LaunchConnectToServerUI(object obj)
        {
            // Picks a path from issourceupdated. Before any disconnect, it either auto-connects
            // with the stored parameters or shows the connect window. After a disconnect, it
            // aborts the earlier fetch threads and reloads the database list for the current
            // server.
            _log.Info("Enter In Launch Connect To Server UI");
            IDashboardView dashboardView = MelretroAppContainer.ResolveInstance(typeof(IDashboardView)) as IDashboardView;
            // issourceadded is never changed, so the else-if branch below runs whenever
            // issourceupdated is true.
            var issourceadded = true;
            var isoknextclicked = false;
            if (issourceupdated)
                isoknextclicked = true;
            ExecuteCommandStatus = string.Empty;
            ApplyChangeStatus = string.Empty;

            if (!isoknextclicked)
            {
                StatusText = string.Empty;
                ExecuteCommandStatus = string.Empty;
                ApplyChangeStatus = string.Empty;
                IsServerAdded = true;
                // Auto-connect path. It copies the stored server, auth type, user, auto-connect
                // flag, known server names and remember flag into the connect view model, fills in
                // the password, and runs its ConnectCommand if it can execute, all without showing
                // the connect window.
                if (_hostInformation.ConnectionParameters.IsAutoConnected && !_isConnectInProgress)
                {
                    IConnectToServerViewModel connectvm = MelretroAppContainer.ResolveInstance(typeof(IConnectToServerViewModel)) as IConnectToServerViewModel;
                    HostInfo.ConnectionParameters = _hostInformation.ConnectionParameters;

                    connectvm.EnteredHostName = connectvm.HostNameSelected = HostInfo.ConnectionParameters.ServerName;
                    // Windows authentication selects the first entry of AuthenticationTypes and
                    // any other type selects the second, so that list needs at least two entries.
                    connectvm.AuthenticationTypeSelected = (HostInfo.ConnectionParameters.AuthType == AuthenticationType.Windows) ? connectvm.AuthenticationTypes[0] : connectvm.AuthenticationTypes[1];
                    connectvm.UserName = HostInfo.ConnectionParameters.UserName;
                    connectvm.IsAutoConnect = _hostInformation.ConnectionParameters.IsAutoConnected;
                    if (HostInfo.ConnectedServers.Count > 0)
                    {
                        foreach (string item in HostInfo.ConnectedServers)
                        {
                            connectvm.HostNames.Add(item);
                        }
                    }
                    connectvm.IsRemember = HostInfo.ConnectionParameters.RememberMe;
                    // The password is rebuilt from EncryptedString: it is decrypted, stored on the
                    // parameters as a secure string, then converted back to plain text for the
                    // view model's Password.
                    HostInfo.ConnectionParameters.Password = CryptoHelper.Decrypt(HostInfo.ConnectionParameters.EncryptedString).ConvertToSecureString();
                    connectvm.Password = HostInfo.ConnectionParameters.Password.ConvertToUnsecureString();
                    if (connectvm.ConnectCommand.CanExecute(null)) connectvm.ConnectCommand.Execute(null);
                    IsProgressActive = false;

                }
                else
                {
                    // Manual path. It shows the connect window, resolving the handler on first use
                    // and reusing it afterwards.
                    dashboardView = MelretroAppContainer.ResolveInstance(typeof(IDashboardView)) as IDashboardView;
                    if (_connectToServerHandler == null)
                    {
                        _connectToServerHandler = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer;
                    }
                    _connectToServerHandler.ShowWindow();

                    _isConnectInProgress = false;
                }
            }
            else if (issourceadded)
            {
                // Reload path. Every fetch thread started earlier is aborted and the list is
                // emptied before a new fetch starts.
                if (CurrentThreadList.Count > 0)
                {
                    foreach (Thread td in CurrentThreadList)
                    {
                        td.Abort();
                    }
                    CurrentThreadList.Clear();
                }
                IsDraged = false;
                IsProgressActive = true;
                if (_hostInformation == null)
                {
                    _hostInformation = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
                }
                // In this path the status line shows only the server name.
                ServerConnectionStatus = _hostInformation.ConnectionParameters.ServerName;
                _hostInformation.LastConnectedServer = _hostInformation.ConnectionParameters;
                // StatusText is cleared only when no server was added since the last launch. The
                // flag is then reset, so the next reload clears it.
                if (!IsServerAdded)
                    StatusText = string.Empty;
                IsServerAdded = false;
                // Starts the fetch with OnAnyError as the error callback, unlike the fetch started
                // after a connect, which has none.
                AsyncRelayCommand launchServer = new AsyncRelayCommand(new Action<object>(StartUpdatingUI), null, new Action<object>((x) => OnUpdaeUICompleted()), new Action<Exception>(OnAnyError), null);
                launchServer.Execute(null);
            }
            _log.Info("Exit From Launch Connect To Server UI");
        }

        /// <summary>
        /// Cancels any running profile, then sets issourceupdated so the next launch reloads
        /// instead of prompting. It also clears the command status texts and shows the disconnected
        /// text in both status fields.
        /// </summary>
        void DisconnectServerUI(object obj)
        {
            _log.Info("Enter In Disconnect Server");

            if(_dashboardModel!= null)
            {
                _dashboardModel.CancelProfile();
            }

            issourceupdated = true;
            ResetAll();
            InstanceDetailText = _disconnect;
            ServerConnectionStatus = _disconnect;
            _log.Info("Exit From Disconnect Server");
        }
        /// <summary>
        /// Public entry point for disconnecting; it forwards to DisconnectServerUI with no
        /// argument.
        /// </summary>
        public void DisconnectCurrentServer()
        {
            DisconnectServerUI(null);
        }

        /// <summary>
        /// Clears only the two command status texts; StatusText and the loaded lists are left as
        /// they are.
        /// </summary>
        private void ResetAll()
        {
            ApplyChangeStatus = "";
            ExecuteCommandStatus = "";
        }
        private void LaunchHelp()
        {
            // Opens a fixed help forum address through Process.Start.
            System.Diagnostics.Process.Start("http://community.vendor.example/forums/forum/free-tool-forums/sql-inventory-check");
        }
        #endregion
        #endregion

    }

}
