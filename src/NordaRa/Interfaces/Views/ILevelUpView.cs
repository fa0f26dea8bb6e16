/*
 * Declares the level-up view: a visibility flag plus inherited ReloadPage.
 */
namespace NordaRa.Interfaces.Views
{
    public interface ILevelUpView : INotifyReloadPage
    {
        bool MakeVisible { get; set; }
    }
}
