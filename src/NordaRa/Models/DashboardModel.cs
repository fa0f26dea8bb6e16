/*
 * Profiles tables in a SQL Server database for a dashboard. It builds connection strings from the
 * last connected server held in the app container and loads SQL templates from resource files. It
 * fills their placeholders with escaped names and option values, runs them, and maps the result
 * sets into property objects for grids. Table facts come from FetchTableProfile; column statistics
 * and value distributions come from FetchColumnProfile, which runs on a worker task and can be
 * stopped by CancelProfile through a shared cancellation source. Per-column helpers open their own
 * connections to re-query aggregates or turn binary values into hex. FetchColumnProfile and
 * PopulateDataTables rethrow errors, while the other fetch methods catch them and log or show
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Numerics;
using System.Text;
using System.Collections.ObjectModel;
using NordaRa.Helper;
using NordaRa.Interfaces.Models;
using TracerX;

namespace NordaRa.Models
{
    /// <summary>
    /// Each query method opens its own connection, with pooling off, so no connection is kept
    /// between calls. The only state carried from one call to the next is the two result
    /// collections and the cancellation source.
    /// </summary>
    public class DashboardModel : IDashboardModel
    {
        /// <summary>
        /// Resolved once in the constructor and used for entry, exit and error messages in every
        /// fetch method.
        /// </summary>
        private Logger _log;
        /// <summary>
        /// Replaced by a new collection at the end of each successful, non-cancelled
        /// FetchColumnProfile run. It then holds the distribution rows from the second and third
        /// result sets, in that order.
        /// </summary>
        private ObservableCollection<ColumnValueDistributionProperties> columnValueDistributionProperties;
        /// <summary>
        /// Replaced after FetchTableProfile maps its result sets; it then holds the single object
        /// built there.
        /// </summary>
        private ObservableCollection<TableProfileProperties> tableProfileProperties;
        public string SelectedDB { get; set; }

        public DashboardModel()
        {
            // The logger is taken from the shared container rather than built here, so this model
            // logs through whatever instance the container hands out for Logger.
            _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
        }

        /// <summary>
        /// Gets or sets Column value distribution properties.
        /// </summary>
        public ObservableCollection<ColumnValueDistributionProperties> ColumnValueDistributionProperties
        {
            get { return columnValueDistributionProperties; }
            set { columnValueDistributionProperties = value; }
        }
        /// <summary>
        /// Gets or sets Table profile properties.
        /// </summary>
        public ObservableCollection<TableProfileProperties> TableProfileProperties
        {
            get { return tableProfileProperties; }
            set { tableProfileProperties = value; }
        }
        //cancellation Token
        private System.Threading.CancellationTokenSource ctsProfile = null;

        /// <summary>
        /// Creates connection string to Data
        /// </summary>
        /// <returns></returns>
        private string ConnectionString()
        {
            // Server, credentials and authentication type are read from the container on every
            // call, so a change of server there is picked up by the next query.
            HostInformation hostInfo = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
            SqlConnectionStringBuilder sqlConnString = new SqlConnectionStringBuilder();
            sqlConnString.DataSource = hostInfo.LastConnectedServer.ServerName;
            sqlConnString.ApplicationName = "SQLDataProfiler";
            // SQL login credentials are copied only when a user name is present. With Windows
            // authentication below, SqlClient connects with the Windows identity instead of a user
            // ID and password.
            if (!string.IsNullOrEmpty(hostInfo.LastConnectedServer.UserName))
            {
                sqlConnString.UserID = hostInfo.LastConnectedServer.UserName;
                sqlConnString.Password = hostInfo.LastConnectedServer.Password.ConvertToUnsecureString();
            }
            sqlConnString.IntegratedSecurity = false;
            if (hostInfo.LastConnectedServer.AuthType == AuthenticationType.Windows)
            {
                sqlConnString.IntegratedSecurity = true;

            }
            else
            {
                sqlConnString.IntegratedSecurity = false;
            }
            // With pooling off, every Open in this class makes a new physical connection and Close
            // ends it.
            sqlConnString.Pooling = false;
            return sqlConnString.ToString();
        }
        /// <summary>
        /// Creates connection string along with database
        /// </summary>
        /// <returns></returns>
        private string ConnectionStringEx(string dataBase)
        {
            // Starts from the server-level string and adds only the database. A null name becomes
            // an empty catalog rather than being passed as null.
            SqlConnectionStringBuilder sqlConnString = new SqlConnectionStringBuilder(ConnectionString());
            sqlConnString.InitialCatalog = dataBase ?? string.Empty;
            return sqlConnString.ToString();
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            // Doubles each single quote so the value can sit inside '...' in a query, e.g. it's
            // becomes it''s. A null stays null, and the callers' concatenation then puts nothing
            // between the quotes.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Quotes a SQL identifier in brackets
        /// </summary>
        private static string QuoteName(string name)
        {
            // Wraps a name in square brackets and doubles any closing bracket inside it, e.g. a]b
            // becomes [a]]b], and null becomes []. Callers join two of these with a dot to form
            // [schema].[table].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Expects a number, a space and a unit, with the number parsed in the current culture.
        /// Values above 1024 are divided once and labelled MB; if still above 1024 they are divided
        /// again and labelled GB, rounded to two places. So 5000 gives 4.88 MB and 1536000 gives
        /// 1.46 GB, while 1024 or less returns unchanged with its own unit. Text without a space
        /// makes the unit lookup throw.
        /// </summary>
        private string SizeConvertor(string size)
        {
            string actualSize = size;
            string[] submitSize = size.Split(' ');
            decimal convertedSize = Convert.ToDecimal(submitSize[0]);
            string unit = submitSize[1];
            if (convertedSize > 1024)
            {
                convertedSize = convertedSize / 1024;
                actualSize = Math.Round(convertedSize, 2) + " MB";
                if (convertedSize > 1024)
                {
                    convertedSize = convertedSize / 1024;
                    actualSize = Math.Round(convertedSize, 2) + " GB";
                }
            }
            return actualSize;
        }


        /// <summary>
        /// Fills the ProfiledColumnCount.sql template and returns the first row's
        /// profiledColumnCount as text. Names go in as escaped string literals, but the four check
        /// arguments are inserted exactly as given, so they must already be text the template
        /// accepts. Returns an empty string when there are no rows or the query fails; a failure
        /// also shows its message in the table profile view of the progress dialog.
        /// </summary>
        public string FetchProfiledColumnCount(string dataBase, string tableName, string tableSchema, string chktext, string chkDate, string chkNumeric, string chkLOJ)
        {
            string profiledColumnCount = string.Empty;

            string readSelectContent = string.Empty;


            // The template is read into readSelectContent by reference; each placeholder below is
            // a plain text replacement on it.
            Utility.ReadResourceFile("ProfiledColumnCount.sql", ref readSelectContent);

            StringBuilder strQry = new StringBuilder();
            //DIHField:221644:code change added for column count after exclusion
            DataSet dataSet = new DataSet();
            // Connects with the database as initial catalog so the template runs in that database.
            using (SqlConnection conn = new SqlConnection(ConnectionStringEx(dataBase)))
            {
                try
                {
                    conn.Open();

                    SqlCommand cmdDB = new SqlCommand();
                    readSelectContent = readSelectContent.Replace("__tableSchema__", "'" + EscapeLiteral(tableSchema) + "'");
                    // Schema and table are escaped together as one literal, so schema sales and
                    // table Orders become 'sales.Orders'.
                    readSelectContent = readSelectContent.Replace("__tableNameWithSchema__", "'" + EscapeLiteral(tableSchema + "." + tableName) + "'");
                    readSelectContent = readSelectContent.Replace("__dataBase__", "'" + EscapeLiteral(dataBase) + "'");
                    readSelectContent = readSelectContent.Replace("__tableName__", "'" + EscapeLiteral(tableName) + "'");
                    readSelectContent = readSelectContent.Replace("__chkText__", chktext);
                    readSelectContent = readSelectContent.Replace("__chkDate__", chkDate);
                    readSelectContent = readSelectContent.Replace("__chkNumeric__", chkNumeric);
                    readSelectContent = readSelectContent.Replace("__chkLob__", chkLOJ);


                    strQry.Append(readSelectContent);

                    cmdDB.CommandText = strQry.ToString();
                    cmdDB.Connection = conn;
                    // A timeout of 0 means no time limit, so a long profile query runs until it
                    // finishes or fails.
                    cmdDB.CommandTimeout = 0;
                    SqlDataAdapter daDb = new SqlDataAdapter(cmdDB);
                    // The first result set becomes the table named Database; any further result
                    // sets get numbered names but keep their index order.
                    daDb.Fill(dataSet, "Database");

                    // Only the first row is read; an empty result leaves the count as an empty
                    // string.
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        profiledColumnCount = dataSet.Tables[0].Rows[0]["profiledColumnCount"].ToString();
                    }
                    _log.Info("Exit Fetching column profile count");
                }
                catch (Exception exObj)
                {
                    conn.Close();
                    conn.Dispose();
                    // Messages containing aborted, in any letter case, are not logged but are
                    // still shown to the user below.
                    if (!exObj.Message.ToLower().Contains("aborted"))
                        _log.Error("Exception in Fetching column profiled count " + exObj.Message);
                    ProgressDialogBox objProgressBoxModel = MelretroAppContainer.ResolveInstance(typeof(ProgressDialogBox)) as ProgressDialogBox;

                    objProgressBoxModel.Show(null, false, exObj.Message, false, null, ProgressDialogBox.Views.TableProfile);

                }
                finally
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return profiledColumnCount;
        }

        /// <summary>
        /// Checking user having permissio for profiling or not
        /// For changes as per DIH Issue 236878
        /// </summary>
        /// <returns></returns>		
        public bool PermissionForProfiling()
        {
            // Starts true and turns false only when the probe query throws, so any exception,
            // whatever its cause, reports no permission.
            bool isValid = true;

            System.Data.DataTable dtDatabases = new System.Data.DataTable();
            using (SqlConnection conn = new SqlConnection(ConnectionString()))
            {
                try
                {
                    SqlCommand cmdDB = new SqlCommand();
                    // Reading this dynamic management view is the probe itself; success means the
                    // login may read it, and the returned row is never used.
                    cmdDB.CommandText = "SELECT top(1) last_user_update FROM sys.dm_db_index_usage_stats   ORDER BY last_user_update DESC";

                    cmdDB.Connection = conn;
                    cmdDB.CommandTimeout = 0;
                    SqlDataAdapter daDb = new SqlDataAdapter(cmdDB);
                    // The connection is never opened explicitly here; SqlDataAdapter.Fill opens it
                    // for the call and closes it again.
                    daDb.Fill(dtDatabases);
                    _log.Error("The user have permission to perform Profiling");
                }
                catch (Exception exObj)
                {
                    conn.Close();
                    conn.Dispose();
                    isValid = false;
                    _log.Error("The user does not have permission to perform this action" + exObj.Message);

                }
                conn.Close();
                conn.Dispose();
            }
            return isValid;
        }



        /// <summary>
        /// Fetching profile data for table profile
        /// </summary>
        
        public List<TableProfileProperties> FetchTableProfile(string dataBase, string tableName, string tableSchema)
        {
            // Returns a list of at most one TableProfileProperties built from four result sets of
            // TableProfiling.sql. These hold column count, row count with size, last data update,
            // and last schema modification. Any failure before the object is added leaves the list
            // empty, and the error is shown through the progress dialog instead of being thrown.
            List<TableProfileProperties> lstTableProfile = new List<TableProfileProperties>();
            string readSelectContent = string.Empty;

            Utility.ReadResourceFile("TableProfiling.sql", ref readSelectContent);

            StringBuilder strQry = new StringBuilder();

            //DIHField:221644.221645:code change related to exclusion table
            DataSet dataSet = new DataSet();
            // Opens a connection to the named database; the template's placeholders are the same
            // names as the column count template, without the check flags.
            using (SqlConnection conn = new SqlConnection(ConnectionStringEx(dataBase)))
            {
                try
                {
                    conn.Open();

                    SqlCommand cmdDB = new SqlCommand();
                    readSelectContent = readSelectContent.Replace("__tableSchema__", "'" + EscapeLiteral(tableSchema) + "'");
                    readSelectContent = readSelectContent.Replace("__tableNameWithSchema__", "'" + EscapeLiteral(tableSchema + "." + tableName) + "'");
                    readSelectContent = readSelectContent.Replace("__dataBase__", "'" + EscapeLiteral(dataBase) + "'");
                    readSelectContent = readSelectContent.Replace("__tableName__", "'" + EscapeLiteral(tableName) + "'");

                    strQry.Append(readSelectContent);

                    cmdDB.CommandText = strQry.ToString();
                    cmdDB.Connection = conn;
                    cmdDB.CommandTimeout = 0;
                    SqlDataAdapter daDb = new SqlDataAdapter(cmdDB);
                    // The template must return at least four result sets; indexing a missing one
                    // throws and lands in the general catch below.
                    daDb.Fill(dataSet, "Database");

                    TableProfileProperties tablePropObj = new TableProfileProperties();
                    // Each field stays at its default when its result set has no rows, so the
                    // caller can receive a partly filled object.
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        tablePropObj.NoOfColumns = dataSet.Tables[0].Rows[0]["columnCount"].ToString();
                    }
                    if (dataSet.Tables[1].Rows.Count > 0)
                    {
                        // DBNull.ToString() gives an empty string, so these IsNullOrEmpty checks
                        // also skip SQL NULL values.
                        if (!string.IsNullOrEmpty(dataSet.Tables[1].Rows[0]["rows"].ToString()))
                        {
                            tablePropObj.NoOfRows = dataSet.Tables[1].Rows[0]["rows"].ToString();

                            // A reported row count of exactly "0" is replaced by a real COUNT(*)
                            // from GetRowCount using the bracket-quoted [schema].[table] name. Any
                            // other value is kept as reported.
                            if ("0" == tablePropObj.NoOfRows)
                            {
                                string schemaName = QuoteName(tableSchema) + "." + QuoteName(tableName);
                                //DIHField:221644.221645:code change related to exclusion table
                                tablePropObj.NoOfRows = GetRowCount(schemaName, dataBase);
                            }
                        }
                        if (!string.IsNullOrEmpty(dataSet.Tables[1].Rows[0]["data"].ToString()))
                        {
                            // Trimmed first because SizeConvertor splits on spaces; a leading
                            // space would leave the number part empty and make the parse throw.
                            tablePropObj.Size = SizeConvertor(dataSet.Tables[1].Rows[0]["data"].ToString().Trim());
                        }
                    }
                    if (dataSet.Tables[2].Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(dataSet.Tables[2].Rows[0]["last_user_update"].ToString()))
                        {
                            // In the MM/dd/yyyy pattern the slash stands for the current culture's
                            // date separator, so the shown text can differ by locale.
                            tablePropObj.LastDataUpdate = Convert.ToDateTime(dataSet.Tables[2].Rows[0]["last_user_update"]).ToString("MM/dd/yyyy");
                        }
                    }

                    if (dataSet.Tables[3].Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(dataSet.Tables[3].Rows[0]["modify_date"].ToString()))
                        {
                            tablePropObj.LastSchemaUpdate = Convert.ToDateTime(dataSet.Tables[3].Rows[0]["modify_date"]).ToString("MM/dd/yyyy");
                        }
                    }
                    lstTableProfile.Add(tablePropObj);
                    // The stored collection is replaced, not appended to, on every successful
                    // call.
                    this.TableProfileProperties = new ObservableCollection<TableProfileProperties>(lstTableProfile);
                    _log.Info("Exit Fetch table profile Properties for grid");
                }
                catch (SqlException exSql)
                {
                    conn.Close();
                    conn.Dispose();
                    ProgressDialogBox objProgressBoxModel = MelretroAppContainer.ResolveInstance(typeof(ProgressDialogBox)) as ProgressDialogBox;
                    // SQL error numbers 300 and 297 set HavePermissionForProfiling to false and
                    // show the dialog with no message. Any other SQL error shows its own message.
                    // This branch writes nothing to the log.
                    if ((300 == exSql.Number) || (297 == exSql.Number))
                    {
                        objProgressBoxModel.HavePermissionForProfiling = false;
                        objProgressBoxModel.Show(null, false, string.Empty, false, null, ProgressDialogBox.Views.TableProfile);
                    }
                    else
                    {
                        objProgressBoxModel.Show(null, false, exSql.Message, false, null, ProgressDialogBox.Views.TableProfile);
                    }

                }
                catch (Exception exObj)
                {
                    conn.Close();
                    conn.Dispose();
                    // As above, messages mentioning aborted are not logged but are still shown.
                    if (!exObj.Message.ToLower().Contains("aborted"))
                        _log.Error("Exception in Fetching table profile for grid " + exObj.Message);
                    ProgressDialogBox objProgressBoxModel = MelretroAppContainer.ResolveInstance(typeof(ProgressDialogBox)) as ProgressDialogBox;

                    objProgressBoxModel.Show(null, false, exObj.Message, false, null, ProgressDialogBox.Views.TableProfile);

                }
                finally
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return lstTableProfile;
        }


        /// <summary>
        /// Signals the current column profile run, if any; the token callback then calls Cancel on
        /// that run's command. Before the first FetchColumnProfile call the source is null and this
        /// does nothing.
        /// </summary>
        public void CancelProfile()
        {
            if (ctsProfile != null)
            {
                ctsProfile.Cancel();
            }
        }

        /// <summary>
        /// Fetching profile data for column profile
        /// </summary>
        public List<DataProfilerProperties> FetchColumnProfile(string dataBase, string tableSchema, string selectedTable, int includeText, int includeNumeric, int includeDate, int includeLargeObj,
            int distinctValueMinimun, decimal noOfRecOfThreshold, decimal noOfNulls, decimal varianceOfOtherDataType, decimal tinyIntValue, decimal smallIntValue, decimal intValue, decimal bigIntValue, decimal realValue,
            decimal floatValue, decimal moneyValue, decimal smallMoneyValue, decimal smallDateTimeValue, decimal dateTimeValue, decimal uniqueidentifierValue,
            decimal dateValue, decimal dateTime2Value, decimal decimalValue, decimal numericValue, decimal charValue, decimal varcharValue, decimal ncharValue, decimal nvarcharValue,
            decimal binaryValue, decimal varbinaryValue, decimal xmlValue, ProfilingStatus profilingStatus, int includeColumnValueDistribution, decimal varcharMaxValue, decimal nVarcharMaxValue, decimal varbinaryMaxValue, decimal textValue, decimal nTextValue,decimal timeValue)
        {
            // Runs DataProfiling.sql for one table on a worker task and blocks until it ends, so
            // the caller waits as for a direct call. Column rows come from the first result set
            // and value distribution rows from the second and third. The column list is returned
            // and the distributions are stored in ColumnValueDistributionProperties. Exceptions
            // inside the task, including the one raised for a cancelled status, reach the caller
            // wrapped in an AggregateException from Wait.
            _log.Info("Entering Fetch ColumnProfile Properties for grid");
            // The previous source is disposed before a new one is made, so each run has its own
            // token and CancelProfile targets the latest run.
            if (ctsProfile != null)
            {
                ctsProfile.Dispose();
                ctsProfile = null;
            }
            ctsProfile = new System.Threading.CancellationTokenSource();
            // Filled by the task and read only after Wait returns, so the caller never reads it
            // while the task is still adding to it.
            List<DataProfilerProperties> LstDataProfile = new List<DataProfilerProperties>();
            var task = System.Threading.Tasks.Task.Run(() =>
            {
                List<ColumnValueDistributionProperties> lstColValueDistribution = new List<ColumnValueDistributionProperties>();
                string readSelectContent = string.Empty;

                Utility.ReadResourceFile("DataProfiling.sql", ref readSelectContent);


                StringBuilder strQry = new StringBuilder();

                DataSet dataSet = new DataSet();


                // The connection is opened inside the task, so all query work runs on the worker
                // thread while the caller waits.
                using (SqlConnection conn = new SqlConnection(ConnectionStringEx(dataBase)))
                {

                    try
                    {
                        conn.Open();
                        SqlCommand cmdDB = new SqlCommand();
                        readSelectContent = readSelectContent.Replace("__TABLE_SCHEMA__", "'" + EscapeLiteral(tableSchema) + "'");
                        readSelectContent = readSelectContent.Replace("__TABLE_NAME__", "'" + EscapeLiteral(selectedTable) + "'");
                        readSelectContent = readSelectContent.Replace("__ColumnListIN__", "''");
                        // The include flags and the distinct minimum are ints and go into the
                        // template as plain digits.
                        readSelectContent = readSelectContent.Replace("__TextCol__", includeText.ToString());
                        readSelectContent = readSelectContent.Replace("__NumCol__", includeNumeric.ToString());
                        readSelectContent = readSelectContent.Replace("__DateCol__", includeDate.ToString());
                        readSelectContent = readSelectContent.Replace("__LobCol__", includeLargeObj.ToString());
                        readSelectContent = readSelectContent.Replace("__AdvancedAnalysis__", includeColumnValueDistribution.ToString());
                        readSelectContent = readSelectContent.Replace("__DistinctValuesMinimum__", distinctValueMinimun.ToString());
                        // Decimals use the invariant culture so the SQL always sees a dot as
                        // decimal point. Under a culture with a decimal comma, 12.5 would
                        // otherwise be written as 12,5 and change the query's meaning.
                        readSelectContent = readSelectContent.Replace("__BoundaryPercent__", noOfRecOfThreshold.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__NullBoundaryPercent__", noOfNulls.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__DataTypePercentage__", varianceOfOtherDataType.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__TinyintValue__", tinyIntValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__SmallintValue__", smallIntValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__IntValue__", intValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__BigintValue__", bigIntValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__RealValue__", realValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__FloatValue__", floatValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__MoneyValue__", moneyValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__SmallMoneyValue__", smallMoneyValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__SmallDateTimeValue__", smallDateTimeValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__DateTimeValue__", dateTimeValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__DateValue__", dateValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__DateTime2Value__", dateTime2Value.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__DecimalValue__", decimalValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__NumericValue__", numericValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__CharValue__", charValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__VarcharValue__", varcharValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__NcharValue__", ncharValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__NvarcharValue__", nvarcharValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__BinaryValue__", binaryValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__VarBinaryValue__", varbinaryValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__XmlValue__", xmlValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__VarcharMaxValue__", varcharMaxValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__NvarcharMaxValue__", nVarcharMaxValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__VarBinaryMaxValue__", varbinaryMaxValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__TextValue__", textValue.ToString(CultureInfo.InvariantCulture));
                        readSelectContent = readSelectContent.Replace("__NTextValue__", nTextValue.ToString(CultureInfo.InvariantCulture));

                        strQry.Append(readSelectContent);

                        cmdDB.CommandText = strQry.ToString();
                        cmdDB.Connection = conn;
                        cmdDB.CommandTimeout = 0;
                        // When the source is cancelled, the callback calls SqlCommand.Cancel,
                        // which stops the Fill below with an exception that is rethrown to the
                        // caller.
                        ctsProfile.Token.Register(() => cmdDB.Cancel());
                        SqlDataAdapter daDb = new SqlDataAdapter(cmdDB);
                        // A status already Cancelled on entry skips the query entirely and falls
                        // through to the throw further down.
                        if (ProfilingStatus.Cancelled != profilingStatus)
                        {
                            daDb.Fill(dataSet, "Database");

                            if (dataSet.Tables.Count > 0)
                            {
                                // Built once and passed to the helpers, which run their own
                                // per-column queries against [schema].[table].
                                string tabNameWithSchema = QuoteName(tableSchema) + "." + QuoteName(selectedTable);
                                //DIHField:221644.221645:changes related to exclusion logic
                                foreach (DataRow drColumns in dataSet.Tables[0].Rows)
                                {
                                    if (ProfilingStatus.Cancelled == profilingStatus)
                                    {
                                        break;
                                    }
                                    // Rows are mapped only if the first result set has a
                                    // COLUMN_NAME column. SetColumnProfilingProperties reads that
                                    // and many other columns by name, and the DataRow indexer
                                    // throws for a missing one.
                                    if (dataSet.Tables[0].Columns.Contains("COLUMN_NAME"))
                                    {
                                        if (drColumns != null)
                                        {
                                            // Each row can cost up to three extra queries, each on
                                            // a new connection, for the decimal-style types.
                                            LstDataProfile.Add(SetColumnProfilingProperties(drColumns, dataBase, tabNameWithSchema));
                                        }
                                    }
                                }
                                if (dataSet.Tables.Count > 1 && ProfilingStatus.Cancelled != profilingStatus)
                                {
                                    //DIHField:221644.221645:change regarding changed recordset
                                    foreach (DataRow drColumns in dataSet.Tables[1].Rows)
                                    {
                                        if (ProfilingStatus.Cancelled == profilingStatus)
                                        {
                                            break;
                                        }
                                        // The check is on the first result set because
                                        // SetValueDistributionProperties looks each distribution
                                        // row's column up there to learn its data type.
                                        if (dataSet.Tables[0].Columns.Contains("COLUMN_NAME"))
                                        {
                                            if (drColumns != null)
                                            {
                                                lstColValueDistribution.Add(SetValueDistributionProperties(drColumns, dataBase, dataSet.Tables[0], tabNameWithSchema));
                                            }
                                        }
                                    }
                                }
                                //DIHField:221644.221645:change regarding profiling for max column types
                                if (dataSet.Tables.Count > 1 && ProfilingStatus.Cancelled != profilingStatus)
                                {
                                    //DIHField:221644.221645:change regarding changed recordset
                                    if (dataSet.Tables[2].Rows.Count > 0) 
                                    {
                                        // Rows of the third result set are added to the same
                                        // distribution list, after those of the second.
                                        foreach (DataRow drColumns in dataSet.Tables[2].Rows)
                                        {
                                            if (drColumns != null)
                                            {
                                                lstColValueDistribution.Add(SetValueDistributionProperties(drColumns, dataBase, dataSet.Tables[0], tabNameWithSchema));
                                            }
                                        }
                                    }
                                    
                                }
                            }

                            if (ProfilingStatus.Cancelled != profilingStatus)
                            {
                                // Only a run that was not cancelled replaces the stored
                                // distribution collection.
                                this.ColumnValueDistributionProperties = new ObservableCollection<ColumnValueDistributionProperties>(lstColValueDistribution);

                                _log.Info("Exit Fetch ColumnProfile Properties for grid");
                            }
                        }

                        if (ProfilingStatus.Cancelled == profilingStatus)
                        {
                            // Cancelling here also fires the command callback. The thrown message
                            // contains no aborted text, so it is logged as an error before being
                            // rethrown.
                            ctsProfile.Cancel();
                            throw new Exception("User cancelled profiling");
                        }
                    }
                    catch (SqlException exSql)
                    {
                        // SQL errors skip the logging branch below and go straight to the caller.
                        throw exSql;
                    }
                    catch (Exception exObj)
                    {
                        // Other exceptions are logged unless their message mentions aborted, and
                        // are then rethrown.
                        if (!exObj.Message.ToLower().Contains("aborted"))
                            _log.Error("Exception in Fetch ColumnProfile Properties for grid " + exObj.Message);
                        throw exObj;
                    }
                    finally
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
            });
            // Wait blocks the calling thread until the task ends and rethrows any task exception
            // inside an AggregateException.
            task.Wait();
            return LstDataProfile;
        }


        /// <summary>
        /// Maps one row of the column result set to display strings. DBNull values read as empty
        /// strings, so each field falls back to a default: null and distinct counts become "0",
        /// their percentages "0.00", and the other statistics blank. Every column named here must
        /// exist in the row, since the DataRow name indexer throws for an unknown column.
        /// </summary>
        private DataProfilerProperties SetColumnProfilingProperties(DataRow dr, string dataBase, string tableName)
        {
            DataProfilerProperties dataProperties = new DataProfilerProperties();

            // A non-empty comment gets the * marker; the comment text itself is stored trimmed
            // either way.
            if (!string.IsNullOrEmpty(dr["DataTypeComments"].ToString()))
            {
                dataProperties.CommentNotification = "*";
            }
            dataProperties.Comment = dr["DataTypeComments"].ToString().Trim();
            dataProperties.ColumnName = dr["COLUMN_NAME"].ToString();

            dataProperties.DataType = dr["datatype"].ToString();
            dataProperties.IsNullable = dr["IS_NULLABLE"].ToString();
            dataProperties.MinValue = dr["MinData"].ToString();
            dataProperties.MaxValue = dr["MaxData"].ToString();
            // A length of 0 and a missing length both show as blank.
            if ("0" == dr["columndataLength"].ToString() || string.IsNullOrEmpty(dr["columndataLength"].ToString()))
            {
                dataProperties.Length = "";
            }
            else
            {
                dataProperties.Length = dr["columndataLength"].ToString();
            }

            // DIHField:221644.221645:boundry condition only for decimals data types casting to decimal not longs
            if ("money" == dataProperties.DataType || "smallmoney" == dataProperties.DataType || "float" == dataProperties.DataType || "real" == dataProperties.DataType || "numeric" == dataProperties.DataType || "decimal" == dataProperties.DataType)
            {
                // For money, smallmoney, float, real, numeric and decimal, the row's min, max and
                // average serve only as presence checks. The shown values are re-queried by
                // GetActualDataForDecimals with type 0, 1 and 2 and then thousand-separated, e.g.
                // 1234567.5 shows as 1,234,567.5 under an English culture.
                if (string.IsNullOrEmpty(dr["MinData"].ToString()))
                {
                    dataProperties.MinLength = "";
                }
                else
                {
                    dataProperties.MinLength = getThousandSeparated(GetActualDataForDecimals(dataBase, tableName, dataProperties.ColumnName, 0));
                }

                if (string.IsNullOrEmpty(dr["MaxData"].ToString()))
                {
                    dataProperties.MaxLength = "";
                }
                else
                {
                    dataProperties.MaxLength = getThousandSeparated(GetActualDataForDecimals(dataBase, tableName, dataProperties.ColumnName, 1));
                }

                if (string.IsNullOrEmpty(dr["AvgData"].ToString()))
                {
                    dataProperties.AvgLength = "";
                }
                else
                {
                    dataProperties.AvgLength = getThousandSeparated(GetActualDataForDecimals(dataBase, tableName, dataProperties.ColumnName, 2));
                }
            }
            else
            {
                // Other types show the length statistics from the row as the server sent them.
                if (string.IsNullOrEmpty(dr["MinDataLength"].ToString()))
                {
                    dataProperties.MinLength = "";
                }
                else
                {
                    dataProperties.MinLength = dr["MinDataLength"].ToString();
                }
                if (string.IsNullOrEmpty(dr["MaxDataLength"].ToString()))
                {
                    dataProperties.MaxLength = "";
                }
                else
                {
                    dataProperties.MaxLength = dr["MaxDataLength"].ToString();
                }
                if (string.IsNullOrEmpty(dr["AvgDataLength"].ToString()))
                {
                    dataProperties.AvgLength = "";
                }
                else
                {
                    dataProperties.AvgLength = dr["AvgDataLength"].ToString();
                }
            }

            // Null count and null percentage default to zero when missing, unlike the zero-length
            // and IsDate/IsNumeric counts, which stay blank.
            if (string.IsNullOrEmpty(dr["NoNulls"].ToString()))
            {
                dataProperties.NoOfNulls = "0";
            }
            else
            {
                dataProperties.NoOfNulls = dr["NoNulls"].ToString();
            }
            dataProperties.NullPercentage = string.IsNullOrEmpty(dr["PercentageNulls"].ToString()) ? "0.00" : dr["PercentageNulls"].ToString();

            if (string.IsNullOrEmpty(dr["NoZeroLength"].ToString()))
            {
                dataProperties.ZeroLengthNumber = "";
            }
            else
            {
                dataProperties.ZeroLengthNumber = dr["NoZeroLength"].ToString();
            }
            if (string.IsNullOrEmpty(dr["PercentageZeroLength"].ToString()))
            {
                dataProperties.ZeroLengthPercentage = "";
            }
            else
            {
                dataProperties.ZeroLengthPercentage = dr["PercentageZeroLength"].ToString();
            }
            if (string.IsNullOrEmpty(dr["NoIsDate"].ToString()))
            {
                dataProperties.NoOfIsDate = "";
            }
            else
            {
                dataProperties.NoOfIsDate = dr["NoIsDate"].ToString();
            }
            if (string.IsNullOrEmpty(dr["NoIsNumeric"].ToString()))
            {
                dataProperties.NoOfIsNumeric = "";
            }
            else
            {
                dataProperties.NoOfIsNumeric = dr["NoIsNumeric"].ToString();
            }
            dataProperties.IsNumericPercentage = string.IsNullOrEmpty(dr["PercentageIsNumeric"].ToString()) ? "" : dr["PercentageIsNumeric"].ToString();
            dataProperties.IsDatePercentage = string.IsNullOrEmpty(dr["PercentageIsDate"].ToString()) ? "" : dr["PercentageIsDate"].ToString();
            dataProperties.NoDistinct = string.IsNullOrEmpty(dr["NoDistinct"].ToString()) ? "0" : dr["NoDistinct"].ToString();
            dataProperties.DistinctPercentage = string.IsNullOrEmpty(dr["PercentageDistinct"].ToString()) ? "0.00" : dr["PercentageDistinct"].ToString();

            // datetimeoffset and time values come from their own columns and are shown as sent.
            // All other types parse MinDate and MaxDate and reformat them as MM/dd/yyyy, which
            // drops the time of day.
            if ("datetimeoffset" == dataProperties.DataType)
            {
                dataProperties.MaxDate = string.IsNullOrEmpty(dr["MaxDateOffset"].ToString()) ? "" : dr["MaxDateOffset"].ToString();
                dataProperties.MinDate = string.IsNullOrEmpty(dr["MinDateOffset"].ToString()) ? "" : dr["MinDateOffset"].ToString();
            }
            else if ("time" == dataProperties.DataType)
            {
                dataProperties.MaxDate = string.IsNullOrEmpty(dr["MaxTime"].ToString()) ? "" : dr["MaxTime"].ToString();
                dataProperties.MinDate = string.IsNullOrEmpty(dr["MinTime"].ToString()) ? "" : dr["MinTime"].ToString();
            }
            else
            {
                dataProperties.MaxDate = string.IsNullOrEmpty(dr["MaxDate"].ToString()) ? "" : Convert.ToDateTime(dr["MaxDate"]).ToString("MM/dd/yyyy");
                dataProperties.MinDate = string.IsNullOrEmpty(dr["MinDate"].ToString()) ? "" : Convert.ToDateTime(dr["MinDate"]).ToString("MM/dd/yyyy");
            }
            // Counts and percentages of dates with a time part, and with seconds, stay blank when
            // the row has no value.
            dataProperties.NoOfDateHMS = string.IsNullOrEmpty(dr["NoDateWithHourminuteSecond"].ToString()) ? "" : dr["NoDateWithHourminuteSecond"].ToString();
            dataProperties.NoOfDateHMSPercentage = string.IsNullOrEmpty(dr["PercentageDateWithHMS"].ToString()) ? "" : dr["PercentageDateWithHMS"].ToString();

            dataProperties.NoOfDateS = string.IsNullOrEmpty(dr["NoDateWithSecond"].ToString()) ? "" : dr["NoDateWithSecond"].ToString();
            dataProperties.NoOfDateSPercentage = string.IsNullOrEmpty(dr["PercentageDateWithSecond"].ToString()) ? "" : dr["PercentageDateWithSecond"].ToString();

            return dataProperties;
        }

        /// <summary>
        /// Maps one distribution row: DomainName gives the column, DomainElement the value,
        /// DomainCounter its count and DomainPercent its share. The column's type is taken from
        /// item 5 and its length from item 4 of the matching row in the column result set. The name
        /// must be present there, since an index of -1 makes the row lookup throw.
        /// </summary>
        private ColumnValueDistributionProperties SetValueDistributionProperties(DataRow dRow, string datatbase, DataTable dtTable, string tableName)
        {
            string domName = dRow["DomainName"].ToString();
            string domVal = dRow["DomainElement"].ToString();
            ColumnValueDistributionProperties valueDistribution = new ColumnValueDistributionProperties();
            valueDistribution.ColumnName = string.IsNullOrEmpty(domName) ? "" : domName;
            int index = GetRowIndex(dtTable, domName);
            string datatype = dtTable.Rows[index].ItemArray[5].ToString();
            if ("int" == datatype || "bigint" == datatype || "tinyint" == datatype || "smallint" == datatype || "money" == datatype || "smallmoney" == datatype || "float" == datatype || "real" == datatype || "numeric" == datatype || "decimal" == datatype)
            {
                // Numeric types get thousand separators; an empty value shows as the text NULL.
                valueDistribution.ColumnValue = string.IsNullOrEmpty(domVal) ? "NULL" : getThousandSeparated(domVal);
            }
            else
            {
                // Other types go through GetActualData, which only changes binary values and
                // returns everything else unchanged.
                valueDistribution.ColumnValue = string.IsNullOrEmpty(domVal) ? "NULL" : GetActualData(domVal, datatbase, dtTable.Rows[index].ItemArray[5].ToString(), dtTable.Rows[index].ItemArray[4].ToString(), tableName, domName);
            }
            valueDistribution.ValueCount = string.IsNullOrEmpty(dRow["DomainCounter"].ToString()) ? "0" : dRow["DomainCounter"].ToString();
            // An empty percent becomes the decimal 0.00, so this field is numeric while the others
            // are strings.
            valueDistribution.ValueDistributionPer = string.IsNullOrEmpty(dRow["DomainPercent"].ToString()) ? Convert.ToDecimal("0.00") : Convert.ToDecimal(dRow["DomainPercent"]);
            return valueDistribution;
        }

        /// <summary>
        /// Formats the integer part of a number with thousand separators; a number whose integer
        /// part is not plain digits (a float in exponent form) is returned as it is
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static String getThousandSeparated(String value)
        {
            // Null and empty input come back unchanged.
            if (string.IsNullOrEmpty(value))
                return value;

            string interPart = null;
            string thousandPart = null;
            string decPoint = string.Empty;
            string[] splitter = null;
            // The part after the dot is kept as written and re-joined with a dot, whatever the
            // culture's decimal separator. GetActualDataForDecimals formats with the invariant
            // culture so that this split works.
            if (value.Contains("."))
            {
                splitter = value.Split('.');
                thousandPart = splitter[0];
                decPoint = splitter[1];
            }
            else
            {
                thousandPart = value;
            }
            // The sign is split off because NumberStyles.None accepts digits only, with no sign,
            // spaces or exponent; -0.5 thus keeps its sign and comes back as -0.5.
            string sign = thousandPart.StartsWith("-", StringComparison.Ordinal) ? "-" : string.Empty;
            BigInteger integerPart;
            // Exponent forms such as 1E+10 fail this parse and are returned untouched. BigInteger
            // accepts integer parts of any length.
            if (!BigInteger.TryParse(thousandPart.Substring(sign.Length), NumberStyles.None, CultureInfo.InvariantCulture, out integerPart))
            {
                return value;
            }
            // {0:n0} uses the current culture's group separator, e.g. 1234567 becomes 1,234,567
            // under an English culture.
            string decimalNum = sign + String.Format("{0:n0}", integerPart);
            interPart = string.IsNullOrEmpty(decPoint) ? decimalNum : decimalNum + "." + decPoint;
            return interPart;
        }


        /// <summary>
        /// Scans the column result set in order, comparing item 2 of each row with the name exactly
        /// and case-sensitively. The first match wins, and the loop ends by setting i to the row
        /// count. Returns -1 when nothing matches.
        /// </summary>
        private int GetRowIndex(DataTable dtTable, string domainName)
        {
            int index = -1;
            int RowsCount = dtTable.Rows.Count;
            for (int i = 0; i < RowsCount; i++)
            {
                if (domainName == dtTable.Rows[i].ItemArray[2].ToString())
                {
                    index = i;
                    i = RowsCount;
                }
            }
            return index;
        }


        /// <summary>
        /// Fetching actual row count for a table
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="dataBase"></param>
        /// <returns></returns>
        private string GetRowCount(string tablename, string dataBase)
        {
            // The table name goes into the query as given, so the caller passes it already
            // bracket-quoted as [schema].[table]. A failure while executing returns "0", but a
            // failure to open the connection happens before the try and reaches the caller.
            string countOfRows = "0";

            string QueryToGetCount = string.Format("SELECT COUNT(*) FROM {0}", tablename);
            using (SqlConnection sqlConn = new SqlConnection(ConnectionStringEx(dataBase)))
            {
                using (SqlCommand sqlComm = new SqlCommand(QueryToGetCount, sqlConn))
                {
                    sqlConn.Open();
                    try
                    {
                        // The scalar count is turned into text with no group separators.
                        countOfRows = sqlComm.ExecuteScalar().ToString();
                    }
                    catch (Exception)
                    {
                        return countOfRows;
                    }
                }
            }
            return countOfRows;
        }

        /// <summary>
        /// For Fetching actual value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="datatype"></param>
        /// <returns></returns>
        private string GetActualData(string value, string dataBase, string dataType, string length, string tableName, string columnName)
        {
            // Only types whose name contains binary are changed; every other value is returned as
            // is, or as NULL when empty. For binary types the text is cast back to the column type
            // on the server and the resulting bytes are shown as hex.
            bool isContainsBinary = dataType.Contains("binary");
            string returnValue = string.IsNullOrEmpty(value) ? "NULL" : value;
            if (isContainsBinary)
            {
                // Nul characters are removed before the value goes into the SQL literal.
                value = value.Replace("\0", string.Empty);
                // A length of -1 becomes (max), and a type name already holding (max) gets no
                // suffix. For example, varbinary with length 16 gives cast('...' as
                // varbinary(16)).
                if ("-1" == length)
                {
                    length = dataType.Contains("(max)") ? "" : "(max)";
                }
                else
                {
                    length = dataType.Contains("(max)") ? "" : "(" + length + ")";
                }
                string queryToGetDataInBinaryFormat = string.Format("SELECT cast('{0}' as {1}{2}) AS VALUE", EscapeLiteral(value), dataType, length);

                using (SqlConnection sqlConn = new SqlConnection(ConnectionStringEx(dataBase)))
                {
                    using (SqlCommand sqlComm = new SqlCommand(queryToGetDataInBinaryFormat, sqlConn))
                    {
                        sqlConn.Open();
                        try
                        {
                            // When the scalar is not a byte array, the as-cast gives null and
                            // BitConverter throws. The empty catch then leaves the original text
                            // as the result.
                            var binaryValue = sqlComm.ExecuteScalar();
                            if (null != binaryValue)
                            {
                                var hexString = BitConverter.ToString(binaryValue as byte[]);
                                // BitConverter separates bytes with dashes, so 0A-FF becomes
                                // 0x0AFF.
                                returnValue = "0x" + hexString.Replace("-", "");
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Runs MIN for type 0, MAX for type 1 or AVG for any other type on one column, over a new
        /// connection, and returns the result as text. A NULL aggregate or a query error gives an
        /// empty string; only a failure to open the connection escapes.
        /// </summary>
        private string GetActualDataForDecimals(string dataBase, string tableName, string columnName, int type)
        {
            string returnValue = string.Empty;
            string QueryToGetData = string.Empty;

            // The column is bracket-quoted here, while the table name arrives already quoted from
            // FetchColumnProfile.
            columnName = QuoteName(columnName);

            if (0 == type)
            {
                QueryToGetData = string.Format("SELECT Min({1}) FROM {0}", tableName, columnName);
            }
            else if (1 == type)
            {
                QueryToGetData = string.Format("SELECT Max({1}) FROM {0}", tableName, columnName);
            }
            else
            {
                QueryToGetData = string.Format("SELECT Avg({1}) FROM {0}", tableName, columnName);
            }

            using (SqlConnection sqlConn = new SqlConnection(ConnectionStringEx(dataBase)))
            {
                using (SqlCommand sqlComm = new SqlCommand(QueryToGetData, sqlConn))
                {
                    sqlConn.Open();
                    try
                    {
                        var aggregateValue = sqlComm.ExecuteScalar();

                        if (null != aggregateValue)
                        {
                            // The invariant culture keeps the dot as decimal point, which
                            // getThousandSeparated relies on when splitting the number.
                            returnValue = Convert.ToString(aggregateValue, CultureInfo.InvariantCulture);
                        }
                    }
                    catch (Exception)
                    {
                        // Do nothing
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// For fetching databases
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable FetchDataBases()
        {
            // Lists databases other than master, tempdb, model and msdb that are ONLINE or in
            // EMERGENCY, sorted by name. On any error it logs, unless the message mentions
            // aborted, and returns the table without rethrowing.
            _log.Info("Entering Fetch database list ");
            System.Data.DataTable dtDatabases = new System.Data.DataTable();
            using (SqlConnection conn = new SqlConnection(ConnectionString()))
            {
                try
                {
                    SqlCommand cmdDB = new SqlCommand();
                    cmdDB.CommandText = "select * from sys.databases where name not in ('master','tempdb','model','msdb') and  state_desc in('ONLINE' ,'EMERGENCY')  order by name";

                    cmdDB.Connection = conn;
                    cmdDB.CommandTimeout = 0;
                    // Fill opens the unopened connection for this call and closes it afterwards.
                    SqlDataAdapter daDb = new SqlDataAdapter(cmdDB);
                    daDb.Fill(dtDatabases);
                    _log.Info("Exit Fetch Dtabases from Server");
                }
                catch (Exception exObj)
                {
                    conn.Close();
                    conn.Dispose();

                    if (!exObj.Message.ToLower().Contains("aborted"))
                        _log.Error("Exception in Fetch Dtabases from Server " + exObj.Message);
                }
                conn.Close();
                conn.Dispose();
            }
            return dtDatabases;
        }
        public System.Data.DataTable PopulateDataTables(string dataBase)
        {
            // Lists only base tables, not views, of one database, ordered by schema and then name.
            // Unlike most fetch methods here, it logs and then rethrows failures, so the caller
            // must handle them.
            _log.Info("Entering Fetch Tables from selected server");

            System.Data.DataTable dtPopulatedTables = new System.Data.DataTable();
            StringBuilder sBQuery = new StringBuilder();

            try
            {
                sBQuery.Append("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' order by table_schema,table_name");

                using (SqlConnection conn = new SqlConnection(ConnectionStringEx(dataBase)))
                {
                    conn.Open();
                    using (SqlCommand sqlComm = new SqlCommand(sBQuery.ToString(), conn))
                    {
                        SqlDataAdapter daDb = new SqlDataAdapter(sqlComm);
                        daDb.Fill(dtPopulatedTables);
                    }
                }
            _log.Info("Exit Fetch tables from selected database");
          }
          catch (Exception exObj)
          {
            _log.Error("Error Occured while fetching tables" + exObj.Message);
            throw exObj;
          }
          return dtPopulatedTables;
        }

    }
}
