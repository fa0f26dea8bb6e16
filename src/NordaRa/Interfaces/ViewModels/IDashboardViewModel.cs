/*
 * Declares the dashboard view model's contract: bound flags for enabling the view and showing
 * progress, status texts, the selected database, table and schema, and DataTables and observable
 * collections that hold database lists, table lists and profiling results. It also declares
 * operations to fetch databases, tables and a table profile, and to disconnect the current server.
 * Every collection and table has a setter, so an implementation may replace it outright rather
 * than only change its contents.
 */
using NordaRa.Models;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TracerX;

namespace NordaRa.Interfaces.ViewModels
{
    #region AllInterfaces
    public interface IDashboardViewModel
    {
        /// <summary>
        /// Settable SynchronizationContext through which an implementation can post work to the
        /// view's context.
        /// </summary>
        SynchronizationContext ViewContext { get; set; }
        bool IsDashboardEnabled { get; set; }
        bool IsProgressActive { get; set; }
        DataGridLength DataGridColWidth { get; set; }
        ObservableCollection<DataProfilerProperties> DataProfilerProperties { get; set; }
        ObservableCollection<ColumnValueDistributionProperties> ColumnValueDistributionProperties { get; set; }
        ObservableCollection<TableProfileProperties> TableProfileProperties { get; set; }
        bool IsRefreshGoingOn { get; set; }
        bool IsDraged { get; set; }
        bool IsServerAdded { get; set; }
        string StatusText { get; set; }
        string ExecuteCommandStatus { get; set; }
        string ApplyChangeStatus { get; set; }
        bool IncludeProfileColumnValueDistribution { get; set; }
        DataTable ProfileData { get; set; }
        DataTable DataBaseList { get; set; }
        string SelectedDataBase { get; set; }
        string SelectedTableWithSchema { get; set; }
        string SelectedTable { get; set; }
        string TableSchema { get; set; }
        DataTable TableList { get; set; }
        void FetchDataTables();
        void FetchDataBases();
        void DisconnectCurrentServer();
        void FetchTableProfile();
        ProfilingStatus ProfilingStatus { get; set; }
        string FetchProfiledColumnCount();
        /// <summary>
        /// Returns a bool that callers can check before asking for a profile.
        /// </summary>
        bool PermissionForProfiling();
    }
    #endregion
}
