/*
 * Code-behind for the main window: it makes a new ViewModel the DataContext and forwards the
 * window's Closing event to that view model's WindowClosingCommand. Once the window has loaded, it
 * adds an NLog target that writes log messages into the window's LogWindow rich text box.
 */
using System.Windows;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets.Wrappers;
using NLog.Targets;
using DorlaRa.Helper;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
namespace DorlaRa
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // The Closing handler below casts DataContext back to ViewModel, so DataContext has to
            // stay a ViewModel for the window's lifetime.
            DataContext = new ViewModel();
            this.Loaded += MainWindow_Loaded;
            // Saves port, baud rate and folder for the next run.
            this.Closing += (sender, e) => ((ViewModel)DataContext).WindowClosingCommand.Execute(null);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(() => //Allows settings from the XAML to be used for the logs
            {
                var target = new WpfRichTextBoxTarget();
                target.Name = "RichText";
                target.Layout = @"${time} ::  ${message}";
                target.ControlName = "LogWindow";
                // FormName resolves to MainWindow here; together with ControlName it tells the
                // target which window and control to write into.
                target.FormName = GetType().Name;
                target.AutoScroll = true;
                target.MaxLines = 100000;
                // With the default rules off, only the four levels added below get colours, all on
                // the same #333333 background.
                target.UseDefaultRowColoringRules = false;
                target.RowColoringRules.Add(new WpfRichTextBoxRowColoringRule("level == LogLevel.Error", "Red", "#333333"));
                target.RowColoringRules.Add(new WpfRichTextBoxRowColoringRule("level == LogLevel.Info", "#47C9A5", "#333333"));
                target.RowColoringRules.Add(new WpfRichTextBoxRowColoringRule("level == LogLevel.Debug", "#2B6DC6", "#333333"));
                target.RowColoringRules.Add(new WpfRichTextBoxRowColoringRule("level == LogLevel.Trace", "#D19D85", "#333333"));

                // The wrapper queues messages, so logging calls need not wait for the rich text
                // box to update.
                var asyncTargetWrapper = new AsyncTargetWrapper
                {
                    Name = "RichTextAsync",
                    WrappedTarget = target
                };

                LogManager.Configuration.AddTarget(asyncTargetWrapper.Name, asyncTargetWrapper);
                // Index 0 puts this rule ahead of any rules already in the configuration, and the
                // * pattern with minimum level Trace sends every logger's messages here.
                LogManager.Configuration.LoggingRules.Insert(0, new LoggingRule("*", NLog.LogLevel.Trace, asyncTargetWrapper));
                // Loggers created before this point pick up the new rule only after this call.
                // That includes the one the ViewModel constructor fetches.
                LogManager.ReconfigExistingLoggers();
            });
        }
    }
}
