/*
 * Turns one level's architecture and coordinate columns into a fresh list of building profiles
 * each time GetBuildingList is called; nothing is cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Newtonsoft.Json;

namespace Game.Config
{
    public class LevelBuildingConfig : IConfig
    {
        public int id;

        public string architecture;

        public string coordinate;

        private SizeData[] positions;

        public int Key
        {
            get { return id; }
        }

        public List<BuildingProfile> GetBuildingList()
        {
            int[] tids = JsonMapper.ToObject<int[]>(architecture.Replace("\"", string.Empty));
            string temp = coordinate.Replace("\"", string.Empty);
            // Coordinates are split on commas, so each position pairs with the type id at the same
            // index and must use a colon between x and y.
            string[] coordinates = temp.Split(',');

            List<BuildingProfile> list = new List<BuildingProfile>();
            for (int i = 0; i < tids.Length; ++i)
            {
                NetProto.Proto.construction_info info = new NetProto.Proto.construction_info();
                // Ids are numbered from 10000 by position, so the third building gets 10002.
                info.constructionId = (uint)(10000 + i);
				info.constructionTid = (ushort)tids[i];
                // The first and last characters of each token are dropped, so a token [3:4] gives
                // X 3 and Y 4.
                string platePostions = coordinates[i].Substring(1, coordinates[i].Length - 2);
                string[] xy= platePostions.Split(':');
				info.constructionX = UInt16.Parse(xy[0]);
				info.constructionY = UInt16.Parse(xy[1]);
                TempBuildingProfile prifile = new TempBuildingProfile(info);
                prifile.CurrentHp = prifile.MaxHp;//新手关卡自定义建筑就显示满血
                list.Add(prifile);
            }

            return list;
        }
    }
}
