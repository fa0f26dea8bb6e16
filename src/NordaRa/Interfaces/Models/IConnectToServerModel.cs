/*
 * Connects to a server with a user name and password, or with only a host name, authentication
 * type and profiling status; raises events while connecting and on completion.
 */
using NordaRa.Interfaces.Ui;
using NordaRa.Models;

namespace NordaRa.Interfaces.Models
{
    public interface IConnectToServerModel
    {
        bool Connect(string userName, string password, string hostName, AuthenticationType authType);
        bool Connect(string hostName, AuthenticationType authType, ProfilingStatus status);
        void CancelConnectToInstance();
        event ConnectEventHandler OnConneting;
        event ConnectionCompleteEventHandler OnConnetionComplete;
    }
}
