/*
 * Wraps one accessory record from the server and keeps the values derived from it.
 * SetAccessoriesProfile refills two reused lists from the record's fixed and random attribute
 * arrays and sums them by attribute id into a lookup table. It then loads the accessory config by
 * template id and turns the finish time into a state. Most getters forward to that config or to
 * the record. GetAttTotalValue reads the summed table, and CalculateAttriByID scans the config's
 * suit attributes.
 */
using UnityEngine;
using NetProto;
using Game.Config;
using System.Collections.Generic;
using Game;

public class AccessoriesProfile {

    /// <summary>
    /// Values of CurrentState, set from the finish time in SetAccessoriesProfile.
    /// </summary>
    public enum State
    {
        Idle = 0,        // 就绪
        Building = 1,    // 制作中
        NeedConfirm = 2, // 制作完成
    }

    public AccessoriesProfile(Proto.accessories_info accessoriesInfo)
    {
        SetAccessoriesProfile(accessoriesInfo);
    }

    private ulong instanceID;

    private Proto.accessories_info accessoriesInfo;

    private List<Proto.attr> baseAttributeList;

    private List<Proto.attr> randomAttributeList;

    /// <summary>
    /// Per attribute id, the fixed value plus the random value. It is rebuilt on every
    /// SetAccessoriesProfile call and read only by GetAttTotalValue.
    /// </summary>
    private Dictionary<int, float> totalAttDic;

    private FittingConfig fittingConfig;

    // 0 就绪 1制作中 2 制作完成
    private int currentState;

    private int produceTime;

    private bool isLock;

    public FittingConfig FittingConfig
    {
        get { return fittingConfig; }
    }

    /// <summary>
    /// True once the record's evolution reaches or passes the config's reinforce limit. It needs a
    /// loaded config, so records with template id 0 on the first call have none.
    /// </summary>
    public bool isMaxEnLv
    {
        get { return this.accessoriesInfo.acs_evolution >= this.fittingConfig.reinforceLimit; }
    }

    public ulong InstanceID
    {
        get
        {
            return accessoriesInfo.acs_id;
        }
    }

    public int CurrentState
    {
        get { return currentState; }
        set { currentState = value; }
    }

    public int ProduceTime
    {
        get { return produceTime; }
        set { produceTime = value; }
    }

    public int ConfigID
    {
        get { return (int)accessoriesInfo.acs_tid; }
    }

    public int AccessorStar
    {
        get { return fittingConfig.quality; }
    }

    public string AccessorIcon
    {
        get { return fittingConfig.icon; }
    }

    public string AccessorName
    {
        get { return fittingConfig.name; }
    }

    public byte AccessorSize 
    {
        get { return fittingConfig.type; }
    }

    public string LimitDes
    {
        get { return fittingConfig.limit; }
    }

    public List<byte> ShipTypeList {
        get { return fittingConfig.ShipTypeList; }
    }

    public bool Islock {
        get { return isLock; }
        set { isLock = value; }
    }


    public List<AccessAttri> AttriList
    {
        get { return fittingConfig.AttriList; }
    }

    public List<Item> AwardList
    {
        get { return fittingConfig.AwardList; }
    }
    public List<int> ShipIdList
    {
        get { return fittingConfig.ShipIdList; }
    }

    public List<Proto.attr> BaseAttribute {
        get { return baseAttributeList; }
    }

    public List<Proto.attr> RandomAttribute
    {
        get { return randomAttributeList; }
    }

    public ulong FittedShipInstanceID
    {
        get
        {
            return accessoriesInfo.acs_fit;
        }
        // Writes straight into the held record. The value lasts until SetAccessoriesProfile swaps
        // in another record.
        set
        {
            accessoriesInfo.acs_fit = value;
        }
    }

