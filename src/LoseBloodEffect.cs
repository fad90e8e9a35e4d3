/*
 * Holds inspector-set transforms, a flag and a float, but defines no behaviour.
 */
using UnityEngine;

/// <summary>
/// 扣血效果
/// </summary>
public class LoseBloodEffect : MonoBehaviour
{
    public Transform trans;
    public Transform HideTrans;
    public bool isShowBlood;

    float detalTime;
}
