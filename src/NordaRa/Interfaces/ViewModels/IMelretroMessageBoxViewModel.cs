/*
 * Declares the message box view model: message, icon path, button set, a positive and a close
 * command, and a read-only IsPositive.
 */
using NordaRa.Models;
using System.Threading;
using System.Windows.Input;

namespace NordaRa.Interfaces.ViewModels
{
    public interface IMelretroMessageBoxViewModel
    {
        string Message { get; set; }
        string IconPath { get; set; }
        MelretroMessageBoxButtonCaption ButtonCaption { get; set; }
        ICommand PositiveCommand { get; }
        ICommand CloseCommand { get; }
        bool IsPositive { get; }
        SynchronizationContext ViewContext { get; set; }
    }
}
