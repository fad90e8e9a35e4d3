/*
 * Holds one row of rotating message text. The sendtext cell is a comma-separated list of
 * translation ids. SendID parses it, each id is resolved to its translated text once, and SendText
 * then hands those texts out in turn. The read position belongs to the instance, so every read
 * advances it and wraps back to the first text.
 */
using System.Collections.Generic;
using Game.Config;
using LitJson;
using System;
using UnityEngine;

namespace Game.Config
{
    public class SendingTextConfig : IConfig
    {
        /// <summary>
        /// Member values match row ids, so SendType gives a named member only when id is 1 to 6;
        /// any other id becomes an unnamed enum value.
        /// </summary>
        public enum SendingType
        {
            comission = 1,
            maintain = 2,
            building = 3,
            newship = 4,
            mountings = 5,
            portUpgrade =6
        }
        
        public int id;
        public string sendtext;

        public int Key
        {
            get
            {
                return this.id;
            }
        }
        public SendingType SendType{
            get{
                return (SendingType)this.id;
            }
        }
        /// <summary>
        /// The list is rebuilt whenever it is null or empty. Quotes are stripped before the split,
        /// and an empty or non-numeric piece makes int.Parse throw a FormatException.
        /// </summary>
        private List<int> sendid;
        private List<int> SendID
        {
            get
            {
                if (null == sendid || 0 == sendid.Count)
                {
                    sendid = new List<int>();
                    string[] s = sendtext.Replace("\"", string.Empty).Split(',');
                    for (int i = 0; i < s.Length; i++)
                    {
                        sendid.Add(int.Parse(s[i]));
                    }
                }
                return sendid;
            }
        }

        private List<string> sendtexts;
        /// <summary>
        /// Index of the next text to return, wrapping at the id count: with three ids, successive
        /// reads return texts 0, 1, 2, then 0 again.
        /// </summary>
        private int count;
        public string SendText
        {
            get
            {
                int noc = SendID.Count;

                if (null == sendtexts || 0 == sendtexts.Count)
                {
                    sendtexts = new List<string>();
                    for (int i = 0; i < noc; i++)
                    {
                        sendtexts.Add(DataCenter.Instance.GetConfigData<TranslationConfig>(SendID[i]).text);
                    }
                }
                string stext = sendtexts[count];
                count++;
                if (count >= noc)
                {
                    count = 0;
                }
                return stext;
            }
        }
    }
}
