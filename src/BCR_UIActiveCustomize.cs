/*
 * Shows or hides groups of UI objects for a customize screen, choosing the armour or the loadout
 * lists by the selection the out-game database currently holds. Start, change and strength each
 * have one list per mode, and the matching Active method switches every object in the chosen list.
 * If neither mode is selected, those methods do nothing. The ex build-up and sell lists exist only
 * for armour and are switched whatever the selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BCR_UIActiveCustomize : MonoBehaviour
{
    /// <summary>
    /// Inspector-filled object lists for armour mode, one per action.
    /// </summary>
    [Serializable]
    class ActiveArmour
    {
        public List<GameObject> startList = new List<GameObject>();
        public List<GameObject> changeList = new List<GameObject>();
        public List<GameObject> strengthList = new List<GameObject>();
        public List<GameObject> exBuildUpList = new List<GameObject>();
        public List<GameObject> sellList = new List<GameObject>();
    }

    /// <summary>
    /// Loadout mode has only start, change and strength lists.
    /// </summary>
    [Serializable]
    class ActiveLoadout
    {
        public List<GameObject> startList = new List<GameObject>();
        public List<GameObject> changeList = new List<GameObject>();
        public List<GameObject> strengthList = new List<GameObject>();
    }

    [SerializeField]
    private ActiveArmour m_activeArmour;

    [SerializeField]
    private ActiveLoadout m_activeLoadout;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Compares against the selection read fresh on every call, so a change of mode takes effect on
    /// the next Active call.
    /// </summary>
    private bool CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize _select)
    {
        return _select == BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
    }

    /// <summary>
    /// Armour is checked first, and only one branch runs per call.
    /// </summary>
    public void ActiveStart(bool _active)
    {
        // アーマー.
        if (CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR))
        {
            for (int i = 0; i < m_activeArmour.startList.Count; ++i)
            {
                m_activeArmour.startList[i].SetActive(_active);
            }
                
        }
        // ロードアウト.
        else if (CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT))
        {
            for (int i = 0; i < m_activeLoadout.startList.Count; ++i)
            {
                m_activeLoadout.startList[i].SetActive(_active);
            }
        }
    }

    public void ActiveChange(bool _active)
    {
        // アーマー.
        if (CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR))
        {
            for (int i = 0; i < m_activeArmour.changeList.Count; ++i)
            {
                m_activeArmour.changeList[i].SetActive(_active);
            }

        }
        // ロードアウト.
        else if (CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT))
        {
            for (int i = 0; i < m_activeLoadout.changeList.Count; ++i)
            {
                m_activeLoadout.changeList[i].SetActive(_active);
            }
        }
    }

    public void ActiveStrength(bool _active)
    {
        // アーマー.
        if (CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR))
        {
            for (int i = 0; i < m_activeArmour.strengthList.Count; ++i)
            {
                m_activeArmour.strengthList[i].SetActive(_active);
            }

        }
        // ロードアウト.
        else if (CustomizeState(BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT))
        {
            for (int i = 0; i < m_activeLoadout.strengthList.Count; ++i)
            {
                m_activeLoadout.strengthList[i].SetActive(_active);
            }
        }
    }

    /// <summary>
    /// Switched without checking the selected mode.
    /// </summary>
    public void ActiveExBuildUp(bool _active)
    {
        for (int i = 0; i < m_activeArmour.exBuildUpList.Count; ++i)
        {
            m_activeArmour.exBuildUpList[i].SetActive(_active);
        }
    }

    public void ActiveSell(bool _active)
    {
        for (int i = 0; i < m_activeArmour.sellList.Count; ++i)
        {
            m_activeArmour.sellList[i].SetActive(_active);
        }
    }
}
