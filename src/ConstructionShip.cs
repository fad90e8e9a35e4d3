/*
 * Drives one construction ship to a building and away again through its base class's action steps.
 * Init registers the steps and spawns the model at a given position. MoveToTarget queues the full
 * sequence from appearing to working. ResetTarget plays the finish step at once and queues a move
 * to the new spot. Recycle queues finish and departure. CanDestory turns true once the base class
 * has deleted the model.
 */
using UnityEngine;

public class ConstructionShip : ConstructionShipAction
{
    private ulong targetBuildingId;

    public ConstructionShip()
    {
    }

    public ulong TargetBuildingId
    {
        get
        {
            return targetBuildingId;
        }
    }

    public bool CanDestory
    {
        get
        {
            return shipObj == null;
        }
    }

    public void Init(ulong targetBuildingId,Vector3 initPosition)
    {
        this.targetBuildingId = targetBuildingId;
        InitAction();
        InitShipObj(initPosition);
    }

    public void MoveToTarget(Vector3 targetPosition)
    {
        this.targetPosition = targetPosition;
        ClearDecision();
        AddDecision((int)EnumConstructionShipAction.Appear);
        AddDecision((int)EnumConstructionShipAction.Start);
        AddDecision((int)EnumConstructionShipAction.Move);
        AddDecision((int)EnumConstructionShipAction.Ready);
        AddDecision((int)EnumConstructionShipAction.Work);
    }

    public void ResetTarget(Vector3 targetPosition)
    {
        this.targetPosition = targetPosition;
        ClearDecision();
        // Starts finish directly, bypassing the decision queue that was just cleared.
        ChangeAction((int)EnumConstructionShipAction.Finish);
        AddDecision((int)EnumConstructionShipAction.Move);
        AddDecision((int)EnumConstructionShipAction.Ready);
        AddDecision((int)EnumConstructionShipAction.Work);
    }

    public void Recycle()
    {
        ClearDecision();
        // Forcing both flags true makes DecisionFinish and DecisionOver pass even if the ship
        // never reached the ready or start steps.
        isReady = true;
        isStart = true;
        AddDecision((int)EnumConstructionShipAction.Finish);
        AddDecision((int)EnumConstructionShipAction.Over);
    }

    public void ClearTrail()
    {
        RenderTrail[] arrTrail = shipObj.GetComponentsInChildren<RenderTrail>();
        foreach (RenderTrail item in arrTrail)
        {
            item.enabled = false;
            item.enabled = true;
        }
    }
}
