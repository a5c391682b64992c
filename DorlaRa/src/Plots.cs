/*
 * Builds one OxyPlot chart per PlotDescription and feeds them live float samples. SetupModels, run
 * by the constructor, gives each PlotModel a fixed left axis, a hidden time axis and one line
 * series per description index, then wraps it in a PlotView added to the bindable PlotViews
 * collection. The isInternalBuild flag chooses between pannable, zoomable charts without labels
 * and fixed charts with axis titles and legends. The Update overloads append one point per series
 * under the model's SyncRoot, keep the last 200 points and request a redraw; one targets a single
 * chart, the other fans a master list out to all charts.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TALVEVEX;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DorlaRa
{
    /// <summary>
    /// Describes one chart: Indices gives, for each line series in order, the position of its value
    /// in the list passed to Update(List&lt;float&gt;), and MinRange/MaxRange fix the left axis
    /// limits.
    /// </summary>
    public class PlotDescription
    {
        public string Title { get; set; }
        public List<int> Indices { get; set; }
        public float MinRange { get; set; }
        public float MaxRange { get; set; }
    }

    public class Plots : INotifyPropertyChanged
    {
        private ObservableCollection<PlotViewWrapper> m_PlotViews;
        private List<PlotDescription> plotDescriptions;

        public ObservableCollection<PlotViewWrapper> PlotViews
        {
            get
            {
                return m_PlotViews;
            }
            set
            {
                m_PlotViews = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PlotViews"));
                }
            }
        }

        /// <summary>
        /// PlotViews is created before SetupModels runs because SetupModels adds one wrapper per
        /// description to it; the description list is kept by reference and read again by both
        /// Update overloads.
        /// </summary>
        public Plots(List<PlotDescription> pDescriptions, bool isInternalBuild)
        {
            PlotViews = new ObservableCollection<PlotViewWrapper>();
            plotDescriptions = pDescriptions;
            SetupModels(isInternalBuild);
        }

        public PlotModel[] PlotModels { get; set; }

        /// <summary>
        /// Limits: series j takes colors[j], so a description may list at most six indices; outside
        /// internal builds the axis title is titles[i], so at most eight descriptions fit,
        /// otherwise IndexOutOfRangeException is thrown.
        /// </summary>
        private void SetupModels(bool isInternalBuild)
        {
            PlotModels = new PlotModel[plotDescriptions.Count()];

            for (int i = 0; i < PlotModels.Count(); i++)
            {
                OxyColor[] colors = { OxyColor.Parse("#2B6DC6"), OxyColor.Parse("#48A244"),
                                    OxyColors.Red, OxyColors.DarkMagenta, OxyColors.DarkOrchid, OxyColors.Beige};
                string[] legends = {
                                    "X", "Y", "Z", "X", "Y", "Z", //indx 0-5
                                    "X", "Y", "Z" }; //indx 6-8

                string[] titles = {
                                    "deg/sec", "g",            "gauss", //indx 0-2
                                    "Y",       "Z",            "X", //indx 3-5
                                    "Y",       "Z" }; //indx 6-7

                PlotModels[i] = new PlotModel();
                PlotModels[i].TextColor = OxyColor.Parse("#C7C7C7");
                PlotModels[i].Background = OxyColor.Parse("#333333");

                // Internal builds get a pannable, zoomable left axis with no title; other builds
                // get a fixed axis titled from titles[i].
                if (isInternalBuild)
                {
                    PlotModels[i].Axes.Add(new LinearAxis
                    {
                        MajorGridlineStyle = LineStyle.Automatic,
                        MajorGridlineColor = OxyColors.Black,
                        IsPanEnabled = isInternalBuild,
                        IsZoomEnabled = isInternalBuild,
                        Position = AxisPosition.Left,
                        Minimum = plotDescriptions[i].MinRange,
                        Maximum = plotDescriptions[i].MaxRange,
                    });
                }
                else
                {
                    PlotModels[i].Axes.Add(new LinearAxis
                    {
                        MajorGridlineStyle = LineStyle.Automatic,
                        MajorGridlineColor = OxyColors.Black,
                        IsPanEnabled = isInternalBuild,
                        IsZoomEnabled = isInternalBuild,
                        Position = AxisPosition.Left,
                        Minimum = plotDescriptions[i].MinRange,
                        Maximum = plotDescriptions[i].MaxRange,
                        Title = titles[i]
                    });
                }

                // The bottom axis is hidden and fixed; its x values are the running sample counts
                // that Update assigns.
                PlotModels[i].Axes.Add(new TimeSpanAxis {
                    IsPanEnabled = false, IsZoomEnabled = false, Position = AxisPosition.Bottom, IsAxisVisible = false });

                // Each model can have n number of time series
                for (int j = 0; j < plotDescriptions[i].Indices.Count(); j++)
                {
                    // Series get legend titles only outside internal builds, where the legend
                    // settings below place them inside the plot.
                    if (isInternalBuild)
                    {
                       PlotModels[i].Series.Add(new LineSeries { TrackerFormatString = "{0}\n{1}: {2:mm\\:ss\\:ms}\n{3}: {4:0.###}", Color = colors[j] }); 
                    }
                    else
                    {
                        PlotModels[i].Series.Add(new LineSeries { TrackerFormatString = "{0}\n{1}: {2:mm\\:ss\\:ms}\n{3}: {4:0.###}", Color = colors[j], Title = legends[j] });
                    }
                }
                PlotModels[i].TitleFontSize = 12;
                PlotModels[i].Title = plotDescriptions[i].Title;
                PlotModels[i].TitlePadding = 0;

                if (!isInternalBuild)
                {
                    PlotModels[i].LegendPlacement = LegendPlacement.Inside;
                    PlotModels[i].LegendPosition = LegendPosition.BottomRight;
                    PlotModels[i].LegendMargin = 0;
                    PlotModels[i].LegendBackground = OxyColor.Parse("#883D3D3D");
                    PlotModels[i].LegendMargin = 1;
                }

                // Add a plot view to the observable collection
                PlotViews.Add(
                    new PlotViewWrapper()
                    {
                        PlotView = new PlotView()
                        {
                            DefaultTrackerTemplate = null,
                            Model = PlotModels[i],
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                        },
                        IsEnabled = true,
                    }
                );
            }
        }

        /// <summary>
        /// Updates one chart, reading data by position: series i gets data[i], not
        /// data[Indices[i]], so data must hold at least as many values as the chart has series.
        /// </summary>
        public void Update(List<float> data, int plotNum)
        {
            // Locking the model's SyncRoot keeps the renderer from reading Points while they
            // change; InvalidatePlot(true) then runs outside the lock to request a redraw with the
            // new data.
            lock (PlotModels[plotNum].SyncRoot)
            {
                for (int i = 0; i < plotDescriptions[plotNum].Indices.Count(); i++)
                {
                    var ls = PlotModels[plotNum].Series[i] as LineSeries;

                    // Each new point's x is the last x plus 1, starting at 0 for an empty series.
                    var xVal = ls.Points.Count > 0 ? ls.Points[ls.Points.Count - 1].X + 1.0 : 0;

                    // Keeps a rolling window of at most 200 points: at 200 the oldest is dropped
                    // before adding, so when the last x is 249 the window moves from 50–249 to
                    // 51–250.
                    if (ls.Points.Count >= 200) { ls.Points.RemoveAt(0); }
                    ls.Points.Add(new OxyPlot.DataPoint(xVal, data[i]));
                }
            }

            PlotModels[plotNum].InvalidatePlot(true);
        }

        /// <summary>
        /// Updates every chart from one master list: with Indices {3, 4, 5} and nine values, series
        /// 0, 1 and 2 receive data[3], data[4] and data[5].
        /// </summary>
        public void Update(List<float> data)
        {
            // Loop between plot types; update each plot with corresponding data
            for (int i = 0; i < PlotModels.Count(); i++)
            {   
                lock (PlotModels[i].SyncRoot)
                {
                    // Loop over indices; all data is fed to the same PlotModel
                    for (int j = 0; j < plotDescriptions[i].Indices.Count(); j++)
                    {
                        var s = (PlotModels[i].Series[j] as LineSeries);

                        var xVal = s.Points.Count > 0 ? s.Points[s.Points.Count - 1].X + 1.0 : 0;

                        if (s.Points.Count >= 200) { s.Points.RemoveAt(0); }

                        // Ensure correct index in masterlist
                        if (plotDescriptions[i].Indices[j] < data.Count())
                        {
                            s.Points.Add(new OxyPlot.DataPoint(xVal, data[plotDescriptions[i].Indices[j]]));
                        }
                    }
                }

                PlotModels[i].InvalidatePlot(true);
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

    /// <summary>
    /// Pairs a WPF PlotView with an IsEnabled flag that raises PropertyChanged; Plots creates each
    /// one with IsEnabled true.
    /// </summary>
    public class PlotViewWrapper : INotifyPropertyChanged
    {
        private bool m_IsEnabled;

        public PlotView PlotView { get; set; }

        public bool IsEnabled
        {
            get
            {
                return m_IsEnabled;
            }
            set
            {
                m_IsEnabled = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
