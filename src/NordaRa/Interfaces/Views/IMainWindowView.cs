/*
 * Declares the main window view: showing a tab or itself, exiting, minimizing, and maximizing.
 */
using NordaRa.Models;

namespace NordaRa.Interfaces.Views
{
    public interface IMainWindowView
    {
        void ShowTab(MainTabs maintab);
        void ShowWindow();
        void ExitWindow();
        void MinimizeWindow();
        /// <summary>
        /// Takes whether to restore and returns a string.
        /// </summary>
        string MaximizeWindow(bool isRestore);
    }
}
