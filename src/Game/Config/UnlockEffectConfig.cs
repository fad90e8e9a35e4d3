/*
 * Holds one unlock-effect row keyed by id and parses two values from text on first read: its
 * interface path list and its level requirement pair. AfterInit forces the interface list to parse
 * early.
 */
using LitJson;
using System;
using System.Collections.Generic;

namespace Game.Config
{
    public class UnlockEffectConfig : IConfig, IConfigAfterInit
	{
		public  int id;
		public  string claimPass;
		public  string interfacePath;
		public  int claimType;
        public string claimLevel;
        List<UnlockUIInfo> infoList;
		public int Key
		{
			get
			{
				return id;
			}
		}              
        public List<UnlockUIInfo> InfoList
        {
            get
            {
                if(infoList == null)
                {
                    // Drops the first and last characters and collapses doubled quotes, so the
                    // rest parses as a JSON array of objects with BtnPath, MarkingIcon and
                    // MarkingName.
                    infoList = JsonMapper.ToObject<List<UnlockUIInfo>>(interfacePath.Substring(1, interfacePath.Length-2).Replace("\"\"","\""));
                }
                return infoList;
            }
        }                 
        LevelFinishRate rate;
        public LevelFinishRate LevelRate
        {
            get
            {
                if(rate==null)
                {
                    rate = new LevelFinishRate();
                    // Cuts two characters from each end and writes the result back into claimPass.
                    // The remainder must be "id,rate", so "12,80" gives id 12 and rate 80.
                    claimPass = claimPass.Substring(2, claimPass.Length - 4);
                    rate.id = int.Parse(claimPass.Split(',')[0]);
                    rate.rate = int.Parse(claimPass.Split(',')[1]);
                }
                return rate;
            }
        }
        public void AfterInit()
        {
            var o= InfoList;
        }
    }

	public class UnlockUIInfo
	{
		public  string BtnPath;
		public  string MarkingIcon;
		public  string MarkingName;

	}
}
