/*
 * Wraps one playing sound from the AudioController system and adds per-sound volume, ducking,
 * sampling and filter effects. Initialize looks up the AudioItem and marker by id, then SetupPlay
 * binds the pooled AudioObject and registers this wrapper in its category's play list, so
 * SetupPlay needs Initialize first. Each frame, Update records the play time, advances ducking,
 * rewrites the source volume as a product of all volume factors, refreshes sampling and advances
 * the low/high-pass and echo helpers. The filter methods attach Unity filter components to the
 * bound AudioObject, so they need SetupPlay to have run. CheckDestory is polled to tell when the
 * sound has finished; it then disables the filters, optionally unloads the clips and clears the
 * wrapper.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using OBMEREX.Audio;

public class OBMEREX_AudioObject
{
    private string m_audioId;
    private string m_categoryName;
    private OBMEREX_AudioCategory m_category;
    private bool m_isUnloadAudioOnStop;
    private int m_priority;
    private float m_startPlayTime;
    private float m_prevTime;
    private float m_scriptVolume;
    private AudioItem m_audioItem;
    private AudioObject m_audioObject;
    private PoolableObject m_poolableObject;
    private OBMEREX_QueMarker m_marker;

    /// <summary>
    /// Each wrapper owns its own ducking, filter, echo and reverb helpers, so an effect on one
    /// sound leaves other sounds untouched.
    /// </summary>
    private OBMEREX_AudioDucking m_ducking = new OBMEREX_AudioDucking(0.5f, 0.2f, 0.2f);
    private OBMEREX_AudioHighLowPass m_audioFilter = new OBMEREX_AudioHighLowPass(5000, 0.2f, 0.2f);
    private OBMEREX_AudioEcho m_echo = new OBMEREX_AudioEcho();
    private OBMEREX_AudioReverb m_reverb = new OBMEREX_AudioReverb();
    private State m_state;
    /// <summary>
    /// Buffer for GetOutputData, allocated by StartSamples; m_samplesLength is its size and the
    /// divisor in GetSample, and it stays at 256 when StartSamples finds no clip to size from.
    /// </summary>
    private float[] m_samples = null;
    private int m_samplesLength = 256;
    private float m_sample;
    private bool m_isSample = false;
    private bool m_isAudioClip = true;
    private bool m_isPlayedAsMusic = false;

    /// <summary>
    /// Initialize sets Init, SetupPlay sets Play, Stop and FinishSequence set Stop, and Clear sets
    /// Destroy.
    /// </summary>
    public enum State
    {
        None,
        Init,
        Play,
        Pause,
        Stop,
        Destroy,
    }

    public OBMEREX_AudioObject()
    {

    }

    /// <summary>
    /// Script volume is the last factor in GetVolume; the new value reaches the source on the next
    /// Update through UpdateVolume.
    /// </summary>
    public void SetVolume(float _volume)
    {
        this.m_scriptVolume = _volume;
    }

    public float GetDuckingVolume()
    {
        return this.m_ducking.GetVolume();
    }


    public float GetFrequency()
    {
        return this.m_audioFilter.GetFrequency();
    }

    public string GetAudioId()
    {
        return this.m_audioId;
    }

    public string GetCategoryName()
    {
        return this.m_categoryName;
    }

    public float GetStartPlayTime()
    {
        return this.m_startPlayTime;
    }

    public float GetPreviousTime()
    {
        return this.m_prevTime;
    }

    public AudioObject GetAudioObject()
    {
        return this.m_audioObject;
    }

    public AudioItem GetAudioItem()
    {
        return this.m_audioItem;
    }

    public OBMEREX_AudioCategory GetAudioCategory()
    {
        return this.m_category;
    }

    public OBMEREX_QueMarker GetQueMarker()
    {
        return this.m_marker;
    }

    public OBMEREX_AudioDucking GetAudioDucking()
    {
        return m_ducking;
    }

    public OBMEREX_AudioHighLowPass GetAudioHighLow()
    {
        return this.m_audioFilter;
    }

    public OBMEREX_AudioEcho GetAudioEcho()
    {
        return this.m_echo;
    }

    public State GetState()
    {
        return m_state;
    }

    public OBMEREX_AudioHighLowPass.State GetFilterState()
    {
        return m_audioFilter.GetState();
    }

    public OBMEREX_AudioEcho.State GetEchoState()
    {
        return m_echo.GetState();
    }

    public OBMEREX_AudioReverb.State GetReverbState()
    {
        return m_reverb.GetState();
    }

    public bool IsDucking()
    {
        return m_ducking.IsDucking();
    }

    /// <summary>
    /// Category ducking is held by the manager and looked up by category name, not by this object.
    /// </summary>
    public bool IsCategoryDucking()
    {
        return OBMEREX_AudioManager.IsDucking(m_categoryName);
    }

    public bool IsCategoryDuckingReady()
    {
        return OBMEREX_AudioManager.IsDuckingReady(m_categoryName);
    }

    public bool IsLowpass()
    {
        return this.m_audioFilter.IsLowpass();
    }

    public bool IsHighpass()
    {
        return this.m_audioFilter.IsHighpass();
    }

    public bool IsEcho()
    {
        return this.m_echo.IsEcho();
    }

    public bool IsReverb()
    {
        return this.m_reverb.IsReverb();
    }

    public bool IsAudioClip()
    {
        return m_isAudioClip;
    }

    public bool IsPlayedAsMusic()
    {
        return m_isPlayedAsMusic;
    }

    /// <summary>
    /// A length of zero or less sizes the buffer to the whole first clip (samples times channels,
    /// for example 44100 frames in stereo gives 88200 floats); a positive length is used as given.
    /// The buffer is reallocated on every call. The immediate UpdateSamples call fills it only on a
    /// frame whose count is a multiple of 10.
    /// </summary>
    public void StartSamples(int _sampleLength)
    {
        m_isSample = true;
        if (_sampleLength <= 0)
        {

            if (m_audioItem != null &&
                m_audioItem.subItems[0] != null)
            {
                AudioSubItem _subItem = m_audioItem.subItems[0];
                var _clip = _subItem.Clip;

                if (_clip != null)
                {
                    m_samplesLength = _clip.samples * _clip.channels;
                }
            }
        }
        else
        {
            m_samplesLength = _sampleLength;
        }

        m_samples = new float[m_samplesLength];

        UpdateSamples();
    }

    public void StopSample()
    {
        m_isSample = false;
    }

    /// <summary>
    /// Returns the mean absolute amplitude of the last read, for example a summed magnitude of 64
    /// over 256 samples gives 0.25, or -1 while sampling is off.
    /// </summary>
    public float GetSample()
    {
        if (!m_isSample)
        {
            return -1f;
        }

        return m_sample / m_samplesLength;
    }
    public AudioLowPassFilter GetLowpassFilter()
    {
        return this.m_audioFilter.GetLowpassFilter();
    }

    public AudioEchoFilter GetEchoFilter()
    {
        return this.m_echo.GetEchoFilter();
    }

    public AudioReverbFilter GetReverbFilter()
    {
        return this.m_reverb.GetReverbFilter();
    }

    public OBMEREX_List_AudioQue GetQueParameter()
    {
        return OBMEREX_AudioManager.Instance.GetAudioQue(m_audioId);
    }

    public OBMEREX_List_AudioCategory GetCategoryParameter()
    {
        return OBMEREX_AudioManager.Instance.GetAudioCategoryParameter(m_categoryName);
    }

    /// <summary>
    /// A sound with no cue parameters for its id gets priority 255.
    /// </summary>
    public int GetPriority()
    {
        OBMEREX_List_AudioQue _audioQue = null;

        _audioQue = GetQueParameter();

        if (_audioQue == null)
        {
            return 255;
        }

        return _audioQue.priority;
    }

    /// <summary>
    /// _category must be non-null because its name is read at once, and AudioController must know
    /// _audioId because the returned item's sub items are read at the end.
    /// </summary>
    public void Initialize(string _audioId,
                           bool _isUnloadAudioOnStop,
                           OBMEREX_AudioCategory _category,
                           OBMEREX_QueMarkerAsset _marker)
    {
        this.m_audioId = _audioId;
        this.m_audioItem = AudioController.GetAudioItem(_audioId);
        this.m_isUnloadAudioOnStop = _isUnloadAudioOnStop;
        this.m_category = _category;
        this.m_categoryName = _category.GetName();
        // Real time since startup is not affected by Time.timeScale, so the recorded start time
        // holds while the game is paused or slowed.
        m_startPlayTime = Time.realtimeSinceStartup;
        m_prevTime = 0f;
        this.m_state = State.Init;


        // When no asset or list is given, m_marker keeps whatever value this instance already had.
        if (_marker != null &&
            _marker.m_markers != null)
        {

            // Takes the first marker whose audio id matches; if none matches, m_marker becomes
            // null.
            m_marker = _marker.m_markers.FirstOrDefault(c =>
            {
                return c.GetAudioId() == m_audioId;
            });


        }

        // True if at least one sub item is a plain clip; Destroy uses this to decide whether to
        // look for other playing objects with the same id.
        m_isAudioClip = m_audioItem.subItems.Any(c =>
        {
            return c.SubItemType == AudioSubItemType.Clip;
        });
    }

    /// <summary>
    /// Drops the id and the object reference and marks Destroy; the category, item and effect
    /// helpers keep their values.
    /// </summary>
    public void Clear()
    {
        this.m_audioId = string.Empty;
        this.m_audioObject = null;
        this.m_state = State.Destroy;
    }

    /// <summary>
    /// Always returns true. A negative _startSamples leaves the playback position as the source has
    /// it, and m_category must already be set by Initialize because the wrapper is added to its
    /// play list here.
    /// </summary>
    public bool SetupPlay(AudioObject _ao,
                          int _startSamples,
                          float _volume)
    {
        // Keeps the audio object's GameObject alive across scene loads, so it outlives the scene
        // that started it.
        GameObject.DontDestroyOnLoad(_ao);

        this.SetAudioObject(_ao);

        if(_startSamples >= 0)
        {
            this.m_audioObject.primaryAudioSource.timeSamples = _startSamples;
        }

        this.m_scriptVolume = _volume;
        this.m_state = State.Play;


        this.m_category.AddPlayList(this);

        m_isPlayedAsMusic = m_audioObject.isPlayedAsMusic;

        // The pool component is cached so CanDestroy can check whether the pool has deactivated
        // the object.
        m_poolableObject = this.m_audioObject.GetComponent<PoolableObject>();


        return true;
    }

    public void SetAudioObject(AudioObject _ao)
    {
        this.m_audioObject = _ao;
    }

    /// <summary>
    /// Does nothing, and leaves the state unchanged, when no audio object is bound; the default -1
    /// fade length is passed through to AudioObject.Stop.
    /// </summary>
    public void Stop(float _fadeOutLength = -1f)
    {
        if (m_audioObject != null)
        {
            this.m_audioObject.Stop(_fadeOutLength);
            this.m_state = State.Stop;
        }
    }

    public void FinishSequence()
    {
        if (m_audioObject != null)
        {
            this.m_audioObject.FinishSequence();
            this.m_state = State.Stop;
        }
    }

    /// <summary>
    /// Returns true only when CanDestroy and Destroy both agree. Filters and clips are handled
    /// before Clear because UnloadClips still needs m_audioObject, which Clear sets to null.
    /// </summary>
    public bool CheckDestory()
    {
        bool _is = false;
        if (CanDestroy())
        {
            _is = true;


            _is = Destroy();
            if (_is)
            {
                DisableFilters();
                UnloadClips();

                Clear();
            }
        }
        return _is;
    }

    /// <summary>
    /// For an item with no plain clip sub item, another AudioObject with the same id may still be
    /// playing. In that case the wrapper rebinds to that object and refuses destruction, so it goes
    /// on tracking the sound.
    /// </summary>
    bool Destroy()
    {
        AudioSubItem[] _subItemArray = GetAudioItem().subItems;

        if (_subItemArray != null &&
            !m_isAudioClip)
        {
            List<AudioObject> _playList = AudioController.GetPlayingAudioObjects(GetAudioId(), false);
            foreach (AudioObject _ao in _playList)
            {
                if (_ao != null &&
                    _ao.audioID == GetAudioId())
                {
                    SetAudioObject(_ao);
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Destruction is allowed when no object is bound, when the pool reports the object
    /// deactivated, or when its GameObject is inactive and the primary source is no longer playing.
    /// </summary>
    private bool CanDestroy()
    {
        if (this.m_audioObject == null)
        {
            return true;
        }

        if (m_poolableObject != null &&
            m_poolableObject.IsDeactivated())
        {
            return true;
        }

        if (!this.m_audioObject.gameObject.activeSelf ||
            !this.m_audioObject.gameObject.activeInHierarchy)
        {
            if (!this.m_audioObject.IsPrimaryPlaying())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reverb has no per-frame step here; only ducking, volume, sampling, the low/high-pass filter
    /// and echo advance each frame.
    /// </summary>
    public void Update(float _deltaTime)
    {
        if (m_audioObject != null)
        {
            this.m_prevTime = this.m_audioObject.audioTime;
        }

     
        this.UpdateDucking();
        this.UpdateVolume();
        this.UpdateSamples();
        this.UpdateLowHighFilter(_deltaTime);
        this.UpdateEcho(_deltaTime);
    }

    private void UpdateSamples()
    {
        if (!m_isSample)
        {
            return;
        }

        if (m_audioObject == null)
        {
            return;
        }

        if (m_samples == null)
        {
            return;
        }

        // The buffer is read only on every 10th frame; between reads GetSample returns the last
        // sum.
        if (Time.frameCount % 10 != 0)
        {
            return;
        }

        m_sample = 0f;
        // Reads channel 0 of the primary source into the whole buffer, then sums absolute values
        // so that negative and positive samples both add to the level.
        m_audioObject.primaryAudioSource.GetOutputData(m_samples, 0);

        for (int _i = 0; _i < m_samples.Length; _i++)
        {
            m_sample += Mathf.Abs(m_samples[_i]);
        }
    }

    /// <summary>
    /// Multiplies item volume, sub item volume, own ducking, category volume, category ducking and
    /// script volume; for example 0.8 × 1 × 0.5 × 1 × 1 × 1 gives 0.4. A missing category or sub
    /// item counts as 1, but m_audioItem must be set.
    /// </summary>
    public float GetVolume()
    {
        float _categoryVolume = m_category != null ? m_category.GetVolume() : 1f;
        float _categoryDuckingVolume = m_category != null ? m_category.GetDuckingVolume() : 1f;
        float _itemVolume = m_audioObject != null && m_audioObject.subItem != null ? m_audioObject.subItem.Volume : 1;

        return m_audioItem.Volume * _itemVolume *
            m_ducking.GetVolume() * _categoryVolume * _categoryDuckingVolume * 
            this.m_scriptVolume;
    }

    private void UpdateVolume()
    {
        if (m_audioObject == null)
        {
            return;
        }

        // The source is written only when the computed volume differs from its current value.
        if (m_audioObject.volume != GetVolume())
        {
            m_audioObject.volume = GetVolume();
        }

        
    }

    /// <summary>
    /// The request is ignored while this sound or its category is already ducking, so a second call
    /// cannot restart a duck that is in progress.
    /// </summary>
    public void Ducking(float _volumePercentage, float _inDuaration, float _outDuaration)
    {
        if (IsDucking() || IsCategoryDucking())
        {
            return;
        }

        this.m_ducking.Ducking(_volumePercentage, _inDuaration, _outDuaration);
    }

    public void DuckingForTime(float _volumePercentage, float _inDuaration, float _outDuaration, float _duckedTime)
    {
        if(IsDucking() || IsCategoryDucking())
        {
            return;
        }

        this.m_ducking.DuckingForTime(_volumePercentage, _inDuaration, _outDuaration, _duckedTime);
    }

    public void DuckingEnd()
    {
        this.m_ducking.End();
    }

    private void UpdateDucking()
    {
        this.m_ducking.Update();
    }
    /// <summary>
    /// When a low-pass is already active, the existing filter is returned unchanged. Otherwise the
    /// method reuses or adds the component, enables it and passes the component's current cutoff to
    /// the helper as the target.
    /// </summary>
    public AudioLowPassFilter LowpassFilter(float _inDuration, float _outDuration)
    {
        if (IsLowpass())
        {
            return this.m_audioFilter.GetLowpassFilter();
        }

        AudioLowPassFilter _lowpassFilter = this.m_audioObject.GetComponent<AudioLowPassFilter>();
        if (_lowpassFilter == null)
        {
            _lowpassFilter = this.m_audioObject.gameObject.AddComponent<AudioLowPassFilter>();
        }
        _lowpassFilter.enabled = true;

        return this.m_audioFilter.LowpassFilter(_lowpassFilter, _lowpassFilter.cutoffFrequency, _inDuration, _outDuration);
    }

    /// <summary>
    /// Resonance is written straight onto the component, while the cutoff is handed to the helper
    /// along with the in and out durations.
    /// </summary>
    public AudioLowPassFilter LowpassFilter(float _cutoffFrequency, float _lowpassResonaceQ, float _inDuration, float _outDuration)
    {
        if (IsLowpass())
        {
            return this.m_audioFilter.GetLowpassFilter();
        }

        AudioLowPassFilter _lowpassFilter = this.m_audioObject.GetComponent<AudioLowPassFilter>();
        if (_lowpassFilter == null)
        {
            _lowpassFilter = this.m_audioObject.gameObject.AddComponent<AudioLowPassFilter>();
        }
        _lowpassFilter.enabled = true;
        _lowpassFilter.lowpassResonaceQ = _lowpassResonaceQ;

        return this.m_audioFilter.LowpassFilter(_lowpassFilter, _cutoffFrequency, _inDuration, _outDuration);
    }

    public void LowpassFilterEnd()
    {
        this.m_audioFilter.End();
    }

    private void UpdateLowHighFilter(float _deltaTime)
    {
        this.m_audioFilter.Update(_deltaTime);
    }

    /// <summary>
    /// Keeps whatever delay, decay and mix settings the echo component already has.
    /// </summary>
    public AudioEchoFilter Echo()
    {
        if (IsEcho())
        {
            return this.m_echo.GetEchoFilter();
        }

        AudioEchoFilter _echo = this.m_audioObject.GetComponent<AudioEchoFilter>();
        if (_echo == null)
        {
            _echo = this.m_audioObject.gameObject.AddComponent<AudioEchoFilter>();
        }

        return this.m_echo.Begin(_echo);
    }

    /// <summary>
    /// Settings are written only when echo is not already active; an active echo is returned with
    /// its current settings.
    /// </summary>
    public AudioEchoFilter Echo(float _delay, float _decayRatio, float _wetMix, float _dryMix)
    {
        if (IsEcho())
        {
            return this.m_echo.GetEchoFilter();
        }
        AudioEchoFilter _echo = this.m_audioObject.GetComponent<AudioEchoFilter>();
        if (_echo == null)
        {
            _echo = this.m_audioObject.gameObject.AddComponent<AudioEchoFilter>();
        }

        _echo.delay = _delay;
        _echo.decayRatio = _decayRatio;
        _echo.wetMix = _wetMix;
        _echo.dryMix = _dryMix;

        return this.m_echo.Begin(_echo);
    }

    /// <summary>
    /// Does nothing when echo is not active.
    /// </summary>
    public void EchoEnd()
    {
        if (!IsEcho())
        {
            return;
        }

        this.m_echo.End();

    }

    private void UpdateEcho(float _deltaTime)
    {
        this.m_echo.Update(_deltaTime);
    }

    /// <summary>
    /// This overload has no active check, so a second call runs Begin again on the same component.
    /// </summary>
    public AudioReverbFilter Reverb()
    {
        AudioReverbFilter _reverb = this.m_audioObject.GetComponent<AudioReverbFilter>();
        if (_reverb == null)
        {
            _reverb = m_audioObject.gameObject.AddComponent<AudioReverbFilter>();
        }

        return this.m_reverb.Begin(_reverb);
    }
    /// <summary>
    /// When reverb is already active, the current filter is returned and _parameter is not applied.
    /// </summary>
    public AudioReverbFilter Reverb(OBMEREX_AudioReverb.Parameter _parameter)
    {
        if (IsReverb())
        {
            return this.m_reverb.GetReverbFilter();
        }

        AudioReverbFilter _reverb = this.m_audioObject.GetComponent<AudioReverbFilter>();
        if(_reverb == null)
        {
            _reverb = m_audioObject.gameObject.AddComponent<AudioReverbFilter>();
        }

        return this.m_reverb.Begin(_reverb, _parameter);
    }

    public void ReverbEnd()
    {
        if (!IsReverb())
        {
            return;
        }

        this.m_reverb.End();
    }

    private void UpdateReverb(float _deltaTime)
    {
        this.m_reverb.Update(_deltaTime);
    }

    /// <summary>
    /// Acts only when unloading was requested at Initialize and the item has sub items. It destroys
    /// the bound audio object first and then unloads each sub item's clip through
    /// Resources.UnloadAsset.
    /// </summary>
    public void UnloadClips()
    {
        if (m_isUnloadAudioOnStop == false)
        {
            return;
        }

        if (m_audioItem == null ||
            m_audioItem.subItems == null)
        {
            return;
        }

        if (this.m_audioObject != null)
        {
            this.m_audioObject.DestroyAudioObject();
        }

        for (int _i = 0; _i < m_audioItem.subItems.Length; _i++)
        {
            Resources.UnloadAsset(m_audioItem.subItems[_i].Clip);
        }
    }

    /// <summary>
    /// Each helper decides for itself whether anything needs disabling; the reverb helper, for
    /// example, acts only while its state is Reverb.
    /// </summary>
    public void DisableFilters()
    {
        m_audioFilter.DisableFilter();
        m_echo.DisableFilter();
        m_reverb.DisableFilter();
    }
}
