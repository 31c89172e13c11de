/*
 * Keeps the player's owned armour pieces in one list that the server data rebuilds, along with an
 * event table that is searched for per-piece event values. The class offers lookups by database
 * id, id and type. It works out capacity from constants and an item count, checks whether a piece
 * has enough spare copies to evolve, and computes the cash and exp for combining pieces. Sorting
 * keeps a sort key and a direction between calls. The private dispatchers store the current
 * character id, and for category sorts the category, in fields that the comparers read, so the
 * comparers must only run through those dispatchers.
 */
using System;
using System.Collections.Generic;
using BCR.Network.Task;

public class BCR_UserData_ArmourList
{
    /// <summary>
    /// Owned pieces, cleared and refilled in place by Receive. GetArmours hands out this same list
    /// object, so callers see later receives and sorts.
    /// </summary>
    private List<BCR_UserData_Armour> m_armours = new List<BCR_UserData_Armour>();
    /// <summary>
    /// Replaced wholesale by the event Receive, possibly with null, which GetArmourEp checks for.
    /// </summary>
    private List<EventSpecialEffect> m_event_armour_table = new List<EventSpecialEffect>();
    /// <summary>
    /// Sort key reused by Receive and replaced by each public Sort(sort) or Sort(sort, category)
    /// call.
    /// </summary>
    private ArmourSort m_sort = ArmourSort.Time;
    /// <summary>
    /// Direction used only by the two public Sort overloads that sort m_armours. It starts
    /// descending.
    /// </summary>
    private ArmourOrder m_order = ArmourOrder.Desc;
    /// <summary>
    /// Written by every dispatcher just before List.Sort. The battle and personal comparers pass it
    /// to the piece methods.
    /// </summary>
    private int m_sort_chara_id;
    /// <summary>
    /// Written only by the category dispatchers and read only by the category comparers, so a plain
    /// sort leaves it stale but unused.
    /// </summary>
    private int m_sort_category;

    public BCR_UserData_ArmourList()
    {
    }

    public List<BCR_UserData_Armour> GetArmours()
    {
        return this.m_armours;
    }

    /// <summary>
    /// Matches on the database id, so at most one piece is expected. List.Find returns null when
    /// none matches.
    /// </summary>
    public BCR_UserData_Armour GetArmour(int dbid)
    {
        return this.m_armours.Find((BCR_UserData_Armour c) => c.GetDBID() == dbid);
    }

    /// <summary>
    /// Several owned copies can share one id, so this returns every copy, or an empty list.
    /// </summary>
    public List<BCR_UserData_Armour> GetArmourById(int id)
    {
        return this.m_armours.FindAll((BCR_UserData_Armour c) => c.GetID() == id);
    }

    /// <summary>
    /// Filters by armour type into a new list. The stored list is left unchanged.
    /// </summary>
    public List<BCR_UserData_Armour> GetArmours(int type)
    {
        return this.m_armours.FindAll((BCR_UserData_Armour c) => c.GetArmourType() == type);
    }

    /// <summary>
    /// Capacity is the default plus one extension size per extension held. For example, a default
    /// of 100 with 3 extensions of 10 gives 130.
    /// </summary>
    public int GetCapacity()
    {
        return this.GetCapacityDefault() + this.GetCapacityExtendNum() * this.GetCapacityExtendSize();
    }

