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
        public WpfRichTextBoxRowColoringRule(string condition, string fontColor, string backgroundColor)
        {
            Condition = ConditionParser.ParseExpression(condition);
            FontColor = fontColor;
            BackgroundColor = backgroundColor;
        }

        public ConditionExpression Condition { get; }

        public string FontColor { get; }

        public string BackgroundColor { get; }

        public bool Matches(LogEventInfo logEvent)
        {
            return true.Equals(Condition.Evaluate(logEvent));
        }
    }
}
