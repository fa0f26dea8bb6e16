using System.Security;
using System.Xml.Serialization;

namespace NordaRa.Models
{
    /// <summary>
    /// The parameters of a connection to an instance of SQL Server.
    /// </summary>
    public class ConnectionInfo
    {
        public string ServerName { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// The password, kept in memory only; a remembered one is stored as EncryptedString.
        /// </summary>
        [XmlIgnore]
        public SecureString Password { get; set; }

        public AuthenticationType AuthType { get; set; }

        public bool RememberMe { get; set; }

        public bool IsAutoConnected { get; set; }

        /// <summary>
        /// The remembered password, encrypted for the current user.
        /// </summary>
        public string EncryptedString { get; set; }

        /// <summary>
        /// Returns a copy of the given connection parameters.
        /// </summary>
        public ConnectionInfo Clone(ConnectionInfo connectionInfo)
        {
            return (ConnectionInfo)connectionInfo.MemberwiseClone();
        }
    }
}
