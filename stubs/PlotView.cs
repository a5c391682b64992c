// Stand-in for OxyPlot's WPF renderer OxyPlot.Wpf.PlotView, which no registry here serves. It only
// holds the plot model and tracker template that the program sets; it does not draw. The plot
// models themselves come from the served OxyPlot.Core package.
using System.Windows.Controls;

namespace OxyPlot.Wpf
{
    public class PlotView : Control
    {
        public PlotModel Model { get; set; }

        public ControlTemplate DefaultTrackerTemplate { get; set; }
    }
}
