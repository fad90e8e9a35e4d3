/*
 * Spins the transform about its local z axis in LateUpdate while SwitchPlay is on, positive for
 * Left and negative for Right. When RoateNum is positive, degrees turned are summed; past RoateNum
 * full turns the spin stops and ReceiveFunction is sent to ReceiveTarge. OnPlay, OnStop and
 * OnReset let other code drive it, and OnReset needs the angle Start records.
 */
using UnityEngine;

/// <summary>
/// 物体旋转
/// </summary>
[AddComponentMenu("Custom/PAutoRotation")]
public class PAutoRotation : MonoBehaviour {

    /// <summary>
    /// 旋转方向
    /// </summary>
    public enum DIRECTION
    {
        Left,
        Right,
    }
    /// <summary>
    /// 旋转圈数
    /// 0 -》一直旋转
    /// 1 -》 转一圈停止
    /// N -》 转N圈之后停止
    /// </summary>
    public float RoateNum;
    /// <summary>
    /// 旋转开关
    /// </summary>
    public bool SwitchPlay = true;
    /// <summary>
    /// 旋转方向
    /// </summary>
    public DIRECTION DirRotate = DIRECTION.Right;
    /// <summary>
    /// 旋转速度
    /// </summary>
    public float Vectory = 1;

    public GameObject ReceiveTarge;

    public string ReceiveFunction;

    protected Transform mTran;

    /// <summary>
    /// Degrees turned in the current run; it returns to zero only when the turn count is reached,
    /// so OnStop then OnPlay continues the same count.
    /// </summary>
    private float mRotateAngle = 0;

    protected Vector3 mLocalAngle = Vector3.zero;

    void Start()
    {
        mTran = transform;
        mLocalAngle = mTran.localEulerAngles;
    }

    void LateUpdate()
    {
        try
        {
            if (SwitchPlay)
            {
                // Vectory is seconds per full turn: with Vectory 2 and a 0.02 s frame the step is
                // 0.02 * 180 = 3.6 degrees.
                float nangle = Time.deltaTime * (360.0f / Vectory);
                mRotateAngle += nangle;
                if (DirRotate == DIRECTION.Left)
                {
                    mTran.Rotate(0, 0, nangle);
                }
                else
                {
                    mTran.Rotate(0, 0, -nangle);
                }
                //是否旋转圈数 > 0
                if (RoateNum > 0 && mRotateAngle > (RoateNum * 360))
                {
                    // With RoateNum 1 this runs on the first frame the total passes 360; clearing
                    // the total lets a later OnPlay turn RoateNum times again.
                    mRotateAngle = 0;
                    SwitchPlay = false;
                    if (ReceiveTarge != null)
                    {
                        // DontRequireReceiver avoids an error when the target has no such method.
                        ReceiveTarge.SendMessage(ReceiveFunction, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            UDebug.LogWarning("Catch:" + ex.Data);
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void OnReset()
    {
        // Only the angle is restored; SwitchPlay and the turn total keep their values.
        mTran.localEulerAngles = mLocalAngle;
    }

    /// <summary>
    /// 播放
    /// </summary>
    public void OnPlay()
    {
        SwitchPlay = true;
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void OnStop()
    {
        SwitchPlay = false;
    }
}
