using System.Collections.Generic;
using System.Xml.Serialization;

namespace NordaRa.Models
{
    /// <summary>
    /// The connection state of the program and the connections it remembers between runs.
    /// </summary>
    public class HostInformation
    {
        /// <summary>
        /// The parameters of the current (or last chosen) connection.
        /// </summary>
        public ConnectionInfo ConnectionParameters { get; set; } = new ConnectionInfo();

        /// <summary>
        /// The connection that the profiler's queries use.
        /// </summary>
        public ConnectionInfo LastConnectedServer { get; set; }

        /// <summary>
        /// One entry per server connected to.
        /// </summary>
        public List<ConnectionInfo> ConnectionParametersList { get; set; }

        /// <summary>
        /// The names of the servers connected to.
        /// </summary>
        public List<string> ConnectedServers { get; set; } = new List<string>();

        /// <summary>
        /// The status of the last connection attempt.
        /// </summary>
        [XmlIgnore]
        public ConnectionStatus Status { get; set; }

        /// <summary>
        /// Whether the last connection is made again at start.
        /// </summary>
        public bool IsAutoConnected { get; set; }
    }
}
