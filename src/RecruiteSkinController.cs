/*
 * Handles putting skins on ships from the recruit-skin screen. Enter registers the success handler
 * and Exit removes it, so the two calls must bracket the screen's use. SendReq sends the chosen
 * girl skin and ship skin for a set of ships, and the ack tells RecruiteSkinUI that the request
 * succeeded. This class does not derive from Controller and manages its own registration. It also
 * wraps CommonFunction and AssetManager calls that show a ship model and its star background, and
 * it filters a caller's ship profiles down to those that can take a given skin.
 */
using Game.Config;
using NetProto;
using NetProto.Api;
using Summoner;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 皮肤Controller
/// </summary>
public class RecruiteSkinController
{
    /// <summary>
    /// Reused result buffer for GetShipProfileList.
    /// </summary>
    private List<WarShipProfile> profileList = new List<WarShipProfile>();
    /// <summary>
    /// One message object reused by every SendReq call; its three fields are overwritten each time.
    /// </summary>
    private NetProto.Proto.ship_skin_info shipSkinInfo = new NetProto.Proto.ship_skin_info();

    public RecruiteSkinController()
    {

    }

    #region Override 重写核心方法
    public void Enter()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.wear_ship_skin_success_ack,Success);
    }

    public void Exit()
    {
        // Removes the handler that Enter added, using the same method group.
        NetCore.Instance.UnRegisterHandler(ENetMsgId.wear_ship_skin_success_ack, Success);
    }
    #endregion

    public void SendReq(ulong[] shipIds,int girlSkinId,int shipSkinId)
    {
        shipSkinInfo.shipid = shipIds;
        shipSkinInfo.girlskin = girlSkinId;
        shipSkinInfo.shipskin = shipSkinId;
        NetCore.Instance.Send(ENetMsgId.wear_ship_skin_req, shipSkinInfo);
    }

    /// <summary>
    /// The ack payload is not read; it only tells the UI that the request succeeded.
    /// </summary>
    public object Success(byte[] data)
    {
        RecruiteSkinUI.Instance.ReqSuccess();
        return null;
    }

    /// <summary>
    ///   设置背景颜色标记
    /// </summary>
    /// <param name="gradientScript"></param>
    /// <param name="starNum"></param>
    public void GetShipBGSpriteNameByStarts(Image gradientScript, int starNum)
    {
        // The sprite name is "colour" followed by the star count, so 4 stars loads colour4.
        string colorName = "colour" + starNum.ToString();
        gradientScript.sprite = AssetManager.LoadSpriteSync(colorName);
    }

    public Transform GetShipDetalModelParent()
    {
        return CommonFunction.GetShipDetalModelParent().transform;
    }

    public GameObject CreateShipModel(Transform parent, string path)
    {
        GameObject shipObj = CommonFunction.CreatShipMode(parent,path);
        return shipObj;
    }

    public Camera GetCamera() {
        return CommonFunction.RenderModelCamera();
    }

    public void DestroyShip(GameObject shipModel)
    {
        if(shipModel == null)
        {
            return;
        }

        // The name is read before the object is deleted, then used to unload the asset by that
        // name.
        string name = shipModel.name;

        if (shipModel != null)
        {
            AssetManager.DeleteAsset(shipModel);
        }

        AssetManager.Unload(name, false);
    }

    /// <summary>
    /// 获取角色列表
    /// </summary>
    /// <param name="girlSkinId"></param>
    /// <param name="shipSkinID"></param>
    /// <returns></returns>
    public List<WarShipProfile> GetShipProfileList(List<WarShipProfile> allProfile, int girlSkinId, int shipSkinID,EnumSkinType skinType)
    {
        // Clears and returns the same list on each call, so the next call changes an earlier
        // result.
        profileList.Clear();
        foreach (WarShipProfile item in allProfile)
        {
            switch (skinType)
            {
                // Girl keeps ships whose config lists girlSkinId, Ship keeps those listing
                // shipSkinID, and GiftBox keeps only those listing both; any other skin type adds
                // nothing.
                case EnumSkinType.Girl:
                    List<int> skinList = item.warshipConfig.GirlSkinList;
                    if (skinList.Contains(girlSkinId))
                    {
                        profileList.Add(item);
                    }
                    break;
                case EnumSkinType.Ship:
                    List<int> shipSkinList = item.warshipConfig.ShipSkinList;
                    if (shipSkinList.Contains(shipSkinID))
                    {
                        profileList.Add(item);
                    }
                    break;
                case EnumSkinType.GiftBox:
                    List<int> skinList1 = item.warshipConfig.GirlSkinList;
                    List<int> shipSkinList1 = item.warshipConfig.ShipSkinList;
                    if (skinList1.Contains(girlSkinId) && shipSkinList1.Contains(shipSkinID))
                    {
                        profileList.Add(item);
                    }
                    break;
            }           
        }
        return profileList;
    }
}
