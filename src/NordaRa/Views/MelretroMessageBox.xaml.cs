using System.ComponentModel;
using System.Threading;
using System.Windows;
using NordaRa.Helper;
using NordaRa.Interfaces.ViewModels;
using NordaRa.Interfaces.Views;
using NordaRa.Models;

namespace NordaRa.Views
{
    /// <summary>
    /// The program's message box. Closing it with its own X answers no and hides it.
    /// </summary>
    public partial class MelretroMessageBox : Window, IMelretroMessageBox
    {
        private readonly IMelretroMessageBoxViewModel _viewModel;
        private bool _isClosing = false;

        public MelretroMessageBox()
        {
            InitializeComponent();
            _viewModel = MelretroAppContainer.ResolveInstance<IMelretroMessageBoxViewModel>();
            _viewModel.ViewContext = SynchronizationContext.Current;
            DataContext = _viewModel;
        }

        #region IMelretroMessageBox

        /// <summary>
        /// Shows the message with an OK button, without waiting.
        /// </summary>
        public void ShowWindow(string message, MelretroMessageBoxIcon icon)
        {
            Prepare(message, icon, MelretroMessageBoxButtonCaption.OK);
            Show();
        }

        /// <summary>
        /// Shows the message with an OK button and waits until it is closed.
        /// </summary>
        public void ShowModalWindow(string message, MelretroMessageBoxIcon icon)
        {
            Prepare(message, icon, MelretroMessageBoxButtonCaption.OK);
            ShowDialog();
        }

        /// <summary>
        /// Shows the message with the buttons, waits, and returns true where the positive button was pressed.
        /// </summary>
        public bool ShowWindow(string message, MelretroMessageBoxIcon icon, MelretroMessageBoxButtonCaption buttonCaption)
        {
            Prepare(message, icon, buttonCaption);
            ShowDialog();
            return _viewModel.IsPositive;
        }

        public void HideWindow()
        {
            Hide();
        }

        public void CloseWindow()
        {
            _isClosing = true;
            Close();
        }

        #endregion

        private void Prepare(string message, MelretroMessageBoxIcon icon, MelretroMessageBoxButtonCaption buttonCaption)
        {
            Hide();
            _viewModel.Message = message;
            _viewModel.IconPath = "pack://application:,,,/NordaRa/Images/" + icon + ".png";
            _viewModel.ButtonCaption = buttonCaption;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!_isClosing)
            {
                e.Cancel = true;
                _viewModel.CloseCommand.Execute(null);
            }
        }
    }
}
