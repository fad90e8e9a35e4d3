/*
 * Holds the three resource amounts chosen for a ship build and, whenever one changes, previews
 * which ship types that mix can yield. Each setter call picks one BuildPackConfig at random,
 * weighted, from the packs whose good, fuel and steel ranges all contain the amounts. RenderPOL
 * then turns that pack's ship weights into per-type percentages for DockBuildNumUI. Which weights
 * are used depends on chooseShipValue, a level that Enter fetches from the server while it is
 * still 0 and that Exit resets to 0.
 */
using UnityEngine;
using System.Collections.Generic;
using NetProto.Proto;
using NetProto.Api;
using Game.Config;
using UnityEngine.UI;
using NetProto;

public class DockBuildNumController : Controller
{
    private CampMediator iMediator;
    /// <summary>
    /// Starting amounts are 50 each; the public setters below rerun CheckBuild on every change.
    /// </summary>
    private int goodNum = 50;
    private int fuelNum = 50;
    private int steelNum = 50;
    /// <summary>
    /// A value of 0 means not yet fetched: Enter requests it then, and Exit resets it so that the
    /// next Enter fetches it again.
    /// </summary>
    private byte chooseShipValue;
    private null_struct nullStruct = new null_struct();

    public DockBuildNumController()
         : base()
    { }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        iMediator = m as CampMediator;
        Game.UI.UIBase<DockBuildNumUI>.Instance.SetController(this);
        if (chooseShipValue == 0)
        {
            SendChooseShipValueReq();
        }
    }
    public override void Exit()
    {
        base.Exit();
        chooseShipValue = 0;
    }
    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetCore.Instance.RegisterHandler(ENetMsgId.get_warshiplevel_success_ack, GetChooseShipValueSuccess);
    }

    public int GoodNum
    {
        get { return goodNum; }
        set { goodNum = value; CheckBuild(); }
    }

    public int FuelNum
    {
        get { return fuelNum; }
        set { fuelNum = value; CheckBuild(); }
    }

    public int SteelNum
    {
        get { return steelNum; }
        set { steelNum = value; CheckBuild(); }
    }

    /// <summary>
    /// Setting this does not rerun CheckBuild, unlike the three amount setters.
    /// </summary>
    public byte ChooseShipValue
    {
        get { return chooseShipValue; }
        set { chooseShipValue = value; }
    }

    /// <summary>
    /// 请求玩家可造最好船的职阶等级
    /// </summary>
    public void SendChooseShipValueReq()
    {
        NetCore.Instance.Send(ENetMsgId.get_warshiplevel_req, nullStruct);
    }

    public object GetChooseShipValueSuccess(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        byte_id recvInfo = byte_id.UnPack(byteArray);
        chooseShipValue = recvInfo.id;
        return null;
    }

    /// <summary>
    /// Each call draws again at random, so calling it twice with the same amounts can preview
    /// different packs.
    /// </summary>
    public void CheckBuild()
    {
        int mPackId = GetPackId(goodNum, fuelNum, steelNum);
        RenderPOL(mPackId);
    }

    private int GetPackId(int good, int fuel, int steel)
    {
        int mPackId = 0;
        List<BuildPackConfig> curPackList = new List<BuildPackConfig>();
        List<IConfig> packList = Game.Config.DataCenter.Instance.GetConfigList<BuildPackConfig>();

        for (int i = 0; i < packList.Count; i++)
        {
            var config = packList[i] as BuildPackConfig;
            // These three pack ids never take part in range matching; 113 is used only as the
            // fallback below.
            if(config.id == 113 || config.id == 114 || config.id == 119 )
            {
                continue;
            }
            // Both bounds are inclusive; for example, good 50 matches a pack with GoodsDown 50 and
            // GoodsUp 100.
            bool goodin = good >= config.GoodsDown && good <= config.GoodsUp;
            bool fuelin = fuel >= config.FuelDown && fuel <= config.FuelUp;
            bool steellin = steel >= config.SteelDown && steel <= config.SteelUp;
            if (goodin)
            {
                if (fuelin)
                {
                    if (steellin)
                    {
                        curPackList.Add(config);
                    }
                }
            }
        }

        if (curPackList.Count == 0)
        {
            var config113 = Game.Config.DataCenter.Instance.GetConfigData<BuildPackConfig>(113);
            curPackList.Add(config113);
        }

        // The threshold comes from the first matched pack only but applies to all of them: a level
        // at or below it uses each pack's WeightList[0], and a level above it uses WeightList[1].
        int baseValue = int.Parse(curPackList[0].baseValue);
        int mTotalWeight = 0;
        List<int> weightList = new List<int>();

        for (int i = 0; i < curPackList.Count; i++)
        {
            if (chooseShipValue <= baseValue)
            {
                mTotalWeight += curPackList[i].WeightList[0];
                weightList.Add(curPackList[i].WeightList[0]);
            }
            else
            {
                mTotalWeight += curPackList[i].WeightList[1];
                weightList.Add(curPackList[i].WeightList[1]);
            }
        }
        // Random.Range with int arguments excludes the upper bound, so index runs from 1 to
        // mTotalWeight. For example, with weights 30 and 70, an index of 1 to 30 picks the first
        // pack and 31 to 100 picks the second. If the total is 0, no pack is picked and 0 is
        // returned.
        var index = UnityEngine.Random.Range(1, mTotalWeight + 1);
        int totalWeight = 0;
        for (int i = 0; i < weightList.Count; i++)
        {
            totalWeight += weightList[i];
            if (index <= totalWeight)
            {
                mPackId = curPackList[i].id;
                break;
            }
        }
        return mPackId;
    }


    /// <summary>
    /// Sums the pack's item weights per ship type, taken from WarshipConfig, and then converts each
    /// type's share of the total to a truncated percentage.
    /// </summary>
    private void RenderPOL(int packId)
    {
        Dictionary<byte, int> compositionDic = new Dictionary<byte, int>();

        BuildPackConfig config = Game.Config.DataCenter.Instance.GetConfigData<BuildPackConfig>(packId);
        int totalWeight = 0;
        for (int i = 0; i < config.PropweightList.Count; i++)
        {
            int mItemId = config.PropweightList[i].ItemId;
            int mItemWeight = config.PropweightList[i].ItemWeight;
            WarshipConfig shipConfig = Game.Config.DataCenter.Instance.GetConfigData<WarshipConfig>(mItemId);
            totalWeight = totalWeight + mItemWeight;
            if (!compositionDic.ContainsKey(shipConfig.type))
            {
                compositionDic.Add(shipConfig.type, mItemWeight);
            }
            else
            {
                compositionDic[shipConfig.type] = compositionDic[shipConfig.type] + mItemWeight;
            }
        }

        Dictionary<byte, int> percentDic = new Dictionary<byte, int>();
        // Only types 1 to 6 are reported, and truncation can leave the sum under 100; for example,
        // weights 1 and 2 give 33 and 66.
        for (byte i = 1; i <= 6; i++)
        {
            if (compositionDic.ContainsKey(i))
            {
                percentDic.Add(i, (int)(compositionDic[i] / (float)totalWeight * 100f));
            }
        }

        Game.UI.UIBase<DockBuildNumUI>.Instance.RenderShape(percentDic);
    }

    /// <summary>
    /// Delegates to CommonFunction and uses the DockBuildNumUI text table.
    /// </summary>
    public void GetShipTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.DockBuildNumUI, mText);
    }
}
