using NordaRa.Models;

namespace NordaRa.Interfaces.Ui
{
    /// <summary>
    /// Raised when a connection to an instance starts.
    /// </summary>
    public delegate void ConnectEventHandler();

    /// <summary>
    /// Raised when a connection to an instance ends, with its status on the host information.
    /// </summary>
    public delegate void ConnectionCompleteEventHandler(HostInformation hostInformation);
}
