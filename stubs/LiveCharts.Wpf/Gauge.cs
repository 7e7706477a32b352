// Stand-in for LiveCharts.Wpf.Gauge: a plain control that shows its value inside its From..To range.
using System.Windows;
using System.Windows.Controls;

namespace LiveCharts.Wpf
{
    public class Gauge : ProgressBar
    {
        public double From
        {
            get { return Minimum; }
            set { Minimum = value; }
        }

        public double To
        {
            get { return Maximum; }
            set { Maximum = value; }
        }
    }
}
