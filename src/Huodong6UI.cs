/*
 * Shows one activity's reward rows, each claimed by spending an amount of a resource item, along
 * with the user's current balance and the activity dates. OpenAction's closure stores the activity
 * id, mounts the panel and shows it. OnVisible then loads that id's config, hooks the controller
 * callbacks and builds the rows in InitUI. Rows are cloned from a template and named by index, and
 * both click handlers read that name back from the pressed object's grandparent to index the
 * config and status lists. DrawReward sends a claim request, and the controller's refresh
 * callback, ChangeRewardDrawStatus, marks the clicked row drawn and rebuilds the rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Summoner;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Huodong6UI : UIBase<Huodong6UI> {
  /// <summary>
  /// Caches the widgets of one row. Every path below must exist under the row, or dereferencing the
  /// null Find result throws.
  /// </summary>
  public class Huodong6Item {
    public GameObject CellBg;
    public Image iconBg;
    public Image icon;
    public Image iconRole;
    public Text num;
    public GameObject stars;
    public Text Day;
    public Image yingzhangImage;
    public Text YZFYText;
    public Image buttonImg;
    public Text buttonText;
    public UIButtonScaleOrColor button;
    public Image DrawedStatus;
    public GameObject IconBgInfo;
    public GameObject typeGO;
    public Image typeImage;
    public Image airTypeImage;

    public List<Image> starList = new List<Image>();

    public Huodong6Item(Transform obj) {
      CellBg = obj.Find("CellBg").gameObject;
      IconBgInfo = obj.Find("CellBg/IconBgInfo").gameObject;
      iconBg = obj.Find("CellBg/IconBgInfo/iconBg").GetComponent<Image>();
      icon = obj.Find("CellBg/IconBgInfo/fittingIcon").GetComponent<Image>();
      iconRole = obj.Find("CellBg/IconBgInfo/iconRoleMask/iconRole")
                     .GetComponent<Image>();
      num = obj.Find("CellBg/IconBgInfo/num").GetComponent<Text>();
      Day = obj.Find("CellBg/Day_Text/Day").GetComponent<Text>();
      yingzhangImage = obj.Find("CellBg/yinzhangfeiyong/yinzhang")
                           .GetComponent<Image>();
      YZFYText = obj.Find("CellBg/yinzhangfeiyong/yinzhangshuliang")
                     .GetComponent<Text>();
      buttonImg = obj.Find("CellBg/Button").GetComponent<Image>();
      button = obj.Find("CellBg/Button").GetComponent<UIButtonScaleOrColor>();
      buttonText = obj.Find("CellBg/Button/Text").GetComponent<Text>();
      DrawedStatus = obj.Find("CellBg/DrawedStatus").GetComponent<Image>();
      stars = obj.Find("CellBg/IconBgInfo/stars").gameObject;
      typeGO = obj.transform.Find("CellBg/IconBgInfo/T").gameObject;
      typeImage = obj.transform.Find("CellBg/IconBgInfo/T/num")
                      .GetComponent<Image>();

      airTypeImage = obj.transform.Find("CellBg/IconBgInfo/airtypeBg/airtype")
                         .GetComponent<Image>();
      // Stars are collected in child order, one Image per child.
      for (int i = 0; i < stars.transform.childCount; i++) {
        Image tempButton =
            stars.transform.GetChild(i).GetComponent<Image>();
        starList.Add(tempButton);
      }
    }
  }

  private GameObject contentGrid;
  private ActivityTypeConfig mConfig;

  public Text yinzhangshuText;
  public Image gotoButton;
  private Text timeText;
  private RawImage bgImage;
  private Image yinzhangImage;

  /// <summary>
  /// Holds a drawn flag per row from the controller; entry i belongs to the row named i and to
  /// entry i of the config's item and reward lists.
  /// </summary>
  private List<ActivityFramUIController.DrawStatus> statusList;
  /// <summary>
  /// Row index of the last claim click, read back by ChangeRewardDrawStatus.
  /// </summary>
  private int currentBtn = 0;
  private ActivityFramUIController controller;

  /// <summary>
  /// Starts at 6 and is replaced by OpenUI before the panel is shown.
  /// </summary>
  private int activityId = 6;

  List<Huodong6Item> SevenItemList = new List<Huodong6Item>();

  protected override string ComponentPath {
    get { return "Huodong6UI"; }
  }

  public override string ComponentName { get { return "Huodong6UI"; } }

  public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }

  /// <summary>
  /// The config must load first because InitUI and RefreshUI both read mConfig.
  /// </summary>
  protected override void OnVisible() {
    this.mConfig =
        DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
    // RefreshActivity rebuilds the rows after a claim, while receiveActivityInfo only refreshes
    // the frame's red dot.
    this.controller.RefreshActivity = this.ChangeRewardDrawStatus;
    this.controller.receiveActivityInfo = this.RefreshUIReceive;
    InitUI();
    RefreshUI();
  }
  protected override void OnDisVisible() {}

  public override void SetController(Controller c) {
    this.controller = c as ActivityFramUIController;
  }

  protected override void OnLoad() {
    var root = thisTransform;
    SevenItemList.Clear();
    contentGrid = GetUIObject(root, "Table/ContentGrid");

    bgImage = GetUIObject(root, "BgBottom/Image").GetComponent<RawImage>();
    yinzhangshuText =
        GetUIObject(root, "yinzhangshu/Text").GetComponent<Text>();
    yinzhangImage = GetUIObject(root, "yinzhangshu/Image").GetComponent<Image>();
    gotoButton = GetUIObject(root, "Button").GetComponent<Image>();
    timeText = GetUIObject("Text").GetComponent<Text>();
    PointerEventTrigger.Get(gotoButton.gameObject).onClick = Gototask;
  }

  protected override void OnUnLoad() {}

  /// <summary>
  /// activityId is set before SetVisible(true) because becoming visible runs OnVisible, which loads
  /// the config for this id.
  /// </summary>
  public void OpenUI(Transform form, int id) {
    UnityEngine.Debug.Log("活动6");
    this.activityId = id;
    SetVisible(true);
    thisTransform.SetParent(form);
  }

  private void RefreshUI() {
    // Loaded synchronously from the config's activityBg path each time the panel becomes visible.
    this.bgImage.texture =
        AssetManager.LoadTextureSync(this.mConfig.activityBg);
  }

  public Action<int> OpenAction(Transform form) {
    return (id) => {
      OpenUI(form, id);
      var rect = thisTransform.GetComponent<RectTransform>();

      rect.offsetMax = Vector3.zero;
      rect.offsetMin = Vector3.zero;
      thisTransform.localScale = new Vector3(1f, 1f, 1f);
    };
  }

  public Action CloseAction(Transform form) {
    return () => {
      SetVisible(false);
      thisTransform.SetParent(form);
    };
  }

  private void SetTime() {
  TranslationConfig zhuanhua =
      DataCenter.Instance.GetConfigData<TranslationConfig>(78385);

    // Nothing is written if the translation, the label or the config's date entries are missing.
    if (zhuanhua == null || timeText == null ||
        this.mConfig.ActiveDataItemList.Count <= 0) {
      return;
    }
      CultureInfo CI = System.Globalization.CultureInfo.CurrentCulture;
    // Only the first date entry is used, formatted as short dates in the current culture.
    string startTime = this.mConfig.ActiveDataItemList[0].startTime.ToShortDateString();
    string endTime = this.mConfig.ActiveDataItemList[0].endTime.ToShortDateString();
    zhuanhua.SetText(timeText, startTime, endTime);
  }

  public void InitUI() {
    // Server data is fetched only to check that it exists; without it or the config, the rows are
    // left as they are.
    ActivityTypeConfig config = this.mConfig;
    NetProto.Proto.activity serverData =
        ActivityFramUIController.GetActivityInfo(this.activityId);
    {
      statusList = ActivityFramUIController.GetActivityDrawStatusList(
          this.activityId);
    }
    if (config != null && serverData != null) {
      SetTime();
      // The grid always holds the "Temp" template. Rows are cloned as needed for the current
      // status list, reused when already there, and extra rows are hidden.
      creatTemp(statusList.Count);
      SevenItemList.Clear();
      UnityEngine.Debug.Log("个数1：：：" + statusList.Count);
      UnityEngine.Debug.Log("个数2：：：" + mConfig.ItemList.Count);
      UnityEngine.Debug.Log("个数3：：：" + mConfig.RewardInfoList.Count);

      TranslationConfig shuliang =
          DataCenter.Instance.GetConfigData<TranslationConfig>(78381);
      TranslationConfig yzfy =
          DataCenter.Instance.GetConfigData<TranslationConfig>(78383);
      TranslationConfig wancheng =
          DataCenter.Instance.GetConfigData<TranslationConfig>(78386);
      TranslationConfig lingqu2 =
          DataCenter.Instance.GetConfigData<TranslationConfig>(76814);
      TranslationConfig wancheng2 =
          DataCenter.Instance.GetConfigData<TranslationConfig>(76815);
      TranslationConfig weiwanc2 =
          DataCenter.Instance.GetConfigData<TranslationConfig>(76816);
        TranslationConfig yinzhangshu =
            DataCenter.Instance.GetConfigData<TranslationConfig>(78384);
        // The loop runs over the shorter of the status list and ItemList. RewardInfoList is
        // indexed by the same i, so it needs at least as many entries.
        for (int i = 0; i < statusList.Count; i++) {
        if (i >= mConfig.ItemList.Count) {
          break;
        }
        // The first condition of row i names the cost: ParamId is the resource item's id as a
        // string, and ParamNum is the amount.
        List<ActivityTypeConfig.QItem3> tiaojian =
            mConfig.RewardInfoList[i];
        int userNum =
            UserManager.Instance.GetResouceAmount(uint.Parse(tiaojian[0].ParamId));
        if (yinzhangshu != null) {
                // The top balance label is rewritten on each pass, so it ends up showing the
                // resource of the last row built.
                yinzhangshu.SetText(yinzhangshuText,
                    UserManager.Instance.GetResouceAmount(
                        uint.Parse(tiaojian[0].ParamId)).ToString());
          }
        Debug.Log(statusList[0].activityId + "__" + statusList[0].index + "__" +
                  statusList[0].status);
        // Relies on creatTemp having named the rows "0", "1" and so on.
        Transform btnNode = contentGrid.transform.Find(i.ToString());
        Huodong6Item node = new Huodong6Item(btnNode);
        // The list is rebuilt on every call, so SevenItemList[i] wraps row i.
        SevenItemList.Add(node);

        CommonFunction.SetItemTransform(SevenItemList[i].IconBgInfo.transform,
                                  mConfig.ItemList[i][0].itemid);


        if (yzfy != null) {
          yzfy.SetText(node.YZFYText,
                       tiaojian[0].ParamNum.ToString());
        }
        ItemConfig itemConfig =
            DataCenter.Instance.GetConfigData<ItemConfig>(int.Parse(
                tiaojian[0].ParamId));
        // An icon value of the literal string "null" means no icon; otherwise the row's cost icon
        // and the top balance icon both take it.
        if (itemConfig != null && itemConfig.icon != "null") {
          node.yingzhangImage.sprite =
              AssetManager.FetchSpriteSync("material", itemConfig.icon);
            yinzhangImage.sprite =
                AssetManager.FetchSpriteSync("material", itemConfig.icon);
        }
        if (shuliang != null) {
                shuliang.SetText(SevenItemList[i].num,
                    mConfig.ItemList[i][0].itemQuantity.ToString());
            }
        Debug.Log("YZFYText:::" + node.YZFYText.text);
        // Clickability starts off and is turned back on only in the drawn branch and the
        // not-enough-balance branch. Take a cost of 30: a drawn row gets comm_btn_h and its drawn
        // mark. An undrawn row with 45 of the resource, or any undrawn row when RewardCondition is
        // "null", gets comm_btn_g and stays unclickable. An undrawn row with 20 gets comm_btn_b.
        node.button.noClickable = true;
        if (statusList[i].status == true) {
          if (wancheng != null && wancheng2 != null) {
            wancheng.SetText(node.buttonText,
                             lingqu2.text);
          }
          node.buttonImg.sprite =
              AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_h");
          node.DrawedStatus.gameObject.SetActive(true);
          node.button.noClickable = false;
        } else {
          node.DrawedStatus.gameObject.SetActive(false);
          if (mConfig.RewardCondition == "null") {
            if (wancheng != null && lingqu2 != null) {
              wancheng.SetText(node.buttonText,
                               wancheng2.text);
            }

            node.buttonImg.sprite =
                AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_g");
          } else {
            if (userNum >= tiaojian[0].ParamNum) {
              if (wancheng != null && lingqu2 != null) {
                wancheng.SetText(node.buttonText,
                                 wancheng2.text);
              }
              node.buttonImg.sprite =
                  AssetManager.FetchSpriteSync("OutCombat_all",
                                               "comm_btn_g");
            } else {
              node.button.noClickable = false;
              if (wancheng != null && weiwanc2 != null) {
                wancheng.SetText(node.buttonText,
                                 weiwanc2.text);
              }
              node.buttonImg.sprite =
                  AssetManager.FetchSpriteSync("OutCombat_all",
                                               "comm_btn_b");
            }
          }
        }
        // Pressing a row's icon shows its item tips and releasing it hides them; clicking the
        // row's button tries a claim.
        PointerEventTrigger.Get(SevenItemList[i].IconBgInfo).onDown =
            OnClickShowTips;
        PointerEventTrigger.Get(SevenItemList[i].IconBgInfo).onUp =
            OnClickCloseTips;
        PointerEventTrigger.Get(node.buttonImg.gameObject).onClick =
            DrawReward;
      }
    }
  }

  public void OnClickShowTips(PointerEventData data) {
    var _info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo(
        "UI_Click", "Ingame_Ship", null, null, null, false, false);
    EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, _info);
    // The pressed icon sits two levels below the row, so parent.parent is the row and its name is
    // the index. A press in row "3" shows tips for ItemList[3][0], 170 units above the icon.
    GameObject pressed = data.selectedObject;
    string temp = pressed.transform.parent.parent.name;
    int tempNum = int.Parse(temp);
    Vector3 pos =
        new Vector3(pressed.transform.localPosition.x,
                    pressed.transform.localPosition.y + 170f, 0f);
    UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(
        mConfig.ItemList[tempNum][0].itemid, pressed.transform.parent, pos);
  }

  public void OnClickCloseTips(PointerEventData data) {
    UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
  }

  public void ChangeRewardDrawStatus() {
    // Requests fresh activity info, then marks the row saved in currentBtn as drawn in the
    // controller's status list and rebuilds the rows from that list.
    this.controller.NET_GetActivityInfo(Convert.ToInt32(this.activityId));
    ActivityFramUIController.PS_NET_GetActivityInfo();
    var drawSttusList =
        ActivityFramUIController.GetActivityDrawStatusList(activityId);
    drawSttusList[this.currentBtn].status = true;
    this.InitUI();
  }

  public void RefreshUIReceive(NetProto.Proto.activity _serverdata) {
    // Only the red dot of this activity's tab is refreshed; the rows are not rebuilt here.
    UIBase<ActivityFramUI>.Instance.SetBtnRedPot(activityId);
  }

  public void Gototask(PointerEventData data) {
    UIManager.Instance.Forward(UIBase<TaskUI>.Instance);
    // Opens the task UI and switches it with BtnChange(5).
    UIBase<TaskUI>.Instance.BtnChange(5);
  }

  public void DrawReward(PointerEventData data) {
    // pointerPress is the button image, whose grandparent is the row, so the row's name gives the
    // index.
    GameObject pressed = data.pointerPress;
    string objname = pressed.transform.parent.parent.name;
    this.currentBtn = int.Parse(objname);
    // Rows already drawn send nothing.
    if (statusList[currentBtn].status) {
      return;
    }

    // Compares the displayed cost with the displayed balance, so both labels must hold plain
    // integers. With a cost of 30 and a balance of 20, no request is sent.
    if (int.Parse(SevenItemList[currentBtn].YZFYText.text) >
        int.Parse(yinzhangshuText.text)) {
      return;
    }
    var info = new activity_info();
    info.activityId = (uint)activityId;
    // The index is sent as a byte, so it only fits rows named 0 to 255.
    info.index = byte.Parse(objname);
    NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.receive_activity_req, info);
  }

  /// <summary>
  /// Makes sure rows 0 to count-1 exist and are shown, cloning the hidden "Temp" row where needed and
  /// naming each clone by its index, and hides rows beyond them. Those names are what
  /// Find and the click handlers rely on.
  /// </summary>
  private void creatTemp(int count) {
    // The grid must contain a child named "Temp", which every clone is made from.
    GameObject temp = contentGrid.transform.Find("Temp").gameObject;
    int i = 0;
    for (i = 0; i < count; i++) {
      Transform existing = contentGrid.transform.Find(i.ToString());
      if (existing != null) {
        existing.gameObject.SetActive(true);
        continue;
      }
      GameObject row = GameObject.Instantiate(temp);
      row.name = i.ToString();
      row.transform.SetParent(contentGrid.transform);
      row.SetActive(true);
      // Scale is reset to 1 after SetParent, because SetParent keeps the world transform by
      // default and so can change the local scale.
      row.transform.localScale = Vector3.one;
    }
    Transform extra;
    // Hides consecutive rows after count and stops at the first missing name. If rows 0 to 6 exist
    // and count is 5, rows 5 and 6 are hidden.
    while ((extra = contentGrid.transform.Find(i.ToString())) != null) {
      extra.gameObject.SetActive(false);
      i++;
    }
  }
}
