/*
 * Describes a shop tab row with an optional activity id and a time window cell. AfterInit turns
 * the quoted activity id into ActivityID once, at load. List_timevalue reparses the time cell into
 * TimeManager stamps on every read, and IsInTime compares the current server stamp with the first
 * window.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;
namespace Game.Config
{
    public class ShopTypeConfig : IConfig, IConfigAfterInit
    {
        public int id;
        public string name;
        public string Activityid;
        public int ActivityID;
        public string timevalue;

        /// <summary>
        /// Replaced with a fresh list on each read of List_timevalue.
        /// </summary>
        public List<TimeValue2> list_timevalue;

        public int Key
        {
            get
            {
                return this.id;
            }
        }

        public List<TimeValue2> List_timevalue
        {
            get
            {
                List<TimeValue> Timelist = new List<TimeValue>();
                if (timevalue != "null")
                {
                    Timelist = LitJson.JsonMapper.ToObject<List<TimeValue>>(timevalue.Substring(1, timevalue.Length - 2).Replace("\"\"", "\""));
                }
                list_timevalue = new List<TimeValue2>();
                for (int i = 0; i < Timelist.Count; i++)
                {
                    // Start and end must each be five slash-separated integers in the order
                    // year/month/day/hour/minute, with seconds fixed at 0. Fewer parts or an
                    // invalid date throw.
                    var start = Timelist[i].start.Split('/');
                    var end = Timelist[i].end.Split('/');
                    var startdt = new DateTime(int.Parse(start[0]), int.Parse(start[1]), int.Parse(start[2]), int.Parse(start[3]), int.Parse(start[4]), 0);
                    var enddt = new DateTime(int.Parse(end[0]), int.Parse(end[1]), int.Parse(end[2]), int.Parse(end[3]), int.Parse(end[4]), 0);

                    DateTime curtimenow = TimeManager.Instance.ToLocalTime(TimeManager.Instance.GetCurServerTimeStamp());
                    TimeValue2 item;
                    item = new TimeValue2();

                    // A fixed 28800 seconds is subtracted from both stamps, so every window shifts
                    // by the same amount.
                    long offset = 28800;    //1970解决时区问题
                    item.start = TimeManager.Instance.GetTimeStamp(startdt) - offset;
                    item.end = TimeManager.Instance.GetTimeStamp(enddt) - offset;

                    list_timevalue.Add(item);
                }
                return list_timevalue;
            }
        }

        public void AfterInit()
        {
            // The text "null" maps to -1. Otherwise the first and last characters are cut and the
            // rest parsed, so [12] gives 12.
            if(Activityid == "null")
            {
                ActivityID = -1;
            }
            else
            {
                string s = Activityid.Substring(1);
                s = s.Substring(0,s.Length - 1);
                ActivityID = int.Parse(s);
            }
        }

        public bool IsInTime()
        {
            // With no windows the tab counts as always open. Otherwise only the first window
            // counts, with the start inclusive and the end exclusive. Each List_timevalue read
            // here reparses the cell.
            if (List_timevalue.Count == 0)
                return true;
            long start,end;

            start = List_timevalue[0].start;
            end = List_timevalue[0].end;
            var now = TimeManager.Instance.GetCurServerTimeStamp();

            if (now >= start && now < end) return true; else return false;

        }

    }
}
