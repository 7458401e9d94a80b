// Stand-in for the XCharts library (namespaces XCharts and XCharts.Runtime): a LineChart keeps its series'
// data and draws nothing. Describe() gives the host the number of points per serie and the last point.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.UI;

namespace XCharts.Runtime
{
    /// <summary>One point: its values (for a line, x then y).</summary>
    public class SerieData
    {
        public List<double> data { get; set; } = new List<double>();
    }

    public class Serie
    {
        readonly List<SerieData> m_Data = new List<SerieData>();

        public string serieName { get; set; }
        public List<SerieData> data => m_Data;
        public void AddSerieData(SerieData serieData) => m_Data.Add(serieData);
        public virtual void ClearData() => m_Data.Clear();
    }

    public class Line : Serie { }

    public abstract class BaseChart : MaskableGraphic
    {
        [UnityEngine.SerializeField] protected List<Serie> m_Series = new List<Serie>();

        public List<Serie> series => m_Series;

        public string Describe() => "[chart] " + string.Join("; ", m_Series.Select(s =>
        {
            string last = s.data.Count == 0 ? "" : ", last (" + string.Join(", ", s.data[s.data.Count - 1].data.Select(v => v.ToString("0.###", CultureInfo.InvariantCulture))) + ")";
            return s.serieName + ": " + s.data.Count + " points" + last;
        }));
    }

    /// <summary>A line chart as the editor makes it: with one line serie, here empty.</summary>
    public class LineChart : BaseChart
    {
        public LineChart() { m_Series.Add(new Line { serieName = "serie0" }); }
    }
}
