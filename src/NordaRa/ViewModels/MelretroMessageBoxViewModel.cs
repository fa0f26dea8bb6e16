/*
 * Holds what the message box shows and which button closed it. ButtonCaption chooses both button
 * captions and whether the second button is shown. Either command records the answer in
 * IsPositive, then hides the IMelretroMessageBox window through the container; the caller reads
 * IsPositive after the box is hidden. IsPositive is not reset when a new message is set, so it
 * keeps the last answer until a button is pressed.
 */
using System.Threading;
using System.Windows.Input;
using NordaRa.Helper;
using NordaRa.Interfaces.ViewModels;
using NordaRa.Interfaces.Views;
using NordaRa.Models;

namespace NordaRa.ViewModels
{
    /// <summary>
    /// The message box: its message, icon and buttons, and which button was pressed.
    /// </summary>
    public class MelretroMessageBoxViewModel : ViewModelBase, IMelretroMessageBoxViewModel
    {
        #region Data Members

        private string _message;
        private string _iconPath;
        private MelretroMessageBoxButtonCaption _buttonCaption;
        private bool _isPositive;
        private SynchronizationContext _viewContext;
        private ICommand _positiveCommand;
        private ICommand _closeCommand;

        #endregion

        #region Properties

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                NotifyPropertyChanged("Message");
            }
        }

        public string IconPath
        {
            get { return _iconPath; }
            set
            {
                _iconPath = value;
                NotifyPropertyChanged("IconPath");
            }
        }

        public MelretroMessageBoxButtonCaption ButtonCaption
        {
            get { return _buttonCaption; }
            set
            {
                _buttonCaption = value;
                NotifyPropertyChanged("ButtonCaption");
                // The captions and HasNegativeButton are computed from _buttonCaption, so their
                // changes are raised here for bindings.
                NotifyPropertyChanged("PositiveCaption");
                NotifyPropertyChanged("NegativeCaption");
                NotifyPropertyChanged("HasNegativeButton");
            }
        }

        /// <summary>
        /// The caption of the button bound to PositiveCommand.
        /// </summary>
        public string PositiveCaption
        {
            get
            {
                // The two switches give: YesNo shows "Yes"/"No", OKCancel shows "OK"/"Cancel",
                // DeleteIgnore shows "Delete"/"Ignore", and any other value shows "OK"/"No".
                switch (_buttonCaption)
                {
                    case MelretroMessageBoxButtonCaption.DeleteIgnore:
                        return "Delete";
                    case MelretroMessageBoxButtonCaption.YesNo:
                        return "Yes";
                    default:
                        return "OK";
                }
            }
        }

        /// <summary>
        /// The caption of the button bound to CloseCommand.
        /// </summary>
        public string NegativeCaption
        {
            get
            {
                switch (_buttonCaption)
                {
                    case MelretroMessageBoxButtonCaption.OKCancel:
                        return "Cancel";
                    case MelretroMessageBoxButtonCaption.DeleteIgnore:
                        return "Ignore";
                    default:
                        return "No";
                }
            }
        }

        /// <summary>
        /// False where the box has the OK button only.
        /// </summary>
        public bool HasNegativeButton
        {
            // Only the OK value hides the second button; every other value shows it.
            get { return MelretroMessageBoxButtonCaption.OK != _buttonCaption; }
        }

        public ICommand PositiveCommand => _positiveCommand ?? (_positiveCommand = new RelayCommand(x => Answer(true)));
        /// <summary>
        /// The negative button records false, the same answer as not confirming.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new RelayCommand(x => Answer(false)));

        /// <summary>
        /// True where the positive button closed the box.
        /// </summary>
        public bool IsPositive
        {
            get { return _isPositive; }
        }

        public SynchronizationContext ViewContext
        {
            get { return _viewContext; }
            set { _viewContext = value; }
        }

        #endregion

        private void Answer(bool isPositive)
        {
            // The answer is set before the window is hidden, so it is already in place when the
            // caller reads IsPositive.
            _isPositive = isPositive;
            MelretroAppContainer.ResolveInstance<IMelretroMessageBox>().HideWindow();
        }
    }
}
