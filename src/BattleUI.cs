/*
 * Drives the secondary battle HUD for drag-ship battles: the AP dot bar, the AP-gain popup, the
 * afford and skill-ready state of the bottom ship cards, arena countdown prompts, and the portrait
 * dialogue frame fed by a render-texture camera. OnSecondLoad binds the HUD nodes, spawns the
 * pooled slider and effect objects, and switches the layout for the battle type. UnSecondLoad
 * returns those pooled objects and stops any pending dialogue close. Most display methods return
 * at once unless IsDragShipBattle is set. The pooled objects from SpawObj, the waitHanHua handle
 * and the playOnceYingChong flag are shared between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Game.Battle;

public partial class BattleUI : UIBase<BattleUI>
{
	#region 二级菜单

	/// <summary>
	/// Root of the secondary menu; OnSecondLoad shows it only in drag-ship battles, and the arena
	/// prompts are looked up beneath it.
	/// </summary>
	private GameObject secondModel;
	private Text leftNum;
	private Text rightNum;
	private Image leftBlood;
	private Image rightBlood;
	private Transform leftShips;
	private Transform rightShips;
	private Text apNum;        //二级菜单中ap的值
	private Text apAddNum;     //二级菜单中ap的值
	private GameObject setShipframe;     //二级菜单中的框
	private Animation duihuakuangAnimation;
	private Image Qicon;
	private RawImage shipRenderTexture;
	/// <summary>
	/// Fade tween of the "+N" AP text; ShowKillAddAp kills a running one before starting another,
	/// so overlapping gains do not stack fades.
	/// </summary>
	private Tweener Num2Tweener;
	private Animation cantAnimation;
	private Text cantTips;
	private Text cantApTips;
	/// <summary>
	/// Camera under "CampRoot" that OnSecondLoad binds to the render texture of the portrait
	/// RawImage; OpenHanHuaFrame and DelayWaitForHanHua switch it on and off.
	/// </summary>
	private Camera DragCamera;
	private int selfIndex = 0;   //当前我方显示血量的第一个船
	private int enemyIndex = 0;   //当前敌方显示血量的第一个船
	private DOTweenAnimation skillDotsTween;     //Ap点的动画效果
	private Animation AddApEffect;   //增加点数的动画特效
	private AnimationCallUI AddApEffectCallBack;//直接赋值，防止获得时报空指针
	private GameObject chongyingEffect;
	/// <summary>
	/// Filled by OnSecondLoad from the first 10 children of the dots node; index i is the (i+1)-th
	/// AP point.
	/// </summary>
	private List<Image> apDotList = new List<Image>();           //Ap点的每个图片
	private List<ShipTagDot> sefShipTagList = new List<ShipTagDot>();
	private List<ShipTagDot> enemyShipTagList = new List<ShipTagDot>();

	/// <summary>
	/// Pooled slider parented under whichever dot is partly filled; its value is the fractional
	/// part of the current AP.
	/// </summary>
	private GameObject cursorSliderPrefab; //uiAp进度条
	private Slider cursorSlider;
	private GameObject Fx_UI_yingchong;
	/// <summary>
	/// Set when the fill effect has played for the current AP point, and cleared once the fraction
	/// passes 0.88, so the effect fires once per point gained.
	/// </summary>
	private bool playOnceYingChong;

	/// <summary>
	/// ShowCurApValue indexes this by AP band: 0 for 5 to below 10, 1 for 3 to below 5, 2 for below
	/// 3, and 3 for 10 or more.
	/// </summary>
	private Color[] ApColor = new Color[]{
		new Color(17 / 255f, 202 / 255f, 35 / 255f, 1), new Color(1, 130 / 255f, 19 / 255f, 1),
		new Color(234 / 255f, 0, 1 / 255f, 1), new Color(1, 1, 1, 1)
	};  //这是ap点的颜色数组
	#endregion

	private BattleController controller;
	private IUnitController currentSelectCard; // 当前选中的卡片
	private IUnitController maxDistanceShip; // 当前子弹距离最远的船
	private IUnitController curShowWindowShip; // 战斗界面左上角显示的船
	private System.Random ran = new System.Random();
	private Animator skills; // 技能UI
	private SkeletonAnimation skillSkeletonRenderer; // 技能UI
	private SkeletonAnimation nameSkeletonRenderer; // 技能名称UI
	private Animation automateAni; // 自动化文字动画
	private Animation retreatAni; // 撤退Ani动画
	private Animation BossWarn; // Bosswarn动画
	private Animation bossName;
	private Animation bgbiantiao; // 技能启动的时候ui变化
	private Image bossShadow2; // 蒙版图片
	private Image bossShadow1;
	private Image bossShadow0;
	private Animation combat_rightup; // 开始战斗 结束战斗UI 特效
	private Animation backReplay;
	private List<Coroutine> coroutineList = new List<Coroutine>();
	private Dictionary<string, GameObject> uiNodeDic = new Dictionary<string, GameObject>();
	private Dictionary<IUnitController, ShipTips> warShipTipOutScreenDic = new Dictionary<IUnitController, ShipTips>(); // 屏幕外的船只显示红色箭头
	private DOTweenAnimation jixie; // 顶栏动画自动机
	private DOTweenAnimation CardGroup; // 底栏动画自动机
	private DOTweenAnimation view; // boss界面切换按钮动画UI
	private Transform curSelectTarget;
	private IUnitController cameraFollowBoss;
	private bool showRange = true;
	private string enterFPTip = string.Empty;   // 进入第一人称视角提示
	private string FPAutoTip = string.Empty;     // 点击自动视角提示
	private GameObject BossDebut;
	private Transform BossDebut_Boss;
	private Transform BossDebut_Enemy;
	private GameObject markingGrid; // 选中船只的动作
	private Dictionary<IUnitController, ShipBlood> bloodManageDic = new Dictionary<IUnitController, ShipBlood>();
	private bool curSelectState = true;
	private Dictionary<IUnitController, GameObject> tempSkillTargetEffects = new Dictionary<IUnitController, GameObject>();
	private Dictionary<IUnitController, GameObject> tempSkillTargetEffects0 = new Dictionary<IUnitController, GameObject>();
	private GameObject simulationInfo;
	private Text simulationInfo_Text1;
	private Text simulationInfo_Text2;
	private Text simulationInfo_Text3;  // text3为我方选用的战术id,AI0的战术ID为0；AI1选用的战术id为1

	// 底部船的血条
	private Dictionary<IUnitController, Blood2DEffect> damageEffectDic = new Dictionary<IUnitController, Blood2DEffect>();
	public bool FirstOnFire = true;
	private List<GameObject> enemyShipMarkingList = new List<GameObject>();
	private Dictionary<IUnitController, GameObject> enemyShipMarkingDic = new Dictionary<IUnitController, GameObject>();

	private List<IUnitController> secondShipMarkingList = new List<IUnitController>();
	// 船只出生之后的卡片
	private List<BattleShipCard> cardGroupList = new List<BattleShipCard>();  //百分比Ap下方的卡片
	private Dictionary<ulong, BattleShipCard> shipControllerDic = new Dictionary<ulong, BattleShipCard>();
	private List<IUnitController> bossShipList = new List<IUnitController>();
	private bool isMoveTarget = true;
	private Dictionary<IUnitController, int> bossIndexDic = new Dictionary<IUnitController, int>();
	private BattleShipCard DragShipCard;

	// 结算动画
	private Animation anim_touchuanhou;
	private AnimationCallUI anim_touchuanhouCallUI;
	private Transform[] anim_touchuanhouTans;

	// 战术技能身下效果
	private List<ISkill> skillList = new List<ISkill>();

	public bool firstPerson;
	public bool tacticsAutoModel; // 战术中挂机

	private bool isPlaying;
	private bool isAddMarkingByEvent;
	private bool OnlyTimes;

	private EnumBattleType battleType;
	private float maxBoss1HP;
	private float maxBoss2HP;
	private float timeOffset = 0.8f;
	GameObject messageRes_effect;
	private Transform messageRes;
	private Tweener messageTweener;
	private Text messageName, messageVictory, messageNeed;

	List<FirstPersonBlood> fpBloodList = new List<FirstPersonBlood>(); // 第一人称血条

	private ShipFigureConfig spineFigureConfig;
	private WarShipProfile skillShipProfile;
	protected LevelPointConfig mLevelConfig;

	Queue<IUnitController> skillTarget_Que = new Queue<IUnitController>(); // 战术技能目标逐一发送结算动画

	private List<Transform> bossPotList = new List<Transform>();
	private List<Transform> enemyPotList = new List<Transform>();

	#region 挖宝模式

	private GameObject _horizonObj;

	#endregion

	#region BUFF战斗

	private UnitControllerBase _lastSelfShip;
	private UnitControllerBase _lastTargetShip;

	#endregion

	#region 空战界面

	private GameObject enemy_airplane_num_object;
	private GameObject my_airplane_num_object;
	private GameObject airwar_speed_obj;
	private Text airwar_speed_text;
	private GameObject totle_hurt_object;
	private Animation totle_hurt_animation;
	private Text totle_hurt_text;
	private bool _isCardShown;

	#endregion

	private bool initOver;                      // 是否初始化
	private bool isFreezeBtn;

	private bool isPlay;
	private float simuInterval;

	#region 拖动卡片

	private Transform curDragParent;
	private Vector3 starPos;
	private bool isFinishDarg;
	private Coroutine changeCameraCoroutine;

	#endregion

	#region 教学

	private Game.Battle.ShipController buffShipControler;

	#endregion

	public BattleAirState AirState;

	private int SelfTagNum { get; set; }

	private int EnemyTagNum { get; set; }

	/// <summary>
	/// Must run after uiNodeDic and view are set, since the drag-ship branch reads them. The dots
	/// node needs at least 10 children, or GetChild throws. Both pooled objects are spawned hidden
	/// and recorded in cacheObjPoolList for UnSecondLoad.
	/// </summary>
	public void OnSecondLoad()
	{
		secondModel = GetUIObject(thisTransform, "secondModel");
		leftNum = GetUIObject(thisTransform, "secondModel/blood/leftblood/num").GetComponent<Text>();
		leftBlood = GetUIObject(thisTransform, "secondModel/blood/leftblood/blood").GetComponent<Image>();
		leftShips = GetUIObject(thisTransform, "secondModel/blood/leftblood/ships").transform;
		rightNum = GetUIObject(thisTransform, "secondModel/blood/rightblood/num").GetComponent<Text>();
		rightBlood = GetUIObject(thisTransform, "secondModel/blood/rightblood/blood").GetComponent<Image>();
		rightShips = GetUIObject(thisTransform, "secondModel/blood/rightblood/ships").transform;
		apNum = GetUIObject(thisTransform, "secondModel/skillDots/num1").GetComponent<Text>();      //战术值
		apAddNum = GetUIObject(thisTransform, "secondModel/skillDots/num2").GetComponent<Text>();    //获得战术值
		setShipframe = GetUIObject(thisTransform, "secondModel/setShipframe");
		duihuakuangAnimation = GetUIObject(thisTransform, "secondModel/setShipframe").GetComponent<Animation>();
		Qicon = GetUIObject(thisTransform, "secondModel/setShipframe/duihuakuang/Qicon").GetComponent<Image>();
		shipRenderTexture = GetUIObject(thisTransform, "secondModel/setShipframe/ship").GetComponent<RawImage>();
		cantAnimation = GetUIObject(thisTransform, "secondModel/cant").GetComponent<Animation>();
		cantTips = GetUIObject(thisTransform, "secondModel/cant/cantBg/Text").GetComponent<Text>();
		cantApTips = GetUIObject(thisTransform, "secondModel/cant/cantBg/Text2").GetComponent<Text>();

		skillDotsTween = GetUIObject(thisTransform, "secondModel/skillDots").GetComponent<DOTweenAnimation>();
		chongyingEffect = GetUIObject(thisTransform, "secondModel/skillDots/chongying");
		AddApEffect = GetUIObject(thisTransform, "secondModel/skillDots/huoqu").GetComponent<Animation>();//获取ap的特效播放
		AddApEffectCallBack = AddApEffect.GetComponent<AnimationCallUI>();

		cursorSliderPrefab = SpawObj("cursorSliderPrefab", skillDotsTween.transform, EnumAssetType.BattleUIPrefab);	//分数进度
		cursorSliderPrefab.SetActive(false);
		Fx_UI_yingchong = SpawObj("FX_UI_yingchong", skillDotsTween.transform, EnumAssetType.UIFx);							//分数特效
		Fx_UI_yingchong.SetActive(false);
		cursorSlider = cursorSliderPrefab.GetComponent<Slider>();																//分数进度赋值

		Transform parentDotList = GetUIObject(thisTransform, "secondModel/skillDots/dots").transform;
		apDotList.Clear();
		for (int i = 0; i < 10; i++)
		{
			Image skillDot = parentDotList.GetChild(i).GetComponent<Image>();   //把10个点给赋值
			apDotList.Add(skillDot);                                                                //加入listd 
		}

		if (IsDragShipBattle)
		{
			// The portrait camera lives in the scene, not the UI tree, so it is found by name and
			// made to draw into the RawImage's render texture.
			Transform camGameobject = GameObject.Find("CampRoot").transform;

			DragCamera = GetUIObject(camGameobject, "TouChuanCamera").GetComponent<Camera>();       //找到偷拍的摄像机
			RenderTexture tex = shipRenderTexture.texture as RenderTexture;
			DragCamera.targetTexture = tex;

			secondModel.SetActive(true);
			// The card group sits at -446 with the secondary menu and at -492 without it. Auto
			// battle and the boss view toggle are switched off for drag-ship battles.
			uiNodeDic["cardGroup"].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -446, 0);
			uiNodeDic["automate"].gameObject.SetActive(false);
			BattleController.AutoBattle = false;                 //自动化战斗
			view.gameObject.SetActive(false);		 //按住Boss视角切换动画按钮
		}
		else
		{
			uiNodeDic["cardGroup"].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -492, 0);
			secondModel.SetActive(false);
		}
	}

	/// <summary>
	/// Undoes OnSecondLoad. It resets the AP effect state, returns every pooled object through
	/// StorObj before clearing the list, and stops a pending dialogue-frame close.
	/// </summary>
	public void UnSecondLoad()
	{
		Num2Tweener = null;
		playOnceYingChong = false;
		sefShipTagList.Clear();
		enemyShipTagList.Clear();
		StorObj();
		cacheObjPoolList.Clear();

		if (waitHanHua != null)
		{
			Singleton<CoroutineManager>.Instance.StopCoroutine(waitHanHua);
		}
	}

	/// <summary>
	/// 设置二级菜单中的 ap 条数和图片
	/// </summary>
	/// <param name="apValue"></param>
	private void ShowCurApValue(float apValue)
	{
		// Sets the colour band, then fills the dots from the whole and fractional parts of
		// apValue. For example, 3.4 gives the orange band, n = 3 and model ≈ 0.4. Dots 0 to 2 are
		// full, dot 3 is filled to 0.4 and gets the slider, and dots 4 to 9 are empty.
		if (!IsDragShipBattle)
		{
			return;
		}

		Color curApColor;   //获得ap点的当前颜色
		Sprite curApSprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", "SPcao2_lig_0");

		if (apValue < 3)
		{
			curApColor = ApColor[2]; //红色
		}
		else if (apValue >= 3 && apValue < 5)
		{
			curApColor = ApColor[1]; //橙色
		}
		else if (apValue >= 5 && apValue < 10)
		{
			curApColor = ApColor[0]; // 绿色
		}
		else
		{
			// At 10 or more every dot is full. With ten dots no index equals n, so the slider is
			// not moved in this case.
			curApColor = ApColor[3];
			curApSprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", "SPcao2_lig_4");
		}

		int n = (int)apValue;
		float model = apValue - n;  //apValue浮点取余
		for (int i = 0; i < apDotList.Count; i++)
		{
			if (i < n)
			{
				apDotList[i].color = curApColor;
				apDotList[i].sprite = curApSprite;
				apDotList[i].fillAmount = 1f;
			}
			else
			{
				apDotList[i].color = curApColor;
				apDotList[i].sprite = curApSprite;

				if (i == n)
				{
					apDotList[i].fillAmount = model;
					SetEvenySecondAddEffect(apDotList[i], model, apValue);
				}
				else
				{
					apDotList[i].fillAmount = 0;
				}
			}
		}

		// The label is clamped to MaxAP. Reaching it turns the number green and shows the
		// charge-full effect; dropping below hides it again.
		if (n > BattleController.MaxAP)
		{
			n = BattleController.MaxAP;
		}
		apNum.text = n.ToString();
		if (n == BattleController.MaxAP)
		{
			apNum.color = ApColor[0];
			if (chongyingEffect.activeInHierarchy == false)
			{
				chongyingEffect.SetActive(true);
			}
		}
		else
		{
			apNum.color = curApColor;
			if (chongyingEffect.activeInHierarchy == true)
			{
				chongyingEffect.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Called only for the partly filled dot. It moves the slider onto that dot, then decides
	/// whether to play the fill effect on the dot that has just become full.
	/// </summary>
	private void SetEvenySecondAddEffect(Image img, float fmodel, float curAp)
	{
		//进度赋值
		if (!cursorSliderPrefab.activeInHierarchy) //进度条取反
		{
			cursorSliderPrefab.SetActive(true);
		}

		if (cursorSliderPrefab.transform.parent != img.transform)
		{
			cursorSliderPrefab.transform.SetParent(img.transform);
		}
		cursorSliderPrefab.transform.localPosition = Vector3.zero;

		cursorSlider.value = fmodel;

		//分数特效赋值
		//经计算，当前分数类型float值位置
		if (playOnceYingChong == false && fmodel >= 0.0f && fmodel < 0.12f && (int)curAp > 0 && (int)curAp < BattleController.MaxAP)
		{
			if (Fx_UI_yingchong.transform.parent != apDotList[(int)curAp - 1].transform)
			{
				Fx_UI_yingchong.transform.SetParent(apDotList[(int)curAp - 1].transform);
			}

			Fx_UI_yingchong.transform.localPosition = Vector3.zero;
			// Toggling off and then on restarts the effect even when it is already active.
			Fx_UI_yingchong.SetActive(false);
			Fx_UI_yingchong.SetActive(true);
			playOnceYingChong = true;
		}
		// Near the end of a point the slider is hidden and the flag cleared. The next call
		// reactivates the slider, so the effect can fire again on the next point.
		if (playOnceYingChong == true && fmodel > 0.88f && fmodel < 1)
		{
			cursorSliderPrefab.SetActive(false);
			playOnceYingChong = false;
		}

	}

	/// <summary>
	/// 显示当前每次获得Ap的特效
	/// </summary>
	/// <param name="apValue"></param>
	private void ShowKillAddAp(float addNum)
	{
		// Ignores zero and negative gains. The hit animation is restarted from the start, and its
		// completion callback hides it again.
		if (!IsDragShipBattle)
		{
			return;
		}

		if (addNum > 0)
		{
			apAddNum.text = "+" + addNum;
			apAddNum.color = ApColor[1];

			apAddNum.gameObject.SetActive(true);//首界面上获得Ap提示
			AddApEffect.gameObject.SetActive(true);
			if (AddApEffect != null && AddApEffect.isPlaying == true)  //Ap特效，获得+num
			{
				AddApEffect.Stop();
			}

			AddApEffect.Play();

			AddApEffectCallBack.onItemPlayAnimationComplete = (GameObject go) =>
			{
				AddApEffect.gameObject.SetActive(false);
			};

			// Kill(true) completes the old fade, so its OnComplete runs before the new one starts.
			if (Num2Tweener != null && Num2Tweener.IsPlaying())
			{
				Num2Tweener.Kill(true);//停止动画
			}

			Num2Tweener = apAddNum.DOFade(1, 1.4f).OnComplete(() =>
			{
				apAddNum.gameObject.SetActive(false);//特效消失
			});
		}
	}

	/// <summary>
	/// 更改底栏中卡片的群的状态，如不可点击、可点击
	/// </summary>
	private void SetCardStatus()
	{
		// Cards without a profile are skipped; every other card is refreshed with the switch
		// effect allowed.
		if (!IsDragShipBattle)
		{
			return;
		}
		for (int i = 0; i < cardGroupList.Count; i++)
		{
			if (cardGroupList[i].profile == null)
			{
				continue;
			}
			SetOneCardStatus(cardGroupList[i], true);
		}
	}

	/// <summary>
	/// 获得一级和二级的某一个卡片显示状态
	/// </summary>
	/// <param name="card"></param>
	/// <param name="isPlayEffect">1s后未复活才需要显示切换特效 手动复活就不需要APP规定显示时间</param>
	private void SetOneCardStatus(BattleShipCard card, bool isPlayEffect)
	{
		// Three states follow. An unborn card shows afford (txt04) or not (txt01) by its deploy
		// cost against current AP. A born, living card shows txt02 and toggles the skill-ready
		// effect. A dead card shows txt03 and loses that effect.
		if (card.profile == null)
		{
			return;
		}
		int n = card.profile.Cost;//获得船只的cost
		int m = card.profile.ActiveSkill.Cost;

		if (!card.isBorn)
		{
			if (n <= BattleController.CurrentAP)
			{
				SetChangeStatusEffect(card, "battle_second_txt04", isPlayEffect);//卡下部的本身颜色
				card.skilldot.color = ApColor[0];
				card.loading_zhezhao.gameObject.SetActive(false);
			}
			else
			{
				card.skilldot.color = ApColor[2];
				SetChangeStatusEffect(card, "battle_second_txt01", isPlayEffect);//卡下部的本身颜色
				card.loading_zhezhao.gameObject.SetActive(true);  //显示灰色               
			}
		}
		else
		{
			if (card.profile.CurrentHp > 0)
			{
				int skillTime = card.cardData.ActiveSkill.CDTime;    //获得技能状况

				// The ready effect turns on only when the skill cost is affordable and its
				// cooldown is zero or less. It turns off only when the cost becomes unaffordable,
				// so an affordable skill still cooling down keeps whatever state it had.
				if (m <= BattleController.CurrentAP && skillTime <= 0)
				{
					if (card.FX_UI_Yazhi_01.activeInHierarchy == false)
					{
						card.FX_UI_Yazhi_01.SetActive(true);
						card.ani.Play("fullCD", -1, 0);
						card.fullskill_effect.SetActive(true);
					}
				}
				else if (m > BattleController.CurrentAP)
				{
					if (card.FX_UI_Yazhi_01.activeInHierarchy)
					{
						card.FX_UI_Yazhi_01.SetActive(false);
						card.ani.Play("nomal_card", -1, 0);
						card.fullskill_effect.SetActive(false);
					}
				}

				card.skilldot.color = ApColor[1];

				SetChangeStatusEffect(card, "battle_second_txt02", isPlayEffect);//卡下部的本身颜色
			}
			else
			{
				// Removes the skill-ready effect and nulls the reference, so this branch only
				// cleans up once per card.
				if (card.FX_UI_Yazhi_01 != null)
				{
					BattleUITools.Instance.DelCardEffect(card.FX_UI_Yazhi_01.transform);
					card.fullskill_effect.SetActive(false);
					card.FX_UI_Yazhi_01 = null;
				}
				SetChangeStatusEffect(card, "battle_second_txt03", isPlayEffect);

			}
		}
	}

	/// <summary>
	/// A type of 0 shows the "30S" node and any other value shows "10S". The node's text is
	/// formatted with time. A positive closeDelay hides the prompt after that many seconds.
	/// </summary>
	public void ShowArenaTimeTips(int type, int time, float closeDelay = 0f)
	{
		GameObject controlObj = secondModel.transform.Find("prompts").gameObject;
		controlObj.SetActive(true);
		Text textInfo = null;
		Text tex1 = controlObj.transform.Find("promptBG/text2").transform.GetComponent<Text>();
		Text tex2 = controlObj.transform.Find("promptBG/text3").transform.GetComponent<Text>();
		if (type == 0)
		{
			controlObj.transform.Find("30S").gameObject.SetActive(true);
			controlObj.transform.Find("10S").gameObject.SetActive(false);
			textInfo = controlObj.transform.Find("30S").gameObject.GetComponent<Text>();
		}
		else
		{
			controlObj.transform.Find("30S").gameObject.SetActive(false);
			controlObj.transform.Find("10S").gameObject.SetActive(true);
			textInfo = controlObj.transform.Find("10S").gameObject.GetComponent<Text>();
		}
		TranslationConfig info = DataCenter.Instance.GetConfigData<TranslationConfig>(11014125);
		info.SetText(textInfo, time);
		tex1.text = DataCenter.Instance.GetConfigData<TextConfig>(2065).text;
		tex2.text = DataCenter.Instance.GetConfigData<TextConfig>(2066).text;
		if (closeDelay > 0)
		{
			Singleton<CoroutineManager>.Instance.StartCoroutine(CloseArenaTimeTipsAfter(closeDelay));
		}
	}

	private IEnumerator CloseArenaTimeTipsAfter(float delay)
	{
		yield return StaticCoroutine.WaitForSecond(delay);
		CloseArenaTimeTips();
	}

	public void CloseArenaTimeTips()
	{
		GameObject controlObj = secondModel.transform.Find("prompts").gameObject;
		controlObj.SetActive(false);
	}

	/// <summary>
	/// Shows the "cannot" popup. It uses message 51300 when index is 1 and 51301 otherwise, with
	/// cost formatted into the second line. When the animation finishes, the popup is hidden after
	/// another 1.4 seconds.
	/// </summary>
	private void ShowTouChuanTips(int index, float cost)
	{
		if (!IsDragShipBattle)
		{
			return;
		}

		cantAnimation.gameObject.SetActive(true);
		cantAnimation.Stop();
		cantAnimation.Play();
		cantAnimation.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = (GameObject go) =>
		{
			AddCoroutine(Singleton<CoroutineManager>.Instance.StartCoroutine(DelayClose(cantAnimation.gameObject, 1.4f)));
		};

		if (index == 1)
		{
			cantTips.text = DataCenter.Instance.GetConfigData<TranslationConfig>(51300).text;
		}
		else
		{
			cantTips.text = DataCenter.Instance.GetConfigData<TranslationConfig>(51301).text;
		}

		string tmpText = DataCenter.Instance.GetConfigData<TranslationConfig>(53001).text;
		cantApTips.text = string.Format(tmpText, cost);
	}

	/// <summary>
	/// The null check covers the object being destroyed while the delay runs.
	/// </summary>
	private IEnumerator DelayClose(GameObject obj, float time)
	{
		yield return StaticCoroutine.WaitForSecond(time);
		if (obj != null)
		{
			obj.SetActive(false);
		}
	}

	// 延迟等待颜双仪说完话
	private Coroutine waitHanHua;

	/// <summary>
	/// After the delay this stops the portrait camera following the ship, then hides the camera and
	/// the dialogue frame.
	/// </summary>
	private IEnumerator DelayWaitForHanHua(float time)
	{
		yield return StaticCoroutine.WaitForSecond(time);

		DragShipCameraController.Instance.FollowTarget = null;
		DragCamera.gameObject.SetActive(false);
		setShipframe.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only own-team ships (TeamID 0) get a frame. The ship's small skin icon is used, with a
	/// fallback sprite when it fails to load. The camera is zoomed to a field of view of 6 on the
	/// ship. Any earlier close is cancelled, so the new line gets its full 4 seconds.
	/// </summary>
	private void OpenHanHuaFrame(IUnitController unit)
	{
		if (!IsDragShipBattle)
		{
			return;
		}

		if (unit.TeamID != 0)
		{
			return;
		}

		setShipframe.gameObject.SetActive(true);
		ShipController ship = unit as ShipController;
		Sprite sp = Summoner.AssetManager.LoadSpriteSync(ship.SkinIconMin);

		if (sp == null)
		{
			sp = Summoner.AssetManager.LoadSpriteSync("icon_c_c_temporary");
		}

		Qicon.sprite = sp;
		DragCamera.gameObject.SetActive(true);
		DragShipCameraController.Instance.SetFieldOfView(6);
		DragShipCameraController.Instance.FollowTarget = unit.UnitTransform;

		if (waitHanHua != null)
		{
			Singleton<CoroutineManager>.Instance.StopCoroutine(waitHanHua);
		}
		duihuakuangAnimation.Stop();
		duihuakuangAnimation.Play();

		PlayHanHuaLines(unit);
	}

	//播放台词
	void PlayHanHuaLines(IUnitController unit)
	{
		// Picks a random line from the ship's Lines1IdList. With an empty list, Next(0, 0) returns
		// 0, the bounds check fails and cueID stays 0.
		BattleDialogueConfig Cue = DataCenter.Instance.GetConfigData<BattleDialogueConfig>(unit.ConfigID);

		int cueID = 0;
		int ArraryInflag = ran.Next(0, Cue.Lines1IdList.Count);

		if (ArraryInflag < Cue.Lines1IdList.Count)
		{
			cueID = Cue.Lines1IdList[ArraryInflag];
		}

		BattleLinesConfig info = DataCenter.Instance.GetConfigData<BattleLinesConfig>(cueID);

		// The literal string "null" in the config marks a line with no voice; the text frame still
		// closes after 4 seconds.
		if (info != null && info.cuename != "null" && info.cuesheet != "null")
		{
			OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo(info.cuename, info.cuesheet, null, null, secondModel, false, true, 1);
			Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo, 0);
		}

		waitHanHua = Singleton<CoroutineManager>.Instance.StartCoroutine(DelayWaitForHanHua(4f));
	}

	/// <summary>
	/// 播放二级菜单中Ap+-变化,参数为true前进，false后退
	/// </summary>
	/// <param name="isForward">If set to <c>true</c> is forward.</param>
	private void DoSkillDotsTweeen(bool isForward)
	{
		// Forward restarts the AP dots tween from the start; backward rewinds it to its first
		// frame.
		if (!IsDragShipBattle)
		{
			return;
		}
		if (skillDotsTween == null)
		{
			return;
		}

		if (!skillDotsTween.gameObject.activeInHierarchy)
		{
			skillDotsTween.gameObject.SetActive(true);
		}

		if (isForward)
		{
			skillDotsTween.DORestart(true);
		}
		else
		{
			skillDotsTween.DORewind();
		}
	}

	/// <summary>
	/// 启用button里Ap图片的表示
	/// </summary>
	/// <param name="card"></param>
	/// <param name="spriteName"></param>
	private void SetChangeStatusEffect(BattleShipCard card, string spriteName, bool isPlayEffect)
	{
		// The current sprite's name serves as the card's state. Nothing happens when it already
		// matches.
		string spriteImgName = string.Empty;
		spriteImgName = card.img1.sprite.name;
		if (spriteImgName == spriteName)
		{
			return;
		}
		if (isPlayEffect)
		{
			// The switch effect plays only for two changes: unaffordable to affordable (txt01 to
			// txt04) and affordable to deployed (txt04 to txt02).
			if (spriteImgName == "battle_second_txt01" && spriteName == "battle_second_txt04"
				|| spriteImgName == "battle_second_txt04" && spriteName == "battle_second_txt02")
			{
				PlayModel2Effect(card);
			}
		}
		card.img1.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", spriteName);
	}

	/// <summary>
	/// 播放切换图片时的特效
	/// </summary>
	/// <param name="card"></param>
	private void PlayModel2Effect(BattleShipCard card)
	{
		// Uses the card's own effect if it has one, otherwise spawns one under model2. Toggling it
		// off and on restarts it.
		GameObject t = card.model2Effect;
		if (t == null)
		{
			t = SpawObj("FX_UI_qiehuanzi", card.model2.transform, EnumAssetType.UIFx);
		}
		t.SetActive(false);
		t.SetActive(true);
	}

	List<GameObject> cacheObjPoolList = new List<GameObject>();

	/// <summary>
	/// Loads a pooled instance, parents it with zero local position and unit scale, and names it
	/// after its path. It is recorded in cacheObjPoolList so StorObj can release it.
	/// </summary>
	GameObject SpawObj(string path, Transform parent, EnumAssetType type = EnumAssetType.Default)
	{
		GameObject childObj = null;
		childObj = Summoner.AssetManager.LoadGameObjectPooledSync(path, true);
		childObj.transform.SetParent(parent);
		childObj.transform.localPosition = Vector3.zero;
		childObj.transform.localScale = Vector3.one;
		childObj.name = path;
		cacheObjPoolList.Add(childObj);
		return childObj;
	}

	/// <summary>
	/// Releases every recorded object; UnSecondLoad clears the list afterwards.
	/// </summary>
	private void StorObj()
	{
		for (int i = 0; i < cacheObjPoolList.Count; i++)
		{
			Summoner.AssetManager.DeleteAsset(cacheObjPoolList[i]);
		}
	}

	/// <summary>
	/// 获得己方船只个数
	/// </summary>
	private void SetSelfTagNum()
	{
		// Counts the battle-list ships whose CurrentHp is above zero; dead ships are left out of
		// SelfTagNum.
		int alive = 0;
		var shipList = UserManager.Instance.GetWarShipBattleList();
		for (int i = 0; i < shipList.Count; i++)
		{
			if (shipList[i].CurrentHp > 0)
			{
				alive++;
			}
		}
		SelfTagNum = alive;
	}

	Dictionary<string, List<GameObject>> _loadObjDict = new Dictionary<string, List<GameObject>>();

	System.Text.StringBuilder buffBuilder = new System.Text.StringBuilder();
	bool isDown = true;
	bool isEnemyDown = true;

	#region Air Speed

	string airwar_speed_index_key = "AirWarSpeedIndex";
	List<float> airwar_speeds = new List<float>();
	int airwar_index;

	#endregion
}
