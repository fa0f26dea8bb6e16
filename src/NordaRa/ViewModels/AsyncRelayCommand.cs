using NordaRa.Helper;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace NordaRa.ViewModels
{
    /// <summary>
    /// Provides an asynchronous version of RelayCommand&lt;object&gt;.
    /// </summary>
    public class AsyncRelayCommand : ICommand
    {
        private Predicate<object> _canExecute;

        private BackgroundWorker _worker = new BackgroundWorker();

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncRelayCommand"/> class.
        /// </summary>
        /// <param name="action">The work to do asynchronously.</param>
        /// <param name="canExecute">The can execution status logic.</param>
        /// <param name="completed">The completion logic.</param>
        /// <param name="error">The error handling logic.</param>
        public AsyncRelayCommand(Action<object> action, Predicate<object> canExecute = null,
                                    Action<object> completed = null, Action<Exception> error = null,
                                    Action<Object> progress = null)
        {
            // Setup the worker thread.
            _worker.DoWork += (s, e) => 
            {
                // Exceptions thrown by the action are caught by the worker and arrive as e.Error
                // in the completed handler.
                action(e.Argument);
            };

            _worker.RunWorkerCompleted += (s, e) =>
            {
                // Exactly one of completed or error runs. Nothing sets e.Result, so completed
                // receives null.
                if (completed != null && e.Error == null)
                    completed(e.Result);

                if (error != null && e.Error != null)
                    error(e.Error);

                // The worker is no longer busy here, so WPF is asked to query CanExecute again and
                // re-enable bound controls.
                CommandManager.InvalidateRequerySuggested();
            };

            _canExecute = canExecute;

            MelretroAppContainer currentInstance = MelretroAppContainer.ResolveInstance<MelretroAppContainer>();
            // The container's event holds a reference to this command until the container is
            // disposed.
            currentInstance.OnDispose += Instance_OnDispose;
        }

        /// <summary>
        /// Disposes the worker when the application container is disposed.
        /// </summary>
        private void Instance_OnDispose()
        {
            _worker.Dispose();
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            if (_worker.IsBusy)
                _worker.Dispose();
        }

        #region ICommand Implementation

        public bool CanExecute(object parameter)
        {
            // Refusing while busy keeps Execute from calling RunWorkerAsync on a busy worker,
            // which throws.
            return _canExecute == null ? !_worker.IsBusy : !_worker.IsBusy && _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            _worker.RunWorkerAsync(parameter);
            CommandManager.InvalidateRequerySuggested();
        }
        #endregion
    }

}
