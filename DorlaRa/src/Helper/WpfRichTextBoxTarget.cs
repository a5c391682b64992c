using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using NLog;
using NLog.Targets;

namespace DorlaRa.Helper
{
    /// <summary>
    /// NLog target that appends each event, rendered with Layout, as one line to the RichTextBox
    /// named ControlName in the open window whose type name is FormName. The line takes the colours
    /// of the first row rule whose condition matches the event.
    /// </summary>
    public class WpfRichTextBoxTarget : TargetWithLayout
    {
        public string ControlName { get; set; }

        public string FormName { get; set; }

        public bool AutoScroll { get; set; }

        /// <summary>
        /// The oldest lines are dropped once the box holds more than this many.
        /// </summary>
        public int MaxLines { get; set; }

        /// <summary>
        /// This target has no built-in rules, so only RowColoringRules colour the lines.
        /// </summary>
        public bool UseDefaultRowColoringRules { get; set; }

        public IList<WpfRichTextBoxRowColoringRule> RowColoringRules { get; } = new List<WpfRichTextBoxRowColoringRule>();

        protected override void Write(LogEventInfo logEvent)
        {
            string message = RenderLogEvent(Layout, logEvent);
            var rule = RowColoringRules.FirstOrDefault(r => r.Matches(logEvent));

            // Events come from the logging thread; the box may only be touched on the UI thread.
            Application.Current?.Dispatcher.BeginInvoke(new Action(() => AppendLine(message, rule)));
        }

        private void AppendLine(string message, WpfRichTextBoxRowColoringRule rule)
        {
            var window = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.GetType().Name == FormName);
            var richTextBox = window?.FindName(ControlName) as RichTextBox;
            if (richTextBox == null)
            {
                return;
            }

            var paragraph = new Paragraph(new Run(message)) { Margin = new Thickness(0) };
            if (rule != null)
            {
                var converter = new BrushConverter();
                paragraph.Foreground = (Brush)converter.ConvertFromString(rule.FontColor);
                paragraph.Background = (Brush)converter.ConvertFromString(rule.BackgroundColor);
            }

            var blocks = richTextBox.Document.Blocks;
            blocks.Add(paragraph);
            while (blocks.Count > MaxLines)
            {
                blocks.Remove(blocks.FirstBlock);
            }

            if (AutoScroll)
            {
                richTextBox.ScrollToEnd();
            }
        }
    }
}
