/*
 * Describes one shop item row whose structured cells arrive as quoted strings. Lazy properties
 * turn those cells into lists of coupons, commodities, date-form time windows and week-form time
 * windows, each cached after the first parse. AfterInit forces the commodity and both time parses
 * at load time, catching a date-format failure so a week-form cell can still be used.
 * PreCommodityIdList, by contrast, reparses its cell on every read.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Game.Config
{
    public class ShopConfig : IConfig, IConfigAfterInit
    {
        public int id;
        public byte sortType;               //商品排序分类 1、推荐里的tab   2、资源里的tab   3、道具里的tab   4、外观里的tab
        public int sortIndex;           //商品排序   1-5   1 货可以显示在最近上新***********
        public int nameId;                  //商品名称ID
        public int desId;                   //商品描述ID
        public int goodsId;                 //商品的通用Item ID
        public string icon;                 //icon资源id
        public string corner;               //角标类型
        public string commodity;            //商品组成的结构体
        public uint levelLimit;             //限制等级
        public byte limitType;              //从商店购买商品的限制类型
        public int limitNum;                //限制数量
        public byte timeLimitType;          //时间限制类型
        public string timeString;           //时间值  
        public int priceType;               //价格类型
        public uint price;                  //单价 
        public float priceoff;              //折扣  
        public string iapId;              //iapid  
        public string gpId;                 //gpid   
        public string coupon;               //优惠卷  
        public int consumeType;             //特殊结算方式              
        public int uiType;                  //商品界面类型                 
        public string atlasString;        //图集资源              
        public string preCommodityId;       //前置商品购买数量限制
        public string productName;         //google play product 产品名称
        public int displayLvLimit;         //保底显示以及购买限制等级   当levelLimit=0 或者达到displayLvLimit 的时候显示 当levelLimit等级限制购买的时候 使用levelLimit，此字段暂时只给礼包使用

        private List<CommodityItem> commodityList;

        public int Key
        {
            get
            {
                return this.id;
            }
        }

        public ProductType ConsumeType
        {
            get
            {
                return (ProductType)this.consumeType;
            }
        }

        private List<CouponItem> couponList;
        /// <summary>
        /// Parsed once. A cell that is literally "null" gives an empty list.
        /// </summary>
        public List<CouponItem> CouponList
        {
            get
            {
                if (null == couponList)
                {
                    couponList = new List<CouponItem>();
                    if (coupon != "null")
                    {
                        // The cell has one wrapping character at each end and doubled quotes
                        // inside, so the first and last characters are cut and "" becomes "; for
                        // example "[{""ItemId"":1}]" becomes [{"ItemId":1}]. JsonMapper then fills
                        // the CouponItem fields by name.
                        string str = coupon.Substring(1, coupon.Length - 2).Replace("\"\"", "\"");
                        couponList = LitJson.JsonMapper.ToObject<List<CouponItem>>(str);
                    }
                }
                return couponList;
            }
        }
        public List<CommodityItem> CommodityList
        {
            get
            {
                if (null == commodityList)
                {
                    commodityList = new List<CommodityItem>();
                    if (commodity != "null")
                    {
                        // Uses the same unwrapping as the coupon cell. The JSON keys must match
                        // the field names ItemId and ItemQuantity for JsonMapper to fill them.
                        string str = commodity.Substring(1, commodity.Length - 2).Replace("\"\"", "\"");
                        commodityList = LitJson.JsonMapper.ToObject<List<CommodityItem>>(str);
                    }
                }
                return commodityList;
            }
        }

        private CommodityItem preCommodityIdList;
        /// <summary>
        /// Not cached: each read makes a new CommodityItem, and because it is a struct the caller
        /// gets a copy. The empty-list cell "[]" gives zeros.
        /// </summary>
        public CommodityItem PreCommodityIdList
        {
            get
            {
                this.preCommodityIdList = new CommodityItem();
                if (preCommodityId == "[]")
                {

                }
                else
                {
                    // Cuts two leading and two trailing characters, then splits on the comma; for
                    // example [[101,2]] gives ItemId 101 and ItemQuantity 2. A cell without a
                    // comma makes the read at index 1 throw.
                    string tail = preCommodityId.Substring(2);
                    string pair = tail.Substring(0, tail.Length - 2);
                    preCommodityIdList.ItemId = int.Parse(pair.Split(',')[0]);
                    preCommodityIdList.ItemQuantity = int.Parse(pair.Split(',')[1]);
                }
                return preCommodityIdList;
            }
        }

        private List<ActiveDataItem> timeStringList;
        [Obsolete("根据字段定义，TimeStringList与TimeWeekStringList是互斥关系，必须保证TimeString是date和time中的一种，TimeWeek和TimeWeekStringList才有效")]
        public List<ActiveDataItem> TimeStringList
        {
            get
            {
                if (null == timeStringList)
                {
                    timeStringList = new List<ActiveDataItem>();
                    if (timeString != "null")
                    {
                        // This format info is passed as the provider to Convert.ToDateTime below.
                        // A value it cannot parse throws FormatException, which AfterInit catches
                        // for this property only.
                        System.Globalization.DateTimeFormatInfo newDtFormat = new System.Globalization.DateTimeFormatInfo();
                        newDtFormat.LongDatePattern = "yyyy/MM/dd/HH/mm/ss";

                        string str = timeString.Substring(1, timeString.Length - 2).Replace("\"\"", "\"");
                        UDebug.Log("str:::" + str);
                        List<TimeItem> listtime = LitJson.JsonMapper.ToObject<List<TimeItem>>(str);
                        for (int i = 0; i < listtime.Count; i++)
                        {
                            // Each TimeItem's start and end strings become one ActiveDataItem
                            // window, kept in cell order.
                            DateTime start = System.Convert.ToDateTime(listtime[i].start, newDtFormat);
                            DateTime end = System.Convert.ToDateTime(listtime[i].end, newDtFormat);
                            timeStringList.Add(new ActiveDataItem(start, end));
                        }
                    }
                }
                return timeStringList;
            }
        }
        private List<WeekItem> timeWeekStringList;
        [Obsolete("根据字段定义，TimeStringList与TimeWeekStringList是互斥关系，必须保证TimeString是date和time中的一种，TimeWeek和TimeWeekStringList才有效")]
        public List<WeekItem> TimeWeekStringList
        {
            get
            {
                if (null == timeWeekStringList)
                {
                    timeWeekStringList = new List<WeekItem>();
                    if (timeString != "null")
                    {
                        string str = timeString.Substring(1, timeString.Length - 2).Replace("\"\"", "\"");
                        List<TimeItem> listtime = LitJson.JsonMapper.ToObject<List<TimeItem>>(str);
                        for (int i = 0; i < listtime.Count; i++)
                        {
                            WeekItem weeitem = new WeekItem();
                            weeitem.SetStart(listtime[i].start);
                            weeitem.SetEnd(listtime[i].end);
                            timeWeekStringList.Add(weeitem);
                        }
                    }
                }
                return timeWeekStringList;
            }
        }

        /// <summary>
        /// An item id and quantity pair, also used for the single prerequisite returned by
        /// PreCommodityIdList.
        /// </summary>
        public struct CommodityItem
        {
            public int ItemId;
            public int ItemQuantity;
        }
        /// <summary>
        /// Holds a weekly window as week, hour, minute and second, once for the start and once for
        /// the end. SetStart and SetEnd each split on '/' and need at least four integer parts, so
        /// 1/10/30/0 gives week 1, hour 10, minute 30, second 0. Fewer parts throw
        /// IndexOutOfRangeException, and non-numbers throw FormatException.
        /// </summary>
        public class WeekItem
        {
            public int week;
            public int hour;
            public int minute;
            public int second;

            public int endWeek;
            public int endHour;
            public int endMinute;
            public int endSecond;
            public void SetStart(string start)
            {
                string[] str = start.Split('/');
                week = int.Parse(str[0]);
                hour = int.Parse(str[1]);
                minute = int.Parse(str[2]);
                second = int.Parse(str[3]);
            }
            public void SetEnd(string end)
            {
                string[] str = end.Split('/');
                endWeek = int.Parse(str[0]);
                endHour = int.Parse(str[1]);
                endMinute = int.Parse(str[2]);
                endSecond = int.Parse(str[3]);
            }
        }
        /// <summary>
        /// A coupon entry filled by JsonMapper from the coupon cell, with fields matched to JSON
        /// keys by name.
        /// </summary>
        public struct CouponItem
        {
            public int ItemId;
            public double coupon;
        }

        /// <summary>
        /// Touches the lazy lists so parsing happens at load time and bad rows fail early. Both
        /// time readings run on every row; a time cell that is not date-form is left to the week reading.
        /// </summary>
        public void AfterInit()
        {
            object v = null;
            try
            {
                v = this.TimeStringList;
            }
            catch (FormatException)
            {
                // Resetting to null means a later read of TimeStringList parses the cell again and
                // throws again. CommodityList and TimeWeekStringList have no catch, so their parse
                // errors escape AfterInit. CouponList is not touched here and parses on first use.
                timeStringList = null;
            }
            v = this.CommodityList;
            v = this.TimeWeekStringList;
        }
    }
}