    public int GetCapacityDefault()
    {
        return BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ARMOUR_DEFAULT);
    }

    public int GetCapacityExtendLimit()
    {
        return BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ARMOUR_EXTEND2);
    }

    public int GetCapacityExtendSize()
    {
        return BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ARMOUR_EXTEND_SIZE);
    }

    /// <summary>
    /// The extension count is the user's held count of item 2000, multiplied by the extension size
    /// in GetCapacity.
    /// </summary>
    public int GetCapacityExtendNum()
    {
        return BCR_UserData.Instance.GetItemNum(2000);
    }

    /// <summary>
    /// True only when the count is strictly above capacity. At a capacity of 130, holding 130
    /// pieces is not over, but IsCapacityLimit reports true for it.
    /// </summary>
    public bool IsCapacityOver()
    {
        return this.GetArmours().Count > this.GetCapacity();
    }

    public bool IsCapacityLimit()
    {
        return this.GetArmours().Count >= this.GetCapacity();
    }

    /// <summary>
    /// Runs the full CanEvolution check for every piece. Each check rescans the whole list once per
    /// needed id, so the cost grows with the square of the list size.
    /// </summary>
    public int GetCanEvolutionCount()
    {
        var num = 0;
        for (int i = 0; i < this.m_armours.Count; ++i)
        {
            if (this.CanEvolution(this.m_armours[i]))
            {
                num += 1;
            }
        }
        return num;
    }


    /// <summary>
    /// Counts copies of _id while leaving out the piece with database id _dbID. This lets
    /// CanEvolution count spare material without counting the piece being evolved.
    /// </summary>
    public int GetArmourByIdCount(int _id, int _dbID)
    {
        var num = 0;
        for (int i = 0; i < this.m_armours.Count; ++i)
        {
            if (this.m_armours[i].GetDBID() != _dbID && this.m_armours[i].GetID() == _id) num += 1;
        }
        return num;
    }


    /// <summary>
    /// A piece counts as equipped when its GetEqChara list holds at least one character, whichever
    /// character that is.
    /// </summary>
    public int GetArmourEquipCount(int _id)
    {
        var num = 0;
        for (int i = 0; i < this.m_armours.Count; ++i)
        {
            if (this.m_armours[i].GetID() == _id && this.m_armours[i].GetEqChara().Count > 0) num += 1;
        }
        return num;
    }

    /// <summary>
    /// Counts the equipped pieces of this id other than the piece _dbID, as GetArmourByIdCount
    /// counts the owned ones.
    /// </summary>
    public int GetArmourEquipCount(int _id, int _dbID)
    {
        var num = 0;
        for (int i = 0; i < this.m_armours.Count; ++i)
        {
            if (this.m_armours[i].GetDBID() != _dbID && this.m_armours[i].GetID() == _id && this.m_armours[i].GetEqChara().Count > 0) num += 1;
        }
        return num;
    }


    /// <summary>
    /// Succeeds only when the piece itself allows evolution, a limit table exists, the evolution
    /// limit is not yet reached, and every needed material id has enough spare copies.
    /// </summary>
    public bool CanEvolution(BCR_UserData_Armour _data)
    {
        var flag = false;

        if (_data.CanEvolution())
        {
            // list holds each needed id once, and list2 holds one entry per copy needed, so an
            // id's occurrences in list2 give its demand.
            List<int> list = new List<int>();
            List<int> list2 = new List<int>();
            var num = 0;
            var num2 = 0;
            var num3 = 0;
            var num4 = 0;
            // A missing limit table means no evolution data, so the check fails at once.
            BCR_List_ArmLimitOver limitTableData = _data.GetLimitTableData();
            
            if (limitTableData == null)
            {
                return false;
            }
            
            // An evolution already at or above limit_count cannot go further.
            if (_data.GetEvolution() >= limitTableData.limit_count)
            {
                return false;
            }

            int[] ids = limitTableData.armour_id_1;
            int[] ids2 = limitTableData.armour_id_2;
            int[] ids3 = limitTableData.armour_id_3;

            int num5;
            int num6;
            int num7;
            int num8;
            
            // Array position list_no is paired with GetEvolutionMatCnt(list_no), so armour_id_1
            // uses count 0, armour_id_2 uses count 1 and armour_id_3 uses count 2.
            var id_list = new List<int[]>
            {
                ids,
                ids2,
                ids3
            };
            for (int list_no = 0; list_no < id_list.Count; ++list_no)
            {
                for (int index = 0; index < id_list[list_no].Length; ++index)
                {
                    // Zero ids are skipped, and a material count of 0 skips the whole array. For
                    // example, armour_id_1 = {12, 0} with count 2 adds 12 once to list and twice
                    // to list2.
                    if (id_list[list_no][index] != 0 && _data.GetEvolutionMatCnt(list_no) > 0)
                    {
                        // An id found in more than one array is kept once in list, while list2
                        // collects its copies from every array.
                        if (!list.Exists((c) => c == id_list[list_no][index]))
                            list.Add(id_list[list_no][index]);

                        for (num5 = 0; num5 < _data.GetEvolutionMatCnt(list_no); num5++)
                            list2.Add(id_list[list_no][index]);
                    }
                }
            }

            // same_armour extra copies of the piece's own id are required. For example,
            // same_armour 2 puts its id in list2 twice, and the piece itself is excluded by the
            // counts below.
            for (num6 = 0; num6 < limitTableData.same_armour; num6++)
            {
                if (!list.Exists(c => c == _data.GetID())) list.Add(_data.GetID());
                list2.Add(_data.GetID());
            }
            
            // For each distinct id: spare = copies owned other than _data itself, minus copies of
            // that id, other than _data, that are equipped on any character. Spare must be at least the number of
            // times the id appears in list2. For example, owning 4 other copies of id 5 with 1
            // equipped gives spare 3, which covers a need of 2. Any single shortfall rejects the
            // evolution.
            for (num7 = 0; num7 < list.Count; ++num7)
            {
                num = list[num7];
                num2 = this.GetArmourByIdCount(num, _data.GetDBID());
                num3 = this.GetArmourEquipCount(num, _data.GetDBID());
                num4 = 0;
                for (num8 = 0; num8 < list2.Count; num8++)
                {
                    if (num == list2[num8]) num4++;
                }

                if (num2 - num3 < num4) return false;
            }

            // Reached only when no id fell short. With no materials and same_armour 0 the lists
            // are empty and the result is true.
            flag = true;
        }

        return flag;
    }


    /// <summary>
    /// For each material, the cost is (level × ARMOUR_COMBINE) raised to the base's combine
    /// exponent, times the material's cash, rounded up to a multiple of 100. An empty material list
    /// costs 0.
    /// </summary>
    public int CalcCombineCash(BCR_UserData_Armour _base, List<BCR_UserData_Armour> _materials)
    {
        var armourCombine   = BCR_ParamManager.Instance.GetConstValueFloat(BCR_Define_ConstValue.ARMOUR_COMBINE);
        var combineBaseFx   = _base.GetCombineBaseFx();
        var num             = _base.GetLevel() * armourCombine;
        // For example, level 10 with a constant of 1.5 gives 15, and an exponent of 1 keeps it at
        // 15.
        var num2            = UnityEngine.Mathf.Pow(num, combineBaseFx);
        int num3            = 0;
        
        foreach (BCR_UserData_Armour mat in _materials)
        {
            float num4 = num2 * mat.GetCombineMaterialCash();
            // Rounding is applied to each material before summing. A cost of 15 × 7 = 105 becomes
            // 200, so two such materials cost 400, not 300.
            int num5 = (int) (Math.Ceiling((double) num4 / 100.0) * 100.0);
            num3 += num5;
        }

        return num3;
    }


    /// <summary>
    /// Sums each material's exp. A material with the same id as the base is multiplied by
    /// ARMOUR_COMBINE_EXP_RATE, and any other material is multiplied by 1.
    /// </summary>
    public int CalcCombineExp(BCR_UserData_Armour _base, List<BCR_UserData_Armour> _materials)
    {
        var exp = 0;
        var rate = BCR_ParamManager.Instance.GetConstValueFloat(BCR_Define_ConstValue.ARMOUR_COMBINE_EXP_RATE);
        // Each term is cast to int, dropping the fraction, before it is added. Exp 101 at a rate
        // of 1.5 gives 151.5, which adds 151.
        _materials.ForEach((c) => { exp += (int) (c.GetCombineMaterialExp() * ((float) (_base.GetID() == c.GetID() ? rate : 1))); });
        return exp;
    }


    /// <summary>
    /// Returns the per value of the first event entry that lists this id.
    /// 0 is used as the "not found" result, so a match whose per is 0 does not end the search.
    /// </summary>
    public int GetArmourEp(int _id)
    {
        var num = 0;
        // A null table, or no entry listing _id, gives 0.
        if (this.m_event_armour_table != null)
        {
            for (int i = 0; i < this.m_event_armour_table.Count; ++i)
            {
                int j = 0;
                while (j < this.m_event_armour_table[i].armours.Count)
                {
                    // Only the entry currently being scanned can match. The first matching index
                    // ends the inner scan for that entry.
                    EventSpecialEffect ese = this.m_event_armour_table[i].armours[j] == _id ? this.m_event_armour_table[i] : null;
                    if (ese != null)
                    {
                        num = ese.per;
                        break;
                    }
                    j++;
                }
                
                if (num != 0) break;
            }
        }

        return num;
    }

    /// <summary>
    /// Stores the key, then sorts m_armours in place using m_order. A later SetArmourOrder has no
    /// effect until Sort is called again.
    /// </summary>
    public void Sort(ArmourSort sort)
    {
        this.m_sort = sort;
        if (this.m_order == ArmourOrder.Desc)
        {
            this._Sort(this.m_sort, this.m_armours);
        }
        else
        {
            this._Sort_Asc(this.m_sort, this.m_armours);
        }
    }

    /// <summary>
    /// The category goes only to m_sort_category for the comparers, so a later Receive sorts with
    /// the plain comparers for the stored key.
    /// </summary>
    public void Sort(ArmourSort sort, int category)
    {
        this.m_sort = sort;
        if (this.m_order == ArmourOrder.Desc)
        {
            this._Sort(this.m_sort, this.m_armours, category);
        }
        else
        {
            this._Sort_Asc(this.m_sort, this.m_armours, category);
        }
    }

    /// <summary>
    /// Sorts a caller's list with the descending comparers whatever m_order holds, and leaves
    /// m_sort unchanged. It still overwrites m_sort_chara_id.
    /// </summary>
    public void Sort(ArmourSort sort, List<BCR_UserData_Armour> list)
    {
        this._Sort(sort, list);
    }

    public ArmourSort GetSortType()
    {
        return this.m_sort;
    }

    public ArmourOrder GetArmourOrder()
    {
        return this.m_order;
    }

    /// <summary>
    /// Only stores the direction. The list is not sorted again here.
    /// </summary>
    public void SetArmourOrder(ArmourOrder _order)
    {
        this.m_order = _order;
    }


    /// <summary>
    /// Passes the parameter reload on to each owned piece.
    /// </summary>
    public void OnParamReload()
    {
        this.m_armours.ForEach((c) => c.OnParamReload());
    }


    /// <summary>
    /// Clearing and refilling in place keeps the reference returned by GetArmours valid. The new
    /// list is then sorted by m_sort using the descending comparers, whatever m_order holds.
    /// </summary>
    public void Receive(List<UserArmour> armours)
    {
        if (this.m_armours == null)
            return;
        this.m_armours.Clear();
        for (int i = 0; i < armours.Count; ++i)
            this.m_armours.Add(new BCR_UserData_Armour(armours[i]));
        this._Sort(this.m_sort, this.m_armours);
    }

    /// <summary>
    /// Keeps the caller's list by reference, so later changes the caller makes to it show up in
    /// GetArmourEp.
    /// </summary>
    public void Receive(List<EventSpecialEffect> event_armour_table)
    {
        this.m_event_armour_table = event_armour_table;
    }

    /// <summary>
    /// The character id is read before sorting because the battle and personal comparers need it. A
    /// key that matches no case leaves the list in its current order.
    /// </summary>
    private void _Sort(ArmourSort sort, List<BCR_UserData_Armour> list)
    {
        this.m_sort_chara_id = BCR_UserData.Instance.Character().GetID();
        switch (sort)
        {
            case ArmourSort.Time:
                list.Sort(this._Sort_Time);
                break;
            case ArmourSort.Category:
                list.Sort(this._Sort_Category);
                break;
            case ArmourSort.Battle:
                list.Sort(this._Sort_Battle);
                break;
            case ArmourSort.Level:
                list.Sort(this._Sort_Level);
                break;
            case ArmourSort.Rank:
                list.Sort(this._Sort_Rank);
                break;
            case ArmourSort.Evolution:
                list.Sort(this._Sort_Evolution);
                break;
            case ArmourSort.Personal:
                list.Sort(this._Sort_Personal);
                break;
            case ArmourSort.Sell:
                list.Sort(this._Sort_Sell);
                break;
        }
    }

    /// <summary>
    /// Sets both the character id and the category before List.Sort, since the category comparers
    /// read both fields.
    /// </summary>
    private void _Sort(ArmourSort sort, List<BCR_UserData_Armour> list, int _category)
    {
        this.m_sort_chara_id = BCR_UserData.Instance.Character().GetID();
        this.m_sort_category = _category;
        switch (sort)
        {
            case ArmourSort.Time:
                list.Sort(this._Sort_Time_Category);
                break;
            case ArmourSort.Category:
                list.Sort(this._Sort_Category_Category);
                break;
            case ArmourSort.Battle:
                list.Sort(this._Sort_Battle_Category);
                break;
            case ArmourSort.Level:
                list.Sort(this._Sort_Level_Category);
                break;
            case ArmourSort.Rank:
                list.Sort(this._Sort_Rank_Category);
                break;
            case ArmourSort.Evolution:
                list.Sort(this._Sort_Evolution_Category);
                break;
            case ArmourSort.Personal:
                list.Sort(this._Sort_Personal_Category);
                break;
            case ArmourSort.Sell:
                list.Sort(this._Sort_Sell_Category);
                break;
        }
    }

    /// <summary>
    /// Same dispatch as _Sort but with the ascending comparers. Ties on the main key still fall
    /// back as each comparer defines.
    /// </summary>
    private void _Sort_Asc(ArmourSort sort, List<BCR_UserData_Armour> list)
    {
        this.m_sort_chara_id = BCR_UserData.Instance.Character().GetID();
        switch (sort)
        {
            case ArmourSort.Time:
                list.Sort(this._Sort_Time_Asc);
                break;
            case ArmourSort.Category:
                list.Sort(this._Sort_Category_Asc);
                break;
            case ArmourSort.Battle:
                list.Sort(this._Sort_Battle_Asc);
                break;
            case ArmourSort.Level:
                list.Sort(this._Sort_Level_Asc);
                break;
            case ArmourSort.Rank:
                list.Sort(this._Sort_Rank_Asc);
                break;
            case ArmourSort.Evolution:
                list.Sort(this._Sort_Evolution_Asc);
                break;
            case ArmourSort.Personal:
                list.Sort(this._Sort_Personal_Asc);
                break;
            case ArmourSort.Sell:
                list.Sort(this._Sort_Sell_Asc);
                break;
        }
    }

    /// <summary>
    /// Ascending counterpart of the category dispatcher, filling the same two fields first.
    /// </summary>
    private void _Sort_Asc(ArmourSort sort, List<BCR_UserData_Armour> list, int _category)
    {
        this.m_sort_chara_id = BCR_UserData.Instance.Character().GetID();
        this.m_sort_category = _category;
        switch (sort)
        {
            case ArmourSort.Time:
                list.Sort(this._Sort_Time_Category_Asc);
                break;
            case ArmourSort.Category:
                list.Sort(this._Sort_Category_Category_Asc);
                break;
            case ArmourSort.Battle:
                list.Sort(this._Sort_Battle_Category_Asc);
                break;
            case ArmourSort.Level:
                list.Sort(this._Sort_Level_Category_Asc);
                break;
            case ArmourSort.Rank:
                list.Sort(this._Sort_Rank_Category_Asc);
                break;
            case ArmourSort.Evolution:
                list.Sort(this._Sort_Evolution_Category_Asc);
                break;
            case ArmourSort.Personal:
                list.Sort(this._Sort_Personal_Category_Asc);
                break;
            case ArmourSort.Sell:
                list.Sort(this._Sort_Sell_Category_Asc);
                break;
        }
    }

    /// <summary>
    /// Larger values come first through b − a, and ties fall back to ascending id. For example,
    /// times 9 and 5 put the piece with 9 first. Pieces with equal time and id compare as 0, and
    /// List.Sort is unstable, so their order may vary.
    /// </summary>
    private int _Sort_Time(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetTime() == b.GetTime()) ? (a.GetID() - b.GetID()) : (b.GetTime() - a.GetTime());
    }

    private int _Sort_Category(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetArmourType() == b.GetArmourType()) ? (a.GetID() - b.GetID()) : (b.GetArmourType() - a.GetArmourType());
    }

    private int _Sort_Battle(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetBattlePower(this.m_sort_chara_id) == b.GetBattlePower(
            this.m_sort_chara_id)) ? (a.GetID() - b.GetID()) : (b.GetBattlePower(
            this.m_sort_chara_id) - a.GetBattlePower(this.m_sort_chara_id));
    }

    private int _Sort_Level(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetLevel() == b.GetLevel()) ? (a.GetID() - b.GetID()) : (b.GetLevel() - a.GetLevel());
    }

    private int _Sort_Rank(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetRank() == b.GetRank()) ? (a.GetID() - b.GetID()) : (b.GetRank() - a.GetRank());
    }

    private int _Sort_Evolution(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetEvolution() == b.GetEvolution()) ? (a.GetID() - b.GetID()) : (b.GetEvolution() - a.GetEvolution());
    }

    /// <summary>
    /// The main key is GetSortPersonal for the sort character, in descending order. Ties are broken
    /// by descending battle power, with no id fallback.
    /// </summary>
    private int _Sort_Personal(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortPersonal(this.m_sort_chara_id) == b.GetSortPersonal(
            this.m_sort_chara_id)) ? (b.GetBattlePower(this.m_sort_chara_id) - a.GetBattlePower(
            this.m_sort_chara_id)) : (b.GetSortPersonal(this.m_sort_chara_id) - a.GetSortPersonal(
            this.m_sort_chara_id));
    }

    private int _Sort_Sell(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSell() == b.GetSell()) ? (a.GetID() - b.GetID()) : (b.GetSell() - a.GetSell());
    }

    private int _Sort_Time_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetTime() == b.GetTime()) ? (a.GetID() - b.GetID()) : (a.GetTime() - b.GetTime());
    }

    private int _Sort_Category_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetArmourType() == b.GetArmourType()) ? (a.GetID() - b.GetID()) : (a.GetArmourType() - b.GetArmourType());
    }

    private int _Sort_Battle_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetBattlePower(this.m_sort_chara_id) == b.GetBattlePower(
            this.m_sort_chara_id)) ? (a.GetID() - b.GetID()) : (a.GetBattlePower(
            this.m_sort_chara_id) - b.GetBattlePower(this.m_sort_chara_id));
    }

    private int _Sort_Level_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetLevel() == b.GetLevel()) ? (a.GetID() - b.GetID()) : (a.GetLevel() - b.GetLevel());
    }

    private int _Sort_Rank_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetRank() == b.GetRank()) ? (a.GetID() - b.GetID()) : (a.GetRank() - b.GetRank());
    }

    private int _Sort_Evolution_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetEvolution() == b.GetEvolution()) ? (a.GetID() - b.GetID()) : (a.GetEvolution() - b.GetEvolution());
    }

    /// <summary>
    /// Only the main key is reversed here. Pieces with equal personal values are still ordered by
    /// battle power from high to low.
    /// </summary>
    private int _Sort_Personal_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortPersonal(this.m_sort_chara_id) == b.GetSortPersonal(
            this.m_sort_chara_id)) ? (b.GetBattlePower(this.m_sort_chara_id) - a.GetBattlePower(
            this.m_sort_chara_id)) : (a.GetSortPersonal(this.m_sort_chara_id) - b.GetSortPersonal(
            this.m_sort_chara_id));
    }

    private int _Sort_Sell_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSell() == b.GetSell()) ? (a.GetID() - b.GetID()) : (a.GetSell() - b.GetSell());
    }

    /// <summary>
    /// The category-dependent value from GetSortTime comes first, then raw time with the newest
    /// first, then ascending id.
    /// </summary>
    private int _Sort_Time_Category(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortTime(this.m_sort_category) == b.GetSortTime(this.m_sort_category))
            ? ((a.GetTime() == b.GetTime())
                ? (a.GetID() - b.GetID())
                : (b.GetTime() - a.GetTime()))
            : (b.GetSortTime(this.m_sort_category) - a.GetSortTime(this.m_sort_category));
    }

    /// <summary>
    /// Pieces of the same type are ordered by id. Otherwise the category-dependent GetSortType
    /// value is ascending, which matches _Sort_Category_Category_Asc exactly.
    /// </summary>
    private int _Sort_Category_Category(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetArmourType() == b.GetArmourType())
            ? (a.GetID() - b.GetID())
            : (a.GetSortType(this.m_sort_category) - b.GetSortType(this.m_sort_category));
    }

    /// <summary>
    /// The category-dependent battle value comes first, then battle power for the sort character,
    /// then id. Both power values are taken for the character stored by the dispatcher.
    /// </summary>
    private int _Sort_Battle_Category(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortBattle(this.m_sort_category, this.m_sort_chara_id) == b.GetSortBattle(this.m_sort_category,
            this.m_sort_chara_id))
            ? ((a.GetBattlePower(this.m_sort_chara_id) == b.GetBattlePower(this.m_sort_chara_id))
                ? (a.GetID() - b.GetID())
                : (b.GetBattlePower(this.m_sort_chara_id) - a.GetBattlePower(this.m_sort_chara_id)))
            : (b.GetSortBattle(this.m_sort_category, this.m_sort_chara_id) - a.GetSortBattle(
                this.m_sort_category, this.m_sort_chara_id));
    }

    private int _Sort_Rank_Category(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortRank(this.m_sort_category) == b.GetSortRank(this.m_sort_category))
            ? ((a.GetRank() == b.GetRank()) ? (a.GetID() - b.GetID()) : (b.GetRank() - a.GetRank()))
            : (b.GetSortRank(this.m_sort_category) - a.GetSortRank(this.m_sort_category));
    }

    /// <summary>
    /// After the category value and the evolution count, equal counts are split by GetSortType
    /// ascending, and then by id.
    /// </summary>
    private int _Sort_Evolution_Category(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortEvolution(this.m_sort_category) == b.GetSortEvolution(this.m_sort_category))
            ? ((a.GetEvolution() == b.GetEvolution())
                ? ((a.GetArmourType() == b.GetArmourType())
                    ? (a.GetID() - b.GetID())
                    : (a.GetSortType(this.m_sort_category) - b.GetSortType(this.m_sort_category)))
                : (b.GetEvolution() - a.GetEvolution()))
            : (b.GetSortEvolution(this.m_sort_category) - a.GetSortEvolution(this.m_sort_category));
    }

    /// <summary>
    /// Three levels are used: the category personal value, then the plain personal value, then
    /// battle power. All are descending and there is no id fallback.
    /// </summary>
    private int _Sort_Personal_Category(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortPersonalCategory(this.m_sort_chara_id, this.m_sort_category) == b.GetSortPersonalCategory(
            this.m_sort_chara_id, this.m_sort_category))
            ? ((a.GetSortPersonal(this.m_sort_chara_id) == b.GetSortPersonal(this.m_sort_chara_id))
                ? (b.GetBattlePower(this.m_sort_chara_id) - a.GetBattlePower(this.m_sort_chara_id))
                : (b.GetSortPersonal(this.m_sort_chara_id) - a.GetSortPersonal(this.m_sort_chara_id)))
            : (b.GetSortPersonalCategory(this.m_sort_chara_id, this.m_sort_category) -
               a.GetSortPersonalCategory(this.m_sort_chara_id, this.m_sort_category));
    }

    /// <summary>
    /// The level key uses the same fallback chain as the evolution key: category level value, then
    /// level, then ascending GetSortType, then id.
    /// </summary>
    private int _Sort_Level_Category(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortLevel(this.m_sort_category) == b.GetSortLevel(this.m_sort_category))
            ? ((a.GetLevel() == b.GetLevel())
                ? ((a.GetArmourType() == b.GetArmourType())
                    ? (a.GetID() - b.GetID())
                    : (a.GetSortType(this.m_sort_category) - b.GetSortType(this.m_sort_category)))
                : (b.GetLevel() - a.GetLevel()))
            : (b.GetSortLevel(this.m_sort_category) - a.GetSortLevel(this.m_sort_category));
    }

    private int _Sort_Sell_Category(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortSell(this.m_sort_category) == b.GetSortSell(this.m_sort_category))
            ? ((a.GetSell() == b.GetSell()) ? (a.GetID() - b.GetID()) : (b.GetSell() - a.GetSell()))
            : (b.GetSortSell(this.m_sort_category) - a.GetSortSell(this.m_sort_category));
    }

    private int _Sort_Category_Category_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetArmourType() == b.GetArmourType())
            ? (a.GetID() - b.GetID())
            : (a.GetSortType(this.m_sort_category) - b.GetSortType(this.m_sort_category));
    }

    /// <summary>
    /// Ascending mirror of _Sort_Time_Category. The oldest time comes first within a
    /// category-dependent value.
    /// </summary>
    private int _Sort_Time_Category_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortTime(this.m_sort_category) == b.GetSortTime(this.m_sort_category))
            ? ((a.GetTime() == b.GetTime())
                ? (a.GetID() - b.GetID())
                : (a.GetTime() - b.GetTime()))
            : (a.GetSortTime(this.m_sort_category) - b.GetSortTime(this.m_sort_category));
    }

    private int _Sort_Battle_Category_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortBattle(this.m_sort_category, this.m_sort_chara_id) == b.GetSortBattle(this.m_sort_category,
            this.m_sort_chara_id))
            ? ((a.GetBattlePower(this.m_sort_chara_id) == b.GetBattlePower(this.m_sort_chara_id))
                ? (a.GetID() - b.GetID())
                : (a.GetBattlePower(this.m_sort_chara_id) - b.GetBattlePower(this.m_sort_chara_id)))
            : (a.GetSortBattle(this.m_sort_category, this.m_sort_chara_id) - b.GetSortBattle(
                this.m_sort_category, this.m_sort_chara_id));
    }

    private int _Sort_Rank_Category_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortRank(this.m_sort_category) == b.GetSortRank(this.m_sort_category))
            ? ((a.GetRank() == b.GetRank()) ? (a.GetID() - b.GetID()) : (a.GetRank() - b.GetRank()))
            : (a.GetSortRank(this.m_sort_category) - b.GetSortRank(this.m_sort_category));
    }

    private int _Sort_Sell_Category_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortSell(this.m_sort_category) == b.GetSortSell(this.m_sort_category))
            ? ((a.GetSell() == b.GetSell()) ? (a.GetID() - b.GetID()) : (a.GetSell() - b.GetSell()))
            : (a.GetSortSell(this.m_sort_category) - b.GetSortSell(this.m_sort_category));
    }

    /// <summary>
    /// Only the category value and the level are reversed. The type and id fallbacks stay ascending
    /// in both directions.
    /// </summary>
    private int _Sort_Level_Category_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortLevel(this.m_sort_category) == b.GetSortLevel(this.m_sort_category))
            ? ((a.GetLevel() == b.GetLevel())
                ? ((a.GetArmourType() == b.GetArmourType())
                    ? (a.GetID() - b.GetID())
                    : (a.GetSortType(this.m_sort_category) - b.GetSortType(this.m_sort_category)))
                : (a.GetLevel() - b.GetLevel()))
            : (a.GetSortLevel(this.m_sort_category) - b.GetSortLevel(this.m_sort_category));
    }

    /// <summary>
    /// Reverses the two personal keys, but battle power among equals stays descending, as in
    /// _Sort_Personal_Asc.
    /// </summary>
    private int _Sort_Personal_Category_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortPersonalCategory(this.m_sort_chara_id, this.m_sort_category) == b.GetSortPersonalCategory(
            this.m_sort_chara_id, this.m_sort_category))
            ? ((a.GetSortPersonal(this.m_sort_chara_id) == b.GetSortPersonal(this.m_sort_chara_id))
                ? (b.GetBattlePower(this.m_sort_chara_id) - a.GetBattlePower(this.m_sort_chara_id))
                : (a.GetSortPersonal(this.m_sort_chara_id) - b.GetSortPersonal(this.m_sort_chara_id)))
            : (a.GetSortPersonalCategory(this.m_sort_chara_id, this.m_sort_category) -
               b.GetSortPersonalCategory(this.m_sort_chara_id, this.m_sort_category));
    }

    /// <summary>
    /// Reverses the category value and the evolution count. The type and id fallbacks keep the same
    /// direction as in the descending version.
    /// </summary>
    private int _Sort_Evolution_Category_Asc(BCR_UserData_Armour a, BCR_UserData_Armour b)
    {
        return (a.GetSortEvolution(this.m_sort_category) == b.GetSortEvolution(this.m_sort_category))
            ? ((a.GetEvolution() == b.GetEvolution())
                ? ((a.GetArmourType() == b.GetArmourType())
                    ? (a.GetID() - b.GetID())
                    : (a.GetSortType(this.m_sort_category) - b.GetSortType(this.m_sort_category)))
                : (a.GetEvolution() - b.GetEvolution()))
            : (a.GetSortEvolution(this.m_sort_category) - b.GetSortEvolution(this.m_sort_category));
    }

    /// <summary>
    /// The numeric values are explicit and do not follow declaration order. The dispatchers switch
    /// on members, so any other value leaves the list unsorted.
    /// </summary>
    public enum ArmourSort
    {
        Time = 1,
        Category = 3,
        Battle = 2,
        Level = 4,
        Rank = 5,
        Evolution = 7,
        Personal = 6,
        Sell = 16
    }

    /// <summary>
    /// With no explicit values, Asc is 0 and Desc is 1. m_order starts as Desc.
    /// </summary>
    public enum ArmourOrder
    {
        Asc,
        Desc
    }
}
