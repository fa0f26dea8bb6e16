/*
 * Declares the more-free-tools view: a visibility flag plus inherited ReloadPage.
 */
namespace NordaRa.Interfaces.Views
{
    public interface IMoreFreeToolsView : INotifyReloadPage
    {
        bool MakeVisible { get; set; }
    }
}
