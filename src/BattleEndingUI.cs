/*
 * Drives the end-of-battle result screen. On each show it picks the Victory or Fail root and fills
 * it from the BattleEndingController: grade art, player level and exp, and up to six ship slots.
 * On a win it also plays the panel animations and starts coroutines that animate the player and
 * ship exp bars. Those coroutines run through CoroutineManager and are kept in coroutineList so
 * OnUnLoad and Close can stop them. Once every ship bar has finished, the zhanbao button appears
 * and toggles a per-ship damage and kill view. The close button walks a chain of reward dialogs,
 * each calling ShowReward again when closed, and the chain ends by loading the camp scene.
 */
using DG.Tweening;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using Spine.Unity;
using Summoner;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 战斗结算界面
/// </summary>
public class BattleEndingUI : UIBase<BattleEndingUI>
{
	//最多有6艘船
	private const int kShipCountMax = 6;
	////播放经验前延时
	private const float kPlayExpDelayTime = 3.14F;
	////播放经验动画的速度
	private const float kPlayExpSpeed = 1.0F;

	/// <summary>
	/// Grade sprites chosen by SetBattleResult for grades A and S.
	/// </summary>
	private const string kGradeImageNameA = "zhanbao_A";
	private const string kGradeImageNameS = "zhanbao_S";
	/// <summary>
	/// Ship head backgrounds: the first for ships at or above the damage line, the second for
	/// heavily damaged ones, picked in SetShipInfo.
	/// </summary>
	private const string kHeadBgImageName1 = "Winloss_role_bg01";
	private const string kHeadBgImageName2 = "Winloss_role_bg02";
	/// <summary>
	/// Sprite group passed to every FetchSpriteSync call in this class.
	/// </summary>
	private const string kPicPath = "SP_and_Card";

	/// <summary>
	/// Set by SetController through an 'as' cast, so any other Controller type leaves it null.
	/// Nearly every method reads battle results from it.
	/// </summary>
	private BattleEndingController controller;

	/// <summary>
	/// Matched against controller.Grade as a byte in SetBattleResult; only A and S have cases
	/// there.
	/// </summary>
	public enum EnumJudgment
	{
		C = 1, //非常不好
		A = 3,
		S = 4, //厉害
	}

	/// <summary>
	/// Four title text sprites per grade. SetBattleResult reads indexes 0 to 3 into
	/// title/result/text0..text3, so each array needs at least four entries. Both arrays share
	/// their last two names.
	/// </summary>
	private string[] kResultTextImageNameA = new string[] { "txt_v01", "txt_v02", "txt_v03", "txt_v04" };
	private string[] kResultTextImageNameS = new string[] { "txt_v05", "txt_v06", "txt_v03", "txt_v04" };

	/// <summary>
	/// Slot colors: the Mvp pair marks the ship whose InstanceId equals controller.MvpID in
	/// SetShipInfo, and the NoMvp pair marks all others.
	/// </summary>
	private Color kMvpBgColor = new Color((float)(1.0 * 1), 1f, 1f, 0.5f);
	private Color kMvpTextColor = new Color(0.15f, 0.15f, 0.15f);
	private Color kNoMvpBgColor = new Color(0f, 0f, 0f, 0.5f);
	private Color kNoMvpTextColor = new Color(0.7f, 0.76f, 0.8f);

	/// <summary>
	/// 管理协程列表
	/// </summary>
	List<IEnumerator> coroutineList = new List<IEnumerator>();
	/// <summary>
	/// Ship list shown in the slots, taken straight from the controller; virtual so a subclass can
	/// supply another list. Slot i+1 always shows entry i of this list, and SetShipInfoList,
	/// PlayAnimation, SetFavorable and OnClickZhanbaoBtn all rely on that same order.
	/// </summary>
	public virtual System.Collections.Generic.List<WarShipProfile> GetWarShipBattleList()
	{
		return controller.GetWarShipBattleList();
	}

	public override string ComponentName{ get { return "BattleEndingUI"; } }
	protected override string ComponentPath{ get { return "BattleEndingUI"; } }
	public override EnumUIType ComponentType { get { return EnumUIType.PVE; } }

	public override void SetController(Controller c)
	{
		controller = c as BattleEndingController;
	}

	/// <summary>
	/// Stops the current music and sends the voice event for the win or loss cue. Then it wires
	/// both zhanbao buttons to one toggle handler and caches the two texts found under the Victory
	/// path.
	/// </summary>
	protected override void OnLoad()
	{
		EventCenter.Instance.SendEvent(EnumEventType.StopMusic, new GameEvent());
		// A win uses cue 1011 and a loss uses 1012. The MusicConfig found by that id supplies the
		// name for the voice lookup.
		int cueID = controller.IsWin ? 1011 : 1012;
		MusicConfig config = DataCenter.Instance.GetConfigData<MusicConfig>(cueID);
		OldVersionVoiceInfo oldVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo(config.name);
		EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVoiceInfo);

		GameObject closeButton = GetUIObject("closeButton");
		EventTriggerListener.Get(closeButton).onClick = OnClickCloseButton;

