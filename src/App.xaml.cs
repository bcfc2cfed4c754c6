/*
 * Builds the application's services, main window and shell view model at startup, wires them
 * together, and tears them down on exit. OnStartup initializes the services, attaches the view
 * model to the window, registers it on the services, shows the window, reports startup warnings as
 * status messages and log entries, then installs global exception handlers before starting the
 * view model. An exception anywhere in that sequence shows an error box and exits with code 1.
 * OnExit shuts down the shell view model and disposes the services, logging rather than rethrowing
 * any failure.
 */
using System.Windows;
using Soltarix.App.Infrastructure;
using Soltarix.App.ViewModels;
using Soltarix.App.Views;
using Soltarix.Core.Diagnostics;

namespace Soltarix.App;

/// <summary>
/// Composition root and lifecycle owner. All shared state is constructed here
/// so every dependency is explicit and the object graph is easy to inspect.
/// </summary>
public partial class App : Application
{
    private AppServices? _services;
    private ShellWindow? _shell;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // Closing the main window ends the application even if other windows are still open.
        ShutdownMode = ShutdownMode.OnMainWindowClose;

        try
        {
            AppServices services = AppServices.Initialize(this, Dispatcher, out IReadOnlyList<string> startupWarnings);
            _services = services;

            ShellWindow shell = new();
            ShellViewModel viewModel = new(services, Dispatcher);
            shell.Attach(viewModel, services);
            // Registering the view model here is what lets OnExit and the ShellViewModel property
            // reach it later through the services.
            services.SetShell(viewModel);

            MainWindow = shell;
            _shell = shell;
            shell.Show();

            foreach (string warning in startupWarnings)
            {
                viewModel.SetStatus(warning, StatusLevel.Warning);
                services.Logger.Warn(warning);
            }

            AttachExceptionHandlers(viewModel);
            viewModel.Start();
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "crshX could not start.\n\n" + ex.Message + "\n\nDetails were written to the log folder.",
                "crshX",
                MessageBoxButton.OK,
                MessageBoxImage.Error);

            // Exit code 1 marks a failed startup, unlike a normal close.
            Shutdown(1);
        }
    }

    protected override void OnExit(ExitEventArgs e)
    {
        try
        {
            _services?.Shell?.Shutdown();
            _services?.Dispose();
        }
        catch (Exception ex)
        {
            _services?.Logger.Error("An error occurred during shutdown.", ex);
        }

        base.OnExit(e);
    }

    internal void AttachExceptionHandlers(ShellViewModel viewModel)
    {
        DispatcherUnhandledException += (_, args) =>
        {
            _services?.Logger.Error("Unhandled user interface exception.", args.Exception);
            // Marking the exception handled keeps the application running, and the view model then
            // reports the error to the user.
            args.Handled = true;
            viewModel.ReportError(args.Exception);
        };

        // Domain-level exceptions are only logged; an exception object that is not an Exception is
        // ignored.
        AppDomain.CurrentDomain.UnhandledException += (_, args) =>
        {
            if (args.ExceptionObject is Exception ex)
            {
                _services?.Logger.Error("Unhandled application exception.", ex);
            }
        };

        TaskScheduler.UnobservedTaskException += (_, args) =>
        {
            _services?.Logger.Error("Unobserved background task exception.", args.Exception);
            // The exception is logged first and then marked observed, so it is not raised again by
            // the task scheduler.
            args.SetObserved();
        };
    }

    internal ShellViewModel? ShellViewModel => _services?.Shell;
}
