using NLog;
using NLog.Conditions;

namespace DorlaRa.Helper
{
    /// <summary>
    /// Colours of a log line whose event matches an NLog condition such as
    /// "level == LogLevel.Error". Colours are names or #RRGGBB text.
    /// </summary>
    public class WpfRichTextBoxRowColoringRule
    {
        private readonly ConditionExpression condition;

        public WpfRichTextBoxRowColoringRule(string condition, string fontColor, string backgroundColor)
        {
            this.condition = ConditionParser.ParseExpression(condition);
            FontColor = fontColor;
            BackgroundColor = backgroundColor;
        }

        public string FontColor { get; }

        public string BackgroundColor { get; }

        public bool Matches(LogEventInfo logEvent)
        {
            return true.Equals(condition.Evaluate(logEvent));
        }
    }
}
