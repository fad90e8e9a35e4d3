/*
 * Holds star results for levels and reads each level's unlock state from a bit mask; StarLevel is
 * the per-level record.
 */
using System.Collections.Generic;
using Game.Config;

public class LevelData
{
    //关卡信息<章节Id，关卡信息>
    private Dictionary<int, StarLevel> m_DicStar = new Dictionary<int, StarLevel>();

    //获取每章关卡信息
    public int GetLevletFinshNum(int chapteid, int levelid, int star)
    {
        // Looks up the entry by levelid and returns its star count, or 0 when there is no entry.
        int levelFinshNum = 0;
        if (m_DicStar.ContainsKey(levelid))
        {
            levelFinshNum = m_DicStar[levelid].star;
        }
        return levelFinshNum;
    }
    //获取关卡解锁状态
    public bool GetPointUnLock(int data, int pointid)
    {
        // The last two digits of pointid pick the bit. Example: pointid 103 gives position 3 and
        // mask 4, so data 5 (binary 101) returns true. For position 0 the shift count -1 becomes
        // 31, and the test then never passes.
        int levelPos = pointid % 100;
        bool unlock = false;
        if ((data & (1 << (levelPos - 1))) > 0)
        {
            unlock = true;
        }
        return unlock;
    }

    /// <summary>
    /// 清空数据Dictionary
    /// </summary>
    public void Clear()
    {
        m_DicStar.Clear();
    }
}

public class StarLevel
{
    //关卡Id
    public int id;
    //星级
    public int star;
    //关卡状态是否锁住1：未解锁  0:解锁 (当前关卡不会解锁)
    public int Islock = 1;
    //是否选择(用于list)
    public int IsSelet;
    //是否解锁
    public bool LevelUnLock;
}
