/*
 * Animation and movement steps for the construction ship, registered with the base class's
 * decision loop. Each step pairs a decision check with begin, run and optional end handlers. The
 * flags isAppear, isStart and isReady record which opening steps have played, so finished steps
 * are skipped and finish and over only run after their matching opening. Moving follows a
 * speed-based DOTween path and ends when the local position reaches the target. After the over
 * step the model gets a disappear effect and is deleted 0.8 seconds later, which sets shipObj back
 * to null.
 */
using UnityEngine;
using System.Collections;
using Game.UnitAction;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using Manager;

public class ConstructionShipAction : UnitActionBase
{
    protected enum EnumConstructionShipAction
    {
        Appear = 0,
        Start = 1,
        Move = 2,
        Ready = 3,
        Work = 4,
        Finish = 5,
        Over = 6,
    }

    private string kShipPrefabName = "construction_ship_03"; //构筑舰名称
    private float kShipSpeed = 3f; //构筑舰速度
    protected GameObject shipObj;
    private Animation animation;
    private GameObject trailObj;
    private GameObject workEffectObj1;
    private GameObject workEffectObj2;

    protected bool isAppear;
    protected bool isStart;
    protected bool isReady;
    private string workName;

    protected Vector3 targetPosition;
    private TweenerCore<Vector3, Path, PathOptions> tweenerCore;

    public ConstructionShipAction()
    {
    }

    protected void InitShipObj(Vector3 initPosition)
    {
        // This guard stops a repeated Init from loading a second model while one exists.
        if (shipObj == null)
        {
            Transform modelRootTrans = GameObject.Find("CampRoot").transform.Find("SceneRoot/MapNode/BuildNode");
            string modelName = kShipPrefabName;
            shipObj = Summoner.AssetManager.LoadGameObjectPooledSync(modelName, true);
            shipObj.transform.SetParent(modelRootTrans);
            shipObj.transform.localRotation = Quaternion.identity;
            shipObj.transform.localScale = Vector3.one;
            shipObj.transform.localPosition = initPosition;
            shipObj.name = "construction_ship_03";
            animation = shipObj.GetComponent<Animation>();
            trailObj = shipObj.transform.Find("effect/ship_track_bb").gameObject;
            workEffectObj1 = shipObj.transform.Find("effect/FX_Working_01").gameObject;
            workEffectObj2 = shipObj.transform.Find("effect/FX_Working_02").gameObject;
            // The trail starts hidden, and only BeginMove shows it.
            trailObj.SetActive(false);
        }
    }

    protected void InitAction()
    {
        AddAction((int)EnumConstructionShipAction.Appear, DecisionAppear, BeginAppear, RunAppear, null);
        AddAction((int)EnumConstructionShipAction.Start, DecisionStart, BeginStart, RunStart, null);
        AddAction((int)EnumConstructionShipAction.Move, DecisionMove, BeginMove, RunMove, EndMove);
        AddAction((int)EnumConstructionShipAction.Ready, DecisionReady, BeginReady, RunReady, null);
        AddAction((int)EnumConstructionShipAction.Work, DecisionWork, BeginWork, RunWork, EndWork);
        AddAction((int)EnumConstructionShipAction.Finish, DecisionFinish, BeginFinish, RunFinish, null);
        AddAction((int)EnumConstructionShipAction.Over, DecisionOver, BeginOver, RunOver, EndOver);
    }

    private string GetShipPrefabPath()
    {
        if (kShipPrefabName.Contains("_"))
        {
            return kShipPrefabName.Substring(0, kShipPrefabName.IndexOf('_')) + "/" + kShipPrefabName;
        }
        else
        {
            return kShipPrefabName + "/" + kShipPrefabName;
        }
    }

    #region Appear
    private bool DecisionAppear()
    {
        return !isAppear;
    }

    /// <summary>
    /// Adds ShipBornEffectBehaviour only if it is missing. RunAppear keeps the step running as long
    /// as that component is on the model.
    /// </summary>
    private void BeginAppear()
    {
        isAppear = true;

        GameObject model = shipObj.transform.Find(kShipPrefabName).gameObject;
        ShipBornEffectBehaviour effectBehaviour = model.GetComponent<ShipBornEffectBehaviour>();
        if (effectBehaviour == null)
        {
            model.AddComponent<ShipBornEffectBehaviour>();
        }
    }

