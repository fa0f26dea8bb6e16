using NordaRa.Helper;
using NordaRa.Interfaces.Models;
using NordaRa.Interfaces.Ui;
using System;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;

namespace NordaRa.Models
{
    /// <summary>
    /// This class is responsible providing connection methods to instance level and database level on connect to server popup.
    /// </summary>
    public class ConnectToServerModel : IConnectToServerModel
    {
        #region Private member declaration
        /// <summary>
        /// Token source for the current Windows-auth connect. It is replaced on each call of that
        /// overload.
        /// </summary>
        private CancellationTokenSource _ctsConnect = null; //Cancel the connection to instance

        #endregion

        #region constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ConnectToServerModel()
        {
        }
        #endregion
        #region Models Public Methods

        /// <summary>
        /// This method is invoked by the view to make connection to sql instance with SQL authentication.
        /// </summary>
        /// <param name="userName">Given Username</param>
        /// <param name="password">Given Password</param>
        /// <param name="hostName">Given Target ServerName</param>
        /// <param name="authType"></param>
        public bool Connect(string userName, string password, string hostName, AuthenticationType authType)
        {
            // Returns true only when the connection opens. Errors are rethrown after
            // OnConnetionComplete has still fired with Failed.
            bool bReturn = false;
            IDashboardModel dashboardModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardModel)) as IDashboardModel;
            string selectedServer = string.Empty;
            selectedServer = hostName;
            try
            {
                //Raise the Event that will invoked by connect to server popup to inform about connection in progress
                if (OnConneting != null)
                {
                    OnConneting();
                }
                //Check if connection paramters given are null.
                if ((password == "") || (userName == "") || "Specify a user" == userName)
                {
                    // Empty credentials, or the literal "Specify a user", skip the open attempt.
                    // The method returns false without throwing, and the completion event still
                    // fires.
                    bReturn = false;
                    
                    }
                else
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                    // Only the text before the first space is used, e.g. "srv01 (local)" gives
                    // "srv01". The trimmed name is also what the completion event reports.
                    hostName = hostName.Split(' ')[0];
                    builder.DataSource = hostName;
                    builder.UserID = userName;
                    builder.Password = password;
                    // With Windows auth, integrated security is on and SqlClient ignores the user
                    // ID and password set above.
                    builder.IntegratedSecurity = authType == AuthenticationType.Windows;
                    string connstring = builder.ToString();

                    //Create Sql connection object with connect to server parameters
                    using (SqlConnection conn = new SqlConnection(connstring))
                    {
                        try
                        {
                            conn.Open();
                            bReturn = true;
                        }
                        catch (SqlException ex)
                        {
                            bReturn = false;
                            throw ex;
                        }
                        catch (Exception ex)
                        {
                            bReturn = false;
                            throw ex;
                        }
                        finally
                        {
                            // The connection only tests the credentials and is closed at once.
                            conn.Close();
                        }
                    }
                }

            }
            catch (SqlException ex)
            {
                bReturn = false;
                throw ex;
            }
            catch (Exception ex)
            {
                bReturn = false;
                throw ex;
            }
            finally
            {
                //Raise the event that will invoked by connect to server popup to inform about connection status
                if (OnConnetionComplete != null)
                {
                    // Runs only when a handler is attached. The status comes from bReturn, so any
                    // exception, or an early false, is reported as Failed.
                    HostInformation hostInformation = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
                    hostInformation.ConnectionParameters.ServerName = hostName;
                    hostInformation.ConnectionParameters.Password = password.ConvertToSecureString();
                    hostInformation.ConnectionParameters.UserName = userName;
                    hostInformation.ConnectionParameters.AuthType = authType;
                    hostInformation.Status = bReturn ? ConnectionStatus.Connected : ConnectionStatus.Failed;
                    OnConnetionComplete(hostInformation);
                }
            }
            return bReturn;
        }
        /// <summary>
        /// This method is invoked by the UI (Connect to Instance) to make connection to sql instance with Windows authentication.
        /// </summary>
        /// <param name="hostName"></param>
        /// <param name="authType"></param>
        /// <returns>bool value corresponding to Connection Establish(True) and(False) for not connect</returns>
        public bool Connect(string hostName, AuthenticationType authType,ProfilingStatus status)
        {

            // Windows-auth overload.
            bool bReturn = false;
            string selectedServer = string.Empty;
            IDashboardModel dashboardModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardModel)) as IDashboardModel;
            selectedServer = hostName;
            //Create a new instance of cancellation source object when trying to connect sqlinstance.
            if (_ctsConnect != null)
            {
                // Each call disposes the previous source and owns a fresh one, so
                // CancelProfile-style cancellation only reaches the latest connect.
                _ctsConnect.Dispose();
                _ctsConnect = null;
            }
            _ctsConnect = new CancellationTokenSource();
            //Creates a new task for connect to Server
            Task task;
            try
            {
                //Event will set the Profiling status to connect to instance.
                if (OnConneting != null)
                    OnConneting();
                // An empty host name returns false without starting a task. The completion event
                // still reports Failed.
                if (hostName == "")
                {
                    bReturn = false;
                }
                else
                {
                    // The open runs on a pool thread while this thread blocks in Wait on
                    // _ctsConnect's token, so CancelConnectToInstance can end the wait before the
                    // open finishes. Nothing in this overload catches: Wait surfaces a task
                    // failure as an AggregateException, or throws OperationCanceledException once
                    // the token is cancelled, and the finally block still raises the completion
                    // event first.
                    task = Task.Run(() =>
                    {
                        //Prepare the connection string required for sql connection.
                        SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                        // Only the text before the first space becomes the data source, e.g.
                        // "srv01 (local)" gives "srv01". The completion event below reports the
                        // untrimmed hostName.
                        selectedServer = selectedServer.Split(' ')[0];
                        builder.DataSource = selectedServer;
                        builder.IntegratedSecurity = authType == AuthenticationType.Windows;
                        string connstring = builder.ToString();
                        //Create sql connection object
                        using (SqlConnection conn = new SqlConnection(connstring))
                        {
                            try
                            {
                                // Server errors of low severity arrive as InfoMessage events
                                // instead of exceptions.
                                conn.FireInfoMessageEventOnUserErrors = true;

                                //Connect with the given sql parameters using SqlConnection Object.
                                if (status != ProfilingStatus.Cancelled)
                                {
                                    // status is the value passed in at call time. Cancelled skips
                                    // the open and ends in the exception below.
                                    conn.Open();
                                    // bReturn is captured by the lambda and read in the finally
                                    // block after Wait returns or throws.
                                    bReturn = true;
                                }

                                //Check if connect to instance process is cancelled by user.
                                if (status == ProfilingStatus.Cancelled)
                                {
                                    //Cancel the connection if process cancellation is invoked.
                                    _ctsConnect.Cancel();
                                    throw new Exception("User cancelled instance connection");
                                }

                            }
                            catch (SqlException ex)
                            {
                                bReturn = false;
                                throw ex;

                            }
                            catch (Exception ex)
                            {
                                bReturn = false;
                                throw ex;

                            }
                            finally
                            {
                                conn.Close();
                            }
                        }
                    });
                    //Wait for the connect task to complete, or for the user to cancel it
                        task.Wait(_ctsConnect.Token);
                }


            }
            finally
            {
                //Event is called inform status of connect to server command
                if (OnConnetionComplete != null)
                {
                    HostInformation hostInformation = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
                    if (authType == AuthenticationType.Windows)
                    {
                        // With Windows auth the recorded user is the current Windows account. For
                        // other types the user name on the HostInformation from the container is
                        // left as it was.
                        hostInformation.ConnectionParameters.UserName = Environment.UserName;
                    }
                    hostInformation.ConnectionParameters.ServerName = hostName;
                    hostInformation.ConnectionParameters.AuthType = authType;
                    hostInformation.Status = bReturn ? ConnectionStatus.Connected : ConnectionStatus.Failed;
                    OnConnetionComplete(hostInformation);
                }
            }
            return bReturn;
        }
        /// <summary>
        /// Method will invoked if user cancels connection to instance
        /// </summary>
        public void CancelConnectToInstance()
        {
            //Cancellation of connection task.
            if (_ctsConnect != null)
            {
                // The token is passed only to Wait, so cancelling ends the caller's wait but does
                // not stop an open already running on the task. It does nothing before the first
                // Windows-auth connect.
                _ctsConnect.Cancel();
            }
        }
        /// <summary>
        /// Event will invokes before connect to instance starts.
        /// </summary>
        public event ConnectEventHandler OnConneting;
        /// <summary>
        /// Event will invoked after connect to instance completes.
        /// </summary>
        public event ConnectionCompleteEventHandler OnConnetionComplete;
        #endregion
    }
}
