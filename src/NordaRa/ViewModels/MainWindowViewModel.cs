/*
 * Gives the main window's buttons their commands and holds the notification flags shown on its
 * tabs. Each command forwards to the IMainWindowView that the container resolves: the tab commands
 * pass a MainTabs value, while minimize and exit call the view directly. Maximize toggles between
 * maximize and restore using _isMaximized, and shows the button image that the view returns. The
 * notification flags are plain properties that raise change notifications.
 */
using System.Windows.Input;
using NordaRa.Helper;
using NordaRa.Interfaces.ViewModels;
using NordaRa.Interfaces.Views;
using NordaRa.Models;

namespace NordaRa.ViewModels
{
    /// <summary>
    /// The main window's tab and window buttons.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase, IMainWindowViewModel
    {
        #region Data Members

        private bool _levelUpNotification;
        private bool _resourcesNotification;
        private bool _moreFreeToolsNotification;
        private string _maxButtonImagePath;
        /// <summary>
        /// Only Maximize changes this flag, and it starts false, so the first press asks the view
        /// to maximize.
        /// </summary>
        private bool _isMaximized = false;
        private ICommand _dashBoardCommand;
        private ICommand _levelUpCommand;
        private ICommand _resourcesCommand;
        private ICommand _moreFreeToolsCommand;
        private ICommand _minimizeCommand;
        private ICommand _maximizeCommand;
        private ICommand _exitCommand;

        #endregion

        #region Properties

        public bool LevelUpNotification
        {
            get { return _levelUpNotification; }
            set
            {
                _levelUpNotification = value;
                NotifyPropertyChanged("LevelUpNotification");
            }
        }

        public bool ResourcesNotification
        {
            get { return _resourcesNotification; }
            set
            {
                _resourcesNotification = value;
                NotifyPropertyChanged("ResourcesNotification");
            }
        }

        public bool MoreFreeToolsNotification
        {
            get { return _moreFreeToolsNotification; }
            set
            {
                _moreFreeToolsNotification = value;
                NotifyPropertyChanged("MoreFreeToolsNotification");
            }
        }

        /// <summary>
        /// The image of the maximize/restore button.
        /// </summary>
        public string MaxButtonImagePath
        {
            get { return _maxButtonImagePath; }
            set
            {
                _maxButtonImagePath = value;
                NotifyPropertyChanged("MaxButtonImagePath");
            }
        }

        /// <summary>
        /// Each command is built on its first read and reused after that.
        /// </summary>
        public ICommand DashBoardCommand => _dashBoardCommand ?? (_dashBoardCommand = new RelayCommand(x => MainWindowView.ShowTab(MainTabs.Dashboard)));
        public ICommand LevelUpCommand => _levelUpCommand ?? (_levelUpCommand = new RelayCommand(x => MainWindowView.ShowTab(MainTabs.LevelUp)));
        public ICommand ResourcesCommand => _resourcesCommand ?? (_resourcesCommand = new RelayCommand(x => MainWindowView.ShowTab(MainTabs.Resources)));
        public ICommand MoreFreeToolsCommand => _moreFreeToolsCommand ?? (_moreFreeToolsCommand = new RelayCommand(x => MainWindowView.ShowTab(MainTabs.MoreFreeTools)));
        public ICommand MinimizeCommand => _minimizeCommand ?? (_minimizeCommand = new RelayCommand(x => MainWindowView.MinimizeWindow()));
        public ICommand MaximizeCommand => _maximizeCommand ?? (_maximizeCommand = new RelayCommand(Maximize));
        public ICommand ExitCommand => _exitCommand ?? (_exitCommand = new RelayCommand(x => MainWindowView.ExitWindow()));

        #endregion

        #region Private Methods

        /// <summary>
        /// Resolved on every use rather than kept in a field, so whatever instance is registered
        /// for IMainWindowView at the time is used; the container returns the same shared instance
        /// after its first resolve.
        /// </summary>
        private IMainWindowView MainWindowView
        {
            get { return MelretroAppContainer.ResolveInstance<IMainWindowView>(); }
        }

        /// <summary>
        /// Maximizes the main window, or restores it when it is maximized.
        /// </summary>
        private void Maximize(object obj)
        {
            // The flag is passed before it is flipped. The first press passes false, shows the
            // image path the view returns and sets the flag to true; the second press passes true.
            MaxButtonImagePath = MainWindowView.MaximizeWindow(_isMaximized);
            _isMaximized = !_isMaximized;
        }

        #endregion
    }
}
