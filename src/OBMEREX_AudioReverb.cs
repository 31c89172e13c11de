/*
 * Tracks one AudioReverbFilter component for an audio object and whether reverb is currently on.
 * Begin stores the filter, optionally copies a Parameter onto it, enables it and sets the state to
 * Reverb; End disables it and returns the state to None. Parameter can hold hand-set defaults, a
 * snapshot of an existing filter's settings, or values from a data row whose preset is given as a
 * name. The component is only enabled and disabled, never removed.
 */
using UnityEngine;

public class OBMEREX_AudioReverb : OBMEREX_AudioFilter
{
    private AudioReverbFilter m_reverbFilter = null;
    private Parameter m_parameter = null;
    private State m_state;

    public enum State
    {
        None,
        Reverb,
    }

    /// <summary>
    /// A new helper starts in None with no filter.
    /// </summary>
    public OBMEREX_AudioReverb()
        : base(0f, 0f)
    {
        m_state = State.None;
    }


    public State GetState()
    {
        return m_state;
    }

    public bool IsReverb()
    {
        return m_state == State.Reverb;
    }

    public AudioReverbFilter GetReverbFilter()
    {
        return m_reverbFilter;
    }

    public AudioReverbFilter Begin(AudioReverbFilter _filter)
    {
        m_reverbFilter = _filter;

        EnableFilter();

        m_state = State.Reverb;

        return m_reverbFilter;
    }

    /// <summary>
    /// _parameter must be non-null; every field is copied onto the filter before the filter is
    /// enabled, and the parameter is kept in m_parameter.
    /// </summary>
    public AudioReverbFilter Begin(AudioReverbFilter _filter, Parameter _parameter)
    {
        m_reverbFilter = _filter;
        m_parameter = _parameter;

        m_reverbFilter.reverbPreset = m_parameter.reverbPreset;
        m_reverbFilter.decayHFRatio = m_parameter.decayHFRatio;
        m_reverbFilter.decayTime = m_parameter.decayTime;
        m_reverbFilter.density = m_parameter.density;
        m_reverbFilter.diffusion = m_parameter.diffusion;
        m_reverbFilter.dryLevel = m_parameter.dryLevel;
        m_reverbFilter.hfReference = m_parameter.hfReference;
        m_reverbFilter.lFReference = m_parameter.lfReference;
        m_reverbFilter.reflectionsDelay = m_parameter.reflectionsDelay;
        m_reverbFilter.reflectionsLevel = m_parameter.reflectionsLevel;
        m_reverbFilter.reverbDelay = m_parameter.reverbDelay;
        m_reverbFilter.reverbLevel = m_parameter.reverbLevel;
        m_reverbFilter.room = m_parameter.room;
        m_reverbFilter.roomHF = m_parameter.roomHF;
        m_reverbFilter.roomLF = m_parameter.roomLF;

        EnableFilter();

        m_state = State.Reverb;

        return m_reverbFilter;
    }

    /// <summary>
    /// The state is reset only after DisableFilter, because DisableFilter returns early unless the
    /// state is still Reverb; reversing the order would leave the filter enabled.
    /// </summary>
    public override void End()
    {
        DisableFilter();
        
        m_state = State.None;
    }

    /// <summary>
    /// Disables the component only while reverb is active; the component stays on the GameObject
    /// for later reuse.
    /// </summary>
    public override void DisableFilter()
    {
        if(IsReverb() == false)
        {
            return;
        }

        if(m_reverbFilter != null)
        {
            m_reverbFilter.enabled = false;
        }
    }

    /// <summary>
    /// Enables the component without changing the state, which Begin sets afterwards.
    /// </summary>
    public override void EnableFilter()
    {
        if(m_reverbFilter != null)
        {
            m_reverbFilter.enabled = true;
        }
    }

    /// <summary>
    /// Reverb has no time-based change, so there is nothing to advance each frame.
    /// </summary>
    public void Update(float _deltaTime)
    {

    }

    public class Parameter
    {
        public AudioReverbPreset reverbPreset = AudioReverbPreset.User;
        public float decayHFRatio;
        public float decayTime;
        public float density;
        public float diffusion;
        public float dryLevel;
        public float hfReference;
        public float lfReference;
        public float reflectionsDelay;
        public float reflectionsLevel;
        public float reverbDelay;
        public float reverbLevel;
        public float room;
        public float roomHF;
        public float roomLF;

        /// <summary>
        /// Sets every numeric field to a fixed value; reverbPreset stays User from its field
        /// initializer.
        /// </summary>
        public Parameter()
        {
            decayHFRatio = 0.5f;
            decayTime = 1f;
            density = 100f;
            diffusion = 100f;
            dryLevel = 0f;
            hfReference = 5000f;
            lfReference = 250f;
            reflectionsDelay = 0f;
            reflectionsLevel = -10000f;
            reverbDelay = 0.04f;
            reverbLevel = 0f;
            room = 0f;
            roomHF = 0f;
            roomLF = 0f;
        }

        /// <summary>
        /// A null filter leaves every numeric field at zero and the preset at User, because this
        /// constructor does not chain to the parameterless one.
        /// </summary>
        public Parameter(AudioReverbFilter _filter)
        {
            if (_filter != null)
            {
                reverbPreset = _filter.reverbPreset;
                decayHFRatio = _filter.decayHFRatio;
                decayTime = _filter.decayTime;
                density = _filter.density;
                diffusion = _filter.diffusion;
                dryLevel = _filter.dryLevel;
                hfReference = _filter.hfReference;
                lfReference = _filter.lFReference;
                reflectionsDelay = _filter.reflectionsDelay;
                reflectionsLevel = _filter.reflectionsLevel;
                reverbDelay = _filter.reverbDelay;
                reverbLevel = _filter.reverbLevel;
                room = _filter.room;
                roomHF = _filter.roomHF;
                roomLF = _filter.roomLF;
            }
        }

        /// <summary>
        /// Enum.Parse matches the preset by its exact, case-sensitive name and throws on an unknown
        /// or null name; null data leaves the fields at zero.
        /// </summary>
        public Parameter(OBMEREX_List_AudioReverb _data)
        {
            if (_data != null)
            {
                // The stored string must be the name of an AudioReverbPreset value.
                reverbPreset = (AudioReverbPreset)System.Enum.Parse(typeof(AudioReverbPreset), _data.reverb_preset);
                decayHFRatio = _data.decay_HFRatio;
                decayTime = _data.decay_time;
                density = _data.density;
                diffusion = _data.diffusion;
                dryLevel = _data.dry_level;
                hfReference = _data.HFReference;
                lfReference = _data.LFReference;
                reflectionsDelay = _data.reflections_delay;
                reflectionsLevel = _data.reflections_level;
                reverbDelay = _data.reverb_delay;
                reverbLevel = _data.reverb_level;
                room = _data.room;
                roomHF = _data.roomHF;
                roomLF = _data.roomLF;
            }
        }
    }
}
