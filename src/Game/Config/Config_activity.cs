/*
 * Describes activity table rows whose schedule, reward, UI and warship columns arrive as quoted
 * JSON-like text and are parsed lazily into typed lists. The literal text "null" means no data.
 * ActivityConfig only turns its time bounds into start/end pairs. ActivityTypeConfig adds weekly
 * schedules, reward conditions, item rewards, UI panel links and warship scores, and its AfterInit
 * reads most of these once so parsing happens at load time. TimeItem carries raw start/end text,
 * ActiveDataItem the parsed times, and UIPanelItem one panel target.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Game.Config
{
    /// <summary>
    /// 活动配置
    /// </summary>
    public class ActivityConfig : IConfig
    {
        /// <summary>
        /// 活动id
        /// </summary>
        public uint id;
        public string activityName;
        public byte billboardShow;
        public string picture;
        public int type; 
        public string timeBound;
        private List<ActiveDataItem> activeDataItemList;
        public byte duration;
        public byte getType; 
        public bool isPop;
       
        public int Key
        {
            get { return (int)id; }
        }
        /// <summary>
        /// 活动期间的时间段
        /// </summary>
        public List<ActiveDataItem> ActiveDataItemList
        {
            get
            {
                if (activeDataItemList == null)
                {
                    // When timeBound is "null", an empty list rather than null is cached, so
                    // callers can iterate without a check and the text is never looked at again.
                    activeDataItemList = new List<ActiveDataItem>();
                    if (timeBound != "null")
                    {
                        DateTimeFormatInfo dtFormat = new DateTimeFormatInfo();
                        dtFormat.LongDatePattern = "yyyy/MM/dd/HH/mm/ss";
                        // Cutting the outer quotes and collapsing doubled quotes turns the cell
                        // into a JSON array of objects with start and end members.
                        string tmp = timeBound.Substring(1, timeBound.Length - 2).Replace("\"\"", "\"");
                        List<TimeItem> tmpList = LitJson.JsonMapper.ToObject<List<TimeItem>>(tmp);
                        for (int i = 0; i < tmpList.Count; i++)
                        {
                            // Each start/end pair becomes one ActiveDataItem, in the same order as
                            // the array.
                            DateTime startTime = Convert.ToDateTime(tmpList[i].start, dtFormat);
                            DateTime endTime = Convert.ToDateTime(tmpList[i].end, dtFormat);
                            activeDataItemList.Add(new ActiveDataItem(startTime, endTime));
                        }

                    }
                }
                return activeDataItemList;
            }
        }

       
    }

    public class ActivityTypeConfig : IConfig, IConfigAfterInit
    {
        /// <summary>
        /// 活动id
        /// </summary>
        public uint id;
        public string activityName;
        public int bannerPicture;
        public string picture;
        public int type;
        public string timeBound;
        private List<ActiveDataItem> activeDataItemList;

        private List<TimeItem> weekActivityList;
        public int getType; 
        //活动类型
        public int activityType;
        public string activityCondition;
        public string activityReward;
        private List<List<QItem2>> itemList;
        public string function;
        private List<UIPanelItem> uiPanelItemList;
        public int popupWhether;
        public string mailId;
        public int RewardConditionType;

        public string RewardCondition;
        private List<List<QItem3>> rewardInfoList;
        public string arenaship;
        private List<int> warshipId;
        private List<float> warshipScore;
        //奖励内容
        public string RewardDisplay;
        public string name;
        public string tabIcon; 
        public int template;
        public int uiDisplay; 
        public string pictureMax; //竖版图
        public string activityBg; //activity背景
        private List<List<RewardDisPlay>> rewardDisplay; //奖励内容

        /// <summary>
        /// One entry of the reward preview: an icon name and a numeric title.
        /// </summary>
        public class RewardDisPlay
        {
            public string Icon;
            public int Title;
        }

        /// <summary>
        /// Reading each property fills its cache, and tmp only receives the values so that the
        /// getters run. RewardDisPlayList is not read here and stays lazy.
        /// </summary>
        public void AfterInit()
        {
            object tmp = RewardInfoList;
            tmp = ActiveDataItemList;
            tmp = WeekActivityDataList;
            tmp = UIPanelItemList;
            tmp = ItemList;
            tmp = WarshipScore;
            tmp = WarshipId;

        }

        public List<List<QItem3>> RewardInfoList {
            get {
                if (rewardInfoList == null && !string.IsNullOrEmpty(RewardCondition) && RewardCondition != "null")
                {
                    // The raw RewardCondition field is replaced by its unwrapped text before
                    // parsing, so after the first read it no longer holds the quoted form.
                    RewardCondition = RewardCondition.Substring(1, RewardCondition.Length - 2).Replace("\"\"", "\"");
                    rewardInfoList = Util.GetArraryListUseQuotationMark<List<QItem3>>(RewardCondition);
                }
                return rewardInfoList;
            }
        }

        /// <summary>
        /// 问号内容读取
        /// </summary> 
        public struct QItem2
        {
            public int itemid;
            public int itemQuantity;
        }

        /// <summary>
        /// One reward-condition entry: a parameter id and type as text, plus a numeric amount.
        /// </summary>
        public struct QItem3
        {
            public string ParamId;
            public int ParamNum;
            public string ParamType;
        }


        public int Key
        {
            get { return (int)id; }
        }

        public TimeType Timetype
        {
            // Casts the numeric type column; AppointTime rows are read as dated ranges and
            // EveryWeek rows as weekly entries.
            get { return (TimeType)type; }
        }

        /// <summary>
        /// 活动期间的时间段
        /// </summary>
        public List<ActiveDataItem> ActiveDataItemList
        {
            get
            {
                if (activeDataItemList == null)
                {
                    activeDataItemList = new List<ActiveDataItem>();
                    // Rows whose Timetype is not AppointTime get an empty cached list.
                    // WeekActivityDataList differs: it stays null for rows that are not EveryWeek.
                    if (timeBound != "null" && Timetype == TimeType.AppointTime)
                    {
                        DateTimeFormatInfo dtFormat = new DateTimeFormatInfo();
                        string tmp = timeBound.Substring(1, timeBound.Length - 2).Replace("\"\"", "\"");
                        List<TimeItem> tmpList = LitJson.JsonMapper.ToObject<List<TimeItem>>(tmp);
                        for (int i = 0; i < tmpList.Count; i++)
                        {
                            // Times must match yyyy/MM/dd/HH/mm exactly, with no seconds, or
                            // ParseExact throws. The invariant culture keeps parsing independent
                            // of the device locale.
                            DateTime startTime = DateTime.ParseExact(tmpList[i].start, "yyyy/MM/dd/HH/mm", System.Globalization.CultureInfo.InvariantCulture);
                            DateTime endTime = DateTime.ParseExact(tmpList[i].end, "yyyy/MM/dd/HH/mm", System.Globalization.CultureInfo.InvariantCulture);
                            activeDataItemList.Add(new ActiveDataItem(startTime, endTime));
                        }

                    }
                }
                return activeDataItemList;
            }
        }

        public List<TimeItem> WeekActivityDataList {
            get {
                // Nothing is cached when the guard fails, so the result is null and the check runs
                // again on each read; weekly start/end strings are returned unparsed.
                if (weekActivityList == null && timeBound != "null" && Timetype == TimeType.EveryWeek)
                {
                    string tmp = timeBound.Substring(1, timeBound.Length - 2).Replace("\"\"", "\"");
                    weekActivityList = LitJson.JsonMapper.ToObject<List<TimeItem>>(tmp);

                }
                return weekActivityList;
            }
        }

        /// <summary>
        /// UI配置
        /// </summary>
        public List<UIPanelItem> UIPanelItemList {
            get {
                // Only the literal "null" skips parsing; any other cell must carry outer quotes
                // and doubled inner quotes like the other columns.
                if (uiPanelItemList == null && function != "null")
                {
                    //序列化一个
                    string tmp = function.Substring(1, function.Length - 2).Replace("\"\"", "\"");
                    uiPanelItemList = JsonMapper.ToObject<List<UIPanelItem>>(tmp);
                }
                return uiPanelItemList;
            }
        }

        //item物品
        public List<List<QItem2>> ItemList {
            get {

                if (itemList == null && !string.IsNullOrEmpty(activityReward) && activityReward != "null")
                {
                    // As with RewardCondition, the raw activityReward field is overwritten with
                    // its unwrapped text.
                    activityReward = activityReward.Substring(1, activityReward.Length - 2).Replace("\"\"", "\"");
                    itemList = Util.GetArraryListUseQuotationMark<List<ActivityTypeConfig.QItem2>>(activityReward);                 

                }
                return itemList;
            }
        }

        //战舰积分
        public List<float> WarshipScore {
            get {

                // An empty list is cached when arenaship is "null". WarshipId walks the same
                // comma-separated pairs, so index i in both lists belongs to the same warship.
                if (warshipScore == null)
                {
                    warshipScore = new List<float>();
                    if (arenaship != "null")
                    {
                        // {"\"2001\"":1,"\"2002\"":1.01}
                        string tmp2 = arenaship.Substring(2, arenaship.Length - 4).Replace("\"\"", "\"");
                        string[] itemArray = tmp2.Split(',');
                        foreach (var item in itemArray)
                        {
                            // The text after the colon is the score. The invariant culture makes a
                            // dot the decimal separator on every device, so 1.01 reads as 1.01.
                            float score = float.Parse(item.Split(':')[1], CultureInfo.InvariantCulture);
                            warshipScore.Add(score);
                        }
                    }
                }
                return warshipScore;
            }
        }

        //战舰配置ID
        public List<int> WarshipId {

            get {

                if (warshipId == null)
                {
                    warshipId = new List<int>();
                    if (arenaship != "null")
                    {
                        // {"\"2001\"":1,"\"2002\"":1.01}
                        string tmp2 = arenaship.Substring(2, arenaship.Length - 4).Replace("\"\"", "\"");
                        string[] itemArray = tmp2.Split(',');
                        foreach (var item in itemArray)
                        {
                            string[] warshipInfo = item.Split(':');
                            string key = warshipInfo[0];
                            // The key keeps its quotes, so its first and last characters are cut:
                            // "2001" becomes 2001.
                            int id = int.Parse(key.Substring(1, key.Length - 2));
                            warshipId.Add(id);
                        }
                    }
                }
                return warshipId;
            }
        }


        /// <summary>
        /// 展示奖励列表
        /// </summary>
        public List<List<RewardDisPlay>> RewardDisPlayList {
            get {

                if (rewardDisplay == null && !string.IsNullOrEmpty(RewardDisplay) && RewardDisplay != "null")
                {
                    // Unlike RewardInfoList and ItemList, this stores the unwrapped text in a
                    // local and leaves RewardDisplay unchanged.
                    string tmp2 = RewardDisplay.Substring(1, RewardDisplay.Length - 2).Replace("\"\"", "\"");
                    rewardDisplay = Util.GetArraryListUseQuotationMark<List<RewardDisPlay>>(tmp2);

                }
                return rewardDisplay;
            }
        }
    }

    /// <summary>
    /// Raw start and end text of one schedule entry; it is parsed into dates only for
    /// appointed-time activities.
    /// </summary>
    public class TimeItem
    {
        public string start;
        public string end;
    }

    
    /// <summary>
    /// One parsed activity window, holding its start and end moments.
    /// </summary>
    public class ActiveDataItem
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startTime;
        /// <summary>
        /// 结束之间
        /// </summary>
        public DateTime endTime;

        public ActiveDataItem() { }
    
        public ActiveDataItem(DateTime startTime, DateTime endTime) {
            this.startTime = startTime;
            this.endTime = endTime;
        }
    }
    /// <summary>
    /// Target of a UI link from the function column: a panel name, a tab number and an index.
    /// </summary>
    public class UIPanelItem
    {
        public string UIName;
        public int TabNum;
        public int Index;
    }
}