		// Button_zhanbao/02 and /01 both call OnClickZhanbaoBtn. Which one is active flips with
		// each click, so they are the two faces of one toggle.
		btnNormal = GetUIObject(thisTransform, "Button_zhanbao/02");
		EventTriggerListener.Get(btnNormal).onClick = OnClickZhanbaoBtn;
		btnZhanbao = GetUIObject(thisTransform, "Button_zhanbao/01");
		EventTriggerListener.Get(btnZhanbao).onClick = OnClickZhanbaoBtn;
		// Cached once here and written only by SetShousun.
		text_time = GetUIObject("Victory/title/userInfo/text_time").GetComponent<Text>();
		text_shousun = GetUIObject("Victory/title/userInfo/text_shousun").GetComponent<Text>();
	}

	/// <summary>
	/// Stops every coroutine held in coroutineList so no exp or damage animation keeps writing to
	/// this view's objects after unload.
	/// </summary>
	protected override void OnUnLoad()
	{
		if (coroutineList != null && coroutineList.Count > 0)
		{
			for (int i = 0; i < coroutineList.Count; i++)
			{
				CoroutineManager.Instance.StopCoroutine(coroutineList[i]);
			}
		}
	}

	protected override void OnDisVisible()
	{
		base.OnDisVisible();
		// Cleared so the next OnVisible reads it afresh from the controller.
		isZilv = false;
	}

	/// <summary>
	/// Spine animation name cached on the first show that finds one and reused on later shows, so
	/// it survives after a 'skillAnim' value of 1 has cleared it on the skeleton.
	/// </summary>
	private string _lastAnimName = string.Empty;
	/// <summary>
	/// True while the damage view is on; flipped by each OnClickZhanbaoBtn call.
	/// </summary>
	private bool isZhanbao = false;
	/// <summary>
	/// Lets the ship exp coroutines reveal btnZhanbao only before the first toggle;
	/// OnClickZhanbaoBtn clears it.
	/// </summary>
	private bool isFirstShow = true;
	/// <summary>
	/// Guards ShowReward so the close button starts the reward chain only once per show.
	/// </summary>
	private bool canClick = true;
	private bool isZilv = false;
	/// <summary>
	/// Resets per-show state, picks Victory or Fail as resultTransform and fills it.
	/// resultTransform must be set before SetBattleResult, SetUserInfo, SetShipInfoList and
	/// PlayAnimation, because all of them look up children under it. The isZilv branch and the
	/// other branch run the same steps, except that only the second calls SetShousun.
	/// </summary>
	protected override void OnVisible()
	{
		canClick = true;
		isZilv = controller.isZilv;
		if (isZilv)
		{
			isFirstShow = true;
			isZhanbao = false;
			// Both zhanbao buttons start hidden. btnZhanbao comes back when the ship exp
			// coroutines finish, or at once for a ship already on the table's last level.
			btnZhanbao.SetActive(false);
			btnNormal.SetActive(false);

			// Rearms the reward chain: ShowReward walks warship rewards from index 0 and shows the
			// item dialog once.
			isShowItem = true;
			shipRewardIndex = 0;
			//显示胜利战斗结果UI
			Transform winUITransform = GetUIObject("Victory").transform;
			Transform loseUITransform = GetUIObject("Fail").transform;
			if (controller.IsWin)
			{
				winUITransform.gameObject.SetActive(true);
				loseUITransform.gameObject.SetActive(false);
				resultTransform = winUITransform;
			}
			else
			{
				winUITransform.gameObject.SetActive(false);
				loseUITransform.gameObject.SetActive(true);
				resultTransform = loseUITransform;
			}

			SetBattleResult();
			SetUserInfo();
			SetShipInfoList();
			PlayAnimation();

			//播放mvp船只的动画
			GameObject r = GetUIObject(resultTransform, "ren_SkeletonRenderer");
			// Unity object truth test, so a missing or destroyed object skips the MVP animation
			// step.
			if (r)
			{
				SkeletonAnimation skeletonAnim = r.GetComponent<SkeletonAnimation>();

				// On the first show it keeps the skeleton's current name. If the skeleton has
				// none, it falls back to the MVP ship's mvpFigure from ShipFigureConfig.
				if (string.IsNullOrEmpty(_lastAnimName))
				{
					_lastAnimName = skeletonAnim.AnimationName;
					/// mvp的战舰动画文件
					if (string.IsNullOrEmpty(_lastAnimName))
					{
						WarShipProfile shipProfile = UserManager.Instance.GetShipData(controller.MvpID);
						ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipProfile.warshipConfig.figureId);
						_lastAnimName = shipFigureConfig.mvpFigure;
					}
				}
				// A stored 'skillAnim' of 1 clears the animation name. Any other value, including
				// the default 0 when unset, restores the cached name.
				int animStatu = PlayerPrefs.GetInt("skillAnim", 0);
				if (animStatu == 1)
				{
					skeletonAnim.AnimationName = null;
				}
				else
				{
					skeletonAnim.AnimationName = _lastAnimName;
				}
			}
		}
		else
		{
			isFirstShow = true;
			isZhanbao = false;
			btnZhanbao.SetActive(false);
			btnNormal.SetActive(false);

			isShowItem = true;
			shipRewardIndex = 0;
			//显示胜利战斗结果UI
			Transform winUITransform = GetUIObject("Victory").transform;
			Transform loseUITransform = GetUIObject("Fail").transform;
			if (controller.IsWin)
			{
				winUITransform.gameObject.SetActive(true);
				loseUITransform.gameObject.SetActive(false);
				resultTransform = winUITransform;
			}
			else
			{
				winUITransform.gameObject.SetActive(false);
				loseUITransform.gameObject.SetActive(true);
				resultTransform = loseUITransform;
			}

			SetBattleResult();
			SetUserInfo();
			SetShipInfoList();
			PlayAnimation();
			// Only this branch blanks the time and shousun texts.
			SetShousun();
			//播放mvp船只的动画
			GameObject r = GetUIObject(resultTransform, "ren_SkeletonRenderer");
			if (r)
			{
				SkeletonAnimation skeletonAnim = r.GetComponent<SkeletonAnimation>();

				// Same caching and 'skillAnim' rule as the isZilv branch.
				if (string.IsNullOrEmpty(_lastAnimName))
				{
					_lastAnimName = skeletonAnim.AnimationName;
					/// mvp的战舰动画文件
					if (string.IsNullOrEmpty(_lastAnimName))
					{
						WarShipProfile shipProfile = UserManager.Instance.GetShipData(controller.MvpID);
						ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipProfile.warshipConfig.figureId);
						_lastAnimName = shipFigureConfig.mvpFigure;
					}
				}
				int animStatu = PlayerPrefs.GetInt("skillAnim", 0);
				if (animStatu == 1)
				{
					skeletonAnim.AnimationName = null;
				}
				else
				{
					skeletonAnim.AnimationName = _lastAnimName;
				}
			}
		}
	}
	private void SetShousun()
	{
		// Blanks both cached texts; nothing else in this class writes them.
		text_time.text = string.Empty;
		text_shousun.text = string.Empty;
	}
	/// <summary>
	/// 设置总体结果
	/// </summary>
	private void SetBattleResult()
	{
		// Only a win sets grade art; on a loss the Fail root is left as it is.
		if (controller.IsWin)
		{
			//设置评价
			string gradeName = string.Empty;
			string[] judgementNames = null;
			// The grade byte selects the sprite pair: 3 (A) picks the A names and 4 (S) picks the
			// S names.
			byte grade = controller.Grade;
			switch (grade)
			{
				case (byte)EnumJudgment.A:
					gradeName = kGradeImageNameA;
					judgementNames = kResultTextImageNameA;
					break;
				case (byte)EnumJudgment.S:
					gradeName = kGradeImageNameS;
					judgementNames = kResultTextImageNameS;
					break;
			}

			Image gradeImage = GetUIObject(resultTransform, "grade/gradeImage").GetComponent<Image>();
			gradeImage.sprite = AssetManager.FetchSpriteSync(kPicPath, gradeName);

			// Writes one sprite into each of text0 to text3 from the chosen four-name array.
			for (int i = 0; i < 4; i++)//闪亮四连击
			{
				string path = string.Format("title/result/text{0}", i);
				Image textImage = GetUIObject(resultTransform, path).GetComponent<Image>();
				textImage.sprite = AssetManager.FetchSpriteSync(kPicPath, judgementNames[i]);
			}
		}
	}

	/// <summary>
	/// 获得主角经验等级
	/// </summary>
	private void SetUserInfo()
	{
		// Fills the name, the pre-battle level and the pre-battle exp bar; SetRoleExpProgress
		// later animates from this state.
		Text userName = GetUIObject(resultTransform, "title/userInfo/name").GetComponent<Text>();
		TranslationConfig configMsg = DataCenter.Instance.GetConfigData<TranslationConfig>(11022024);
		if (configMsg != null)
		{
			configMsg.SetText(userName, UserManager.Instance.NickName);
		}
		List<uint> lvList = DataCenter.Instance.GetPlayerRiseExpList();
		uint oldLv = 0;//原来的玩家等级
		uint oldExp = 0;//原来的玩家经验
		// Rewinds the gain to find the level and exp before the battle. If the current exp covers
		// the gain, the level stays the same and the gain is simply subtracted.
		if (controller.OrigPlayerExp >= controller.IncreasePlayerExp)
		{
			oldLv = controller.OrigPlayerLevel;
			oldExp = controller.OrigPlayerExp - controller.IncreasePlayerExp;
		}
		else
		{
			// Otherwise it walks back: it adds row OrigPlayerLevel-2 to the current exp, then adds
			// earlier rows until the total covers the gain. Example: level 5, exp 20, gain 150,
			// row[3]=100, row[2]=80. The first total, 120, is short, so i becomes 1 and the total
			// becomes 200. That gives oldLv = 5-1-1 = 3 and oldExp = 200-150 = 50.
			int i = 0;
			uint tempExp = controller.OrigPlayerExp + lvList[(int)controller.OrigPlayerLevel - 2];

			while (tempExp < controller.IncreasePlayerExp)
			{
				i++;
				tempExp += lvList[(int)controller.OrigPlayerLevel - 2 - i];
			}
			oldLv = (uint)(controller.OrigPlayerLevel - 1 - i);
			oldExp = tempExp - controller.IncreasePlayerExp;
		}
		Text userLevel = GetUIObject(resultTransform, "title/userInfo/level/valueText").GetComponent<Text>();
		TranslationConfig configMsg1 = DataCenter.Instance.GetConfigData<TranslationConfig>(11022025);
		if (configMsg1 != null)
		{
			configMsg1.SetText(userLevel, oldLv.ToString());
		}

		Image userExpImg = GetUIObject(resultTransform, "title/userInfo/expBar/bar").GetComponent<Image>();

		// Fill is a 0 to 1 rate the controller computes from the rewound level and exp.
		userExpImg.fillAmount = controller.GetPlayerExpRate(oldLv, oldExp);

		// On a win the gain label and level-up marker stay hidden until SetRoleExpProgress reveals
		// them after its delay. The result skeleton is switched to the MVP ship's SpinePath and
		// mvpFigure.
		if (controller.IsWin)
		{
			GetUIObject(resultTransform, "title/userInfo/levelUp").SetActive(false);
			GetUIObject(resultTransform, "title/userInfo/exp").SetActive(false);
			// MvpID 0 skips the spine switch and only writes a log line.
			if (controller.MvpID != 0)
			{
				SkeletonAnimation r = GetUIObject(resultTransform, "ren_SkeletonRenderer").GetComponent<SkeletonAnimation>();
				WarShipProfile shipProfile = UserManager.Instance.GetShipData(controller.MvpID);
				ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipProfile.ConfigId);
				Util.ChangeSkillSpineAni(r, shipProfile.SpinePath, shipProfile.FigureConfig.mvpFigure);
			}
			else
			{
				Debug.Log("MvpID = 0");
			}
		}
	}

	/// <summary>
	/// 设置所有船只
	/// </summary>
	private void SetShipInfoList()
	{
		// Fills exactly kShipCountMax slots, named shipInfo1 to shipInfo6. Slot i+1 shows list
		// entry i, and slots past the end of the list hide their info child. Entries past the
		// sixth are not shown here.
		List<WarShipProfile> shipInfoList = GetWarShipBattleList();
		int shipCount = shipInfoList.Count;
		for (int i = 0; i < kShipCountMax; i++)
		{
			GameObject shipInfo = GetUIObject(resultTransform, string.Format("shipInfoList/shipInfo{0}/info", i + 1));
			if (i < shipCount)
			{
				shipInfo.SetActive(true);
				Transform transform = GetUIObject(resultTransform, string.Format("shipInfoList/shipInfo{0}", i + 1)).transform;
				SetShipInfo(transform, shipInfoList[i]);
			}
			else
			{
				shipInfo.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 设置单个船只
	/// </summary>
	private void SetShipInfo(Transform transform, WarShipProfile profile)
	{
		// Fills one slot from a profile: head icon, type icon, name, stars, level, exp bar,
		// durability, favor arrows and MVP styling.
		Image shiHeadImage = GetUIObject(transform, "info/head/mask/headImage").GetComponent<Image>();
		shiHeadImage.sprite = AssetManager.LoadSpriteSync(profile.SkinIconMax);
		Image shipTypeImage = GetUIObject(transform, "info/shipTypeImage").GetComponent<Image>();
		shipTypeImage.sprite = GetWarshipTypeImage(profile.UnitType);
		Text shipName = GetUIObject(transform, "info/name").GetComponent<Text>();
		TranslationConfig texta = DataCenter.Instance.GetConfigData<TranslationConfig>(11022027);
		if (texta != null)
		{
			texta.SetText(shipName, profile.UnitName);
		}
		SetStarList(transform, profile.WarshipStar);
		// Level and exp come from the controller by InstanceId rather than from the profile;
		// profile.Level only goes in as the rate's third argument.
		uint origLv = controller.GetWarshipOrigLevel(profile.InstanceId);
		Text levelText = GetUIObject(transform, "info/levelText").GetComponent<Text>();
		TranslationConfig textb = DataCenter.Instance.GetConfigData<TranslationConfig>(11022028);
		if (textb != null)
		{
			textb.SetText(levelText, origLv.ToString());
		}
		GetUIObject(transform, "info/under/exp").SetActive(false);
		uint origExp = controller.GetWarshipOrigExp(profile.InstanceId);
		Slider shipExpImg = GetUIObject(transform, "info/expBar").GetComponent<Slider>();
		shipExpImg.value = controller.GetWarshipExpRate(origLv, origExp, (byte)profile.Level);
		Text njrateText = GetUIObject(transform, "info/under/njRateText").GetComponent<Text>();
		TranslationConfig nji = DataCenter.Instance.GetConfigData<TranslationConfig>(11022029);
		if (nji != null)
		{
			// A win shows the profile's CurrentHp; a loss shows the hp the controller holds for
			// this InstanceId.
			if (controller.IsWin)
			{
				nji.SetText(njrateText, profile.CurrentHp.ToString(), profile.MaxHp.ToString());
			}
			else
			{
				nji.SetText(njrateText, controller.GetLoseCurHpById(profile.InstanceId).ToString(), profile.MaxHp.ToString());
			}
		}
		float njRate = 0f;
		if (controller.IsWin)
		{
			// The float cast makes the ratio fractional, e.g. 30 of 100 hp gives 0.3.
			njRate = (profile.CurrentHp / (float)profile.MaxHp);
		}
		else
		{
			njRate = (controller.GetLoseCurHpById(profile.InstanceId) / (float)profile.MaxHp);
		}
		Slider njBar = GetUIObject(transform, "info/under/njBar").GetComponent<Slider>();
		njBar.value = njRate;
		ConstConfig cnfig = DataCenter.Instance.GetConfigData<ConstConfig>("ConstHumanLifeLine");
		// Heavily damaged when the percent is below ConstHumanLifeLine. With 0.3 the percent is
		// 30, so a line of 50 marks the ship and 25 does not. An exactly equal value counts as not
		// heavy.
		bool heavilyDamaged = (njRate * 100) < cnfig.value;
		Image shipBg = GetUIObject(transform, "info/head/mask").GetComponent<Image>();
		GameObject losses = GetUIObject(transform, "info/head/losses");
		if (!heavilyDamaged)
		{
			shipBg.sprite = AssetManager.FetchSpriteSync(kPicPath, kHeadBgImageName1);
			losses.SetActive(false);
		}
		else
		{
			shipBg.sprite = AssetManager.FetchSpriteSync(kPicPath, kHeadBgImageName2);
			losses.SetActive(true);
		}
		// The sign picks the arrow: positive shows favorableUp, negative shows favorableDown, and
		// zero hides both.
		float favorValue = controller.GetFavorableValue(profile.InstanceId);
		GetUIObject(transform, "info/head/favorableUp").SetActive(favorValue > 0);
		GetUIObject(transform, "info/head/favorableDown").SetActive(favorValue < 0);


		Image bgImag = GetUIObject(transform, "background").GetComponent<Image>();
		GameObject mvpObj = GetUIObject(transform, "info/mvp");

		// The MVP test here compares InstanceId; OnClickZhanbaoBtn compares warshipInfo.warshipId
		// instead.
		if (profile.InstanceId == controller.MvpID)
		{
			bgImag.color = kMvpBgColor;
			shipName.color = kMvpTextColor;
			levelText.color = kMvpTextColor;
			mvpObj.SetActive(true);
		}
		else
		{
			bgImag.color = kNoMvpBgColor;
			shipName.color = kNoMvpTextColor;
			levelText.color = kNoMvpTextColor;
			mvpObj.SetActive(false);
		}
	}

	private Sprite GetWarshipTypeImage(byte warshipType)
	{
		// The byte is cast straight to ShipType, and six of its values map to icon names in the
		// kPicPath group.
		string warshipTypeImgName = string.Empty;
		switch ((ShipType)warshipType)
		{
			case ShipType.Quzhu:
				warshipTypeImgName = "zd_tix_icon_quzhu";
				break;

			case ShipType.Qingzhu:
				warshipTypeImgName = "zd_tix_icon_qingxun";
				break;

			case ShipType.Zhongzhu:
				warshipTypeImgName = "zd_tix_icon_zhongxun";
				break;

			case ShipType.Zhanlie:
				warshipTypeImgName = "zd_tix_icon_zhanlie";
				break;

			case ShipType.Qinghang:
				warshipTypeImgName = "zd_tix_icon_qinghang";
				break;

			case ShipType.Zhanghang:
				warshipTypeImgName = "zd_tix_icon_zhenghang";
				break;
		}
		return AssetManager.FetchSpriteSync(kPicPath, warshipTypeImgName);
	}

	/// <summary>
	/// 设置星级列表
	/// </summary>
	private void SetStarList(Transform transform, int star)
	{
		// Turns on the first star children and turns off the rest. For example, star 3 with six
		// children lights children 0 to 2. Star 0 or less lights none, and a star above the child
		// count lights all.
		Transform trans = GetUIObject(transform, "info/starList").transform;
		int starCount = trans.childCount;
		for (int index = 0; index < starCount; index++)
		{
			GameObject starObject = trans.GetChild(index).gameObject;
			starObject.SetActive(false);
			if (star >= index + 1)
			{
				starObject.SetActive(true);
			}
		}
	}
	/// <summary>
	/// 设置好感度
	/// </summary>
	public void SetFavorable()
	{
		// Public refresh of the favor arrows, using the same sign rule and slot order as
		// SetShipInfo.
		List<WarShipProfile> shipInfoList = GetWarShipBattleList();
		int shipCount = shipInfoList.Count;
		for (int index = 0; index < shipCount; index++)
		{
			WarShipProfile profile = shipInfoList[index];
			float favorValue = controller.GetFavorableValue(profile.InstanceId);
			GetUIObject(resultTransform, string.Format("shipInfoList/shipInfo{0}/info/head/favorableUp", index + 1)).SetActive(favorValue > 0);
			GetUIObject(resultTransform, string.Format("shipInfoList/shipInfo{0}/info/head/favorableDown", index + 1)).SetActive(favorValue < 0);
		}
	}
	/// <summary>
	/// 播放动画
	/// </summary>
	private void PlayAnimation()
	{
		// Forgets the previous show's coroutines before this show's are added.
		coroutineList.Clear();
		// Panel animations, exp coroutines and the MVP line run only on a win; a loss keeps the
		// values set by the Set methods.
		if (controller.IsWin)
		{
			Animation animation = resultTransform.GetComponent<Animation>();
			// V01 starts at once and V02 is queued to run after the other clips finish.
			// OnClickCloseButton ignores clicks while either is playing.
			animation.PlayQueued("BattleEnding_V01", QueueMode.PlayNow);
			animation.PlayQueued("BattleEnding_V02", QueueMode.CompleteOthers);
			// Restarts the tween on all six slot roots, whether their info is shown or not.
			for (int i = 1; i <= kShipCountMax; i++)
			{
				DOTweenAnimation doTween = GetUIObject(resultTransform, string.Format("shipInfoList/shipInfo{0}", i)).GetComponent<DOTweenAnimation>();
				doTween.DORestart(false);
			}

			//播放玩家经验
			IEnumerator playerExpCor = SetRoleExpProgress(controller.IncreasePlayerExp, controller.OrigPlayerLevel, controller.OrigPlayerExp);
			CoroutineManager.Instance.StartCoroutine(playerExpCor);
			coroutineList.Add(playerExpCor);

			// shipsJishu counts ship coroutines that have reached their final value; together with
			// shipsCount it decides when btnZhanbao appears.
			shipsCount = 0;
			shipsJishu = 0;
			//播放所有船只的经验进度
			List<WarShipProfile> shipInfoList = GetWarShipBattleList();
			shipsCount = shipInfoList.Count;
			for (int i = 0; i < shipsCount; i++)
			{
				GameObject shipInfoObj = GetUIObject(resultTransform, string.Format("shipInfoList/shipInfo{0}", i + 1));
				WarShipProfile shipProfile = shipInfoList[i];
				/// 增加的经验
				uint increaseExp = controller.GetWarshipIncreaseExp(shipProfile.InstanceId);
				/// 原来等级
				uint origLv = controller.GetWarshipOrigLevel(shipProfile.InstanceId);
				/// 原来经验
				uint origExp = controller.GetWarshipOrigExp(shipProfile.InstanceId);

				// Each ship gets its own coroutine on its slot object, and all of them wait the
				// same kPlayExpDelayTime before moving.
				IEnumerator shipExpCor = SetWarShipExpProgress(shipInfoObj, increaseExp, origLv, origExp, (byte)shipProfile.Level);
				CoroutineManager.Instance.StartCoroutine(shipExpCor);
				coroutineList.Add(shipExpCor);
			}
			//播放台词
			/// mvp的战舰动画文件
			WarShipProfile shipProfile1 = UserManager.Instance.GetShipData(controller.MvpID);
			// A missing MVP profile skips the win line. Otherwise the figure's winText is sent as
			// a PlayVoiceLines event bound to the result root.
			if (shipProfile1 != null)
			{
				ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipProfile1.ConfigId);
				LineVoiceInfo lineVoiceInfo = LineVoiceInfo.Instance.GetLineVoiceInfo(shipFigureConfig.winText, resultTransform.gameObject);
				EventCenter.Instance.SendEvent(EnumEventType.PlayVoiceLines, lineVoiceInfo);
			}
		}
	}

	/// <summary>
	/// 设置玩家经验进度
	/// </summary>
	/// <param name="origExp">原来的经验</param>
	private IEnumerator SetRoleExpProgress(uint increaseExp, uint origLv, uint origExp)
	{
		// Animates the player exp bar level by level. After the delay it shows the gain, rewinds
		// to the pre-battle level and exp, and computes the final level going forward. It then
		// fills one level per outer pass, starting the level-up tween during intermediate levels.
		Debug.Log("increaseExp:::" + increaseExp + "origLv:::" + origLv + "origExp:::" + origExp);

		// Nothing changes for kPlayExpDelayTime seconds after the coroutine starts.
		yield return StaticCoroutine.WaitForSecond(kPlayExpDelayTime);
		Image expImage = GetUIObject(resultTransform, "title/userInfo/expBar/bar").GetComponent<Image>();
		Text addExpText = GetUIObject(resultTransform, "title/userInfo/exp/valueText").GetComponent<Text>();
		GetUIObject(resultTransform, "title/userInfo/exp").SetActive(true);
		DOTweenAnimation animation = GetUIObject(resultTransform, "title/userInfo/levelUp").GetComponent<DOTweenAnimation>();
		// The level-up marker starts hidden; the first frame of an intermediate level switches it
		// on.
		animation.gameObject.SetActive(false);

		TranslationConfig expConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022026);
		if (expConfig != null)
		{
			expConfig.SetText(addExpText, increaseExp.ToString());
		}
		List<uint> explist = DataCenter.Instance.GetPlayerRiseExpList();
		uint oldLv = 0;
		uint oldExp = 0;
		if (origExp >= increaseExp)
		{
			// The table and the player's experience are cumulative: the level before the gain is the
			// one its total reached, and the bar's experience is what lies above that level's row.
			oldLv = UserManager.Instance.GetLevelByExp(origExp - increaseExp);
			oldExp = origExp - increaseExp - explist[(int)oldLv - 1];
		}
		else
		{
			// Same backward walk as SetUserInfo, so both start the bar from the same level when
			// the gain crosses levels.
			int i = 0;
			uint tempExp = origExp + explist[(int)origLv - 2];
			while (tempExp < increaseExp)
			{
                i++;
				tempExp += explist[(int)origLv - 2 - i];
			}
			oldLv = (uint)(origLv - 1 - i);
			oldExp = tempExp - increaseExp;
		}

		expImage.fillAmount = controller.GetPlayerExpRate(oldLv, oldExp);
		// Level cap read from ConstMaxLevel. At or past it the forward loop stops and the final
		// bar is drawn full.
		int maxLv = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstMaxLevel").value;
		uint nowLv = oldLv;
		uint lastLv = nowLv;
		uint tempExp1 = oldExp + increaseExp;
		Debug.Log(nowLv + ":::" + lastLv + ":::" + tempExp1);
		// Replays the gain forward from the rewound start: a level is left when the exp inside it
		// reaches the gap to the next row. lastLv ends as the final level and tempExp1 as the exp
		// left inside it. Stopping at maxLv or the table's last row leaves extra exp in tempExp1.
		while ((int)lastLv < explist.Count && explist[(int)lastLv] - explist[(int)lastLv - 1] <= tempExp1)
		{
			if ((int)lastLv >= maxLv)
			{
				break;
			}
			tempExp1 -= explist[(int)lastLv] - explist[(int)lastLv - 1];
			lastLv++;
		}
		// One outer pass per level from nowLv through lastLv, so there are maxNum+1 passes: going
		// from 3 to 5 fills levels 3, 4 and 5.
		uint nowNum = 0;
		uint maxNum = lastLv - nowLv;
		while (nowNum <= maxNum)
		{
			yield return StaticCoroutine.waitForFrame;
			uint aaa = 0;
			// Levels past the end of the table reuse the last row for the step size.
			if ((int)(nowLv + nowNum) >= explist.Count)
			{
				aaa = explist[explist.Count - 1];
			}
			else
			{
				aaa = explist[(int)(nowLv + nowNum)];
			}

			// Per-frame step: twice the frame time times a third of the row, with the third taken
			// in uint division. A row of 3000 gives 1000, so at 0.016 s per frame the bar gains 32
			// exp per frame. The step is fixed for the whole level from its first frame.
			float upValue = 2 * Time.deltaTime * (aaa / 3);
			float exp1 = oldExp;
			// Final level: the fill starts from 0 when levels were gained, or from oldExp when
			// none were. It rises to tempExp1 and is clamped so it stops exactly there.
			if ((nowLv + nowNum) >= lastLv)
			{
				if (lastLv > nowLv)
				{
					exp1 = 0;
				}
				while (exp1 <= tempExp1)
				{
					yield return StaticCoroutine.waitForFrame;
					exp1 += upValue;
					if (exp1 > tempExp1)
					{
						exp1 = tempExp1;
					}
					// At the cap the bar is set full instead of being divided by a row gap.
					if ((int)lastLv >= maxLv)
					{
						expImage.fillAmount = 1.0f;
					}
					else
					{
						expImage.fillAmount = exp1 / (explist[(int)(nowLv + nowNum)] - explist[(int)(nowLv - 1 + nowNum)]);
					}
					Text levelText = GetUIObject(resultTransform, "title/userInfo/level/valueText").GetComponent<Text>();
					TranslationConfig levelConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022025);
					if (levelConfig != null)
					{
						levelConfig.SetText(levelText, (nowLv + nowNum).ToString());
					}
					if (exp1 >= tempExp1)
					{
						break;
					}
				}
			}
			else
			{
				// Intermediate level: fills until exp passes the gap between this row and the
				// previous one, then the outer loop moves on.
				while (exp1 <= (explist[(int)(nowLv + nowNum)] - explist[(int)(nowLv - 1 + nowNum)]))
				{
					yield return StaticCoroutine.waitForFrame;
					exp1 += upValue;
					expImage.fillAmount = exp1 / (explist[(int)(nowLv + nowNum)] - explist[(int)(nowLv - 1 + nowNum)]);
					Text levelText = GetUIObject(resultTransform, "title/userInfo/level/valueText").GetComponent<Text>();
					TranslationConfig levelConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022025);
					if (levelConfig != null)
					{
						levelConfig.SetText(levelText, (nowLv + nowNum).ToString());
					}
					// The level-up tween starts only once, on the first intermediate frame; later
					// passes find it already active.
					if (!animation.gameObject.activeSelf)
					{
						animation.gameObject.SetActive(true);
						animation.DORestart(false);
					}
				}
			}
			nowNum++;
		}
	}

	/// <summary>
	/// 设置舰娘经验进度
	/// </summary>
	private IEnumerator SetWarShipExpProgress(GameObject shipInfoObj, uint increaseExp, uint origLv, uint origExp,byte expId)
	{
        // Animates one ship's exp slider. It works like SetRoleExpProgress, but it reads the type
        // 0 ship table as per-level amounts and is limited only by the table length. The last ship
        // to finish reveals btnZhanbao.
        UDebug.Log("increaseExp:::" + increaseExp + "origLv:::" + origLv + "origExp:::" + origExp);

		yield return StaticCoroutine.WaitForSecond(kPlayExpDelayTime);

		Slider expSlider = GetUIObject(shipInfoObj.transform, "info/expBar").GetComponent<Slider>();
		Text addExpText = GetUIObject(shipInfoObj.transform, "info/under/exp/valueText").GetComponent<Text>();

		GetUIObject(shipInfoObj.transform, "info/under/exp").SetActive(true);
		GetUIObject(shipInfoObj.transform, "info/expBar/fillArea/particle").SetActive(true);

		DOTweenAnimation animation = GetUIObject(shipInfoObj.transform, "info/under/levelUp").GetComponent<DOTweenAnimation>();
		animation.gameObject.SetActive(false);
		// Every ship uses the type 0 table, whatever its own type.
		List<uint> explist = DataCenter.Instance.GetWarshipExpListByType(0);
		uint nowLv = origLv;
		uint lastLv = nowLv;
		uint tempExp = origExp + increaseExp;

		TranslationConfig expConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022030);
		if (expConfig != null)
		{
			expConfig.SetText(addExpText, increaseExp.ToString());
		}

		// A ship whose origLv equals the table length skips the animation and reveals btnZhanbao
		// at once, without adding to shipsJishu.
		if (lastLv != (uint)explist.Count)
		{
			// Forward walk: while the row for the current level fits in the remaining exp,
			// subtract it and go up a level. Example: level 10, exp 50, gain 200, row[9]=150,
			// row[10]=300. The total of 250 covers 150, leaving 100 at level 11. 100 is short of
			// 300, so lastLv is 11 and tempExp is 100.
			while ((int)lastLv < explist.Count && explist[(int)lastLv - 1] <= tempExp)
			{
				tempExp -= explist[(int)lastLv - 1];
				lastLv++;
			}
			uint nowNum = 0;
			uint maxNum = lastLv - nowLv;
            if (expConfig != null)
            {
                expConfig.SetText(addExpText, increaseExp.ToString());
            }
            TranslationConfig levelConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11022028);
			while (nowNum <= maxNum)
			{
				yield return StaticCoroutine.waitForFrame;
				// Clamped so that a ship ending on the last row still reads a valid row and its
				// predecessor for the step size.
				int speedIdx = Mathf.Min((int)(nowLv + nowNum), explist.Count - 1);
				float upValue = 2 * Time.deltaTime * (explist[speedIdx] - explist[speedIdx - 1]);
				float exp1 = origExp;
				if ((nowLv + nowNum) >= lastLv)
				{
					if (lastLv > nowLv)
					{
						exp1 = 0;
					}
					while (exp1 <= tempExp)
					{
						yield return StaticCoroutine.waitForFrame;
						exp1 += upValue;
						// Reaching the target bumps shipsJishu once, since the loop breaks right
						// after. If the count reaches shipsCount before the first toggle,
						// btnZhanbao appears; the bar particle is switched off either way.
						if (exp1 >= tempExp)
						{
							exp1 = tempExp;
							shipsJishu++;
                            if (shipsJishu >= shipsCount && isFirstShow)
                            {
                                btnZhanbao.SetActive(true);
                            }
                            if (expConfig != null)
                            {
                                expConfig.SetText(addExpText, increaseExp.ToString());
                            }
                            GetUIObject(shipInfoObj.transform, "info/expBar/fillArea/particle").SetActive(false);
						}
						// The slider fraction is the exp within the level divided by that level's
						// row.
						expSlider.value = exp1 / explist[(int)(nowLv - 1 + nowNum)];

						Text levelText = GetUIObject(shipInfoObj.transform, "info/levelText").GetComponent<Text>();
                        if (levelConfig != null)
                        {
                            levelConfig.SetText(levelText, (nowLv + nowNum).ToString());
                        }
						if (exp1 >= tempExp)
						{
							break;
						}
					}
				}
				else
				{
					while (exp1 <= explist[(int)(nowLv - 1 + nowNum)])
					{
						yield return StaticCoroutine.waitForFrame;
						exp1 += upValue;
						expSlider.value = exp1 / explist[(int)(nowLv - 1 + nowNum)];

						Text levelText = GetUIObject(shipInfoObj.transform, "info/levelText").GetComponent<Text>();
                        if (levelConfig != null)
                        {
                            levelConfig.SetText(levelText, (nowLv + nowNum).ToString());
                        }
						
						// The level-up tween fires only once per coroutine, on the first
						// intermediate frame.
						if (!animation.gameObject.activeSelf)
						{
							animation.gameObject.SetActive(true);
							animation.DORestart(false);
						}
					}
				}
				nowNum++;
			}
			// After the loop, nowLv+nowNum equals lastLv+1. When that sum is 100, the level text
			// is rewritten with it.
			if (nowLv + nowNum == 100)
			{
				Text e = GetUIObject(shipInfoObj.transform, "info/levelText").GetComponent<Text>();
                if (levelConfig != null)
                {
                    levelConfig.SetText(e, (nowLv + nowNum).ToString());
                }
			}
		}
		else
		{
			btnZhanbao.SetActive(true);
			if (expConfig != null)
			{
				expConfig.SetText(addExpText, increaseExp.ToString());
			}
		}
	}

	/// <summary>
	/// 设置伤害进度
	/// </summary>
	/// <param name="slider">进度条</param>
	/// <param name="myHurt">自己伤害</param>
	/// <param name="allHurt">总伤害</param>
	private IEnumerator SetHurtProgress(Slider slider, int myHurt, int allHurt)
	{
		// Animates a damage-share bar from 0 to myHurt/allHurt and writes the matching damage each
		// frame. For 300 of 1200 the share is 0.25, and the text ends at floor(0.25*1200) = 300.
		Text shanghai = slider.transform.parent.Find("txt_shanghaishu01").GetComponent<Text>();
		slider.value = 0.0f;
		float perfect = (myHurt / (float)allHurt);
		yield return StaticCoroutine.WaitForSecond(0.1f);
		// The step is two frame-times divided by the share, taken once after the 0.1 s wait. A
		// share of 0.25 at 0.016 s steps 0.128 per frame, so the bar lands in two frames; smaller
		// shares take larger steps.
		float upValue = 2 * Time.deltaTime / perfect;
		while (slider.value < perfect)
		{
			yield return StaticCoroutine.waitForFrame;
			slider.value += upValue;
			// Clamped first to 1 and then to the share, so the bar never overshoots.
			if (slider.value >= 1)
				slider.value = 1;
			if (slider.value >= perfect)
			{
				slider.value = perfect;
			}
			shanghai.text = Mathf.FloorToInt(slider.value * allHurt).ToString();
		}
	}

	/// <summary>
	///  战报按钮监听
	/// </summary>
	private void OnClickZhanbaoBtn(PointerEventData eventData)
	{
		//播放伤害进度
		Debug.Log("战报点击");
		// Each click flips between the exp view and the damage view and restarts the damage bars.
		isZhanbao = !isZhanbao;
		List<WarShipProfile> shipInfoList = GetWarShipBattleList();
		shipsCount = shipInfoList.Count;
		// The first pass totals allHurtNumber over listed ships that have statistics, and ships
		// without an entry count as 0. Dictionary.Add throws if two listed ships share a
		// warshipId.
		Dictionary<ulong, int> shipHurtDictionary = new Dictionary<ulong, int>();
		int allHurt = 0;
		for (int i = 0; i < shipsCount; i++)
		{
			ulong shipId = shipInfoList[i].warshipInfo.warshipId;

			if (controller.statisticsDictionary.ContainsKey(shipId))
			{
				shipHurtDictionary.Add(shipId, controller.statisticsDictionary[shipId].allHurtNumber);
				allHurt += controller.statisticsDictionary[shipId].allHurtNumber;
			}
		}

		Text hurtText = null;
		Text killAirText = null;
		Text killCommonsText = null;
		GameObject exp = null;
		GameObject levelText = null;
		GameObject expBar = null;
		GameObject mvp = null;
		// The second pass swaps the star list for the hurt panel, colors the MVP row dark and the
		// others light, and fills the damage and kill texts.
		for (int i = 0; i < shipsCount; i++)
		{
			ulong shipId = shipInfoList[i].warshipInfo.warshipId;
			GameObject shipInfoObj = GetUIObject(resultTransform, string.Format("shipInfoList/shipInfo{0}", i + 1));
			GameObject starObj = GetUIObject(shipInfoObj.transform, "info/starList");
			starObj.SetActive(!isZhanbao);
			GameObject hurtobj = GetUIObject(shipInfoObj.transform, "info/hurt");
			hurtobj.SetActive(isZhanbao);
			hurtText = GetUIObject(hurtobj.transform, "txt_shanghaishu01").GetComponent<Text>();
			killAirText = GetUIObject(hurtobj.transform, "txt_jizhuizhi01").GetComponent<Text>();
			killCommonsText = GetUIObject(hurtobj.transform, "txt_jichenzhi01").GetComponent<Text>();
			if (shipId == controller.MvpID)
			{
				GetUIObject(hurtobj.transform, "txt_shanghaishu").GetComponent<Text>().color = new Color(0.15f, 0.15f, 0.15f, 1.0f);
				GetUIObject(hurtobj.transform, "txt_jizhuishu").GetComponent<Text>().color = new Color(0.15f, 0.15f, 0.15f, 1.0f);
				GetUIObject(hurtobj.transform, "txt_jichenshu").GetComponent<Text>().color = new Color(0.15f, 0.15f, 0.15f, 1.0f);
				killAirText.color = new Color(0.15f, 0.15f, 0.15f, 1.0f);
				killCommonsText.color = new Color(0.15f, 0.15f, 0.15f, 1.0f);
				hurtText.color = new Color(0.15f, 0.15f, 0.15f, 1.0f);
			}
			else
			{
				GetUIObject(hurtobj.transform, "txt_shanghaishu").GetComponent<Text>().color = new Color(0.8f, 0.5f, 0.13f, 1.0f);
				GetUIObject(hurtobj.transform, "txt_jizhuishu").GetComponent<Text>().color = new Color(0.7f, 0.75f, 0.8f, 1.0f);
				GetUIObject(hurtobj.transform, "txt_jichenshu").GetComponent<Text>().color = new Color(0.7f, 0.75f, 0.8f, 1.0f);
				killAirText.color = new Color(0.7f, 0.75f, 0.8f, 1.0f);
				killCommonsText.color = new Color(0.7f, 0.75f, 0.8f, 1.0f);
				hurtText.color = new Color(0.8f, 0.5f, 0.13f, 1.0f);
			}
			if (controller.statisticsDictionary.ContainsKey(shipId))
			{
				hurtText.text = controller.statisticsDictionary[shipId].allHurtNumber.ToString();
				killAirText.text = controller.statisticsDictionary[shipId].killAirCount.ToString();
				// The third text shows killCommonCount minus killAirCount.
				killCommonsText.text = (controller.statisticsDictionary[shipId].killCommonCount - controller.statisticsDictionary[shipId].killAirCount).ToString();
			}
			else
			{
				hurtText.text = "0";
				killAirText.text = "0";
				killCommonsText.text = "0";
			}
			exp = GetUIObject(shipInfoObj.transform, "info/under/exp");
			levelText = GetUIObject(shipInfoObj.transform, "info/levelText");
			expBar = GetUIObject(shipInfoObj.transform, "info/expBar");
			mvp = GetUIObject(shipInfoObj.transform, "info/mvp");
			exp.SetActive(!isZhanbao);
			levelText.SetActive(!isZhanbao);
			expBar.SetActive(!isZhanbao);
			// The mvp badge moves to x 1418 in the damage view and back to x 1118 in the exp view.
			if (isZhanbao)
			{
				mvp.transform.localPosition = new Vector3(1418.0f, 25.9f, 0f);
			}
			else
			{
				mvp.transform.localPosition = new Vector3(1118.0f, 25.9f, 0f);
			}
		}
		// The third pass starts one SetHurtProgress per ship on every click, including when
		// switching back, and keeps each one for stopping.
		for (int i = 0; i < shipsCount; i++)
		{
			ulong shipId = shipInfoList[i].warshipInfo.warshipId;
			int myHurt = 0;
			GameObject shipInfoObj = GetUIObject(resultTransform, string.Format("shipInfoList/shipInfo{0}", i + 1));
			Slider hurtSlider = GetUIObject(shipInfoObj.transform, "info/hurt/expHurt").GetComponent<Slider>();
			if (shipHurtDictionary.ContainsKey(shipId))
			{
				myHurt = shipHurtDictionary[shipId];
			}
			IEnumerator Cor = SetHurtProgress(hurtSlider, myHurt, allHurt);

			CoroutineManager.Instance.StartCoroutine(Cor);
			coroutineList.Add(Cor);
		}
		// Swaps the button faces so the visible one matches the next toggle. Clearing isFirstShow
		// keeps the exp coroutines from showing btnZhanbao again.
		btnNormal.SetActive(isZhanbao);
		btnZhanbao.SetActive(!isZhanbao);
		isFirstShow = false;
	}

	private void OnClickCloseButton(PointerEventData eventData)
	{
		// Ignored while the result root's Animation is playing, and after the first accepted click
		// until OnVisible resets canClick.
		Animation animation = resultTransform.GetComponent<Animation>();
		if (!animation.isPlaying)
		{
			if (canClick)
			{
				ShowReward();
				canClick = false;
			}
		}
	}
	/// <summary>
	/// 点击界面，播放战舰动画结果，播放下一条战舰
	/// </summary>
	private void ShowReward()
	{
		// One step of a chain that calls itself again. Each warship reward opens RecruitShipUI
		// with this method as its close callback, and DogShip entries are skipped by recursion.
		// The item dialog is then shown once with this method as its callback, and the final call
		// closes the screen.
		if (controller.ItemChangeInfo != null
		  && shipRewardIndex < controller.ItemChangeInfo.warship.Length)
		{
			WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>((int)controller.ItemChangeInfo.warship[shipRewardIndex].tid);
			if (shipConfig.Class == ShipType.DogShip)
			{
				// A skipped entry advances the index and recurses, so a run of skipped entries is
				// passed over in one call.
				shipRewardIndex++;
				ShowReward();
			}
			else
			{
				//获得舰娘
				RecruitShipUI.Instance.OpenUI(shipConfig.id, true);
				RecruitShipUI.Instance.CloseDelegate = ShowReward;
				// The index advances after opening, so the callback resumes at the next entry.
				shipRewardIndex++;
			}
			return;
		}
		if (isShowItem && controller.ItemChangeInfo != null)
		{
			// Cleared first so the dialog's callback goes on to Close instead of reopening the
			// dialog.
			isShowItem = false;

			List<PropData> propDatas = PropIconHandle.Instance.GetItemDataList(controller.ItemChangeInfo);
			List<int> newPropDatas = PropIconHandle.Instance.NewItemList;
			// An empty item list goes straight on to Close.
			if (propDatas.Count > 0)
			{
				//发道具咯
				ShowRewardDialogUI.Instance.ShowUI(propDatas, newPropDatas, ShowReward, EnumShowRewardTitle.GXHD);
				return;
			}
		}
		// Clears the callback so a later RecruitShipUI close does not call back into this screen.
		RecruitShipUI.Instance.CloseDelegate = null;
		Close();
	}
	private void Close()
	{
		// Calls controller.SetBattleResult, hides the result root and stops the tracked
		// coroutines. On a win it also stops the MVP line's 2D voice. It then hides the view and
		// loads the camp scene asynchronously.
		controller.SetBattleResult();

		if (resultTransform != null)
		{
			resultTransform.gameObject.SetActive(false);
		}

		for (int i = 0; i < coroutineList.Count; i++)
		{
			CoroutineManager.Instance.StopCoroutine(coroutineList[i]);
		}
		if (controller.IsWin)
		{
			WarShipProfile shipProfile = UserManager.Instance.GetShipData(controller.MvpID);
			if (shipProfile != null)
			{
				ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipProfile.ConfigId);
				// The voice to stop comes from the same winText that PlayAnimation sent, looked up
				// through BattleLinesConfig's cuename.
				BattleLinesConfig battleLinesConfig = DataCenter.Instance.GetConfigData<BattleLinesConfig>(shipFigureConfig.winText);
				if (battleLinesConfig != null)
				{
					AudioManager.Instance.Stop2DVoice(battleLinesConfig.cuename);
				}
			}
		}
		SetVisible(false);
		GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene, false);
	}

	private bool isShowItem = false;//道具奖励是否展示        
	private int shipRewardIndex = 0;//舰娘计数
	/// <summary>
	/// Victory or Fail root chosen in OnVisible; most child lookups in this class go through it.
	/// </summary>
	private Transform resultTransform = null;//大评价界面
	private Text text_time;//通关时间
	private Text text_shousun;//船只承受的伤害
	private GameObject btnZhanbao;//战报按钮
	private GameObject btnNormal;//普通按钮
	/// <summary>
	/// Recomputed in PlayAnimation and again on each OnClickZhanbaoBtn.
	/// </summary>
	private int shipsCount = 0;//船只数
	/// <summary>
	/// Reset in PlayAnimation and compared with shipsCount by the ship exp coroutines.
	/// </summary>
	private int shipsJishu = 0;//船只计数
}
