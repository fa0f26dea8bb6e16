/*
 * Runs the profiling dashboard: the user connects to a SQL Server instance, picks a database and
 * then a table from two combo boxes, starts profiling, browses per-column results with comments
 * and value distributions, and exports everything to a tab-separated text file on the desktop. The
 * view model comes from the container and becomes the DataContext. The control reacts to its
 * PropertyChanged notifications for connection status text, the database list, the data type
 * toggles and the profiling status. Enabled states are set by a few reset helpers that handlers
 * call at fixed points, and the public connectFlag field, set while handling connection status,
 * overrides what ResetControlsOnProfiling enables.
 */
namespace NordaRa
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using NordaRa.Helper;
    using NordaRa.Interfaces.ViewModels;
    using NordaRa.Interfaces.Views;
    using NordaRa.Models;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.IO;
    using System.Data;
    using System.Windows.Media.Animation;
    using System.Diagnostics;
    using TracerX;
    using NordaRa.ViewModels;
    using System.ComponentModel;
    using System.Threading;
    using NordaRa.Views;

    /// <summary>
    /// UserControl for dashboard view. Implements the <see cref="NordaRa.Interfaces.Views.IDashboardView" />.
    /// </summary>
    /// <seealso cref="NordaRa.Interfaces.Views.IDashboardView" />
    public partial class Dashboard : UserControl, IDashboardView
    {
        #region Data members

        /// <summary>
        /// The log.
        /// </summary>
        private TracerX.Logger _log = null;

        /// <summary>
        /// The watch. Holds the Stopwatch object for stop watch functionality.
        /// </summary>
        private readonly Stopwatch _watch = new Stopwatch();

        /// <summary>
        /// The make visible.
        /// </summary>
        private bool _makeVisible = false;

        ///Holds the connect database flag.
        ///
        public bool connectFlag = true;

        /// <summary>
        /// The storyboard. This object is used for storyboard functionality
        /// </summary>
        private Storyboard storyboard;

        /// <summary>
        /// The _connect to server handler. Holds the File->Open handler.
        /// </summary>
        private IConnectToServer _connectToServerHandler;

        /// <summary>
        /// The rowcount. Used to keep track of number of rows.
        /// </summary>
        private int rowcount;

        /// <summary>
        /// The vscrollactual width. Holds the width of vertical scroll.
        /// </summary>
        private double vscrollactualWidth = 0;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Dashboard"/> class.
        /// </summary>
        public Dashboard()
        {
            // InitializeComponent must run first, because ResetDashboardView and everything after
            // it touch the named controls that the XAML creates.
            this.InitializeComponent();
            // Starts with every grid, list and action button disabled and the data type check
            // boxes at their defaults (text, date and numeric on, large objects off), before any
            // connection exists.
            this.ResetDashboardView();

            // ResetDashboardView does not touch ConnectButton, so the cursor reflects whatever
            // enabled state the button has at this point: a hand when it is clickable, an arrow
            // otherwise.
            if (this.ConnectButton.IsEnabled) this.ConnectButton.Cursor = System.Windows.Input.Cursors.Hand;
            else this.ConnectButton.Cursor = System.Windows.Input.Cursors.Arrow;

            // The view model is resolved from the container rather than created here. The handler
            // subscription below casts DataContext straight to DashboardViewModel, so the resolved
            // instance must be that concrete class or the constructor throws InvalidCastException.
            this.DataContext = MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
            ((IDashboardViewModel)this.DataContext).ViewContext = this.Dispatcher.Invoke<SynchronizationContext>(() => SynchronizationContext.Current);

            // The logger is taken from the same container as the view model.
            this._log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;

            ((DashboardViewModel)this.DataContext).PropertyChanged += new PropertyChangedEventHandler(Dashboard_PropertyChanged);

            // Opens the ProfileThreshold window from the threshold button.
            ProfileThresholdButton.Click += OnProfileThresholdClick;
            // Puts the connect button into its Connect state with Connect_Click attached, and
            // disables the database list, the table list, the profile button and both refresh
            // buttons.
            this.ShowConnect(false);
        }


        /// <summary>
        /// Called when [open profile threshold click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnProfileThresholdClick(object sender, RoutedEventArgs e)
        {
            // Clicks that arrive before the control is loaded are ignored; several handlers below
            // start with the same guard.
            if (!this.IsLoaded) return;

            // The threshold window receives the dashboard's own view model instance, not a copy
            // made here.
            ProfileThreshold profileThreshold = new ProfileThreshold(((DashboardViewModel)this.DataContext));

            profileThreshold.Show();
        }

        /// <summary>
        /// Dashboards the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Dashboard_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each status branch queues its UI work with BeginInvoke, so the control updates run
            // on the dispatcher thread whichever thread raised the notification.
            if ("ServerConnectionStatus" == e.PropertyName)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The status is read when the queued action runs, not when the event fired. If
                    // several changes arrive quickly, each queued action sees the latest value.
                    string data = ((DashboardViewModel)this.DataContext).ServerConnectionStatus;

                    // Statuses that mean "not connected" are matched partly exactly and partly as
                    // substrings of the lower-cased, trimmed text. For example, "Not connected to
                    // server X" has no exact match but contains "not connected". The string must
                    // be non-null, because Contains and ToLower are called on it.
                    if (" Failed connection to an instance of SQL Server." == data || data.Contains(" Failed connection to an instance of SQL Server.")
                        || "Disconnected" == data || "Not connected to an instance of SQL Server." == data || "Connecting…" == data || data.ToLower().Trim().Contains("not connected"))
                    {

                        // With connectFlag false, any later ResetControlsOnProfiling call disables
                        // every input regardless of its argument, and leaves only the threshold
                        // button enabled.
                        connectFlag = false;
                        // ShowConnect re-enables the connect button. The check below disables it
                        // again while the status says the connection is still in progress.
                        ShowConnect(true);

                        // "Connecting…" uses a single ellipsis character; the substring test also
                        // catches other spellings. "not connected" does not contain "connecting",
                        // so plain not-connected statuses keep the button enabled.
                        if ("Connecting…" == data || data.ToLower().Trim().Contains("connecting"))
                        {
                            ConnectButton.IsEnabled = false;
                        }
                        // Disables the result grids, the comment box, the distribution check box,
                        // the data type group and the warning image, so nothing from a previous
                        // connection can be used.
                        img_Warning.IsEnabled = false;
                        ValueDistributionCheckBox.IsEnabled = false;
                        groupBox_profiledatatypes.IsEnabled = false;
                        TableProfileDataGrid.IsEnabled = false;
                        ColumnComment.IsEnabled = false;
                        ColumnDistributionDataGrid.IsEnabled = false;
                        ColumnProfileDataGrid.IsEnabled = false;
                        // Clears only the column-level results: the column grid, the comment text
                        // and the distribution grid. The table profile grid keeps its items but is
                        // disabled above.
                        ResetProfilingGrid();
                        // The exact text "Disconnected" is replaced by the view model's
                        // DisconnectContent text; every other status in this branch is shown as
                        // received.
                        if ("Disconnected" == data)
                        {
                            ConnectionStatusText.Text = ((DashboardViewModel)this.DataContext).DisconnectContent;
                        }
                        else
                        {
                            ConnectionStatusText.Text = data;
                        }
                    }
                    else if ("Lost connection to" == data || data.ToLower().Trim().Contains("lost connection"))
                    {
                        // The lost-connection branch leaves connectFlag and the status text
                        // unchanged. It switches the button back to Connect and then runs the full
                        // reset, which also restores the data type defaults. Its text matches what
                        // the LostConnection profiling case below assigns to
                        // ServerConnectionStatus.
                        ShowConnect(true);
                        ResetDashboardView();
                    }
                    else
                    {
                        // Any status not matched above counts as connected. ShowDisConnect
                        // switches the button to Disconnect and rebuilds the database combo, and
                        // the result controls are re-enabled.
                        connectFlag = true;
                        ShowDisConnect();
                        ConnectionStatusText.Text = data;
                        img_Warning.IsEnabled = true;
                        ValueDistributionCheckBox.IsEnabled = true;
                        groupBox_profiledatatypes.IsEnabled = true;
                        TableProfileDataGrid.IsEnabled = true;
                        ColumnComment.IsEnabled = true;
                        ColumnDistributionDataGrid.IsEnabled = true;
                        ColumnProfileDataGrid.IsEnabled = true;
                    }

                }));
            }

            // A new database list is turned into combo items on the dispatcher thread;
            // PopulateDataBaseCombo itself skips the rebuild when the list is null.
            if ("DataBaseList" == e.PropertyName)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (((DashboardViewModel)this.DataContext) != null)
                    {
                        this.PopulateDataBaseCombo();
                    }

                }));

            }

            // Toggling a data type changes how many columns profiling will cover, so the count
            // shown in the table profile is recomputed.
            if ("IncludeNumeric" == e.PropertyName || "IncludeText" == e.PropertyName || "IncludeLargeObjects" == e.PropertyName
                || "IncludeDate" == e.PropertyName)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Only runs once a table profile is shown, that is, after a table has been
                    // selected.
                    if (((DashboardViewModel)this.DataContext) != null && TableProfileDataGrid.ItemsSource != null)
                    {
                        ObservableCollection<TableProfileProperties> tableprofileproperties = ((IDashboardViewModel)this.DataContext).TableProfileProperties;
                        if (tableprofileproperties != null && tableprofileproperties.Count > 0 && TableProfileDataGrid.ItemsSource != null)
                        {
                            // The profiled column count lives on the first table profile row only.
                            // ProfileButton_Click later compares that same field with "0".
                            tableprofileproperties[0].NoOfProfiledColumns = ((DashboardViewModel)this.DataContext).FetchProfiledColumnCount();
                            TableProfileDataGrid.ItemsSource = ((IDashboardViewModel)this.DataContext).TableProfileProperties;
                        }
                    }

                }));
            }

            // The InProgress case queues its dialog work on the dispatcher. The other cases set
            // cursors and control states directly inside the handler, and WPF controls throw
            // InvalidOperationException off their own thread, so this notification has to arrive
            // on the UI thread.
            if ("ProfilingStatus" == e.PropertyName)
            {
                switch (((IDashboardViewModel)this.DataContext).ProfilingStatus)
                {
                    // Starting a run shows the progress dialog, switches to wait cursors, clears
                    // old column results and disables inputs.
                    case ProfilingStatus.InProgress:

                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The dialog comes from the container. Disconnect_Click resolves a
                            // ProgressDialogBox the same way and closes it, which reaches this
                            // dialog only if the container hands out the same instance.
                            ProgressDialogBox pgBox = MelretroAppContainer.ResolveInstance(typeof(ProgressDialogBox)) as ProgressDialogBox;
                            // Opens the dialog in its ColumnProfile view, passing this view model.
                            pgBox.Show((DashboardViewModel)this.DataContext, false, string.Empty, false, null, ProgressDialogBox.Views.ColumnProfile);
                            ProfileButton.Cursor = System.Windows.Input.Cursors.Wait;
                            this.Cursor = System.Windows.Input.Cursors.Wait;
                            // Mouse.OverrideCursor applies the wait cursor across the whole
                            // application. Every case below, including the default, sets it back
                            // to null.
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                            // Removes the previous run's rows so stale results are not shown while
                            // the new run is working.
                            ColumnProfileDataGrid.ItemsSource = null;
                            ColumnComment.Text = string.Empty;
                            ColumnDistributionDataGrid.ItemsSource = null;
                        }));
                        // Runs immediately, before the queued dialog action, so the inputs are
                        // already disabled when the dialog appears.
                        ResetControlsOnProfiling(false, "inProgress");
                        break;

                    // Success binds the results first. ResetControlsOnProfiling then sees a
                    // non-null column grid source and leaves Export enabled. Reversing the order
                    // would leave Export disabled.
                    case ProfilingStatus.Success:
                        Mouse.OverrideCursor = null;
                        // Binds DataProfilerProperties, selects the first column and fills its
                        // value distribution if the check box is on.
                        UpdateProfileInfoToUI();
                        ProfileButton.Cursor = System.Windows.Input.Cursors.Hand;
                        this.Cursor = System.Windows.Input.Cursors.Arrow;

                        // Passing true re-enables the inputs, but only while connectFlag is true.
                        ResetControlsOnProfiling(true, "success");

                        break;

                    // Failed re-enables the inputs. The column grid was cleared when the run
                    // started, so the null-source check in ResetControlsOnProfiling turns Export
                    // off.
                    case ProfilingStatus.Failed:
                        Mouse.OverrideCursor = null;
                        ProfileButton.Cursor = System.Windows.Input.Cursors.Hand;
                        // The "failed" label is only compared against "interrupt", so here Export
                        // follows the enabled flag and then the null-source check.
                        ResetControlsOnProfiling(true, "failed");
                        this.Cursor = System.Windows.Input.Cursors.Arrow;

                        break;

                    // Interrupted clears the partial column results, and the "interrupt" label
                    // forces Export off even though the other inputs come back.
                    case ProfilingStatus.Interrupted:
                        Mouse.OverrideCursor = null;
                        // Clears the column grid, comment and distribution grid so no partial
                        // output remains.
                        ResetProfilingGrid();
                        ResetControlsOnProfiling(true, "interrupt");
                        ProfileButton.Cursor = System.Windows.Input.Cursors.Hand;
                        this.Cursor = System.Windows.Input.Cursors.Arrow;

                        break;

                    // LostConnection keeps the inputs disabled by passing false. The threshold
                    // button stays enabled only if connectFlag is already false.
                    case ProfilingStatus.LostConnection:
                        Mouse.OverrideCursor = null;
                        ProfileButton.Cursor = System.Windows.Input.Cursors.Hand;
                        // Disables the inputs. If connectFlag is false, the threshold button is
                        // enabled instead of following this false argument.
                        ResetControlsOnProfiling(false, "connectionLost");
                        this.Cursor = System.Windows.Input.Cursors.Arrow;
                        // Set explicitly, in addition to the disabling done inside
                        // ResetControlsOnProfiling.
                        ExportButton.IsEnabled = false;
                        ((DashboardViewModel)this.DataContext).ServerConnectionStatus = "Lost connection to " + ((DashboardViewModel)this.DataContext).ServerName;
                        // Shows the status text just built from the server name, for example "Lost
                        // connection to SQL01" when ServerName is "SQL01".
                        ConnectionStatusText.Text = ((DashboardViewModel)this.DataContext).ServerConnectionStatus;
                       
                        break;

                    // Exception is handled like Failed, with the same "failed" label and the same
                    // cursor resets.
                    case ProfilingStatus.Exception:
                        Mouse.OverrideCursor = null;
                        ProfileButton.Cursor = System.Windows.Input.Cursors.Hand;
                        ResetControlsOnProfiling(true, "failed");
                        this.Cursor = System.Windows.Input.Cursors.Arrow;
                        break;

                    // Any other status only clears the override cursor and leaves control states
                    // as they were.
                    default:
                        Mouse.OverrideCursor = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [make visible].
        /// </summary>
        /// <value><c>true</c> if [make visible]; otherwise, <c>false</c>.</value>
        public bool MakeVisible
        {
            // Returns the last value set, which can differ from Visibility if something else
            // changed Visibility directly.
            get
            {
                return this._makeVisible;
            }

            // Keeps the flag and the control's Visibility in step.
            set
            {
                this._makeVisible = value;
                // False maps to Collapsed rather than Hidden, so the control gives up its layout
                // space when not visible.
                this.Visibility = this._makeVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Starts the storyboard.
        /// </summary>
        public void StartStoryboard()
        {
            // TryFindResource searches up the resource tree and returns null when no resource has
            // the key "FlashMe"; a Storyboard with that key must therefore be reachable from this
            // control.
            this.storyboard = (Storyboard)TryFindResource("FlashMe");
            // Each call looks the resource up again and starts it from the beginning.
            this.storyboard.Begin();
        }

        /// <summary>
        /// Handles the Sorting event of the DataGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DataGridSortingEventArgs"/> instance containing the event data.</param>
        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Sorting regenerates rows, so the row counter that LoadingRow increments starts again
            // from zero.
            this.rowcount = 0;
        }

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Dispatcher.Invoke runs the lambda on this control's dispatcher thread, so the view
            // model receives the SynchronizationContext current on the UI thread at load time.
            // This replaces whatever the constructor captured.
            if (this.DataContext != null)
            {
                ((IDashboardViewModel)this.DataContext).ViewContext = this.Dispatcher.Invoke<SynchronizationContext>(() => SynchronizationContext.Current); 
            }
        }


        /// <summary>
        /// Handles the DragDelta event of the GridSplitter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragDeltaEventArgs"/> instance containing the event data.</param>
        private void GridSplitter_DragCompleted(object sender, DragDeltaEventArgs e)
        {
            ((IDashboardViewModel)this.DataContext).IsDraged = true;
        }

        /// <summary>
        /// Arrange the server explorer control.
        /// </summary>
        private void ArrangeServerExplorer()
        {
            // The connect window opens only when a view model is present. The handler is resolved
            // again on every click and stored in the field.
            if (DataContext != null)
            {
                // The as cast leaves the field null if the container returns something that is not
                // an IConnectToServer.
                _connectToServerHandler = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer;
                _connectToServerHandler.ShowWindow();
            }
        }

        /// <summary>
        /// Handles the LoadingRow event of the ColumnProfileDataGrid control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridRowEventArgs"/> instance containing the event data.</param>
        private void ColumnProfileDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Resolves the view model from the container on each row load; the counter below is
            // what this handler maintains.
            IDashboardViewModel viewModel = MelretroAppContainer.ResolveInstance<IDashboardViewModel>();
            // Counts rows as the grid generates their containers. With row virtualization on, that
            // follows realized rows rather than items, and DataGrid_Sorting resets it.
            this.rowcount++;
        }

        /// <summary>
        /// Handler for PART_VerticalScrollBar IsVisiblechange. Sets the vscrollactualWidth
        /// to the width of scrollbar.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void PART_VerticalScrollBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Deferred with BeginInvoke so ActualWidth is read after layout has measured the
            // scrollbar that just changed visibility.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

                // The sender is cast to ScrollBar, so this handler may only be attached to a
                // ScrollBar.
                ScrollBar scb = (ScrollBar)sender;
                // Only a visible scrollbar updates the stored width; hiding it keeps the last
                // measured value.
                if (scb.Visibility == Visibility.Visible)
                {
                    // A scrollbar that has not been laid out yet reports an ActualWidth of 0.
                    this.vscrollactualWidth = scb.ActualWidth;
                }

            }));
        }

        /// <summary>
        /// Changes content of button as 'connect' and display the ToolTip displaying the details of ' Connect'
        /// </summary>
        /// <param name="refresh">if set to <c>true</c> [refresh].</param>
        public void ShowConnect(bool refresh)
        {
            // Gives the Connect state its label and tooltip.
            this.ConnectButton.Content = "Connect";
            this.ConnectButton.ToolTip = "Connect to the selected instance of SQL Server.";
            // Both handlers are detached before Connect_Click is attached. Removing a handler that
            // is not attached does nothing, so any number of calls leaves exactly one
            // Connect_Click and no Disconnect_Click.
            this.ConnectButton.Click -= this.Disconnect_Click;
            this.ConnectButton.Click -= this.Connect_Click;
            this.ConnectButton.Click += this.Connect_Click;
            // Re-enables the button even if a previous status had disabled it.
            this.ConnectButton.IsEnabled = true;
            // Without a connection, database and table choices are locked.
            this.DatabaseList.IsEnabled = false;
            // Selecting index 0 picks the "Select a ..." placeholder, which the selection handlers
            // treat as no choice.
            this.DatabaseList.SelectedIndex = 0;
            this.TableList.IsEnabled = false;
            this.TableList.SelectedIndex = 0;
            this.ProfileButton.IsEnabled = false;
            this.ProfileButton.Cursor = System.Windows.Input.Cursors.Arrow;
            this.RefreshDataBaseButton.IsEnabled = false;
            this.RefreshTableButton.IsEnabled = false;
        }

        /// <summary>
        /// Changes content of button as 'Disconnect' and display the ToolTip displaying the details of 'Disconnect'
        /// </summary>
        public void ShowDisConnect()
        {
            // Enables the database list before the combo is rebuilt.
            this.DatabaseList.IsEnabled = true;
            this.ConnectButton.Content = "Disconnect";
            this.ConnectButton.ToolTip = "Disconnect from the currently connected instance of SQL Server.";
            // Mirrors ShowConnect: remove both handlers, then attach Disconnect_Click, so exactly
            // one click handler is attached.
            this.ConnectButton.Click -= this.Connect_Click;
            this.ConnectButton.Click -= this.Disconnect_Click;
            this.ConnectButton.Click += this.Disconnect_Click;
            ConnectButton.IsEnabled = true;

            // Rebuilds the database combo from the current DataBaseList. If that list is null, the
            // combo keeps its previous items.
            this.PopulateDataBaseCombo();
            this.RefreshDataBaseButton.IsEnabled = true;
            // Table refresh stays off until a database is chosen; OnDatabaseSelectionChanged
            // enables it.
            this.RefreshTableButton.IsEnabled = false;
        }

        /// <summary>
        /// Populates the data base combo.
        /// </summary>
        public void PopulateDataBaseCombo()
        {
            // The list rows must have a "name" column. Item 0 is the placeholder, so the database
            // in row i appears at combo index i + 1.
            if (this.DataContext != null && ((IDashboardViewModel)this.DataContext).DataBaseList != null)
            {
                this.DatabaseList.IsEnabled = true;
                // A fresh list is assigned each time instead of editing the bound one, so the
                // combo sees a new items source.
                List<string> collectionList = new List<string>();
                // The placeholder text must match the string that OnDatabaseSelectionChanged
                // compares against.
                collectionList.Add("Select a database");
                foreach (DataRow table in ((IDashboardViewModel)this.DataContext).DataBaseList.Rows)
                {
                    // ToString on a DBNull value yields an empty string, so a null name would
                    // appear as an empty entry.
                    collectionList.Add(table["name"].ToString());
                }

                // Assigning a new source and then selecting the placeholder can raise
                // SelectionChanged. The database handler's index-0 branch then clears the table
                // selection and the grids.
                this.DatabaseList.ItemsSource = collectionList;
                // Index 0 selects the placeholder, never a real database.
                this.DatabaseList.SelectedIndex = 0;
                // Clears the column results, because they belonged to a database that is no longer
                // selected.
                this.ColumnProfileDataGrid.ItemsSource = null;
            }
        }

        /// <summary>
        /// Populats the tableList control
        /// </summary>
        public void PopulatTableCombo()
        {
            // Tables are listed as "schema.table" built from the TABLE_SCHEMA and TABLE_NAME
            // columns, for example "dbo" and "Orders" give "dbo.Orders".
            if (this.DataContext != null && ((IDashboardViewModel)this.DataContext).TableList != null)
            {
                // The old source is detached before the new list is built.
                this.TableList.ItemsSource = null;
                this.TableList.IsEnabled = true;
                this.RefreshDataBaseButton.IsEnabled = true;
                List<string> collectionList = new List<string>();
                string strTable = string.Empty;
                // Placeholder at index 0, matching the index > 0 test in OnTableSelectionChanged.
                collectionList.Add("Select a table");

                foreach (DataRow table in ((IDashboardViewModel)this.DataContext).TableList.Rows)
                {
                    // Joining with a dot is what OnTableSelectionChanged undoes by splitting at
                    // the first dot.
                    strTable = table["TABLE_SCHEMA"].ToString() + "." + table["TABLE_NAME"].ToString();
                    collectionList.Add(strTable);
                }

                // Same pattern as the database combo: a new list, then the placeholder selected.
                this.TableList.ItemsSource = collectionList;
                // Selecting the placeholder disables the profile button through
                // OnTableSelectionChanged once the control is loaded.
                this.TableList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Reset Profile details
        /// </summary>
        private void ResetProfileGrid()
        {
            // Clears both the table and column profile grids and disables Export and Profile.
            // ResetProfilingGrid, by contrast, clears only column-level results and leaves buttons
            // alone.
            ColumnProfileDataGrid.ItemsSource = null;
            TableProfileDataGrid.ItemsSource = null;
            ColumnComment.Text = string.Empty;
            ColumnDistributionDataGrid.ItemsSource = null;
            ExportButton.IsEnabled = false;
            ProfileButton.IsEnabled = false;
        }

        /// <summary>
        /// Called when [table selection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnTableSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored until loaded, which covers SelectedIndex changes made during construction.
            if (!this.IsLoaded) return;

            // Only a real table counts. Index -1 (no selection, for example while the source is
            // cleared) also gives false, but it skips the placeholder reset below.
            bool b = TableList.SelectedIndex > 0;

            ProfileButton.IsEnabled = b;

            // The placeholder clears the results, turns both buttons off and detaches the table
            // profile.
            if (TableList.SelectedIndex == 0)
            {
                ResetProfilingGrid();
                ProfileButton.IsEnabled = false;
                ProfileButton.Cursor = System.Windows.Input.Cursors.Arrow;
                ExportButton.IsEnabled = false;
                ExportButton.Cursor = System.Windows.Input.Cursors.Arrow;
                TableProfileDataGrid.ItemsSource = null;
            }

            // The cursor follows whether a real table is selected.
            if (b) ProfileButton.Cursor = System.Windows.Input.Cursors.Hand;
            else ProfileButton.Cursor = System.Windows.Input.Cursors.Arrow;

            // For a real table, ResetProfileGrid disables the profile button first. It is turned
            // back on at the end only if the fetched table profile has rows.
            if (b)
            {
                // Clears the previous table's results before the new profile is fetched.
                ResetProfileGrid();
                ((IDashboardViewModel)this.DataContext).SelectedTableWithSchema = TableList.SelectedItem.ToString();
                // Splits at the first dot only. For example, "dbo.Order.Lines" becomes schema
                // "dbo" and table "Order.Lines".
                string[] tableNames = ((IDashboardViewModel)this.DataContext).SelectedTableWithSchema.Split(new[] { '.' }, 2);

                ((IDashboardViewModel)this.DataContext).TableSchema = tableNames[0];
                ((IDashboardViewModel)this.DataContext).SelectedTable = tableNames[1];
                ((IDashboardViewModel)this.DataContext).FetchTableProfile();

                // The table profile is read right after FetchTableProfile returns.
                ObservableCollection<TableProfileProperties> tableprofileproperties = ((IDashboardViewModel)this.DataContext).TableProfileProperties;

                if (tableprofileproperties != null && tableprofileproperties.Count > 0)
                {
                    // Stores the count of columns that the current data type toggles would profile
                    // on the first row, which is where ProfileButton_Click reads it.
                    tableprofileproperties[0].NoOfProfiledColumns = ((IDashboardViewModel)this.DataContext).FetchProfiledColumnCount();
                }
                TableProfileDataGrid.ItemsSource = ((IDashboardViewModel)this.DataContext).TableProfileProperties;

                // ItemsSource is the same reference as TableProfileProperties, so a null
                // collection stops the test before Count is read. An empty one leaves the button
                // disabled.
                if (TableProfileDataGrid.ItemsSource != null && ((IDashboardViewModel)this.DataContext).TableProfileProperties.Count > 0)
                {
                    ProfileButton.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Called when [database selection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnDatabaseSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored until loaded, like the other selection handlers.
            if (!this.IsLoaded) return;

            bool b = false;

            // Index 0 (the placeholder) and -1 both take the else branch.
            if (DatabaseList.SelectedIndex > 0)
            {
                // Also rejects an empty name or the placeholder text even when the index is
                // positive.
                if (!String.IsNullOrEmpty(DatabaseList.SelectedItem.ToString()) && DatabaseList.SelectedItem.ToString() != "Select a database")
                {
                    // Clears any results from the previously selected database's table.
                    ResetProfileGrid();
                    ((IDashboardViewModel)this.DataContext).SelectedDataBase = DatabaseList.SelectedItem.ToString();
                    ((IDashboardViewModel)this.DataContext).SelectedDataBase = DatabaseList.SelectedItem.ToString();
                    TableList.IsEnabled = true;
                    ((IDashboardViewModel)this.DataContext).FetchDataTables();
                    // Rebuilds the table combo from the list just fetched and selects its
                    // placeholder, so no table is selected right after a database change.
                    this.PopulatTableCombo();
                    // A database is chosen, so table refresh becomes available.
                    b = true;
                }
            }
            else
            {
                // With no database, profiling and export are turned off, the selection in the view
                // model becomes an empty string, and all results are cleared.
                ProfileButton.IsEnabled = false;
                ProfileButton.Cursor = System.Windows.Input.Cursors.Arrow;
                ExportButton.IsEnabled = false;
                ExportButton.Cursor = System.Windows.Input.Cursors.Arrow;
                ((IDashboardViewModel)this.DataContext).SelectedDataBase = string.Empty;
                // The table list is locked and returned to its placeholder.
                TableList.IsEnabled = false;
                TableList.SelectedIndex = 0;
                ColumnProfileDataGrid.ItemsSource = null;
                TableProfileDataGrid.ItemsSource = null;
                ColumnComment.Text = string.Empty;
                ColumnDistributionDataGrid.ItemsSource = null;
            }
            // Table refresh is enabled only when the branch above picked a real database.
            if (RefreshTableButton != null)
            {
                RefreshTableButton.IsEnabled = b;
            }
        }

        /// <summary>
        /// Handles the Click event of the Connect control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Connect_Click(object sender, RoutedEventArgs e)
        {
                // The button text is checked as well, so this handler does nothing while the
                // button shows "Disconnect", even if it is still attached.
                if ("Disconnect" != ConnectButton.Content.ToString())
                {
                    // Opens the connect window through the container-resolved handler.
                    this.ArrangeServerExplorer();
                }              
        }


        /// <summary>
        /// Handles the Click event of the Disconnect control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Disconnect_Click(object sender, RoutedEventArgs e)
        {
            ((DashboardViewModel)this.DataContext).DisconnectCurrentServer();
         
            // Closes the progress dialog resolved from the container, whichever instance the
            // container returns.
            ProgressDialogBox pgBox = MelretroAppContainer.ResolveInstance(typeof(ProgressDialogBox)) as ProgressDialogBox;
            // Close is called whether or not a dialog is showing.
            pgBox.Close();

            // Resets only the grids and lists. The button returns to Connect through ShowConnect,
            // which the ServerConnectionStatus branch above calls for disconnected statuses.
            this.ResetDashboardView();
        }

        /// <summary>
        /// Repopulate database combobox. 
        /// </summary>
        private void RepopulateDatabase()
        {
            ((IDashboardViewModel)this.DataContext).FetchDataBases();
            // The database list is fetched again and the combo rebuilt. The selected database is
            // then cleared to an empty string and every result removed.
            this.PopulateDataBaseCombo();
            ((IDashboardViewModel)this.DataContext).SelectedDataBase = string.Empty;
            // The table list stays locked until a database is picked again.
            TableList.IsEnabled = false;
            TableList.SelectedIndex = 0;
            ColumnProfileDataGrid.ItemsSource = null;
            TableProfileDataGrid.ItemsSource = null;
            ColumnComment.Text = string.Empty;
            ColumnDistributionDataGrid.ItemsSource = null;
        }

        /// <summary>
        /// Repopulate table combobox.
        /// </summary>
        private void RepopulateTables()
        {
            ((IDashboardViewModel)this.DataContext).FetchDataTables();
         
            // Keeps the current database and rebuilds only its tables. The table returns to the
            // placeholder and Export is disabled.
            this.PopulatTableCombo();
            // Selects the placeholder again, since PopulatTableCombo does nothing when TableList
            // is null.
            TableList.SelectedIndex = 0;
            ColumnProfileDataGrid.ItemsSource = null;
            TableProfileDataGrid.ItemsSource = null;
            ColumnComment.Text = string.Empty;
            ColumnDistributionDataGrid.ItemsSource = null;
            ExportButton.IsEnabled = false;
            ExportButton.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Called when [refresh data base click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnRefreshDataBaseClick(object sender, RoutedEventArgs e)
        {
            // Ignored until loaded.
            if (!this.IsLoaded) return;

            // Refreshing databases also clears the table, so Profile and Export are switched off
            // afterwards.
            this.RepopulateDatabase();

            // Also sets the arrow cursor, matching the disabled state.
            ProfileButton.IsEnabled = false;
            ProfileButton.Cursor = System.Windows.Input.Cursors.Arrow;
            ExportButton.IsEnabled = false;
            ExportButton.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Called when [refresh table click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnRefreshTableClick(object sender, RoutedEventArgs e)
        {
            // Ignored until loaded.
            if (!this.IsLoaded) return;

            // Profile stays as it is here; changing the table selection is what toggles it.
            RepopulateTables();
        }

        /// <summary>
        /// Dashboard view controls rest on disconnection from server
        /// </summary>
        private void ResetDashboardView()
        {
            // Full reset used at startup, after a disconnect and after a lost connection. It
            // clears every grid and disables every result control and list.
            this.ColumnDistributionDataGrid.ItemsSource = null;
            this.ColumnDistributionDataGrid.IsEnabled = false;
            this.ColumnProfileDataGrid.ItemsSource = null;
            this.ColumnProfileDataGrid.IsEnabled = false;
            this.TableProfileDataGrid.ItemsSource = null;
            this.TableProfileDataGrid.IsEnabled = false;
            this.ValueDistributionCheckBox.IsChecked = false;
            this.ValueDistributionCheckBox.IsEnabled = false;
            this.ColumnComment.Text = "";
            this.ColumnComment.IsEnabled = false;
            this.ProfileButton.IsEnabled = false;
            this.ProfileButton.Cursor = System.Windows.Input.Cursors.Arrow;
            this.ExportButton.IsEnabled = false;
            this.ExportButton.Cursor = System.Windows.Input.Cursors.Arrow;
            this.DatabaseList.IsEnabled = false;
            this.DatabaseList.SelectedIndex = 0;
            this.TableList.IsEnabled = false;
            this.TableList.SelectedIndex = 0;
            this.img_Warning.IsEnabled = false;
            this.groupBox_profiledatatypes.IsEnabled = false;
            // Restores the same data type defaults as setControlsState: text, date and numeric on,
            // large objects off.
            this.TextCheckBox.IsChecked = true;
            this.DateCheckBox.IsChecked = true;
            this.LOBCheckBox.IsChecked = false;
            this.NumericCheckBox.IsChecked = true;
            // Both expanders are collapsed so the next result set starts closed.
            ColumnCommentExpander.IsExpanded = false;
            ColumnValueDistributionExpander.IsExpanded = false;
        }

        /// <summary>
        /// Reset Column Profile grid.
        /// </summary>
        private void ResetProfilingGrid()
        {
            // Clears the column results only; the table profile and the button states are
            // unchanged.
            ColumnProfileDataGrid.ItemsSource = null;
            ColumnComment.Text = string.Empty;
            ColumnDistributionDataGrid.ItemsSource = null;
        }


        /// <summary>
        /// Sets the controls state on data type selection change.
        /// </summary>
        private void setControlsState()
        {
            // Sets the default data type selection without changing whether the check boxes are
            // enabled.
            TextCheckBox.IsChecked = true;
            DateCheckBox.IsChecked = true;
            LOBCheckBox.IsChecked = false;
            NumericCheckBox.IsChecked = true;
        }

        /// <summary>Gets the column comment.</summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>Column comments.</returns>
        private string GetColumnComment(string columnName)
        {
            // If no column matches, the result is an empty string.
            string comment = string.Empty;
            // Linear scan of the view model's results; DataProfilerProperties must not be null.
            foreach (DataProfilerProperties obj in ((IDashboardViewModel)this.DataContext).DataProfilerProperties)
            {
                if (obj.ColumnName == columnName)
                {
                    // With duplicate column names, the first match wins.
                    return obj.Comment;
                }
            }

            // Only reached when nothing matched.
            return comment;
        }

        /// <summary>
        /// Populates the column value distribution list.
        /// </summary>
        /// <param name="ColumnName">Name of the column.</param>
        private List<ColumnValueDistributionProperties> FetchColumnValueDistribution(string ColumnName)
        {
            // Returns null when value distribution is off or has no entries. Binding null to the
            // grid simply shows it empty.
            List<ColumnValueDistributionProperties> collectionList = null;
            // ColumnValueDistributionProperties must be non-null when distribution is on, because
            // Count is read on it.
            if (((IDashboardViewModel)this.DataContext).IncludeProfileColumnValueDistribution
                && ((IDashboardViewModel)this.DataContext).ColumnValueDistributionProperties.Count > 0)
            {
                // Entries are kept in the view model's order, filtered to the requested column.
                collectionList = new List<ColumnValueDistributionProperties>();
                int distinctColVal = 0;
                foreach (ColumnValueDistributionProperties colTmp in ((IDashboardViewModel)this.DataContext).ColumnValueDistributionProperties)
                {
                    if (colTmp.ColumnName == ColumnName)
                    {
                        // At most 50 entries are kept per column. For example, 120 entries for a
                        // column yield the first 50, and the loop keeps scanning but adds nothing
                        // more.
                        if (distinctColVal < 50)
                        {
                            ColumnValueDistributionProperties col = new ColumnValueDistributionProperties();
                            // Values are trimmed here, so the grid and the export show them
                            // without surrounding whitespace.
                            col.ColumnValue = colTmp.ColumnValue.Trim();
                            col.ValueCount = colTmp.ValueCount;
                            col.ValueDistributionPer = colTmp.ValueDistributionPer;
                            collectionList.Add(col);
                            ++distinctColVal;
                        }
                    }
                }
            }
            // An empty list, rather than null, means distribution is on but this column has no
            // entries.
            return collectionList;
        }

        /// <summary>
        /// Custom GetDatagridRow method to get all expandable rows available in view
        /// </summary>
        /// <param name="grid">Datagrid object</param>
        /// <returns>Collection of Datagridrow</returns>
        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            // A lazy iterator: its body runs again every time a foreach walks it.
            var itemsSource = grid.ItemsSource as IEnumerable;
            // A grid without an enumerable source yields nothing.
            if (null == itemsSource) yield break;
            // Walks the source items in order.
            foreach (var item in itemsSource)
            {
                // ContainerFromItem returns null for items whose row has not been generated, for
                // example under row virtualization, and those items are skipped.
                var row = grid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (null != row) yield return row;
            }
        }

        /// <summary>
        /// Profiles the button_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ProfileButton_Click(object sender, RoutedEventArgs e)
        {
            // Ignored until loaded.
            if (!this.IsLoaded) return;

            // Old column results are cleared before anything else happens, even when profiling
            // does not start.
            ResetProfilingGrid();

            // The checks run in order, and counts are compared as the string "0". For example,
            // profiled columns "0" with 100 rows shows the no-profiled-columns message. An empty
            // table profile falls through to starting the run.
            if (((DashboardViewModel)this.DataContext).TableProfileProperties.Count > 0
                && "0" == ((DashboardViewModel)this.DataContext).TableProfileProperties[0].NoOfProfiledColumns)
            {
                // Tells the user that the chosen data types leave no columns to profile, instead
                // of running.
                ProgressDialogBox pgBoxObj = MelretroAppContainer.ResolveInstance(typeof(ProgressDialogBox)) as ProgressDialogBox;
                pgBoxObj.Show((DashboardViewModel)this.DataContext, true, string.Empty, false, null, ProgressDialogBox.Views.NoProfiledColumns);
                ExportButton.IsEnabled = false;
            }
            else if (((DashboardViewModel)this.DataContext).TableProfileProperties.Count > 0
                && "0" == ((DashboardViewModel)this.DataContext).TableProfileProperties[0].NoOfRows)
            {
                // A table with zero rows gets a message instead of a run.
                ProgressDialogBox pgBox = MelretroAppContainer.ResolveInstance(typeof(ProgressDialogBox)) as ProgressDialogBox;
                pgBox.Show((DashboardViewModel)this.DataContext, true, string.Empty, false, null, ProgressDialogBox.Views.NoRowMessage);
            }
            else
            {
                ((IDashboardViewModel)this.DataContext).ProfilingStatus = ProfilingStatus.InProgress;
            }
        }

        /// <summary>
        /// Updates the profile information to UI.
        /// </summary>
        private void UpdateProfileInfoToUI()
        {
            // Binds the run's results and selects the first column. With an empty result set
            // SelectedItem stays null, which is why the count is checked before the cast below.
            this.ColumnProfileDataGrid.ItemsSource = ((IDashboardViewModel)this.DataContext).DataProfilerProperties;
            // Selecting a row gives SelectedItem a value for the distribution lookup below.
            this.ColumnProfileDataGrid.SelectedIndex = 0;
            // Convert.ToBoolean on a null IsChecked gives false.
            if ((Convert.ToBoolean(ValueDistributionCheckBox.IsChecked)) && (this.ColumnProfileDataGrid.ItemsSource != null)
                && (((IDashboardViewModel)this.DataContext).DataProfilerProperties.Count != 0))
            {
                // Shows up to 50 distribution entries for the first column.
                ColumnDistributionDataGrid.ItemsSource = FetchColumnValueDistribution(((DataProfilerProperties)this.ColumnProfileDataGrid.SelectedItem).ColumnName);
            }

            // Enabled here. The ResetControlsOnProfiling call that follows in the Success case may
            // still switch it off.
            this.ExportButton.IsEnabled = true;
            this.ExportButton.Cursor = System.Windows.Input.Cursors.Hand;

            // The expander follows the check box.
            if (true == ValueDistributionCheckBox.IsChecked)
                ColumnValueDistributionExpander.IsExpanded = true;
            else
                ColumnValueDistributionExpander.IsExpanded = false;
    }

        /// <summary>
        /// Called when [data profile selection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnDataProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored until loaded.
            if (!this.IsLoaded) return;

            // When a row is deselected, AddedItems is empty and the previous comment and
            // distribution stay on screen.
            if (e.AddedItems.Count > 0)
            {
                // A non-empty comment opens the comment expander; an empty one closes it.
                if (((DataProfilerProperties)e.AddedItems[0]).Comment != "")
                {
                    if (!ColumnCommentExpander.IsExpanded)
                    {
                        ColumnCommentExpander.IsExpanded = true;
                    }
                }
                else
                {
                    // Collapses the comment expander for columns without a comment.
                    ColumnCommentExpander.IsExpanded = false;
                }
                // Shows the comment with surrounding whitespace trimmed.
                ColumnComment.Text = ((DataProfilerProperties)e.AddedItems[0]).Comment.Trim();
                // Fills the distribution grid for the newly selected column, or null if
                // distribution is off.
                ColumnDistributionDataGrid.ItemsSource = FetchColumnValueDistribution(((DataProfilerProperties)e.AddedItems[0]).ColumnName);
            }
        }

        /// <summary>
        /// Called when [value distribution check box_ checked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ValueDistributionCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Ignored until loaded.
            if (!this.IsLoaded) return;

            // The expander opens even when there is nothing to show yet.
            ColumnValueDistributionExpander.IsExpanded = true;
            // Needs a real database, a real table and a selected column row before anything is
            // filled.
            if ((DatabaseList.SelectedIndex > 0) && (TableList.SelectedIndex > 0))
            {
                // The cast of SelectedItem yields null when no row is selected.
                if (this.DataContext != null && ((IDashboardViewModel)this.DataContext).ColumnValueDistributionProperties != null && ColumnProfileDataGrid.ItemsSource != null
                    && ((DataProfilerProperties)ColumnProfileDataGrid.SelectedItem) != null)
                {
                    // Builds the same list as FetchColumnValueDistribution with the same 50-entry
                    // cap.
                    if (((IDashboardViewModel)this.DataContext).IncludeProfileColumnValueDistribution
                        && ((IDashboardViewModel)this.DataContext).ColumnValueDistributionProperties.Count > 0)
                    {
                        List<ColumnValueDistributionProperties> collectionList = new List<ColumnValueDistributionProperties>();
                        int distinctColVal = 0;
                        foreach (ColumnValueDistributionProperties colTmp in ((IDashboardViewModel)this.DataContext).ColumnValueDistributionProperties)
                        {
                            if (colTmp.ColumnName == ((DataProfilerProperties)ColumnProfileDataGrid.SelectedItem).ColumnName)
                            {
                                // The cap of 50 matches FetchColumnValueDistribution.
                                if (distinctColVal < 50)
                                {
                                    ColumnValueDistributionProperties col = new ColumnValueDistributionProperties();
                                    // Unlike FetchColumnValueDistribution, this copy keeps the
                                    // values untrimmed.
                                    col.ColumnValue = colTmp.ColumnValue;
                                    col.ValueCount = colTmp.ValueCount;
                                    col.ValueDistributionPer = colTmp.ValueDistributionPer;
                                    collectionList.Add(col);
                                    ++distinctColVal;
                                }
                            }
                        }
                        // Replaces whatever the distribution grid showed before.
                        ColumnDistributionDataGrid.ItemsSource = collectionList;
                    }
                }
            }
        }

        /// <summary>
        /// Called when [value distribution check box is un checked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ValueDistributionCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Ignored until loaded.
            if (!this.IsLoaded) return;

            // Clears the grid and collapses its expander.
            if (this.ColumnDistributionDataGrid != null)
            {
                ColumnDistributionDataGrid.ItemsSource = null;
                ColumnValueDistributionExpander.IsExpanded = false;
            }
        }

        /// <summary>
        /// Called when [export button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ExportButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each data type switch is written as the word "on" or "off".
            string is_text = ((DashboardViewModel)this.DataContext).IncludeText ? "on" : "off";
            string is_numeric = ((DashboardViewModel)this.DataContext).IncludeNumeric ? "on" : "off";
            string is_date = ((DashboardViewModel)this.DataContext).IncludeDate ? "on" : "off";
            string is_lobs = ((DashboardViewModel)this.DataContext).IncludeLargeObjects ? "on" : "off";
            string is_profile_col_val_dist = ((DashboardViewModel)this.DataContext).IncludeProfileColumnValueDistribution ? "on" : "off";

            // The file goes to the user's desktop. Its timestamp uses hyphens and a 24-hour clock,
            // because colons are not allowed in Windows file names. Two exports within the same
            // second get the same name.
            string profile_export_path = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "\\MELRETRO SQL Data Profiler " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".txt";
            // This StreamWriter constructor creates the file or overwrites an existing one, using
            // UTF-8.
            TextWriter tw = new StreamWriter(profile_export_path);

            // The layout is sections separated by blank lines, with one label and value per line,
            // separated by a tab.
            tw.Write("Profiling Thresholds");
            tw.Write("\r\n\r\n");
            // Thresholds are written as whatever the view model properties hold, through
            // TextWriter's formatting for their type.
            tw.Write("Number of distinct values for reference table"); tw.Write("\t"); tw.Write(((DashboardViewModel)this.DataContext).DistinctValueMinimun);
            tw.Write("\r\n");
            tw.Write("Number of NULLs for anomaly %\t"); tw.Write(((DashboardViewModel)this.DataContext).NoOfNulls); 
            tw.Write("\r\n");
            tw.Write("Variance for other data type %\t"); tw.Write(((DashboardViewModel)this.DataContext).VarianceOfOther);
            tw.Write("\r\n\r\n");
            tw.Write("Sparse thresholds per data type");
            tw.Write("\r\n");
            tw.Write("Data type\tSparse threshold %");
            // One line per data type, pairing a label with its threshold property. "decimal"
            // writes DecimalOrNumericValue, while "numeric" writes NumericValue.
            tw.Write("\r\n"); tw.Write("char\t");  tw.Write(((DashboardViewModel)this.DataContext).CharValue);
            tw.Write("\r\n"); tw.Write("varchar\t"); tw.Write(((DashboardViewModel)this.DataContext).VarcharValue);
            tw.Write("\r\n"); tw.Write("nchar\t");  tw.Write(((DashboardViewModel)this.DataContext).NcharValue);
            tw.Write("\r\n"); tw.Write("nvarchar\t");  tw.Write(((DashboardViewModel)this.DataContext).NvarcharValue);
            tw.Write("\r\n"); tw.Write("binary\t"); tw.Write(((DashboardViewModel)this.DataContext).BinaryValue);
            tw.Write("\r\n"); tw.Write("varbinary\t");  tw.Write(((DashboardViewModel)this.DataContext).VarbinaryValue);
            tw.Write("\r\n"); tw.Write("varchar(max)\t");  tw.Write(((DashboardViewModel)this.DataContext).VarcharMaxValue);
            tw.Write("\r\n"); tw.Write("text\t");  tw.Write(((DashboardViewModel)this.DataContext).TextValue);
            tw.Write("\r\n"); tw.Write("nvarchar(max)\t");  tw.Write(((DashboardViewModel)this.DataContext).NvarcharMaxValue);
            tw.Write("\r\n"); tw.Write("ntext\t"); tw.Write(((DashboardViewModel)this.DataContext).NtextValue);
            tw.Write("\r\n"); tw.Write("varbinary(max)\t");  tw.Write(((DashboardViewModel)this.DataContext).VarbinaryMaxValue);
            tw.Write("\r\n"); tw.Write("xml\t");  tw.Write(((DashboardViewModel)this.DataContext).XmlValue);
            tw.Write("\r\n"); tw.Write("tinyint\t");  tw.Write(((DashboardViewModel)this.DataContext).TinyIntValue);
            tw.Write("\r\n"); tw.Write("smallint\t");  tw.Write(((DashboardViewModel)this.DataContext).SmallIntValue);
            tw.Write("\r\n"); tw.Write("int\t");  tw.Write(((DashboardViewModel)this.DataContext).IntValue);
            tw.Write("\r\n"); tw.Write("bigint\t");  tw.Write(((DashboardViewModel)this.DataContext).BigIntValue);
            // Same pattern as the other data type lines.
            tw.Write("\r\n"); tw.Write("decimal\t");  tw.Write(((DashboardViewModel)this.DataContext).DecimalOrNumericValue);
            tw.Write("\r\n"); tw.Write("numeric\t");  tw.Write(((DashboardViewModel)this.DataContext).NumericValue);
            tw.Write("\r\n"); tw.Write("smallmoney\t");  tw.Write(((DashboardViewModel)this.DataContext).SmallMoneyValue);
            tw.Write("\r\n"); tw.Write("money\t");  tw.Write(((DashboardViewModel)this.DataContext).MoneyValue);
            tw.Write("\r\n"); tw.Write("float\t");  tw.Write(((DashboardViewModel)this.DataContext).FloatValue);
            tw.Write("\r\n"); tw.Write("real\t");  tw.Write(((DashboardViewModel)this.DataContext).RealValue);
            tw.Write("\r\n"); tw.Write("datetime\t");  tw.Write(((DashboardViewModel)this.DataContext).DateTimeValue);
            tw.Write("\r\n"); tw.Write("datetime2\t");  tw.Write(((DashboardViewModel)this.DataContext).DateTime2Value);
            tw.Write("\r\n"); tw.Write("smalldatetime\t");  tw.Write(((DashboardViewModel)this.DataContext).SmallDateTimeValue);
            tw.Write("\r\n"); tw.Write("date\t"); tw.Write(((DashboardViewModel)this.DataContext).DateValue);
            // The section header and the anomaly record count share one line group, with no blank
            // line before the header.
            tw.Write("\r\n"); tw.Write("Column distribution profiling\r\n"); tw.Write("Number of records at thresholds for anomaly\t"); tw.Write(((DashboardViewModel)this.DataContext).NoOfRecOfThreshold);
            tw.Write("\r\n\r\n");
            // Identifies the server instance, database and table that the profile belongs to.
            tw.Write("Instance\t" + ((DashboardViewModel)this.DataContext).ServerName);
            tw.Write("\r\n");
            tw.Write("Database\t" + ((DashboardViewModel)this.DataContext).SelectedDataBase);
            tw.Write("\r\n");
            tw.Write("Table\t" + ((DashboardViewModel)this.DataContext).SelectedTableWithSchema);
            tw.Write("\r\n\r\n");
            tw.Write("Profile Data Types\r\n");
            // Labels come from the check boxes' Content, so any change to the UI text also changes
            // the file.
            tw.Write(TextCheckBox.Content + "\t" + is_text);
            tw.Write("\r\n");
            tw.Write(LOBCheckBox.Content + "\t" + is_lobs);
            tw.Write("\r\n");
            tw.Write(NumericCheckBox.Content + "\t" + is_numeric);
            tw.Write("\r\n");
            tw.Write(DateCheckBox.Content + "\t" + is_date);
            tw.Write("\r\n");
            tw.Write("\r\n");
            // The distribution switch is written after one extra blank line.
            tw.Write(ValueDistributionCheckBox.Content + "\t" + is_profile_col_val_dist);
            tw.Write("\r\n\r\n");
            // Table profile section header.
            tw.Write("Table Profile"); tw.Write("\r\n");
            // Every column header must be a TextBlock; any other header type makes this cast throw
            // InvalidCastException.
            for (int i = 0; i < TableProfileDataGrid.Columns.Count; i++)
            {
                // Headers are tab-separated, with no tab after the last one.
                tw.Write(((TextBlock)TableProfileDataGrid.Columns[i].Header).Text);
                if (i != TableProfileDataGrid.Columns.Count - 1)
                {
                    tw.Write("\t");
                }
            }
            // WriteLine ends the line with Environment.NewLine, which is "\r\n" on Windows.
            tw.WriteLine();
            // Each realized table profile row is written cell by cell, each cell followed by a
            // tab. No line break is written between rows; the blank lines after the loop close the
            // section.
            IEnumerable<DataGridRow> dataGridTableProfileRows = GetDataGridRows(this.TableProfileDataGrid);
            // With no source the section has a header row only.
            if (TableProfileDataGrid.ItemsSource != null)
            {
                foreach (DataGridRow dgTableProfrow in dataGridTableProfileRows)
                {
                    foreach (DataGridColumn column in TableProfileDataGrid.Columns)
                    {
                        // GetCellContent returns the cell's element. Only cells shown as TextBlock
                        // are written; cells using other elements are skipped.
                        if (column.GetCellContent(dgTableProfrow) is TextBlock)
                        {
                            TextBlock tbTableProfileHeader = (TextBlock)column.GetCellContent(dgTableProfrow);
                            tw.Write(tbTableProfileHeader.Text);
                            // Every written cell, including the last, is followed by a tab.
                            tw.Write("\t");
                        }
                    }
                 }
            }
            // Closes the table profile section with a blank line.
            tw.Write("\r\n\r\n");

            // Column profile section, in the same header format as the table profile.
            tw.Write("Columns Profile"); tw.Write("\r\n");
            for (int i = 0; i < ColumnProfileDataGrid.Columns.Count; i++)
            {
                tw.Write(((TextBlock)ColumnProfileDataGrid.Columns[i].Header).Text);
                if (i != ColumnProfileDataGrid.Columns.Count - 1)
                {
                    tw.Write("\t");
                }
            }
            tw.WriteLine();
            // This iterator is walked up to three times below, and each walk rechecks which rows
            // currently have containers.
            IEnumerable<DataGridRow> dataGridRows = GetDataGridRows(this.ColumnProfileDataGrid);
            if (ColumnProfileDataGrid.ItemsSource != null)
            {
                foreach (DataGridRow dgrow in dataGridRows)
                {
                    foreach (DataGridColumn column in ColumnProfileDataGrid.Columns)
                    {
                        if (column.GetCellContent(dgrow) is TextBlock)
                        {
                            TextBlock tbHeader = (TextBlock)column.GetCellContent(dgrow);
                            tw.Write(tbHeader.Text);
                            tw.Write("\t");
                        }
                    }
                    // Unlike the table profile, each column row ends its own line.
                    tw.WriteLine();
                }
            }
            // The comment and distribution sections appear only when column results are bound.
            if (ColumnProfileDataGrid.ItemsSource != null)
            {
                tw.Write("\r\n\r\n");
                tw.Write("Column Comments");
                tw.Write("\r\n");
                tw.Write("Column name\tComments");
                tw.Write("\r\n");
                // One line per realized row: the column name, a tab, then its comment from
                // GetColumnComment (empty if none).
                foreach (DataGridRow dgrow in dataGridRows)
                {
                    // Each row's DataContext is its DataProfilerProperties item.
                    tw.Write(((DataProfilerProperties)dgrow.DataContext).ColumnName + "\t" + GetColumnComment(((DataProfilerProperties)dgrow.DataContext).ColumnName));
                    tw.Write("\r\n");
                }

                // The distribution section needs the feature on and a non-null distribution list.
                if (((IDashboardViewModel)this.DataContext).IncludeProfileColumnValueDistribution
                         && ((IDashboardViewModel)this.DataContext).ColumnValueDistributionProperties != null)
                {
                    tw.Write("\r\n");
                    tw.Write("Column Value Distribution"); tw.Write("\r\n");
                    tw.WriteLine();
                    // One block per realized column row: its name, the distribution grid's
                    // headers, then its entries.
                    foreach (DataGridRow dgrow in dataGridRows)
                    {
                        tw.Write("Column name\t" + ((DataProfilerProperties)dgrow.DataContext).ColumnName);
                        tw.Write("\r\n");
                        tw.WriteLine();

                        // The distribution grid's headers are repeated for every column block.
                        for (int i = 0; i < ColumnDistributionDataGrid.Columns.Count; i++)
                        {
                            tw.Write(((TextBlock)ColumnDistributionDataGrid.Columns[i].Header).Text);
                            if (i != ColumnDistributionDataGrid.Columns.Count - 1)
                            {
                                tw.Write("\t");
                            }
                        }
                        // Ends the header line.
                        tw.WriteLine();
                        // The outer test already requires distribution to be on, so with Count > 0
                        // FetchColumnValueDistribution returns a list, not null. Entries are
                        // trimmed and capped at 50 as on screen.
                        if (((IDashboardViewModel)this.DataContext).ColumnValueDistributionProperties != null
                            && ((IDashboardViewModel)this.DataContext).ColumnValueDistributionProperties.Count > 0)
                        {
                            // Entries for this row's column only.
                            foreach (ColumnValueDistributionProperties colTmp in FetchColumnValueDistribution(((DataProfilerProperties)dgrow.DataContext).ColumnName))
                            {
                                // Value, count and percentage are written tab-separated in that
                                // order.
                                tw.Write(colTmp.ColumnValue + "\t" + colTmp.ValueCount + "\t" + colTmp.ValueDistributionPer);
                                tw.WriteLine();
                            }
                            tw.WriteLine();
                        }
                    }
                }
            }
            // Close flushes the buffered text to disk and releases the file.
            tw.Close();

            // The confirmation names the full path written.
            string message = "Exported to file " + profile_export_path;
            // The same container-resolved dialog shows the message in its Export view.
            ProgressDialogBox pgBox = MelretroAppContainer.ResolveInstance(typeof(ProgressDialogBox)) as ProgressDialogBox;
            pgBox.Show((DashboardViewModel)this.DataContext, true, message, false, null, ProgressDialogBox.Views.Export);
        }

        /// <summary>
        /// Called when [size changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SizeChangedEventArgs"/> instance containing the event data.</param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Content stretches only once the control is taller than 670 and wider than 1280.
            // Nothing here restores the alignment when the size drops again.
            if (e.NewSize.Height > 670 && e.NewSize.Width > 1280)
            {
                dock_Main.HorizontalAlignment = HorizontalAlignment.Stretch;
                dock_Main.VerticalAlignment = VerticalAlignment.Stretch;
            }
        }

        /// <summary>
        /// Resets the controls on profiling.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        private void ResetControlsOnProfiling(bool enabled, string _event)
        {
            // When not connected, every input is disabled whatever was passed, but the threshold
            // button is enabled. When connected, the threshold button follows the enabled
            // argument.
            if (!connectFlag)
            {
                enabled = false;
                ProfileThresholdButton.IsEnabled = true;
            }
            else
                ProfileThresholdButton.IsEnabled = enabled;
            // The _event text is compared only with "interrupt", which forces Export off. Other
            // labels such as "success" or "failed" behave the same.
            if ("interrupt" == _event)
                ExportButton.IsEnabled = false;
            else
                ExportButton.IsEnabled = enabled;
            // The profile and refresh buttons, both lists and all five check boxes follow the same
            // enabled flag.
            ProfileButton.IsEnabled = enabled;
            RefreshDataBaseButton.IsEnabled = enabled;
            RefreshTableButton.IsEnabled = enabled;
            DatabaseList.IsEnabled = enabled;
            TableList.IsEnabled = enabled;
            TextCheckBox.IsEnabled = enabled;
            NumericCheckBox.IsEnabled = enabled;
            LOBCheckBox.IsEnabled = enabled;
            DateCheckBox.IsEnabled = enabled;
            ValueDistributionCheckBox.IsEnabled = enabled;
            // Export is never left enabled without column results. For example, a failed run,
            // whose grid was cleared when it started, ends with Export off.
            if (ColumnProfileDataGrid.ItemsSource == null)
            {
                ExportButton.IsEnabled = false;
            }
        }


        /// <summary>
        /// Opens the comment expander when keyboard focus moves into it, so tabbing in shows the
        /// comment.
        /// </summary>
        private void ColumnCommentExpander_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ColumnCommentExpander.IsExpanded = true;
        }

        /// <summary>
        /// Opens the distribution expander on keyboard focus in the same way.
        /// </summary>
        private void ColumnValueDistributionExpander_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ColumnValueDistributionExpander.IsExpanded = true;
        }

    }
}
