/*
 * Holds a machine name and domain for data binding; each setter stores the new value, then
 * notifies through the inherited helper without checking whether it changed.
 */
using NordaRa.ViewModels;

namespace NordaRa.Models
{
	public class HostMachineInfo : ViewModelBase
	{
		private string _machineName;

		private string _domain;

		public string MachineName
		{
			get
			{
				return this._machineName;
			}
			set
			{
				this._machineName = value;
				base.NotifyPropertyChanged("MachineName");
			}
		}

		public string Domain
		{
			get
			{
				return this._domain;
			}
			set
			{
				this._domain = value;
				base.NotifyPropertyChanged("Domain");
			}
		}

		public HostMachineInfo()
		{
		}
	}
}
