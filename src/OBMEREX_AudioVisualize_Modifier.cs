/*
 * Drives a target GameObject's rotation, scale and position from the average value of an analyzer
 * component, and draws the analyzer's data list as a line. Nothing happens until the analyzer
 * reports valid data. Start records the target's starting transform; Difference mode sets that
 * start value plus an offset each frame, while Additive mode adds the offset to the current value
 * each frame, so the change keeps building while the average is non-zero. The target defaults to
 * this component's own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class OBMEREX_AudioVisualize_Modifier : MonoBehaviour
{
    [SerializeField]
    OBMEREX_AudioVisualize_SourceAnalyze m_inData = null;

    [SerializeField]
    GameObject m_target = null;


    [SerializeField]
    ModifierType m_transformModiferType = ModifierType.Difference;

    [SerializeField]
    bool m_transform = false;

    [SerializeField]
    bool m_transformX = false;

    [SerializeField]
    bool m_transformY = false;

    [SerializeField]
    bool m_transformZ = false;

    [SerializeField]
    float m_transformModifierRate = 1f;



    [SerializeField]
    ModifierType m_scaleModiferType = ModifierType.Difference;

    [SerializeField]
    bool m_scale = false;

    [SerializeField]
    bool m_scaleX = false;

    [SerializeField]
    bool m_scaleY = false;

    [SerializeField]
    bool m_scaleZ = false;

    [SerializeField]
    float m_scaleModifierRate = 1f;



    [SerializeField]
    ModifierType m_rotateModiferType = ModifierType.Additive;

    [SerializeField]
    bool m_rotate = false;

    [SerializeField]
    bool m_rotateX = false;

    [SerializeField]
    bool m_rotateY = false;

    [SerializeField]
    bool m_rotateZ = false;

    [SerializeField]
    float m_rotateModifierRate = 1f;


    [SerializeField]
    public LineRenderer m_LineRender;

    [SerializeField]
    public float m_LineRenderIndexPositionRate = 1f;

    [SerializeField]
    public float m_LineRenderModifierRate = 1f;

    [SerializeField]
    public int m_LineRenderVertexCount = 256;

    [SerializeField]
    public int m_LineRenderInputMaxCount = 256;

    Vector3 m_default_pos;
    Vector3 m_default_scale;
    Vector3 m_default_rotate;

    float m_inDataAverage;

    List< float > m_inDataAnalyzeList = new List< float >();

    /// <summary>
    /// Additive adds the offset on top of the current value every frame; Difference replaces the
    /// value with the start value plus the offset.
    /// </summary>
    enum ModifierType
    {
        Additive,
        Difference,
    }

    private void Start()
    {
        if (m_target == null)
        {
            m_target = this.gameObject;
        }

        // The defaults are taken once in Start, so Difference mode always returns the target to
        // its transform at Start, not to any later position.
        m_default_pos = m_target.transform.position;
        m_default_scale = m_target.transform.localScale;
        m_default_rotate = m_target.transform.eulerAngles;
    }

    private void Update()
    {
        if (m_inData == null)
        {
            return;
        }

        if (!m_inData.IsValid())
        {
            return;
        }
        
        // This receives the analyzer's own list object, not a copy, and the analyzer clears and
        // refills it in its Update.
        m_inDataAnalyzeList = m_inData.GetAnalyzeDataList();

        m_inDataAverage = m_inData.GetAverage();

        UpdateRotate();
        UpdateScale();
        UpdateTransform();

        UpdateLineRender();
    }

    private void UpdateLineRender()
    {
        if( m_LineRender == null )
        {
            return;
        }

        m_LineRender.SetVertexCount(m_LineRenderVertexCount);

        // Spreads the input over the vertices; for example, an input count of 1024 and 256
        // vertices gives a rate of 4, so vertex i reads index 4i (0, 4, …, 1020). The input count
        // must not exceed the list length or the index runs past the end.
        float rate = (float)m_LineRenderInputMaxCount / m_LineRenderVertexCount;

        for( int i = 0; i < m_LineRenderVertexCount; ++i )
        {
            int index = (int)(rate * i);

            // X is the vertex index times the spacing rate and Y is the data value times the
            // height rate, offset by the renderer's world position.
            m_LineRender.SetPosition(
                i,
                new Vector3(
                m_LineRenderIndexPositionRate * i,
                m_inDataAnalyzeList[index] * m_LineRenderModifierRate,
                0) + m_LineRender.transform.position);
        }

        
    }

    private void UpdateRotate()
    {
        if( !m_rotate )
        {
            return;
        }

        // The same average is used on every selected axis; for example, an average of 0.1 with a
        // rate of 90 gives 9 degrees.
        Vector3 _rotate = new Vector3(
            m_rotateX ? m_inDataAverage : 0,
            m_rotateY ? m_inDataAverage : 0,
            m_rotateZ ? m_inDataAverage : 0) * m_rotateModifierRate;

        switch (m_rotateModiferType)
        {
            case ModifierType.Additive:
                // Rotate adds the angle every frame, so a steady non-zero average makes the target
                // spin continuously.
                m_target.transform.Rotate(_rotate);
                break;
            case ModifierType.Difference:
                m_target.transform.rotation = Quaternion.Euler(m_default_rotate + _rotate);
                break;
        }
    }
    
    private void UpdateScale()
    {
        if( !m_scale )
        {
            return;
        }

        Vector3 _scale = new Vector3(
            m_scaleX ? m_inDataAverage : 0,
            m_scaleY ? m_inDataAverage : 0,
            m_scaleZ ? m_inDataAverage : 0) * m_scaleModifierRate;


        switch (m_scaleModiferType)
        {
            case ModifierType.Additive:
                // In Additive mode the scale grows every frame while the average is non-zero.
                m_target.transform.localScale += _scale;
                break;
            case ModifierType.Difference:
                m_target.transform.localScale = m_default_scale + _scale;
                break;
        }

            
    }

    private void UpdateTransform()
    {
        if (!m_transform)
        {
            return;
        }

        Vector3 _transform = new Vector3(
            m_transformX ? m_inDataAverage : 0,
            m_transformY ? m_inDataAverage : 0,
            m_transformZ ? m_inDataAverage : 0) * m_transformModifierRate;

        switch (m_transformModiferType)
        {
            case ModifierType.Additive:
                m_target.transform.position += _transform;
                break;
            case ModifierType.Difference:
                m_target.transform.position = m_default_pos + _transform;
                break;
        }


    }


    
}
