/*
 * Drives the sortie menu panel, which leads to the campaign, commission, simulation and arena
 * screens. OnLoad wires the click handlers, caches six DOTweenAnimations and filters the
 * function-unlock configs down to this panel's name. OnVisible replays the tweens and refreshes
 * the lock icons. Closing plays the tweens backwards, and the first tween's step-complete callback
 * checks the direction: after a backward run it hides the panel and restores CampUI, and after a
 * forward run it shows the close button. The first tween's start callback disables the dormitory
 * camera character on opening, and it is re-enabled once closing completes.
 */
using DG.Tweening;
using Game;
using Game.Config;
using Game.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SallyUI : UIBase<SallyUI>
{
  /// <summary>
  /// Assigned through SetController. UpdateFunctionBtn and the click handlers call it without a
  /// null check.
  /// </summary>
  private SallyController controller;
  private GameObject closeButton;
  /// <summary>
  /// Order matters: index 0 (the "Text" tween) is the only one whose callbacks drive the close
  /// button and the closing sequence.
  /// </summary>
  private List<DOTweenAnimation> tweenAnimationList = new List<DOTweenAnimation>();
  /// <summary>
  /// Holds only the FunctionOpenConfig entries whose interfaceType equals ComponentName, "SallyUI".
  /// </summary>
  private List<FunctionOpenConfig> openConfigList = new List<FunctionOpenConfig>();
  public override string ComponentName
  {
    get
    {
      return "SallyUI";
    }
  }

  public override EnumUIType ComponentType
  {
    get
    {
      return EnumUIType.Camp;
    }
  }

  protected override string ComponentPath
  {
    get
    {
      return "SallyUI";
    }
  }

  public override void SetController(Controller c)
  {
    this.controller = c as SallyController;
  }

  protected override void OnVisible()
  {
    // The close button stays hidden until the first tween finishes playing forward, so it cannot
    // be pressed during the opening animation.
    closeButton.SetActive(false);
    for (var index = 0; index < this.tweenAnimationList.Count; ++index)
      this.tweenAnimationList[index].DORestart(true);
    // When CampUI is hidden, it is shown behind this panel with isDisplayUIAndRole cleared first.
    if (!UIBase<CampUI>.Instance.IsVisible)
    {
      UIBase<CampUI>.Instance.isDisplayUIAndRole = false;
      UIBase<CampUI>.Instance.SetVisible(true, 0);
    }
    // Lock icons are refreshed on every show, so unlocks gained since the last opening appear.
    UpdateFunctionBtn();
  }

  protected override void OnDisVisible()
  {
    closeButton.SetActive(false);
    // Undoes the blur that Show turns on.
    UIManager.Instance.SetBlurActive(false, 0);
  }

  protected override void OnLoad()
  {
    EventTriggerListener.Get(GetUIObject("View/Campaign")).onClick = OnClickShowCampaignUI;
    EventTriggerListener.Get(GetUIObject("View/Commission")).onClick = OnClickShowCommissionUI;
    EventTriggerListener.Get(GetUIObject("View/Simulation")).onClick = OnClickShowSimulationUI;
    EventTriggerListener.Get(GetUIObject("View/Arena")).onClick = OnClickArena;
    this.closeButton = this.GetUIObject("CloseBtn");
    EventTriggerListener.Get(this.closeButton).onClick = this.OnClose;
    this.closeButton.SetActive(false);
    this.tweenAnimationList.Add(this.GetUIObject("Text").GetComponent<DOTweenAnimation>());
    this.tweenAnimationList.Add(this.GetUIObject("View").GetComponent<DOTweenAnimation>());
    this.tweenAnimationList.Add(this.GetUIObject("frame").GetComponent<DOTweenAnimation>());
    this.tweenAnimationList.Add(this.GetUIObject("up").GetComponent<DOTweenAnimation>());
    this.tweenAnimationList.Add(this.GetUIObject("down").GetComponent<DOTweenAnimation>());
    this.tweenAnimationList.Add(this.GetUIObject("img").GetComponent<DOTweenAnimation>());
    // Only the first tween's events are watched; the other five are restarted and reversed
    // alongside it.
    this.tweenAnimationList[0].onStepComplete.AddListener(new UnityEngine.Events.UnityAction(this.OnTweenAnimationStepComplete));
    // onStart may be null on the component, so it is created before the listener is added;
    // onStepComplete is used without this check.
    if (this.tweenAnimationList[0].onStart == null)
      this.tweenAnimationList[0].onStart = new UnityEngine.Events.UnityEvent();
    this.tweenAnimationList[0].onStart.AddListener(new UnityEngine.Events.UnityAction(this.OnTweenAnimationStart));
    // The filtering runs once per load, and OnUnLoad clears the list.
    this.GetFunctionOpenData();
  }

  protected override void OnUnLoad()
  {
    this.tweenAnimationList.Clear();
    this.openConfigList.Clear();
  }

  public void Show()
  {
    UIManager.Instance.SetBlurActive(true, 0);
    this.SetVisible(true, 1);
  }

  private void OnClickShowCampaignUI(PointerEventData eventData)
  {
    UIBase<CampUI>.Instance.SetVisible(false, 0);
    this.SetVisible(false, 0);
    UIBase<LevelChapterUI>.Instance.OpenUI(EnumChapterSetType.Campaign, 0, 0, true);
  }

  private void GetFunctionOpenData()
  {
    this.openConfigList.Clear();
    List<IConfig> configList = Singleton<DataCenter>.Instance.GetConfigList<FunctionOpenConfig>();
    for (int i = 0; i < configList.Count; ++i)
    {
      FunctionOpenConfig fucOpenConfig = configList[i] as FunctionOpenConfig;
      if (fucOpenConfig.interfaceType == this.ComponentName)
        this.openConfigList.Add(fucOpenConfig);
    }
  }

  public void UpdateFunctionBtn()
  {
    // UpdateFunctionBtn can be called from outside, so it returns early until the panel is loaded
    // and its GetUIObject lookups can work.
    if (!this.isLoaded)
      return;
    // Ids 9, 15 and 16 go with the commission, arena and simulation buttons. Here false is passed;
    // the click handlers pass the same ids with true. Each pair of SetActive calls shows exactly
    // one of icon or lock.
    bool isLock = this.controller.ShowLockTipInfo(openConfigList, 9, false);
    GetUIObject("View/Commission/icon").SetActive(!isLock);
    GetUIObject("View/Commission/lock").SetActive(isLock);

    bool isLock2 = this.controller.ShowLockTipInfo(openConfigList, 15, false);
    GetUIObject("View/Arena/icon").SetActive(!isLock2);
    GetUIObject("View/Arena/lock").SetActive(isLock2);

    bool isLock3 = this.controller.ShowLockTipInfo(openConfigList, 16, false);
    GetUIObject("View/Simulation/icon").SetActive(!isLock3);
    GetUIObject("View/Simulation/lock").SetActive(isLock3);
  }

  private void OnClickShowCommissionUI(PointerEventData eventData)
  {
    bool isLock = this.controller.ShowLockTipInfo(openConfigList, 9, true);
    // A locked result stops the click before any navigation happens.
    if (isLock)
      return;
    controller.SwitchToCommissionUI();
  }

  private void OnClickArena(PointerEventData eventData)
  {
    bool isLock = this.controller.ShowLockTipInfo(openConfigList, 15, true);
    if (isLock)
      return;
    // The arena path hides CampUI and pushes PvpUI with Forward, but leaves this panel visible.
    // The simulation path also hides this panel and uses Replace.
    UIBase<CampUI>.Instance.SetVisible(false, 0);
    UIManager.Instance.Forward(UIBase<PvpUI>.Instance);
    
  }

  private void OnClickShowSimulationUI(PointerEventData eventData)
  {
    bool isLock = this.controller.ShowLockTipInfo(openConfigList, 16, true);
    if (isLock)
      return;
    UIBase<CampUI>.Instance.SetVisible(false, 0);
    this.SetVisible(false, 0);
    UIManager.Instance.Replace(UIBase<SciamachyUI>.Instance);
  }

  /// <summary>
  /// Does not hide the panel directly; it reverses every tween, and OnTweenAnimationStepComplete
  /// finishes the close once the first tween completes backwards.
  /// </summary>
  private void OnClose(PointerEventData eventData)
  {
    this.closeButton.SetActive(false);
    for (var index = 0; index < this.tweenAnimationList.Count; ++index)
      this.tweenAnimationList[index].DOPlayBackwards();
  }

  private void OnTweenAnimationStepComplete()
  {
    // isBackwards tells the closing playback apart from the opening one.
    if (this.tweenAnimationList[0].tween.isBackwards)
    {
      this.SetVisible(false, 0);
      UIBase<CampUI>.Instance.SetDisplayUI(true, true);
      UIBase<CampUI>.Instance.SetDisplayRole(true);
      // CampUI's UI and role display are restored before navigating back.
      UIManager.Instance.Backward(false, null);
      if (DormitoryController.CameraChar != null)
        DormitoryController.CameraChar.enabled = true;
    }
    else
      this.closeButton.SetActive(true);
  }

  private void OnTweenAnimationStart()
  {
    // Ignores the start of a backward run, so the camera character stays disabled until the close
    // finishes.
    if (this.tweenAnimationList[0].tween.isBackwards)
      return;
    if (DormitoryController.CameraChar != null)
      DormitoryController.CameraChar.enabled = false;
  }
}
