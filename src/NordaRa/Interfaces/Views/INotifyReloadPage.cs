/*
 * Declares ReloadPage, inherited by the level-up, resources and more-free-tools views.
 */
namespace NordaRa.Interfaces.Views
{
    public interface INotifyReloadPage
    {
        void ReloadPage();
    }
}
