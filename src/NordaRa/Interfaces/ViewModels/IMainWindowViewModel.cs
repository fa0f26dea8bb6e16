/*
 * Declares the main window view model: commands for the four tabs and for minimizing, maximizing
 * and exiting, notification flags for three tabs, and the maximize button's image path.
 */
using System.Windows.Input;

namespace NordaRa.Interfaces.ViewModels
{
    public interface IMainWindowViewModel
    {
        bool LevelUpNotification { get; set; }
        bool ResourcesNotification { get; set; }
        bool MoreFreeToolsNotification { get; set; }
        ICommand DashBoardCommand { get; }
        ICommand LevelUpCommand { get; }
        ICommand ResourcesCommand { get; }
        ICommand MoreFreeToolsCommand { get; }
        string MaxButtonImagePath { get; set; }
        ICommand MinimizeCommand { get; }
        ICommand MaximizeCommand { get; }
        ICommand ExitCommand { get; }
    }
}