    private bool RunAppear()
    {
        GameObject model = shipObj.transform.Find(kShipPrefabName).gameObject;
        ShipBornEffectBehaviour effectBehaviour = model.GetComponent<ShipBornEffectBehaviour>();
        if (effectBehaviour != null)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region Start
    private bool DecisionStart()
    {
        return !isStart;
    }
    private void BeginStart()
    {
        isStart = true;
        animation.Play("start_1");
    }
    /// <summary>
    /// The step lasts while the start_1 clip is playing.
    /// </summary>
    private bool RunStart()
    {
        return animation.IsPlaying("start_1");
    }
    #endregion
    #region Move
    /// <summary>
    /// Move is chosen whenever the ship is away from the target, and RunMove ends it as soon as the
    /// ship arrives.
    /// </summary>
    private bool DecisionMove()
    {
        return !IsArrive();
    }

    private void BeginMove()
    {
        trailObj.SetActive(true);
        Vector3[] wayPointArray = GetWayPointArray();

        // The tween is speed-based, so kShipSpeed 3 means 3 units per second rather than a
        // 3-second duration.
        tweenerCore = shipObj.transform.DOPath(wayPointArray, kShipSpeed, PathType.CatmullRom)
                  .SetSpeedBased(true)
                  .SetLookAt(0, Vector3.forward);
    }

    private bool RunMove()
    {
        return !IsArrive();
    }

    private void EndMove()
    {
        tweenerCore.SetLookAt(shipObj.transform.position + new Vector3(0, 0, 5));
        trailObj.SetActive(false);
    }
    #endregion
    #region Ready
    private bool DecisionReady()
    {
        return !isReady;
    }
    private void BeginReady()
    {
        isReady = true;
        animation.Play("ready_2");
    }
    private bool RunReady()
    {
        return animation.IsPlaying("ready_2");
    }
    #endregion
    #region Work
    private bool DecisionWork()
    {
        // Work is chosen only once the ship sits on the target.
        return IsArrive();
    }
    private void BeginWork()
    {
        // The int overload of Range excludes its maximum, so number is 1 or 2. It picks one of two
        // clips together with its matching effect.
        int number = UnityEngine.Random.Range(1, 3);
        workEffectObj1.SetActive(number == 1);
        workEffectObj2.SetActive(number == 2);

        workName = (number == 1 ? "work_01" : "work_02");
        animation.Play(workName);
    }
    private bool RunWork()
    {
        AnimationState state = animation[workName];
        // Stays running while the clip's time is below its length.
        return state.time < state.length;
    }
    private void EndWork()
    {
        workEffectObj1.SetActive(false);
        workEffectObj2.SetActive(false);
    }
    #endregion
    #region Finish
    private bool DecisionFinish()
    {
        // Finish needs isReady, and BeginFinish clears it, so finish runs once for each ready.
        return isReady;
    }
    private void BeginFinish()
    {
        animation.Play("finish_3");
        isReady = false;
    }
    private bool RunFinish()
    {
        return animation.IsPlaying("finish_3");
    }
    #endregion
    #region Over
    private bool DecisionOver()
    {
        // Over needs isStart, and BeginOver clears it.
        return isStart;
    }
    private void BeginOver()
    {
        isStart = false;
        animation.Play("over_4");
        
    }
    private bool RunOver()
    {
        return animation.IsPlaying("over_4");
    }
    private void EndOver()
    {
        // Clearing isAppear lets the appear step play again after a later InitShipObj.
        isAppear = false;
        trailObj.SetActive(false);
        
        GameObject model = shipObj.transform.Find(kShipPrefabName).gameObject;
        ShipBornEffectBehaviour effectBehaviour = model.GetComponent<ShipBornEffectBehaviour>();
        if (effectBehaviour != null)
        {
            UnityEngine.Object.Destroy(effectBehaviour);
        }
        
        // A fresh behaviour with disAppear set replaces any leftover one.
        effectBehaviour = model.AddComponent<ShipBornEffectBehaviour>();
        effectBehaviour.disAppear = true;

        // Runs on the shared CoroutineManager, because this class is not a MonoBehaviour and
        // cannot start coroutines itself.
        CoroutineManager.Instance.StartCoroutine(DelayRecycleModel());
    }

    private IEnumerator DelayRecycleModel()
    {
        yield return StaticCoroutine.WaitForSecond(0.8f);
        {
            if (shipObj != null)
            {
                shipObj.name = kShipPrefabName;
                Summoner.AssetManager.DeleteAsset(shipObj);
                shipObj = null;
            }
        }
    }

    #endregion
    private bool IsArrive()
    {
        // Unity's Vector3 == allows only a tiny tolerance, so arrival needs the tween to end on
        // the target.
        return shipObj.transform.localPosition == targetPosition;
    }

    /// <summary>
    /// Builds a four-point CatmullRom path: the start, an offset near the start, an offset near the
    /// target, and the target. Each offset point is 5 back on z and shifted 5 on x toward the other
    /// end. For example, ship (0,0,0) and target (20,0,10) give (5,0,-5) and (15,0,5).
    /// </summary>
    private Vector3[] GetWayPointArray()
    {
        Vector3 shipPosition = shipObj.transform.localPosition;
        Vector3 n1 = shipPosition;
        n1.z = n1.z - 5;
        if (shipPosition.x < targetPosition.x)
        {
            n1.x = n1.x + 5;
        }
        else
        {
            n1.x = n1.x - 5;
        }

        Vector3 n2 = targetPosition;
        n2.z = n2.z - 5;
        if (targetPosition.x < shipPosition.x)
        {
            n2.x = n2.x + 5;
        }
        else
        {
            n2.x = n2.x - 5;
        }

        List<Vector3> wayPointList = new List<Vector3>();
        wayPointList.Add(shipPosition);
        wayPointList.Add(n1);
        wayPointList.Add(n2);
        wayPointList.Add(targetPosition);
        return wayPointList.ToArray();
    }
}
