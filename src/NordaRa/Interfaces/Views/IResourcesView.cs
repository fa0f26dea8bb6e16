/*
 * Declares the resources view: a visibility flag plus inherited ReloadPage.
 */
namespace NordaRa.Interfaces.Views
{
    public interface IResourcesView : INotifyReloadPage
    {
        bool MakeVisible { get; set; }
    }
}
