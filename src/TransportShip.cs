/*
 * Animates one transport ship carrying resources from a producing building to a receiving one.
 * Init loads a pooled ship at the building's stop point, adds a box for money, oil or steel, and
 * picks a target. After a random delay of 2.5 to 3 seconds, OnUpdate plays the display and loading
 * animations. The loading clip's end event calls MoveToTargetShip, after which OnUpdate moves and
 * steers the ship until it is within minDis of the target. StartUnLoad then plays the unload clip,
 * whose end event calls EndUnLoad to fade the ship out, and the fade's end leads to DelayDisplay,
 * which recycles the ship and calls Init again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using Manager;

public class TransportShip
{
    private string transShipName = "transport_ship";
    float minDis = 2.0f;
    float moveSpeed = 2.0f;

    BuildingProfile curBuilding;
    BuildingProfile targetBuilding;
    Transform curTrans;
    Transform targetTrans;
    GameObject resourceBoxObj;
    GameObject transportObj;
    Animation transportAnim;
    Animator transportAnimtor;
    Animation curBuildAnim;
    Animation targetAnim;
    Animation resBoxAnim;
    GameObject effectObj;
    private bool startMove;
    private float moveTime = 0;
    private bool isRes = false;

    /// <summary>
    /// Countdown in seconds before loading starts; OnUpdate acts on it only at the frame it crosses
    /// zero.
    /// </summary>
    private float resStartTime;

    public void Init(BuildingProfile mBuilding)
    {
        curBuilding = mBuilding;
        curTrans = curBuilding.UnitController.UnitTransform;

        // Without a building transform nothing is created, and OnUpdate returns early for this
        // ship.
        if (curTrans == null)
            return;

        CreatTransportShip();
        SetMoveTargetBuilding();

        // Each ship draws its own float delay, so ships at different buildings start loading at
        // different times.
        resStartTime = UnityEngine.Random.RandomRange(2.5f, 3f);
    }


    public void OnUpdate()
    {
        if (curTrans == null)
            return;

        // The countdown fires once: after it reaches zero, this branch is skipped until Init sets
        // it again.
        if (resStartTime > 0)
        {
            resStartTime -= Time.deltaTime;
            if (resStartTime <= 0)
            {
                PlayCreatTransportAnim();
            }
        }

        if (!startMove || targetTrans == null || transportObj == null)
            return;

        // While moving, the ship advances along its own forward axis at 3 units per second, and
        // rotate changes where forward points.
        transportObj.transform.Translate(Vector3.forward * 3f * Time.deltaTime, Space.Self);

        float dis = Vector3.Distance(targetTrans.position, transportObj.transform.position);
        rotate(Time.deltaTime);
        // StartUnLoad clears startMove, so arrival is handled once per trip.
        if (dis < minDis)
        {
            StartUnLoad();
        }
    }

    float m_fCurrentRotate = 0;
    /// <summary>
    /// If the ship already faces the target within about 8 degrees (dot product above 0.99), the
    /// turn rate eases towards 0. Otherwise the sign of the cross product's y picks a target rate
    /// of -30 or +30, and the rate also eases towards 0 in the same frame.
    /// </summary>
    public void rotate(float dt)
    {
        if (targetTrans == null)
        {
            return;
        }
        //指向目标的单位向量
        Vector3 v1 = (targetTrans.position - transportObj.transform.position);
        v1.Normalize();




        if (Vector3.Dot(v1, transportObj.transform.forward) > 0.99f)
        {
            rotateImp(0, dt);
            return;
        }

        if (Vector3.Cross(v1, transportObj.transform.forward).y > 0)
        {
            rotateImp(-30, dt);
        }
        else
        {
            rotateImp(30, dt);
        }
        rotateImp(0, dt);
    }

    private void rotateImp(float rotateValue, float dt)
    {
        // The rate eases towards the requested value by dt*1.2, then the ship turns by rate times
        // dt about its up axis. From 0 towards 30 with dt 0.02, the rate becomes 0.72 and the turn
        // is 0.0144 degrees.
        m_fCurrentRotate = Mathf.Lerp(m_fCurrentRotate, rotateValue, dt * 1.2f);
        transportObj.transform.Rotate(Vector3.up, m_fCurrentRotate * dt);
    }

    public void Recycle()
    {
        RecycleTransportShip();
    }


    private void PlayCreatTransportAnim()
    {
        if (transportAnimtor)
            transportAnimtor.Play("Transport_Ship_Display");

        // The building plays export only if one of its characteristics contains res, which
        // SetMoveTargetBuilding checks.
        if (curBuildAnim && isRes)
            curBuildAnim.Play("export");

        if (resBoxAnim)
        {
            resBoxAnim.Play("loading");

            var animEvt = resBoxAnim.GetComponent<BuildingAnimEvent>();
            if (animEvt == null) animEvt = resBoxAnim.gameObject.AddComponent<BuildingAnimEvent>();
            // The end event calls MoveToTargetShip on the relay component, which forwards it to
            // this ship.
            animEvt.AddAnimEndEvent(this, resBoxAnim, "loading", "MoveToTargetShip");
        }
    }
    private void CreatTransportShip()
    {
        curTrans = curBuilding.UnitController.UnitTransform;
        // The animated model is the child whose name matches the building transform's own name.
        curBuildAnim = curTrans.Find(curTrans.name).GetComponent<Animation>();

        transportObj = Summoner.AssetManager.LoadGameObjectPooledSync(transShipName);

        var point = curTrans.Find(string.Format("{0}/centre/stop", curTrans.name));
        effectObj = transportObj.transform.Find("effect").gameObject;
        effectObj.SetActive(false);

        if (point)
        {
            transportObj.transform.position = point.position;
            transportObj.transform.rotation = point.transform.rotation;
        }

        transportObj.name = transShipName;
        transportAnim = transportObj.GetComponent<Animation>();
        transportAnimtor = transportObj.GetComponent<Animator>();

        string resName = string.Empty;
        var resOutput = curBuilding.ResourceOutput;

        // Money, oil and steel map to the container, oil and steel box models. Any other item
        // leaves resName empty, and the ship carries no box.
        if (resOutput.ItemId == (int)EnumItemType.Money)
            resName = "container";
        else if (resOutput.ItemId == (int)EnumItemType.Oil)
            resName = "oil";
        else if (resOutput.ItemId == (int)EnumItemType.Steel)
            resName = "steel";

        if (resName != string.Empty)
        {
            resourceBoxObj = Summoner.AssetManager.LoadGameObjectPooledSync(resName);
            resourceBoxObj.name = resName;

            var resBoxPoint = transportObj.transform.Find("centre/Point001");
            resourceBoxObj.transform.SetParent(resBoxPoint);
            resourceBoxObj.transform.localPosition = Vector3.zero;
            resourceBoxObj.transform.localRotation = Quaternion.identity;
            resBoxAnim = resourceBoxObj.GetComponent<Animation>();
        }
    }

    private void SetMoveTargetBuilding()
    {
        // targetTrans is not cleared by recycling, so after the first trip the same target is
        // reused.
        if (targetTrans != null)
            return;


        for (int i = 0; i < curBuilding.Characteristic.Count; i++)
        {
            if (curBuilding.Characteristic[i].Contains("res"))
            {
                isRes = true;
                break;
            }
        }

        var constructionList = UserManager.Instance.GetConstructionList();
        bool isGetBuilding = false;
        var resOutput = curBuilding.ResourceOutput;
        BuildingProfile castle = null;

        // Finds the first receiver matching the output: type 10400 for money, 10600 for oil, 10800
        // for steel. If none exists, it falls back to the type 10100 building.
        for (int i = 0; i < constructionList.Count; i++)
        {
            if (constructionList[i].Type == 10100)
                castle = constructionList[i];

            if (resOutput.ItemId == (int)EnumItemType.Money && constructionList[i].Type == 10400)
                isGetBuilding = true;
            else if (resOutput.ItemId == (int)EnumItemType.Oil && constructionList[i].Type == 10600)
                isGetBuilding = true;
            else if (resOutput.ItemId == (int)EnumItemType.Steel && constructionList[i].Type == 10800)
                isGetBuilding = true;

            if (isGetBuilding)
            {
                SetTarget(constructionList[i]);
                break;
            }
        }

        if (!isGetBuilding && castle != null)
            SetTarget(castle);
    }

    private void SetTarget(BuildingProfile mBuild)
    {
        var trans = mBuild.UnitController.UnitTransform;
        targetTrans = trans.Find(string.Format("{0}/centre/stop", trans.name));
        targetBuilding = mBuild;
        targetAnim = trans.Find(trans.name).GetComponent<Animation>();
    }

    public void MoveToTargetShip()
    {
        if (curBuildAnim)
            curBuildAnim.Play("normalcy");

        effectObj.SetActive(true);
        startMove = true;
    }

    private void StartUnLoad()
    {
        // The receive and normalcy clips play only if the target's Animation has them.
        if ((targetAnim != null) && targetAnim["receive"] != null)
        {
            targetAnim.Play("receive");
        }

        if (resBoxAnim)
        {
            resBoxAnim.Play("uninstall");

            var animEvt = resBoxAnim.GetComponent<BuildingAnimEvent>();
            if (animEvt == null) animEvt = resBoxAnim.gameObject.AddComponent<BuildingAnimEvent>();
            animEvt.AddAnimEndEvent(this, resBoxAnim, "uninstall", "EndUnLoad");
        }
        startMove = false;
    }

    public void EndUnLoad()
    {
        if ((targetAnim != null) && targetAnim["normalcy"] != null)
        {
            targetAnim.Play("normalcy");
        }

        if (transportAnimtor)
            transportAnimtor.Play("Transport_Ship_FadeOut");

        var animEvt = transportAnimtor.GetComponent<BuildingAnimEvent>();
        if (animEvt == null) animEvt = transportAnimtor.gameObject.AddComponent<BuildingAnimEvent>();

        // Stores this ship on the Animator object's relay, so its TransportFadeOutFinished
        // forwards here.
        animEvt.SetTransShip(this);
    }

    /// <summary>
    /// 船淡出
    /// </summary>
    public void TransportSihpFadeEndEvent()
    {
        CoroutineManager.Instance.StartCoroutine(DelayDisplay());
    }

    IEnumerator DelayDisplay()
    {
        // A new trip from the same building starts about 3 seconds after the fade-out ends.
        yield return StaticCoroutine.WaitForSecond(1.5f);
        Recycle();
        yield return StaticCoroutine.WaitForSecond(1.5f);
        Init(curBuilding);
    }


    private void RecycleTransportShip()
    {
        if (resourceBoxObj)
            Summoner.AssetManager.DeleteAsset(resourceBoxObj);

        Summoner.AssetManager.DeleteAsset(transportObj);

        transportObj = null;
        startMove = false;
        transportAnim = null;
        resBoxAnim = null;
        curBuildAnim = null;
        effectObj = null;
        curTrans = null;
        targetBuilding = null;
    }
    /// <summary>
    /// 清除尾迹
    /// </summary>
    public void ClearTrail()
    {
        if (transportObj == null)
        {
            return;
        }
        foreach (var rt in transportObj.GetComponentsInChildren<RenderTrail>())
        {
            // Toggling each RenderTrail off and on reruns its disable and enable handlers, which
            // clears its trail.
            rt.enabled = false;
            rt.enabled = true;
        }
    }
}
