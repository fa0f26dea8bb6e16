/*
 * Declares the custom message box: a plain and a modal show, a show taking a button set that
 * returns a bool, plus hide and close.
 */
using NordaRa.Models;

namespace NordaRa.Interfaces.Views
{
    public interface IMelretroMessageBox
    {
        void ShowWindow(string message, MelretroMessageBoxIcon icon);
        void ShowModalWindow(string message, MelretroMessageBoxIcon icon);
        bool ShowWindow(string message, MelretroMessageBoxIcon icon,MelretroMessageBoxButtonCaption buttonCaption);
        void HideWindow();
        void CloseWindow();
    }
}
