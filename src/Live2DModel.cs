/*
 * Represents one spine character placed at a dormitory point. Create loads the shared "Spin"
 * prefab under the point, sizes and places its shadow from the figure config, and listens for the
 * shared SpineAnimState event. RefreshSpine chooses a skeleton path and applies it. The event
 * listener reapplies that same path, and Destroy unloads it, destroys the object and removes the
 * listener. Idle and IEEffectAnim are helpers for callers to attach to spine completion and to a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.UI;
using NetProto;
using Spine.Unity;
using Game.Event;
using Game.Config;
using Spine;

public class Live2DModel
{
    public ulong warShipId;
    public int warShipTId;
    public int posId;
    public string _lastAnimName = string.Empty;
    /// <summary>
    /// Empty until RefreshSpine sets it; read again by the event listener and by Destroy.
    /// </summary>
    private string _skeletonPath = string.Empty;

    public GameObject root;
    public SkeletonAnimation skeletonAnimation;
    public GameObject hud;
    public GameObject shadow;
    public GameObject effect;
    /// <summary>
    /// IEEffectAnim clears this to null when it finishes.
    /// </summary>
    public IEnumerator effectAnim;

    public void Create(ulong warShipId, int warShipTId, GameObject parentGO)
    {
        this.warShipId = warShipId;
        this.warShipTId = warShipTId;
        root = Summoner.AssetManager.LoadGameObjectSync("Spin");
        skeletonAnimation = root.GetComponent<SkeletonAnimation>();
        effect = root.transform.Find("effect").gameObject;
        shadow = root.transform.Find("Shadow").gameObject;
        root.transform.parent = parentGO.transform;
        root.transform.localPosition = Vector3.zero;
        root.transform.localEulerAngles = Vector3.zero;
        root.transform.localScale = Vector3.one;

        WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(warShipTId);
        ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipConfig.figureId);
        // The shadow takes its size and offset from the figure config; z is fixed at 0.03.
        shadow.transform.localScale = new Vector3(shipFigureConfig.scaleX, shipFigureConfig.scaleY, 1.0f);
        shadow.transform.localPosition = new Vector3(shipFigureConfig.spineX, shipFigureConfig.spineY, 0.03f);

        // Every model registers its own listener for the shared event.
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SpineAnimState, OnSetSpineAnimState);
    }

    public void RefreshSpine(ulong id, int tid)
    {
        // Miscellaneous config entry 31 supplies an item id; a tid equal to it takes the first
        // branch below.
        int miscId = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(31).itemId;
        bool isCompensation = miscId == tid;
        WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(tid);
        WarShipProfile shipProfile = UserManager.Instance.GetShipData(id);
        ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipConfig.figureId);
        bool isIcon = tid == UserManager.Instance.IconId;
        // First branch uses SkillPathList[1]. Second, for the icon ship or a ship without a
        // profile, uses the head skin: SkillPathList[0] when HeadSkinId is 0, otherwise the skin's
        // first SpineResList entry. Third uses the profile's SpinePath. A missing or empty skin
        // config leaves the previous path unchanged.
        if (isCompensation)
        {
            _skeletonPath = shipFigureConfig.SkillPathList[1];
        }
        else if (isIcon || shipProfile == null)
        {
            //头像spine存储在spineResList中
            if (UserManager.Instance.HeadSkinId == 0)
            {
                _skeletonPath = shipFigureConfig.SkillPathList[0];
            }
            else
            {
                var config = DataCenter.Instance.GetConfigData<GirlSkinConfig>(UserManager.Instance.HeadSkinId);
                if (config != null && config.SpineResList.Count > 0)
                {
                    _skeletonPath = config.SpineResList[0];
                }
            }
        }
        else
        {
            if(shipProfile != null)
            {
                _skeletonPath = shipProfile.SpinePath;
            }
        }

        // Applies the chosen path even when it is unchanged or still empty.
        Util.ChangeSkillSpineAni(skeletonAnimation, _skeletonPath, shipFigureConfig.mvpFigure);
    }

    private void OnSetSpineAnimState(GameEvent obj)
    {
        // The event payload is ignored; the figure is found again from warShipTId, not from the
        // tid last given to RefreshSpine.
        WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(warShipTId);
        ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipConfig.figureId);
        Util.ChangeSkillSpineAni(skeletonAnimation, _skeletonPath, shipFigureConfig.mvpFigure);
    }


    public void Destroy()
    {
        if (skeletonAnimation != null)
        {
            var iconWarShipTid = (int)UserManager.Instance.IconId;
            WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(warShipTId);
            ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipConfig.figureId);
            // Unloads the skeleton path that RefreshSpine applied.
            string paths = _skeletonPath;
            // Skips the unload when RefreshSpine never set a path.
            if (!string.IsNullOrEmpty(paths))
            {
                Summoner.AssetManager.Unload(paths);
            }
        }

        if (root != null)
        {
            GameObject.Destroy(root);
            root = null;
        }

        // Unregisters this model's own listener for the shared event.
        if (Singleton<EventCenter>.Instance.ContainEvent(EnumEventType.SpineAnimState))
        {
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SpineAnimState, OnSetSpineAnimState);
        }
    }

    /// <summary>
    /// Meant to be added to state.Complete. It switches track 0 to a looping "idle" and removes
    /// itself, so it runs once per attachment.
    /// </summary>
    public void Idle(TrackEntry trackEntry)
    {
        skeletonAnimation.state.SetAnimation(0, "idle", true);
        skeletonAnimation.state.Complete -= Idle;
    }

    /// <summary>
    /// Must run as a coroutine on some MonoBehaviour. It shows the effect for three seconds, then
    /// hides it.
    /// </summary>
    public IEnumerator IEEffectAnim()
    {
        effect.SetActive(true);
        yield return new WaitForSeconds(3);
        effect.SetActive(false);
        effectAnim = null;
    }
}
