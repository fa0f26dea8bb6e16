/*
 * Holds the list of found host machines and the selected one, with the view's
 * SynchronizationContext, an OK command and a method that fills the list.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;
using NordaRa.Models;

namespace NordaRa.Interfaces.ViewModels
{
    public interface IBrowseServersViewModel
    {
        SynchronizationContext ViewContext { get; set; }
        string InitialText { get; set; }
        ObservableCollection<HostMachineInfo> MachineNames { get; set; }
        HostMachineInfo SelectedMachineName { get; set; }
        bool IsEnterKeyPressed { get; set; }
        ICommand OKCommand { get; }
        void PopulateHostNames();
    }
}
