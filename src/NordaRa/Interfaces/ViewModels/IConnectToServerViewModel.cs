/*
 * Connect dialog state. ConnectToServerWindow copies PasswordInput's text into Password as a plain
 * string on each change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace NordaRa.Interfaces.ViewModels
{
    public interface IConnectToServerViewModel
    {
        ObservableCollection<string> HostNames { get; }
        string EnteredHostName { get; set; }
        string HostNameSelected { get; set; }
        List<string> AuthenticationTypes { get; }
        string AuthenticationTypeSelected { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        bool IsRemember { get; set; }
        bool IsAutoConnect { get; set; }
        ICommand ConnectCommand { get; }
    }
}
