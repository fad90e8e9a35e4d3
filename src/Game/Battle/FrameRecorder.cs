/*
 * Holds what a battle replay needs, retreat and skill orders in separate lists plus the random
 * seed and spawn area, and is serialized to JSON with LitJson. GetOrderQueue merges both lists
 * back into one queue sorted by Index, the issue order assigned by FrameEventCenter.
 */
using System.Collections.Generic;

namespace Game.Battle
{
    public class FrameRecorder
    {
        public List<RetreatOrder> retreatOrderList = new List<RetreatOrder>();
        public List<SkillOrder> skillOrderList = new List<SkillOrder>();
        public int randomSeed;
        public byte spawnArea;

        public void AddOrder(IBattleOrder order)
        {
            // Orders of any other type are not stored.
            if(order is RetreatOrder)
            {
                retreatOrderList.Add((RetreatOrder)order);
            }
            else if(order is SkillOrder)
            {
                skillOrderList.Add((SkillOrder)order);
            }
        }

        public string Serialize()
        {
            // The spawn area is captured from RaidController at serialization time, not when
            // orders are added.
            spawnArea = RaidController.SpawnArea;
            return LitJson.JsonMapper.ToJson(this);
        }

        public Queue<IBattleOrder> GetOrderQueue()
        {
            List<IBattleOrder> list = new List<IBattleOrder>();
            int i;
            for(i = 0; i < retreatOrderList.Count; i++)
            {
                list.Add(retreatOrderList[i]);
            }
            for(i = 0; i < skillOrderList.Count; i++)
            {
                list.Add(skillOrderList[i]);
            }
            // Retreats with Index 2 and skills with Index 1 and 3 come out in the order 1, 2, 3.
            list.Sort((x, y) => x.Index.CompareTo(y.Index));
            Queue<IBattleOrder> queue = new Queue<IBattleOrder>();
            for (i = 0; i < list.Count;i++)
            {
                queue.Enqueue(list[i]);
            }
            return queue;
        }

        /// <summary>
        /// spawnArea keeps its value across Clear.
        /// </summary>
        public void Clear()
        {
            ClearList();
            randomSeed = 0;
        }

        void ClearList()
        {
            for (int i = 0; i < retreatOrderList.Count;i++)
            {
                retreatOrderList[i] = null;
            }
            retreatOrderList.Clear();
            for (int i = 0; i < skillOrderList.Count; i++)
            {
                skillOrderList[i] = null;
            }
            skillOrderList.Clear();
        }
    }
}
