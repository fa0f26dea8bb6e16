/*
 * Lists server connection states, Connecting through NotConnected, numbered 0 to 3.
 */
namespace NordaRa.Models
{
    public enum  ConnectionStatus
    {
        Connecting = 0,
        Connected = 1,
        Failed = 2,
        NotConnected = 3
    }
}
