/*
 * Declares a connect-to-server window that can be shown, hidden or closed.
 */
namespace NordaRa.Interfaces.Views
{
    public interface IConnectToServer
    {
        void ShowWindow();
        void HideWindow();
        void CloseWindow();
        bool IsConnectToServerLaunched { get; }
    }
}
