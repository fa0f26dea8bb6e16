/*
 * Declares a server browsing dialog that returns a string when shown.
 */
namespace NordaRa.Interfaces.Views
{
    public interface IBrowseServers
    {
        string ShowBrowseServers();
        void HideDailog();
        void ProcessCompleted();
    }
}
