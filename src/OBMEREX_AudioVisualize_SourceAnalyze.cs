/*
 * Each frame, fills a 1024-float buffer from the assigned AudioSource on the chosen channel,
 * either with raw output samples or with an FFT spectrum. It copies the buffer into a list and
 * stores an average: the mean square of the samples for Volume and the plain mean of the bins for
 * Spectrum. Consumers read the list and the average once IsValid is true, and nothing is computed
 * until a source is set in the inspector or through SetSource.
 */
using UnityEngine;
using System.Collections.Generic;

public class OBMEREX_AudioVisualize_SourceAnalyze : MonoBehaviour
{
    [SerializeField]
    private AudioSource m_audioSource;

    [SerializeField]
    private AnalyzeType m_analyzeType = AnalyzeType.Volume;

    [SerializeField]
    private FFTWindow m_fft = FFTWindow.BlackmanHarris;

    [SerializeField]
    private int m_chanel = 0;

    /// <summary>
    /// GetSpectrumData needs a power-of-two length between 64 and 8192, and 1024 meets that
    /// requirement.
    /// </summary>
    private float[] m_in_data = new float[1024];
    private List<float> m_inDataList = new List< float >();

    private bool m_valid = false;
    private float m_inDataAverage;

    enum AnalyzeType
    {
        Volume,
        Spectrum,
    }

    public bool IsValid()
    {
        return m_valid;
    }

    public float[] GetAnalyzeData()
    {
        return m_in_data;
    }

    public List<float> GetAnalyzeDataList()
    {
        return m_inDataList;
    }

    public float GetAverage()
    {
        return m_inDataAverage;
    }

    public void SetSource( AudioSource source )
    {
        m_audioSource = source;
    }

    void Start()
    {

    }

    void Update()
    {
        if( m_audioSource == null )
        {
            return;
        }

        switch( m_analyzeType )
        {
            case AnalyzeType.Volume:
                m_audioSource.GetOutputData(m_in_data, m_chanel);
                break;
            case AnalyzeType.Spectrum:
                m_audioSource.GetSpectrumData(m_in_data, m_chanel, m_fft);
                break;
        }

        if( m_in_data.Length <= 0 )
        {
            m_valid = false;
            return;
        }

        m_inDataList.Clear();
        m_inDataList.AddRange(m_in_data);

        float sum = 0f;
       
        // Volume uses the mean of squares; for example, samples of 0.5 and -0.5 give 0.25 each, so
        // the average is 0.25, with no square root taken.
        if( m_analyzeType == AnalyzeType.Volume )
        {
            m_inDataList.ForEach((c) => 
            {
                sum += c * c;
            });
        }
        else
        {
            m_inDataList.ForEach((c) =>
            {
                sum += c;
            });
        }
        m_inDataAverage =  sum / m_inDataList.Count;

        m_valid = true;

    }

    public void DrawGraph()
    {

    }
}
