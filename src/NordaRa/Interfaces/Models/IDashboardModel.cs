/*
 * Lists databases and tables, checks the profiling permission, and fetches table and column
 * profiles.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using NordaRa.Models;

namespace NordaRa.Interfaces.Models
{
    public interface IDashboardModel
    {
        ObservableCollection<ColumnValueDistributionProperties> ColumnValueDistributionProperties { get; }
        DataTable FetchDataBases();
        DataTable PopulateDataTables(string dataBase);
        bool PermissionForProfiling();
        List<TableProfileProperties> FetchTableProfile(string dataBase, string tableName, string tableSchema);
        /// <summary>
        /// The four check values are passed as strings, and the profiled column count comes back as
        /// a string.
        /// </summary>
        string FetchProfiledColumnCount(string dataBase, string tableName, string tableSchema, string chktext, string chkDate, string chkNumeric, string chkLOJ);
        /// <summary>
        /// The include options are ints and the thresholds are dozens of decimals in a fixed order.
        /// An argument passed in the wrong position still compiles, so callers must keep this order
        /// exactly.
        /// </summary>
        List<DataProfilerProperties> FetchColumnProfile(string dataBase, string tableSchema, string selectedTable, int includeText, int includeNumeric, int includeDate, int includeLargeObj,
            int distinctValueMinimun, decimal noOfRecOfThreshold, decimal noOfNulls, decimal varianceOfOtherDataType, decimal tinyIntValue, decimal smallIntValue, decimal intValue, decimal bigIntValue, decimal realValue,
            decimal floatValue, decimal moneyValue, decimal smallMoneyValue, decimal smallDateTimeValue, decimal dateTimeValue, decimal uniqueidentifierValue,
            decimal dateValue, decimal dateTime2Value, decimal decimalValue, decimal numericValue, decimal charValue, decimal varcharValue, decimal ncharValue, decimal nvarcharValue,
            decimal binaryValue, decimal varbinaryValue, decimal xmlValue, ProfilingStatus profilingStatus, int includeColumnValueDistribution, decimal varcharMaxValue, decimal nVarcharMaxValue, decimal varbinaryMaxValue, decimal textValue, decimal nTextValue, decimal timeValue);
        void CancelProfile();
    }
}
