/*
 * Startup creates the Logger and the container and registers both as shared instances, together
 * with the HostInformation read from disk. It then maps each interface to its class and shows the
 * main window. On exit the same HostInformation instance is resolved and written back, and the
 * container is disposed. An unhandled dispatcher exception is logged, shown in a message box and
 * marked handled.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using NordaRa.Helper;
using NordaRa.Interfaces.Models;
using NordaRa.Interfaces.ViewModels;
using NordaRa.Interfaces.Views;
using NordaRa.Models;
using NordaRa.ViewModels;
using NordaRa.Views;
using TracerX;

namespace NordaRa
{
    /// <summary>
    /// Starts the program: registers its services, loads the remembered connections and shows the main window.
    /// </summary>
    public partial class App : Application
    {
        #region Data Members

        /// <summary>
        /// The file that keeps the remembered connections between runs.
        /// </summary>
        private static readonly string HostInformationFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SQLDataProfiler", "HostInformation.xml");

        /// <summary>
        /// Created in Application_Startup; its Dispose runs on exit, which raises the container's
        /// OnDispose event.
        /// </summary>
        private MelretroAppContainer _container;
        private Logger _log;

        #endregion

        #region Application Events

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The logger must exist before LoadHostInformation runs, because its catch block
            // writes to _log.
            _log = new Logger();
            _container = new MelretroAppContainer();
            MelretroAppContainer.RegisterInstance(typeof(Logger), _log);
            MelretroAppContainer.RegisterInstance(typeof(MelretroAppContainer), _container);
            // The loaded or new HostInformation becomes the one shared instance, so every later
            // resolve sees the same remembered connections.
            MelretroAppContainer.RegisterInstance(typeof(HostInformation), LoadHostInformation());
            // RegisterType only records a mapping; the class is created on its first resolve and
            // then shared.
            MelretroAppContainer.RegisterType<IDashboardModel, DashboardModel>();
            MelretroAppContainer.RegisterType<IConnectToServerModel, ConnectToServerModel>();
            MelretroAppContainer.RegisterType<IDashboardViewModel, DashboardViewModel>();
            MelretroAppContainer.RegisterType<IConnectToServerViewModel, ConnectToServerViewModel>();
            MelretroAppContainer.RegisterType<IConnectToServer, ConnectToServerWindow>();
            MelretroAppContainer.RegisterType<IBrowseServersViewModel, BrowseServersViewModel>();
            MelretroAppContainer.RegisterType<IMelretroMessageBox, MelretroMessageBox>();
            MelretroAppContainer.RegisterType<IMelretroMessageBoxViewModel, MelretroMessageBoxViewModel>();
            MelretroAppContainer.RegisterType<IMainWindowViewModel, MainWindowViewModel>();

            // The MainWindow constructor resolves IMainWindowViewModel, so every registration
            // above must come before this line.
            IMainWindowView mainWindow = new Views.MainWindow();
            mainWindow.ShowWindow();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Resolves the instance registered at startup, so connections changed during the run
            // are the ones saved.
            SaveHostInformation(MelretroAppContainer.ResolveInstance<HostInformation>());
            _container.Dispose();
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            _log.Error("Unhandled exception " + e.Exception.Message, e.Exception.StackTrace);
            IMelretroMessageBox messageBox = MelretroAppContainer.ResolveInstance<IMelretroMessageBox>();
            messageBox.ShowWindow(e.Exception.Message, MelretroMessageBoxIcon.Error);
            // Marking the exception handled keeps the application running after the message box.
            e.Handled = true;
        }

        #endregion

        #region Remembered Connections

        /// <summary>
        /// Reads the remembered connections; a missing or unreadable file gives a new HostInformation.
        /// </summary>
        private HostInformation LoadHostInformation()
        {
            // Any exception gives an empty HostInformation, such as a missing file on the first
            // run or XML that cannot be read.
            try
            {
                using (FileStream stream = File.OpenRead(HostInformationFile))
                {
                    return (HostInformation)new XmlSerializer(typeof(HostInformation)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                _log.Info("No remembered connections read: " + ex.Message);
                return new HostInformation();
            }
        }

        /// <summary>
        /// Writes the remembered connections; a password is written only encrypted.
        /// </summary>
        private static void SaveHostInformation(HostInformation hostInformation)
        {
            // Does nothing if the folder exists; on the first run it creates the folder, which
            // File.Create needs.
            Directory.CreateDirectory(Path.GetDirectoryName(HostInformationFile));
            // File.Create replaces any existing file, so the whole set is written each time.
            using (FileStream stream = File.Create(HostInformationFile))
            {
                new XmlSerializer(typeof(HostInformation)).Serialize(stream, hostInformation);
            }
        }

        #endregion
    }
}
