/*
 * Serves the collection screen of ship persons. Enter stores the camp mediator and binds this
 * controller to the UI. Icon and text requests are passed to the mediator, and the other methods
 * count or filter ShipCollectionConfig lists by page, ship type and rarity. Each filter writes
 * into its own reused list field, so the result of one filter can be passed into another without
 * the second clearing the first. The mediator-backed methods need Enter to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using NetProto;
using NetProto.Api;
using Game.UI;
using UnityEngine.UI;
using Game.Config;

public class IllustratedPersonController : Controller
{
    /// <summary>
    /// Set only by the as-cast in Enter. It stays null before Enter, or when the mediator is not a
    /// CampMediator, and then the three delegating methods throw a NullReferenceException.
    /// </summary>
    CampMediator imediator;
    /// <summary>
    /// The page, ship-type and rarity filters each have their own buffer, so
    /// GetShipListByShipType(GetShipListByPageType(all, p), types) works. Passing a filter's own
    /// result back into that same filter clears the input before it is read, so the result is
    /// empty.
    /// </summary>
    private List<ShipCollectionConfig> tempPageTyptList = new List<ShipCollectionConfig>();
    private List<ShipCollectionConfig> tempShipTyptList = new List<ShipCollectionConfig>();
    private List<ShipCollectionConfig> tempRarityTyptList = new List<ShipCollectionConfig>();
    public IllustratedPersonController()
    {

    }

    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
        imediator = mediator as CampMediator;
        UIBase<IllustratedPersonUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
    }

    /// <summary>
    /// 已拥有该类型的船
    /// </summary>
    /// <param name="shipId"></param>
    /// <returns></returns>
    public bool IsOwnShip(int shipId)
    {
        bool isOwn = false;
        // The id is cast to uint to match the dictionary key, so a negative id turns into a large
        // unsigned value and is not found.
        if (Singleton<UserManager>.Instance.OwnShipIdDic.ContainsKey((uint)shipId))
            isOwn = true;
        return isOwn;
    }

    /// <summary>
    /// 设置船只星级对应的背景Icon
    /// </summary>
    public void GetShipBGSpriteNameByStarts(Image image, int starNum)
    {
        imediator.GetShipBGSpriteNameByStarts(image, starNum);
    }

    /// <summary>
    /// 船的名称
    /// </summary>
    public void SetShipTypeText(EnumCollectShipType type, Text mText)
    {
        imediator.SetCollShipTypeText(type, UITextIDEnum.IllustratedHandbookUI, mText);
    }

    /// <summary>
    /// 星级
    /// </summary>
    public void SetRarityTypeText(EnumCollectRarityType type, Text txt)
    {
        imediator.SetCollectRarityTypeText(type, UITextIDEnum.IllustratedHandbookUI, txt);
    }

    /// <summary>
    /// 已解锁数量
    /// </summary>
    /// <param name="allList"></param>
    /// <param name="curType"></param>
    /// <returns></returns>
    public int GetOpenShipList(List<ShipCollectionConfig> allList, EnumPersonType curType)
    {
        int openNum = 0;
        for (int i = 0; i < allList.Count; i++)
        {
            if (allList[i] == null)
            {
                continue;
            }
            // Both conditions must hold. An open entry on another page, or a closed entry on this
            // page, is not counted.
            if (allList[i].open == true && allList[i].Page == curType)
            {
                openNum++;
            }
        }
        return openNum;
    }

    /// <summary>
    /// 拥有的船的数量
    /// </summary>
    /// <param name="curType"></param>
    /// <returns></returns>
    public int GetOwnShipNumByPersonType(EnumPersonType curType)
    {
        int ownShipNum = 0;
        // The collection config is looked up by each owned ship's id field, not by the dictionary
        // key. Owned ships with no ShipCollectionConfig are skipped, so the count can be lower
        // than the number of owned ships.
        Dictionary<uint, OwnShipInfo> ownShips = Singleton<UserManager>.Instance.OwnShipIdDic;
        var enu = ownShips.GetEnumerator();
        while (enu.MoveNext())
        {
            ShipCollectionConfig config = DataCenter.Instance.GetConfigData<ShipCollectionConfig>(enu.Current.Value.id);
            if (config == null)
            {
                continue;
            }
            if (config.Page == curType)
            {
                ownShipNum++;
            }
        }
        // Disposes the enumerator that was taken out by hand, because this is a while loop and not
        // a foreach that would dispose it itself.
        enu.Dispose();
        return ownShipNum;
    }

    /// <summary>
    /// Skips null entries. Returns a shared list that is cleared on the next call.
    /// </summary>
    public List<ShipCollectionConfig> GetShipListByPageType(List<ShipCollectionConfig> allList, EnumPersonType personType)
    {
        tempPageTyptList.Clear();
        for (int i = 0; i < allList.Count; i++)
        {
            if (allList[i] == null)
            {
                continue;
            }
            if (allList[i].Page == personType)
            {
                tempPageTyptList.Add(allList[i]);
            }
        }
        return tempPageTyptList;
    }

    /// <summary>
    /// With "All" selected, every non-null entry passes. Otherwise each selected type adds matching
    /// configs, and Submarine adds none. A config matching two selections would be added twice.
    /// </summary>
    public List<ShipCollectionConfig> GetShipListByShipType(List<ShipCollectionConfig> allList, List<EnumCollectShipType> shipTypes)
    {
        tempShipTyptList.Clear();
        int index = 0;
        bool IsHaveAll = IsAllInShipTypes(shipTypes, out index);
        for (int i = 0; i < allList.Count; i++)
        {
            if (allList[i] == null)
            {
                continue;
            }
            ShipCollectionConfig config = allList[i];
            // When All is selected, every other selected type is ignored, and the list comes back
            // as all non-null entries in their original order.
            if (IsHaveAll)
            {
                tempShipTyptList.Add(config);
            }
            else
            {
                for (int j = 0; j < shipTypes.Count; j++)
                {
                    // Collection categories map to ShipType values: Destroyer to Quzhu, Cruiser to
                    // Qingzhu or Zhongzhu, Battleship to Zhanlie, AircraftCarrier to Zhanghang or
                    // Qinghang. With the selections [Cruiser, Battleship], a Zhongzhu config is
                    // added once, through Cruiser.
                    switch (shipTypes[j])
                    {
                        case EnumCollectShipType.Destroyer:
                            if (config.shipType == (int)ShipType.Quzhu)
                            {
                                tempShipTyptList.Add(config);
                            }
                            break;
                        case EnumCollectShipType.Cruiser:
                            if (config.shipType == (int)ShipType.Qingzhu || config.shipType == (int)ShipType.Zhongzhu)
                            {
                                tempShipTyptList.Add(config);
                            }
                            break;
                        case EnumCollectShipType.Battleship:
                            if (config.shipType == (int)ShipType.Zhanlie)
                            {
                                tempShipTyptList.Add(config);
                            }
                            break;
                        case EnumCollectShipType.AircraftCarrier:
                            if (config.shipType == (int)ShipType.Zhanghang || config.shipType == (int)ShipType.Qinghang)
                            {
                                tempShipTyptList.Add(config);
                            }
                            break;
                        case EnumCollectShipType.Submarine:
                            break;
                    }
                }
            }
        }
        return tempShipTyptList;
    }

    /// <summary>
    /// All in the selection acts as "all". Star n matches rarity value n - 1. Null entries are
    /// not skipped here, unlike the other filters.
    /// </summary>
    public List<ShipCollectionConfig> GetShipListByRarityType(List<ShipCollectionConfig> allList, List<EnumCollectRarityType> rarityTypes)
    {
        tempRarityTyptList.Clear();
        int index = 0;
        bool IsHaveAll = IsAllInRarityTypes(rarityTypes, out index);
        for (int i = 0; i < allList.Count; i++)
        {
            // When All is selected, null entries are copied into the result. Otherwise reading
            // star on a null entry throws.
            ShipCollectionConfig config = allList[i];
            if (IsHaveAll)
            {
                tempRarityTyptList.Add(config);
            }
            else
            {
                for (int j = 0; j < rarityTypes.Count; j++)
                {
                    // Rarity values are zero-based against stars: a 3-star config matches the
                    // rarity enum value 2. Each selection is checked, so results keep the order of
                    // allList, not the order of the selections.
                    if (config.star - 1 == (int)rarityTypes[j])
                    {
                        tempRarityTyptList.Add(config);
                    }
                }
            }
        }
        return tempRarityTyptList;
    }

    /// <summary>
    /// index is the position of the first All, or 0 when none is found.
    /// </summary>
    public bool IsAllInRarityTypes(List<EnumCollectRarityType> rarityTypes, out int index)
    {
        index = 0;
        // The scan stops at the first All, so later duplicates do not change the index.
        for (int i = 0; i < rarityTypes.Count; i++)
        {
            if (rarityTypes[i] == EnumCollectRarityType.All)
            {
                index = i;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// index is the position of the first All, or 0 when none is found.
    /// </summary>
    public bool IsAllInShipTypes(List<EnumCollectShipType> shipTypes, out int index)
    {
        index = 0;
        for (int i = 0; i < shipTypes.Count; i++)
        {
            if (shipTypes[i] == EnumCollectShipType.All)
            {
                index = i;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same linear search as IsAllInShipTypes, but for any given type. Because index is also 0 when
    /// nothing is found, callers must check the return value before using index.
    /// </summary>
    public bool CheckTypeExistInShipTypes(List<EnumCollectShipType> shipTypes, EnumCollectShipType curSelectType, out int index)
    {
        index = 0;
        for (int i = 0; i < shipTypes.Count; i++)
        {
            if (shipTypes[i] == curSelectType)
            {
                index = i;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rarity counterpart of CheckTypeExistInShipTypes. It returns the position of the first match,
    /// and index 0 is meaningful only when the method returns true.
    /// </summary>
    public bool CheckTypeExistInRarityTypes(List<EnumCollectRarityType> rarityTypes, EnumCollectRarityType curSelectType, out int index)
    {
        index = 0;
        for (int i = 0; i < rarityTypes.Count; i++)
        {
            if (rarityTypes[i] == curSelectType)
            {
                index = i;
                return true;
            }
        }
        return false;
    }
}