    public void SetAccessoriesProfile(Proto.accessories_info accessoriesInfo)
    {
        this.accessoriesInfo = accessoriesInfo;
        // Each list is created on the first call and cleared and refilled afterwards. References
        // already handed out by BaseAttribute and RandomAttribute stay the same objects and see
        // the new contents.
        if (baseAttributeList == null) {
            baseAttributeList = new List<Proto.attr>(accessoriesInfo.acs_fix_attrs);
        } else {
            baseAttributeList.Clear ();
            for (int i = 0; i < accessoriesInfo.acs_fix_attrs.Length; i++) {

                baseAttributeList.Add (accessoriesInfo.acs_fix_attrs [i]);
            }
        }

        if (randomAttributeList == null) {
            randomAttributeList = new List<Proto.attr>(accessoriesInfo.acs_rand_attrs);
        } else {
            randomAttributeList.Clear ();
            for (int i = 0; i < accessoriesInfo.acs_rand_attrs.Length; i++) {

                randomAttributeList.Add (accessoriesInfo.acs_rand_attrs [i]);
            }
        }


        // Cleared rather than replaced, then rebuilt from scratch, so sums from an earlier record
        // never carry over.
        if (totalAttDic == null) {
            totalAttDic = new Dictionary<int, float> ();
        } else {
            totalAttDic.Clear ();
        }

        int baseAttNum = baseAttributeList.Count;
        int randAttNum = randomAttributeList.Count;

        // Entries with the same id are added together across both lists. For example, fixed {5:10}
        // and random {5:3, 7:2} give {5:13, 7:2}.
        for (int i = 0; i < baseAttNum; i++) {

            if (totalAttDic.ContainsKey(baseAttributeList[i].attrId)) {
                totalAttDic[baseAttributeList[i].attrId] += baseAttributeList[i].value;
            } else {
                totalAttDic.Add (baseAttributeList [i].attrId,baseAttributeList[i].value);
            }
        }

        for (int i = 0; i < randAttNum; i++) {

            if (totalAttDic.ContainsKey(randomAttributeList[i].attrId)) {
                totalAttDic[randomAttributeList[i].attrId] += randomAttributeList[i].value;
            } else {
                totalAttDic.Add (randomAttributeList [i].attrId,randomAttributeList[i].value);
            }
        }



        // A template id of 0 skips the config lookup and the state update. fittingConfig,
        // produceTime and currentState keep their earlier values, which are null and 0 on the
        // first call.
        if (this.accessoriesInfo.acs_tid != 0)
        {
            this.fittingConfig = Singleton<DataCenter>.Instance.GetConfigData<FittingConfig>((int)this.accessoriesInfo.acs_tid);
            this.produceTime = (int)this.accessoriesInfo.acs_finish_make_time;
            // A positive finish time gives Building (1), zero gives Idle (0) and a negative one
            // gives NeedConfirm (2), matching the State enum values.
            if (this.accessoriesInfo.acs_finish_make_time > 0)
            {
                this.currentState = 1;
            }
            else if (this.accessoriesInfo.acs_finish_make_time == 0)
            {
                this.currentState = 0;
            }
            else if (this.accessoriesInfo.acs_finish_make_time < 0)
            {
                this.currentState = 2;
            }

        }

            // The lock flag is copied whatever the template id is.
            this.isLock = this.accessoriesInfo.acs_lock;
        
    }

    /// <summary>
    /// 获取属性
    /// </summary>
    public float GetAttTotalValue(int attType)
    {

        // An attribute id that appears in neither list yields 0.
        if (totalAttDic.ContainsKey (attType)) {

             return totalAttDic[attType];
        }
            

        return 0;
    }
    /// <summary>
    /// 根据类型和装备套装ID 计算套装属性
    /// </summary>
    public double CalculateAttriByID(int type, int suitId)
    {
        double allValue = 0;
        // The loop does not add matches together: each entry matching both suit and type
        // overwrites allValue, so the last one in list order wins. With no match the result is 0.
        for (int i = 0; i < this.fittingConfig.AttriList.Count; i++)
        {
            if (this.fittingConfig.AttriList[i].suitId == suitId)
                if (this.fittingConfig.AttriList[i].type == type)
                    allValue = this.fittingConfig.AttriList[i].value;
        }
        return allValue;
    }



}
