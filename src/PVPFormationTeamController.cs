/*
 * Runs the arena team-formation screen. It turns the player's chosen ships into warship_config
 * lists and sends either a team-save request or a match request. Server replies update
 * UserManager, show a translated tip, or fill and open PvpSelectEnemyUI. Scrolling ship cards
 * cache their UI references in formationItemDataDic, keyed by realIndex, which Exit clears. Config
 * helpers filter unselected ships, catch duplicate pit numbers, map energy colors, and work out
 * activity or season bonus ships and scores. Enter must run before any method that forwards to
 * mediator.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using NetProto.Api;
using NetProto;
using NetProto.Proto;
using Game.Config;
using Game.UI;

public class PVPFormationTeamController : Controller
{

    /// <summary>
    /// Set in Enter with an as-cast, so it is null when the mediator passed in is not a
    /// CampMediator, and every forwarding method below then throws.
    /// </summary>
    private CampMediator mediator;
    /// <summary>
    /// Reused by every SendWarShipTeamReq call; only teamNo and warshipConfig are overwritten each
    /// time.
    /// </summary>
    private team_info teamInfo = new team_info();
    /// <summary>
    /// Scratch list shared by both send methods, which clear it first; ToArray gives each message
    /// its own array, so later clears do not change a sent team.
    /// </summary>
    private List<warship_config> shipList = new List<warship_config>();
    /// <summary>
    /// One cached card per realIndex from the scroll list, filled by OnInitItemFormation and
    /// emptied in Exit so the next Enter builds fresh entries.
    /// </summary>
    public Dictionary<int, FormationItemData> formationItemDataDic = new Dictionary<int, FormationItemData>();
    private entity_id shipId = new entity_id();
    /// <summary>
    /// GetNoFormationList returns this same instance every time, so a list a caller kept from an
    /// earlier call changes when the method runs again.
    /// </summary>
    private List<WarShipProfile> unSelectedFormationList = new List<WarShipProfile>();
    public int FormationItemNum
    {
        get
        {
            return formationItemDataDic.Count;
        }
    }




    public PVPFormationTeamController()
    {
    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        // Binds the formation UI singleton to this controller so its buttons reach the methods
        // below.
        UIBase<PVPFormationTeamUI>.Instance.SetController(this);
    }
    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        // Routes the team-save success and failure acks and the match success ack to the handlers
        // below; nothing here handles a match failure ack.
        NetCore.Instance.RegisterHandler(ENetMsgId.arena_team_success_ack, GetWarShipTeamSucceed);       //竞技场编队 阵型设置成功回调
        NetCore.Instance.RegisterHandler(ENetMsgId.arena_team_failed_ack, GetWarShipTeamFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.arena_match_success_ack, GetMatchSucceed);       //竞技场 匹配成功回调 
    }

    public override void Exit()
    {
        base.Exit();
        // Dropping the cached cards makes OnInitItemFormation build new ones on the next visit
        // rather than reuse references from the last one.
        formationItemDataDic.Clear();
    }

    public void ButtonClickAndLongPress(GameObject ga, CampMediator.OnButtonListener onLongPress)
    {
        mediator.ButtonClickAndLongPress(ga, onLongPress);
    }
    /// <summary>
    /// Each profile becomes one warship_config holding its InstanceId and PvpPitNum, in list order.
    /// Example: ships with pits 1 and 3 send a two-element array with positions 1 then 3. An empty
    /// list sends an empty team.
    /// </summary>
    public void SendWarShipTeamReq(byte teamNo, List<WarShipProfile> tempwarshipConfig)
    {
        shipList.Clear();
        for (int i = 0; i < tempwarshipConfig.Count; i++)
        {
            warship_config config = new warship_config();
            config.warshipId = tempwarshipConfig[i].InstanceId;
            config.position = tempwarshipConfig[i].PvpPitNum;
            shipList.Add(config);
        }
        teamInfo.teamNo = teamNo;
        teamInfo.warshipConfig = shipList.ToArray();
        NetCore.Instance.Send(ENetMsgId.arena_team_req, teamInfo);
    }
    /// <summary>
    /// Unpacks the team the server echoes back and stores it through AddFormation before telling
    /// the UI, so the UI can read the stored formation. The local teamInfo hides the field of the
    /// same name, which stays unchanged.
    /// </summary>
    public object GetWarShipTeamSucceed(byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        team_info teamInfo = team_info.UnPack(bt);
        UserManager.Instance.AddFormation(teamInfo);
        UIBase<PVPFormationTeamUI>.Instance.FormationSuccess();
        return null;
    }
    /// <summary>
    /// The error code is used as a TranslationConfig id, and that entry's text is shown as a tip.
    /// </summary>
    public object GetWarShipTeamFailed(byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        error_info error = error_info.UnPack(bt);
        TranslationConfig language = DataCenter.Instance.GetConfigData<TranslationConfig>(error.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(language.text, 1);
        return null;
    }
    /// <summary>
    /// Converts the ships the same way as SendWarShipTeamReq but into a fresh team_info. That team
    /// is wrapped with the difficulty (arenaType) and the client-side fight value in one match
    /// request.
    /// </summary>
    public void SendMatchReq(byte curHard, float fightvalue, byte teamNo, List<WarShipProfile> tempwarshipConfig)
    {
        shipList.Clear();
        for (int i = 0; i < tempwarshipConfig.Count; i++)
        {
            warship_config config = new warship_config();
            config.warshipId = tempwarshipConfig[i].InstanceId;
            config.position = tempwarshipConfig[i].PvpPitNum;
            shipList.Add(config);
        }
        team_info teamInfo = new team_info();
        teamInfo.teamNo = teamNo;
        teamInfo.warshipConfig = shipList.ToArray();
        arena_match_req_info arena_match = new arena_match_req_info();
        arena_match.arenaType = curHard;
        arena_match.clientCombatEffectiveness = fightvalue;
        arena_match.team = teamInfo;
        NetCore.Instance.Send(ENetMsgId.arena_match_req, arena_match);
    }
    /// <summary>
    /// Takes the current team, fight value, difficulty, victory count, player count and arena info
    /// from the formation UI singleton. It passes them with the decoded match info to
    /// PvpSelectEnemyUI, calling InitData before Forward so the screen opens already filled.
    /// </summary>
    public object GetMatchSucceed(byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        arena_match_info arena_info = arena_match_info.UnPack(bt);
        PVPFormationTeamUI formationUI = UIBase<PVPFormationTeamUI>.Instance;
        List<WarShipProfile> _selfTeam = formationUI.GetCurTeam(formationUI.CurTeamDic);
        float _selffightvalue = formationUI.CurFightValue;
        int curHardNo = formationUI.CurHard;
        int victorynum = formationUI.victoryNum;
        float peoplenum = formationUI.peopleNum;
        arena_basic_type_info arena_info1 = formationUI.CurAreanInfo;

        UIBase<PvpSelectEnemyUI>.Instance.InitData(arena_info1, _selfTeam, curHardNo, _selffightvalue, arena_info, victorynum, peoplenum);
        UIManager.Instance.Forward(UIBase<PvpSelectEnemyUI>.Instance);
        return null;
    }
    /// <summary>
    /// Decodes an error_index, not an error_info. A code with no translation entry is logged rather
    /// than shown.
    /// </summary>
    public object GetMatchiFailed(byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        error_index index = error_index.UnPack(bt);

        TranslationConfig language = DataCenter.Instance.GetConfigData<TranslationConfig>(index.code);
        if (language != null)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(language.text, 1);
        }
        else
        {
            UDebug.LogError("失败回调  id: "+index.code);
        }
        return null;


    }
    public void GetShipTypeText(ShipType type, Text mText)
    {
        CommonFunction.GetShipTypeText(type, UITextIDEnum.PVPFormationTeam, mText);
    }
    public TranslationConfig GetOrderTypeText(CardOrderType type)
    {
        return mediator.GetOrderTypeText(type);
    }
    public void GetShipBGSpriteNameByStarts(Image gradientScript, int starNum)
    {
        mediator.GetShipBGSpriteNameByStarts(gradientScript, starNum);
    }
    public int GetFightingCapacity(ulong id)
    {
        return UserManager.Instance.GetFightingCapacity(id);
    }
    /// <summary>
    /// Goes through every ship the user owns and keeps those whose InstanceId matches nothing in
    /// the selected list and whose ConfigId is not 0. The search is nested, so cost grows with
    /// owned times selected. Example: owned A, B, C with C having ConfigId 0, and B selected,
    /// returns [A].
    /// </summary>
    public List<WarShipProfile> GetNoFormationList(List<WarShipProfile> selectedFormationList)
    {
        List<WarShipProfile> noFormationList = UserManager.Instance.GetAllWarShipList();

        unSelectedFormationList.Clear();

        bool isSelected = false;

        for (int i = 0; i < noFormationList.Count; i++)
        {
            isSelected = false;
            for (int j = 0; j < selectedFormationList.Count; j++)
            {
                if (noFormationList[i].InstanceId == selectedFormationList[j].InstanceId)
                {
                    isSelected = true;
                    break;
                }
            }
            if (!isSelected && noFormationList[i].ConfigId != 0)
            {
                unSelectedFormationList.Add(noFormationList[i]);
            }
        }

        return unSelectedFormationList;
    }
    public void OnInitItemFormation(GameObject go, int dataIndex, int realIndex)
    {
        // Only builds a card when realIndex is above the current count. Example: empty cache and
        // realIndex 1 builds key 1; a second realIndex 1 reuses it; realIndex 2 builds key 2. Keys
        // must start at 1 and rise by one, or the indexer after this block throws
        // KeyNotFoundException for a key never added.
        if (realIndex > formationItemDataDic.Count)
        {
            FormationItemData itemform = new FormationItemData();
            // Every path below is relative to the list item. A missing child returns null, and the
            // GetComponent calls on it then throw NullReferenceException, so each path must exist
            // under the item.
            itemform.itemObj = GetUIObject(go, "kapai_button_item");
            GameObject starGroup = GetUIObject(go, "kapai_button_item/StarGroup");
            itemform.shipIconImg = GetUIObject(go, "kapai_button_item/shipImg").GetComponent<Image>();
            itemform.iconTypeImg = GetUIObject(go, "kapai_button_item/TypeImg").GetComponent<Image>();
            itemform.nameText = GetUIObject(go, "kapai_button_item/Name_bg/NameText").GetComponent<Text>();
            itemform.levelText = GetUIObject(go, "kapai_button_item/LevelText/LevelText").GetComponent<Text>();
            itemform.lockObj = GetUIObject(go, "kapai_button_item/LockImg");
            itemform.maskObj = GetUIObject(go, "kapai_button_item/MaskImg");
            itemform.hlObj = GetUIObject(go, "kapai_button_item/HLImg");
            itemform.shadowImg = GetUIObject(go, "kapai_button_item/ShadowImg").GetComponent<Image>();
            itemform.shipBGImg = GetUIObject(go, "kapai_button_item/BG").GetComponent<Image>();
            itemform.laderObj = GetUIObject(go, "kapai_button_item/LeaderImg");
            // The same BG Image component as shipBGImg, held under a second field.
            itemform.graientScript = GetUIObject(go, "kapai_button_item/BG").GetComponent<Image>();
            itemform.anim = itemform.itemObj.GetComponent<Animation>();
            itemform.canvasGroup = itemform.itemObj.GetComponent<CanvasGroup>();

            itemform.formationNumParent = GetUIObject(go, "kapai_button_item/Team");
            itemform.formationNumText = GetUIObject(go, "kapai_button_item/Team/Num").GetComponent<Text>();
            // Stores a copy of the number text's world position at creation time; later moves of
            // the text do not change it.
            itemform.formationNumPos = new Vector3(itemform.formationNumText.transform.position.x, itemform.formationNumText.transform.position.y, itemform.formationNumText.transform.position.z);
            itemform.formationDui = GetUIObject(go, "kapai_button_item/Team/dui").GetComponent<Image>();
            itemform.removeObj = GetUIObject(go, "remove");

            //能级
            itemform.Nuji = GetUIObject(go, "kapai_button_item/nuji");
            itemform.Qiangnuji = GetUIObject(go, "kapai_button_item/qiangnuji");
            itemform.Chaonuji = GetUIObject(go, "kapai_button_item/chaonuji");
            itemform.realIndex = realIndex;
            itemform.dataIndex = dataIndex;

            // Collects star1 to star6 under StarGroup, so starsList index 0 is star1.
            for (int i = 1; i <= 6; i++)
            {
                itemform.starsList.Add(GetUIObject(starGroup, "star" + i));
            }
            formationItemDataDic.Add(realIndex, itemform);
        }
        // Runs on every call because a recycled card is shown with new data, and its dataIndex
        // must follow the newest one.
        formationItemDataDic[realIndex].dataIndex = dataIndex;
    }
    /// <summary>
    /// 父物体节点位置
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject GetUIObject(GameObject parent, string path)
    {

        // Transform.Find treats the slash-separated string as a path of descendants from parent,
        // not a search of the whole hierarchy.
        Transform child = parent.transform.Find(path);
        GameObject go = child != null ? child.gameObject : null;
        if (go == null)
        {
            UDebug.LogWarning("find child obj is null ,path: " + path);
        }
        return go;
    }

    public Camera GetShipFormationCamer()
    {
        return mediator.GetShipFormationCamera();
    }
    public GameObject GetShipModelParent()
    {
        return mediator.GetShipModelParent();
    }

    /// <summary>
    /// Returns true at the first pit number already seen. Example: pits 1, 2, 1 return true on the
    /// third ship; an empty list returns false.
    /// </summary>
    public bool CheckSamePit(List<WarShipProfile> selecedWarShipList)
    {
        List<byte> warshipPets = new List<byte>();
        for (int i = 0; i < selecedWarShipList.Count; i++)
        {
            byte pit = selecedWarShipList[i].PvpPitNum;
            if (!warshipPets.Contains(pit))
            {
                warshipPets.Add(pit);
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Always returns two colors: an opaque main color and a same-hue color with alpha 89. Any
    /// value other than Green, Yellow or Red gets white in both.
    /// </summary>
    internal List<Color32> GetEnergyColor(EnergyPlanConfig.EnumEnergyColor colorful)
    {
        List<Color32> listColor = new List<Color32>();
        switch (colorful)
        {
            case EnergyPlanConfig.EnumEnergyColor.Green:
                listColor.Add(new Color32(90, 226, 68, 255));
                listColor.Add(new Color32(6, 255, 0, 89));
                break;
            case EnergyPlanConfig.EnumEnergyColor.Yellow:
                listColor.Add(new Color32(253, 209, 35, 255));
                listColor.Add(new Color32(255, 198, 0, 89));
                break;
            case EnergyPlanConfig.EnumEnergyColor.Red:
                listColor.Add(new Color32(241, 50, 50, 255));
                listColor.Add(new Color32(255, 0, 0, 89));
                break;
            default:
                listColor.Add(new Color32(255, 255, 255, 255));
                listColor.Add(new Color32(255, 255, 255, 89));
                break;
        }
        return listColor;
    }
    #region 活动
    /// <summary>
    /// 活动检查添加自己需要的船id
    /// </summary>
    /// <param name="Season"></param>
    /// <returns></returns>
    public List<int> GetAddRoleShipId(int Season)
    {
        List<int> warShipIdList = new List<int>();
        if (CheckActivityIsStart(8))
        {
            warShipIdList = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(8).WarshipId;
            return warShipIdList;
        }

       List<IConfig> seasonlist = DataCenter.Instance.GetConfigList<BounsShipConfig>();
        for (int i = 0; i < seasonlist.Count; i++)
        {
            BounsShipConfig config = (seasonlist[i] as BounsShipConfig);
            if (config.planId == Season)
            {
                warShipIdList.Add(config.shipId);
            }
        }

        return warShipIdList;
    }
    /// <summary>
    /// TryGetValue leaves result null when the key is missing, so callers get null after the
    /// warning is logged.
    /// </summary>
    public FormationItemData GetFormationItemData(int key)
    {
        FormationItemData result;
        if (!formationItemDataDic.TryGetValue(key, out result))
        {
            UDebug.LogWarning("GetFormationItemData failed ,key: " + key);
        }
        return result;
    }

    /// <summary>
    /// 添加船的分数
    /// </summary>
    /// <param name="Season"></param>
    /// <param name="warshipId"></param>
    /// <returns></returns>
    public float GetAddRoleShipId(int Season, int warshipId)
    {
        float value = 0;
        List<IConfig> Bouns = DataCenter.Instance.GetConfigList<BounsShipConfig>();
        List<int> shipid = new List<int>();
        if (CheckActivityIsStart(8))
        {
            shipid = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(8).WarshipId;
            for (int i = 0; i < shipid.Count; i++)
            {
                if (shipid[i] == warshipId)
                {
                    value = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(8).WarshipScore[i];
                }
            }
            return value;
        }
        for (int i = 0; i < Bouns.Count; i++)
        {
            BounsShipConfig config = (Bouns[i] as BounsShipConfig);
            if (config.planId == Season && config.shipId == warshipId)
            {
                value = config.bounsValue;
            }
        }
        return value;
    }
    /// <summary>
    /// 活动检查 船加分是否在活动期间
    /// </summary>
    /// <param name="activityId"></param>
    /// <returns></returns>
    public bool CheckActivityIsStart(int activityId)
    {
        ActivityTypeConfig player8 = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
        if (player8 != null && player8.ActiveDataItemList.Count>0)
        {
            long starttime = (TimeManager.Instance.GetTimeStamp(player8.ActiveDataItemList[0].startTime));
            long endtime = (TimeManager.Instance.GetTimeStamp(player8.ActiveDataItemList[0].endTime));
            long amison = (TimeManager.Instance.GetCurServerTimeStamp());
            if (amison >= starttime && amison < endtime)
            {
                return true;
            }
            return false;
        }
        return false;

    }
    #endregion
    /// <summary>
    /// Adds the highlight, animation, canvas group, team-number and remove references to the card
    /// fields that OnInitItemFormation fills through ItemObjBase.
    /// </summary>
    public class FormationItemData : ItemObjBase
    {
        public GameObject hlObj;
        public Animation anim;
        public CanvasGroup canvasGroup;
        public Text formationNumText;
        public Vector3 formationNumPos;
        public Image formationDui;
        public GameObject removeObj;
        public GameObject formationNumParent;
    }
}
