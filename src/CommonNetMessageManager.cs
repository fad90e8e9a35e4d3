/*
 * Requests all building data from the server and handles the two possible replies. The constructor
 * registers the success and failure handlers with NetCore, so they are live as soon as this object
 * exists. SendBuildingInfoRequest sends the request with no body. On success, each entry is stored
 * in UserManager and may also raise a BulletTime event. On failure, a translated tip is shown.
 */
using UnityEngine;
using NetProto;
using NetProto.Api;
using NetProto.Proto;

public class CommonNetMessageManager : Singleton<CommonNetMessageManager>
{
	public CommonNetMessageManager()
	{
		NetProto.Singleton<NetCore>.Instance.RegisterHandler (ENetMsgId.get_construction_info_success_ack, GetBuildingInfoSucceedResponse);
		NetProto.Singleton<NetCore>.Instance.RegisterHandler (ENetMsgId.get_construction_info_failed_ack, GetBuildingInfoFailedResponse);
	}

	/// <summary>
	/// Sends the building information request.
	/// </summary>
	public void SendBuildingInfoRequest()
	{
		NetProto.Singleton<NetCore>.Instance.Send (ENetMsgId.get_construction_info_req, null);
	}

	//get buidling info
	object GetBuildingInfoSucceedResponse(byte[] data){
		UDebug.Log ("3333333333333333333");

		ByteArray byteArray = new ByteArray (data);
		NetProto.Proto.all_construction_info response = NetProto.Proto.all_construction_info.UnPack (byteArray);

		// Each entry becomes a BuildingProfile and is added to UserManager before its type is
		// checked, so entries that raise an event are stored too.
		for (int i = 0; i < response.allconstrutionInof.Length; i++) {
			BuildingProfile building = new BuildingProfile (response.allconstrutionInof[i]); 

			Singleton<UserManager>.Instance.AddConstruction(building);

			if(building.BuildType == 15000)
			{
				UDebug.Log("15000");
				construction_info cs = building.Getconstruction_info ();
				// Guards against a null or empty array; the event fires only when the first end
				// time is above zero.
				if(cs.bulletendtimes != null && cs.bulletendtimes.Length >0 && cs.bulletendtimes[0] > 0)
				{
					Singleton<Game.Event.EventCenter>.Instance.SendEvent (Game.Event.EnumEventType.BulletTime, new Game.Event.GameEvent(cs, 0));
					UDebug.Log("发送:::" + cs.bulletendtimes[0]);
				}
			}
		}

		// Runs once, after the loop has added every construction.
		Singleton<UserManager>.Instance.RefreshAllShipMaxHp ();

		return null;
	}

	//get buidling info failed
	object GetBuildingInfoFailedResponse(byte[] data){
		ByteArray byteArray = new ByteArray (data);
		NetProto.Proto.error_index response = NetProto.Proto.error_index.UnPack (byteArray);

		string tip = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<Game.Config.TranslationConfig> (50206).text;
		Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(tip,1);

		return null;
	}
}
