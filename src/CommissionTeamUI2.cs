/*
 * Fills a fleet screen of six ship cards with the ships of one formation and builds a row of team
 * buttons. OnLoad wraps each child of "BGGroup1" in a WarShipPitItem, creates the team buttons
 * from a loaded "TeamToggle" asset, and copies every formation's ships into six-slot rows keyed by
 * pit number. OnVisible then calls ChangeTeam(1), which shows or hides each card's parts depending
 * on whether its slot holds a ship and fills in that ship's stars, level, endurance, state and
 * lock icon. SetController and OnLoad must run before ChangeTeam, since it reads the controller,
 * the card wrappers and the rows those set up. OnUnLoad deletes the loaded button instances and
 * unloads their asset by name.
 */
using Game.Config;
using Game.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommissionTeamUI2 : UIBase<CommissionTeamUI2>
{
	/// <summary>
	/// Holds the parts of one ship card. The constructor finds each part by a fixed path under
	/// "kapai_button_item", so a renamed or missing child makes Find return null and the
	/// constructor throws.
	/// </summary>
	public class WarShipPitItem
	{
		public GameObject root;

		public GameObject button;

		public GameObject addEmpty;

		public Image shipTypeImage;

		public Image shipBGImage;

		public Image shipShadowImage;

		public Image shipIconImage;

		public GameObject leader;

		public GameObject startParent;

		public GameObject level;

		public Text levelText;

		public GameObject exp;

		public Image expImage;

		public GameObject endurance;

		public Image enduranceImage;

		public Text enduranceMaxText;

		public Text enduranceCurrentText;

		public GameObject ammo;

		public Image ammoImage;

		public Text ammoMaxText;

		public Text ammoCurrentText;

		public GameObject oil;

		public Image oilImage;

		public Text oilMaxText;

		public Text oilCurrentText;

		public Text nameText;

		public GameObject normalShip;

		public GameObject hurtShip;

		public GameObject emptyShip;

		public RawImage normalImage;

		public RawImage hurtImage;

		public GameObject state;

		public Image stateIconImage;

		public GameObject stateTextBG;

		public Text stateText;

		public GameObject cannotFight;

		public Text frightText;

		public Image lockImage;

		public GameObject lowlight;

		public GameObject highlight;

		public GameObject frameBG;

		public GameObject tip;

		public Animation animation;

		/// <summary>
		/// Filled in the child order of StarGroup. ChangeTeam reads indices 0 to 5, so the group
		/// needs at least six children.
		/// </summary>
		public List<GameObject> stars = new List<GameObject>();

		/// <summary>
		/// Endurance text colour used when a ship's HP rate falls below the life-line threshold.
		/// </summary>
		public Color redColor = new Color32(218, 72, 72, 255);

		/// <summary>
		/// Endurance text colour used only when HP is exactly full.
		/// </summary>
		public Color greenColor = new Color32(98, 204, 120, 255);

		/// <summary>
		/// State text colour for a repairing ship; the next field is the colour for a ship on
		/// expedition.
		/// </summary>
		public Color repairColor = new Color32(40, 59, 87, 255);

		public Color expeditionColor = new Color32(58, 231, 217, 255);

		public WarShipPitItem(GameObject root)
		{
			this.root = root;
			button = root.transform.Find("kapai_button_item").gameObject;
			addEmpty = root.transform.Find("kapai_button_item/empty_add").gameObject;
			frameBG = root.transform.Find("kapai_button_item/FrameBG").gameObject;
			shipTypeImage = root.transform.Find("kapai_button_item/TypeImg").GetComponent<Image>();
			shipBGImage = root.transform.Find("kapai_button_item/BG").GetComponent<Image>();
			shipShadowImage = root.transform.Find("kapai_button_item/ShadowImg").GetComponent<Image>();
			shipIconImage = root.transform.Find("kapai_button_item/shipImg").GetComponent<Image>();
			leader = root.transform.Find("kapai_button_item/LeaderImg").gameObject;
			startParent = root.transform.Find("kapai_button_item/StarGroup").gameObject;
			for (int i = 0; i < startParent.transform.childCount; i++)
			{
				stars.Add(startParent.transform.GetChild(i).gameObject);
			}
			level = root.transform.Find("kapai_button_item/LevelText").gameObject;
			levelText = root.transform.Find("kapai_button_item/LevelText/LevelText").GetComponent<Text>();
			exp = root.transform.Find("kapai_button_item/Expe").gameObject;
			expImage = root.transform.Find("kapai_button_item/Expe/blood_mask").GetComponent<Image>();
			endurance = root.transform.Find("kapai_button_item/NaiJiu").gameObject;
			enduranceImage = root.transform.Find("kapai_button_item/NaiJiu/blood").GetComponent<Image>();
			enduranceMaxText = root.transform.Find("kapai_button_item/NaiJiu/Text (1)").GetComponent<Text>();
			enduranceCurrentText = root.transform.Find("kapai_button_item/NaiJiu/Text").GetComponent<Text>();
			nameText = root.transform.Find("kapai_button_item/Name_bg/NameText").GetComponent<Text>();
			normalShip = root.transform.Find("kapai_button_item/yuan/ship_normal").gameObject;
			hurtShip = root.transform.Find("kapai_button_item/yuan/ship_hurt").gameObject;
			emptyShip = root.transform.Find("kapai_button_item/yuan/empty").gameObject;
			normalImage = root.transform.Find("kapai_button_item/yuan/ship_normal/sea/ship").GetComponent<RawImage>();
			hurtImage = root.transform.Find("kapai_button_item/yuan/ship_hurt/sea/ship").GetComponent<RawImage>();
			state = root.transform.Find("kapai_button_item/repair").gameObject;
			stateTextBG = root.transform.Find("kapai_button_item/repair/info/BG").gameObject;
			stateIconImage = root.transform.Find("kapai_button_item/repair/icon").GetComponent<Image>();
			stateText = root.transform.Find("kapai_button_item/repair/info/Txt").GetComponent<Text>();
			cannotFight = root.transform.Find("kapai_button_item/CantFight").gameObject;
			frightText = root.transform.Find("kapai_button_item/zhanli_bg/Text").GetComponent<Text>();
			lockImage = root.transform.Find("kapai_button_item/LockImg").GetComponent<Image>();
			lowlight = root.transform.Find("kapai_button_item/MaskImg").gameObject;
			highlight = root.transform.Find("kapai_button_item/HLImg").gameObject;
			animation = root.GetComponent<Animation>();
		}
	}

	/// <summary>
	/// Wraps one team toggle. The constructor makes sure "Button_group" has an Image and a Button,
	/// adding either one when it is absent, but it attaches no click listener.
	/// </summary>
	public class TeamButton
	{
		public GameObject root;

		public RectTransform transform;

		public Text teamIdText;

		public Animation anim;

		/// <summary>
		/// One-based team number set by OnLoad, matching the teamId that ChangeTeam expects.
		/// </summary>
		public int teamId;

		public bool select;

		public TeamButton(GameObject root)
		{
			this.root = root;
			transform = root.GetComponent<RectTransform>();
			GameObject gameObject = root.transform.Find("Button_group").gameObject;
			Image image = gameObject.GetComponent<Image>();
			if (image == null)
			{
				image = gameObject.AddComponent<Image>();
			}
			// A fully transparent colour hides the image but keeps it as the graphic that receives
			// the button's clicks.
			image.color = new Color(0f, 0f, 0f, 0f);
			Button button = gameObject.GetComponent<Button>();
			if (button == null)
			{
				button = gameObject.AddComponent<Button>();
			}
			teamIdText = root.transform.Find("Button_group/Text (1)").GetComponent<Text>();
			anim = root.GetComponent<Animation>();
		}
	}

	private CommissionTeamController2 controller;

	/// <summary>
	/// One row per formation, each row six slots indexed by PitNum - 1; a null entry is an empty
	/// pit.
	/// </summary>
	private WarShipProfile[][] allTeamWarShips;

	private WarShipProfile[] pitWarShips;

	/// <summary>
	/// Six card wrappers in the child order of "BGGroup1"; slot i of a team row is drawn on card i.
	/// </summary>
	private WarShipPitItem[] warShipPitItems;

	private TeamButton[] teamButtons;

	private UIWarpContent warehouseWarpContent;

	private TranslationConfig font_ShipName;

	private TranslationConfig font_State;

	private TranslationConfig font_Level;

	private TranslationConfig font_Fight;

	private TranslationConfig font_NaiJiu;

	private TranslationConfig font_SlashNum;

	/// <summary>
	/// Instances created here, grouped by asset name, so that OnUnLoad can delete each instance and
	/// then unload the asset.
	/// </summary>
	private Dictionary<string, List<GameObject>> _loadObjDict = new Dictionary<string, List<GameObject>>();

	public override string ComponentName => "CommissionTeamUI2";

	public override EnumUIType ComponentType => EnumUIType.Camp;

	protected override string ComponentPath => "CommissionTeamUI2";

	public override void SetController(Controller c)
	{
		controller = (c as CommissionTeamController2);
	}

	protected override void OnLoad()
	{
		// The itemId of this config entry is used only as the number of team buttons to create; it
		// is read apart from formationNum, which sizes the formation rows.
		int itemId = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(16).itemId;
		int formationNum = Singleton<UserManager>.Instance.GetFormationNum();
		font_ShipName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012320);
		font_State = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012316);
		font_Level = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012312);
		font_Fight = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012315);
		font_NaiJiu = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012313);
		font_SlashNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11013003);
		pitWarShips = new WarShipProfile[6];
		warShipPitItems = new WarShipPitItem[6];
		GameObject uIObject = GetUIObject("BGGroup1");
		// BGGroup1 is expected to have exactly six children. More would run past the six-entry
		// array, and ChangeTeam reads all six entries.
		for (int i = 0; i < uIObject.transform.childCount; i++)
		{
			WarShipPitItem warShipPitItem = new WarShipPitItem(uIObject.transform.GetChild(i).gameObject);
			warShipPitItems[i] = warShipPitItem;
		}
		GameObject uIObject2 = GetUIObject("Buttons/Scroll View/Viewport/Content");
		teamButtons = new TeamButton[itemId];
		for (int j = 0; j < itemId; j++)
		{
			GameObject gameObject = Summoner.AssetManager.LoadGameObjectSync("TeamToggle");
			// The list for the key is created once, and the Contains check keeps the same instance
			// from being recorded twice.
			if (!_loadObjDict.ContainsKey("TeamToggle"))
			{
				_loadObjDict["TeamToggle"] = new List<GameObject>();
			}
			if (!_loadObjDict["TeamToggle"].Contains(gameObject))
			{
				_loadObjDict["TeamToggle"].Add(gameObject);
			}
			TeamButton teamButton = new TeamButton(gameObject);
			// Buttons are numbered from 1, so button j + 1 lines up with formation j + 1 and with
			// row j of allTeamWarShips.
			teamButton.teamId = j + 1;
			teamButtons[j] = teamButton;
			// After reparenting, scale, position and rotation are reset to identity, so each
			// button sits in the content with its own local layout.
			teamButton.transform.parent = uIObject2.transform;
			teamButton.transform.localScale = Vector3.one;
			teamButton.transform.localPosition = Vector3.zero;
			teamButton.transform.localEulerAngles = Vector3.zero;
		}
		// Row k is loaded from formation id k + 1, passed as a byte. For example, row 0 comes from
		// formation 1.
		allTeamWarShips = new WarShipProfile[formationNum][];
		for (int k = 0; k < allTeamWarShips.Length; k++)
		{
			allTeamWarShips[k] = new WarShipProfile[6];
			FormationProfile formationProfile = Singleton<UserManager>.Instance.GetFormationProfile((byte)(k + 1));
			List<WarShipProfile> warshipGroup = formationProfile.WarshipGroup;
			for (int l = 0; l < warshipGroup.Count; l++)
			{
				// PitNum runs 1 to 6 and picks slot PitNum - 1, so the flagship (pit 1) is the
				// first card. Two ships with the same PitNum leave only the later one in that slot.
				allTeamWarShips[k][warshipGroup[l].PitNum - 1] = warshipGroup[l];
			}
		}
	}

	/// <summary>
	/// Each time the screen becomes visible, it goes back to the first team whatever was shown
	/// before.
	/// </summary>
	protected override void OnVisible()
	{
		ChangeTeam(1);
	}

	protected override void OnDisVisible()
	{
	}

	/// <summary>
	/// For each asset name, every instance still alive is deleted, the list is cleared, and the
	/// asset is unloaded with false. Clearing the dictionary afterwards makes a second call do
	/// nothing.
	/// </summary>
	protected override void OnUnLoad()
	{
		foreach (KeyValuePair<string, List<GameObject>> loadObj in _loadObjDict)
		{
			for (int i = 0; i < loadObj.Value.Count; i++)
			{
				if (loadObj.Value[i] != null)
				{
					Summoner.AssetManager.DeleteAsset(loadObj.Value[i]);
				}
			}
			loadObj.Value.Clear();
			Summoner.AssetManager.Unload(loadObj.Key, false);
		}
		_loadObjDict.Clear();
	}

	/// <summary>
	/// teamId is one-based and picks row teamId - 1, so it must be between 1 and the formation
	/// count. For example, ChangeTeam(1) draws row 0. Every card is fully rewritten, so calling it
	/// again with another team leaves nothing from the previous team behind.
	/// </summary>
	public void ChangeTeam(int teamId)
	{
		WarShipProfile[] ships = allTeamWarShips[teamId - 1];
		for (int i = 0; i < ships.Length; i++)
		{
			WarShipPitItem warShipPitItem = warShipPitItems[i];
			warShipPitItem.shipTypeImage.gameObject.SetActive(ships[i] != null);
			warShipPitItem.shipBGImage.gameObject.SetActive(ships[i] != null);
			warShipPitItem.shipShadowImage.gameObject.SetActive(ships[i] != null);
			warShipPitItem.shipIconImage.gameObject.SetActive(ships[i] != null);
			warShipPitItem.frameBG.SetActive(ships[i] != null);
			warShipPitItem.leader.gameObject.SetActive(ships[i] != null);
			warShipPitItem.endurance.gameObject.SetActive(ships[i] != null);
			warShipPitItem.exp.gameObject.SetActive(ships[i] != null);
			warShipPitItem.startParent.gameObject.SetActive(ships[i] != null);
			warShipPitItem.level.gameObject.SetActive(ships[i] != null);
			warShipPitItem.button.GetComponent<EmptyRaycast>().raycastTarget = (ships[i] != null);
			warShipPitItem.normalShip.gameObject.SetActive(ships[i] != null);
			warShipPitItem.hurtShip.gameObject.SetActive(ships[i] != null);
			// The empty placeholder is the only ship art shown for an empty slot. For a filled
			// slot, the HP check below decides between the normal and hurt art.
			warShipPitItem.emptyShip.gameObject.SetActive(ships[i] == null);
			// An empty slot shows the add marker, clears its name and state text, resets the state
			// text to white and hides the state and cannot-fight markers.
			if (ships[i] == null)
			{
				warShipPitItem.addEmpty.SetActive(true);
				font_ShipName.SetText(warShipPitItem.nameText, string.Empty);
				font_State.SetText(warShipPitItem.stateText, string.Empty);
				warShipPitItem.stateText.color = new Color(1f, 1f, 1f, 1f);
				warShipPitItem.stateTextBG.SetActive(false);
				warShipPitItem.state.SetActive(false);
				warShipPitItem.cannotFight.SetActive(false);
			}
			else
			{
				warShipPitItem.addEmpty.SetActive(false);
				CommonFunction.GetShipTypeIconNameByType(warShipPitItem.shipTypeImage, ships[i].Class);
				controller.GetShipBGIconByStarts(warShipPitItem.shipBGImage, ships[i].WarshipStar);
				warShipPitItem.shipShadowImage.sprite = controller.GetShipBigIconByFigureId(ships[i].FigureID);
				warShipPitItem.shipIconImage.sprite = controller.GetShipBigIconByFigureId(ships[i].FigureID);
				// Only the ship in pit 1 shows the leader badge.
				if (ships[i].PitNum == 1)
				{
					warShipPitItem.leader.SetActive(true);
				}
				else
				{
					warShipPitItem.leader.SetActive(false);
				}
				// Lights the first WarshipStar stars. For example, 4 stars turns on indices 0 to 3
				// and turns off 4 and 5; any value of 6 or more lights all six.
				for (int j = 0; j < 6; j++)
				{
					if (j < ships[i].WarshipStar)
					{
						warShipPitItem.stars[j].SetActive(true);
					}
					else
					{
						warShipPitItem.stars[j].SetActive(false);
					}
				}
				font_Level.SetText(warShipPitItem.levelText, ships[i].Level);
				font_Fight.SetText(warShipPitItem.frightText, ships[i].GetFightingCapacity());
				warShipPitItem.expImage.fillAmount = controller.GetShipExpByShip(ships[i]);
				// Multiplying by 1f makes the division floating-point even if the HP fields are
				// integers. For example, 30 of 120 HP gives 0.25, which is also the bar fill.
				float hpRate = 1f * ships[i].CurrentHp / ships[i].MaxHp;
				warShipPitItem.enduranceImage.fillAmount = hpRate;
				font_NaiJiu.SetText(warShipPitItem.enduranceCurrentText, ships[i].CurrentHp);
				// The max HP is passed through the format string of font_SlashNum, not shown as a
				// bare number.
				font_NaiJiu.SetText(warShipPitItem.enduranceMaxText, string.Format(font_SlashNum.text, ships[i].MaxHp));
				font_ShipName.SetText(warShipPitItem.nameText, ships[i].UnitName);
				ConstConfig configData = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstHumanLifeLine");
				// The config value is a percentage, scaled by 0.01. For example, with a value of
				// 25, a rate of 0.2 counts as low. At a rate of exactly 0, the card shows
				// cannot-fight and hides both ship images; any other low rate shows the hurt
				// image. Both cases colour the HP text red.
				if (hpRate < configData.value * 0.01f)
				{
					warShipPitItem.normalShip.SetActive(false);
					if (hpRate == 0f)
					{
						warShipPitItem.cannotFight.SetActive(true);
						warShipPitItem.hurtShip.SetActive(false);
					}
					else
					{
						warShipPitItem.cannotFight.SetActive(false);
						warShipPitItem.hurtShip.SetActive(true);
					}
					warShipPitItem.enduranceCurrentText.color = warShipPitItem.redColor;
				}
				else
				{
					warShipPitItem.normalShip.SetActive(true);
					warShipPitItem.hurtShip.SetActive(false);
					warShipPitItem.cannotFight.SetActive(false);
					// Green only for exactly full HP. Any rate from the threshold up to just below
					// 1 stays white.
					if (hpRate == 1f)
					{
						warShipPitItem.enduranceCurrentText.color = warShipPitItem.greenColor;
					}
					else
					{
						warShipPitItem.enduranceCurrentText.color = Color.white;
					}
				}
				// Shows the state group for repairing or expedition ships. The chain below sets it
				// again, together with the text, colour and icon for each case.
				if (ships[i].CurrentSelfState == EnumOwnedShipState.Repairing || ships[i].CurrentSelfState == EnumOwnedShipState.Expedition)
				{
					warShipPitItem.state.SetActive(true);
				}
				else
				{
					warShipPitItem.state.SetActive(false);
				}
				// A repairing ship gets its own translated text, the repair colour and its icon at
				// native size, with the text background hidden. An expedition ship is handled the
				// same way but with the text background shown.
				if (ships[i].CurrentSelfState == EnumOwnedShipState.Repairing)
				{
					font_State.SetText(warShipPitItem.stateText, Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50161).text);
					warShipPitItem.stateText.color = warShipPitItem.repairColor;
					warShipPitItem.stateIconImage.sprite = Summoner.AssetManager.LoadSpriteSync("Qrole_XLZ");
					warShipPitItem.stateIconImage.SetNativeSize();
					warShipPitItem.stateTextBG.SetActive(false);
					warShipPitItem.state.SetActive(true);
				}
				else if (ships[i].CurrentSelfState == EnumOwnedShipState.Expedition)
				{
					font_State.SetText(warShipPitItem.stateText, Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50160).text);
					warShipPitItem.stateText.color = warShipPitItem.expeditionColor;
					warShipPitItem.stateIconImage.sprite = Summoner.AssetManager.LoadSpriteSync("Qrole_WTZ");
					warShipPitItem.stateIconImage.SetNativeSize();
					warShipPitItem.stateTextBG.SetActive(true);
					warShipPitItem.state.SetActive(true);
				}
				else
				{
					warShipPitItem.state.SetActive(false);
				}
				// The lock icon comes from the "OutCombat_all" atlas and shows the closed or open
				// sprite to match LockState.
				if (ships[i].LockState)
				{
					warShipPitItem.lockImage.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
				}
				else
				{
					warShipPitItem.lockImage.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");
				}
			}
			// Runs after the if/else, so empty slots also get blank level and fighting-capacity
			// text.
			if (ships[i] == null)
			{
				font_ShipName.SetText(warShipPitItem.nameText, string.Empty);
				font_Level.SetText(warShipPitItem.levelText, string.Empty);
				font_Fight.SetText(warShipPitItem.frightText, string.Empty);
			}
		}
	}
}
