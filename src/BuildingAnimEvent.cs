/*
 * Relays Unity animation events from the object it sits on to the TransportShip last stored in
 * curShp.
 */
using UnityEngine;


public class BuildingAnimEvent : MonoBehaviour
{
    private TransportShip curShp;

    /// <summary>
    /// Puts the event at the clip's length, so Unity calls functionName on this object once the
    /// clip finishes playing.
    /// </summary>
    public void AddAnimEndEvent(TransportShip thisShip, Animation anim, string clipName, string functionName)
    {
        curShp = thisShip;

        AnimationEvent animEvt = new AnimationEvent();
        animEvt.time = anim[clipName].clip.length;
        animEvt.functionName = functionName;

        anim[clipName].clip.AddEvent(animEvt);
    }



    public void MoveToTargetShip()
    {
        curShp.MoveToTargetShip();
    }

    public void EndUnLoad()
    {
        curShp.EndUnLoad();
    }

    public void SetTransShip(TransportShip mShip)
    {
        curShp = mShip;
    }

    public void TransportFadeOutFinished()
    {
        curShp.TransportSihpFadeEndEvent();
    }
}
