/*
 * Stores three ushort counters and returns 0 for any index past the end of the array.
 */
using NetProto;
using UnityEngine;

public class SciamachyData
{
    public ushort[] SciamachyNum;

    public SciamachyData()
    {
        SciamachyNum = new ushort[3];
    }

    public int GetSciamachyNum(int index)
    {
        if (index >= SciamachyNum.Length)
        {
            return 0;
        }
        return SciamachyNum[index];
    }
}
