/*
 * Plots BPM readings on the first series of a serialized XCharts LineChart, with elapsed seconds
 * on x and BPM on y. Create_Chart and AddChartIndex both build a two-value SerieData and append
 * it, so points pile up until ResetChart clears that series.
 */
using System.Collections.Generic;
using UnityEngine;
using XCharts.Runtime;
using NAudio.Dmo;

public class BPMData
{

    /// <summary>
    /// delta_second becomes time, the x value of the plotted point; both properties are set only
    /// here.
    /// </summary>
    public BPMData(float bpm, float delta_second)
    {
        BPM = bpm;
        time = delta_second;
    }

    public float BPM {private set; get;}
    public float time {private set; get;}
}

public class Chart_BPM_Transition : MonoBehaviour
{
    [SerializeField] LineChart lineChart;

    BPMData[] SampleDatas = new BPMData[]
    {
        new BPMData(200f, 0f),
        new BPMData(210f, 1f),
        new BPMData(3f, 2f),
        new BPMData(12f, 3f),
    };

    private void Create_Chart(BPMData[] array_bpm)
    {
        for(int i = 0; i < array_bpm.Length; i++)
        {
            SerieData serieData = new SerieData();
            var time_index = array_bpm[i].time;
            // BPM is clamped into 50..150 before plotting, so 200 is drawn as 150 and 3 as 50; the
            // BPMData itself keeps the raw value.
            var bpm_index = Mathf.Clamp(array_bpm[i].BPM,50,150);
            serieData.data = new List<double>{time_index, bpm_index};
            lineChart.series[0].AddSerieData(serieData);
        }
    }

    public void AddChartIndex(BPMData bpm)
    {
        var time_index = bpm.time;
        var bpm_index = Mathf.Clamp(bpm.BPM,50,150);
        SerieData serieData = new SerieData();
        serieData.data = new List<double>{time_index, bpm_index};
        lineChart.series[0].AddSerieData(serieData);        
    }

    public void ResetChart()
    {
        lineChart.series[0].ClearData();
    }
}
