/*
 * Runs a Unity panel where the player picks one of their formations to send on the current
 * war-zone task. OnLoad wires the buttons and builds two ConditionCell rows once. Each OnVisible
 * builds six WarShipPitItem slots and a lookup of formations that have ships, adds one TeamToggle
 * per formation, and selects the first. SwitchTeam is the hub: it stores currentFormationId, fills
 * the slots through a coroutine, re-evaluates the conditions and swaps the confirm button art
 * using CanExecute, which reads the conditions' Reach flags. OnSure repeats that check with tips,
 * then sends the execute request; OnDisVisible and OnUnLoad tear down what OnVisible and OnLoad
 * built.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Newtonsoft.Json;
using Game.Config;
using Game.UI;
using Summoner;
public class CommissionTeamUI : UIBase<CommissionTeamUI>
{
    /// <summary>
    /// One pit of a formation. A null warShip marks the pit as empty. Every formation gets six of
    /// these, one per pit, so lookups by pit number always find an entry.
    /// </summary>
    public class WarShipPitData
    {
        public WarShipProfile warShip;
    }
    /// <summary>
    /// View for one of the six pit slots. Create binds it once to its scene object, and SetData
    /// repaints it each time a team is selected.
    /// </summary>
    public class WarShipPitItem
    {
        private CommissionTeamController controller;
        private WarShipPitData warShipPit;
        private GameObject root;
        private GameObject button;
        private GameObject empty;
        private Image shipTypeImage;
        private Image shipBGImage;
        private Image shipShadowImage;
        private Image shipImage;
        private GameObject leader;
        private GameObject startParent;
        private GameObject level;
        private Text levelText;
        private GameObject exp;
        private Image expImage;
        private GameObject endurance;
        private Image enduranceImage;
        private Text enduranceMaxText;
        private Text enduranceCurrentText;
        private GameObject ammo;
        private Image ammoImage;
        private Text ammoMaxText;
        private Text ammoCurrentText;
        private GameObject oil;
        private Image oilImage;
        private Text oilMaxText;
        private Text oilCurrentText;
        private Text nameText;
        private GameObject normalShip;
        private GameObject hurtShip;
        private GameObject emptyShip;
        private RawImage normalImage;
        private RawImage hurtImage;
        private GameObject repairing;
        private Image repairingIconImage;
        private GameObject repairingTextBG;
        private Text repairingText;
        private GameObject cannotFight;
        private Text frightText;
        private Image lockImage;
        private GameObject lowlight;
        private GameObject highlight;
        private Texture2D modelRenderTexture;
        private GameObject frameBG;
        private GameObject tip;

        /// <summary>
        /// Endurance text colours: red when HP is below the life-line threshold, green only at full
        /// HP.
        /// </summary>
        private Color redColor = new Color32(218, 72, 72, 255);
        private Color greenColor = new Color32(98, 204, 120, 255);

        /// <summary>
        /// Called with this slot's data when the slot is clicked or long-pressed, but only while it
        /// holds a ship.
        /// </summary>
        private Action<WarShipPitData> showCharacterDetailsUIAction;

        /// <summary>
        /// Translation configs used as text setters through SetText. They are fetched in the
        /// constructor, so DataCenter must already be loaded when a slot is created.
        /// </summary>
        private Game.Config.TranslationConfig font_NaiJiu;
        private Game.Config.TranslationConfig font_ShipName;
        private Game.Config.TranslationConfig font_FightValue;
        private Game.Config.TranslationConfig font_Level;
        private Game.Config.TranslationConfig font_State;
        private Game.Config.TranslationConfig font_SlashNum;
        private Animation animation;
        /// <summary>
        /// Filled by Create from the StarGroup children, in order. SetData indexes entries 0 to 5,
        /// so StarGroup needs at least six children.
        /// </summary>
        private List<GameObject> stars = new List<GameObject>();
        public WarShipPitItem()
        {
            font_NaiJiu = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012313);
            font_ShipName = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012320);
            font_FightValue = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012315);
            font_Level = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012312);
            font_State = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012316);
            font_SlashNum = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11013003);
        }
        public WarShipPitData WarShipPit
        {
            get { return warShipPit; }
        }
        /// <summary>
        /// Looks up each child by a fixed path under "items/". The slot prefab must contain every
        /// one of these paths, because each result is used at once. A placeholder icon texture is
        /// shown until SetData loads the ship's own icon.
        /// </summary>
        public void Create(CommissionTeamController controller, GameObject root, int pitNum,
            Action<WarShipPitData> showCharacterDetailsUIAction)
        {
            // Clears any pit data, so the click handler below does nothing until SetData assigns a
            // pit.
            ResetData();
            this.controller = controller;
            this.root = root;
            this.showCharacterDetailsUIAction = showCharacterDetailsUIAction;
            // The whole slot root is the button. SetActive toggles the raycastTarget of its
            // EmptyRaycast component rather than a separate button object.
            button = root;
            empty = root.transform.Find("items/empty_add").gameObject;
            frameBG = root.transform.Find("items/FrameBG").gameObject;
            shipTypeImage = root.transform.Find("items/TypeImg").GetComponent<Image>();
            shipBGImage = root.transform.Find("items/BG").GetComponent<Image>();
            shipShadowImage = root.transform.Find("items/ShadowImg").GetComponent<Image>();
            shipImage = root.transform.Find("items/shipImg").GetComponent<Image>();
            leader = root.transform.Find("items/LeaderImg").gameObject;
            startParent = root.transform.Find("items/StarGroup").gameObject;
            for (int i = 0; i < startParent.transform.childCount; i++)
            {
                stars.Add(startParent.transform.GetChild(i).gameObject);
            }
            level = root.transform.Find("items/LevelText").gameObject;
            levelText = root.transform.Find("items/LevelText/LevelText").GetComponent<Text>();
            exp = root.transform.Find("items/Expe").gameObject;
            expImage = root.transform.Find("items/Expe/blood_mask").GetComponent<Image>();
            endurance = root.transform.Find("items/NaiJiu").gameObject;
            enduranceImage = root.transform.Find("items/NaiJiu/blood").GetComponent<Image>();
            enduranceMaxText = root.transform.Find("items/NaiJiu/Text (1)").GetComponent<Text>();
            enduranceCurrentText = root.transform.Find("items/NaiJiu/Text").GetComponent<Text>();
            nameText = root.transform.Find("items/Name_bg/NameText").GetComponent<Text>();
            normalShip = root.transform.Find("items/yuan/ship_normal").gameObject;
            hurtShip = root.transform.Find("items/yuan/ship_hurt").gameObject;
            emptyShip = root.transform.Find("items/yuan/empty").gameObject;
            normalImage = root.transform.Find("items/yuan/ship_normal/sea/ship").GetComponent<RawImage>();
            hurtImage = root.transform.Find("items/yuan/ship_hurt/sea/ship").GetComponent<RawImage>();
            repairing = root.transform.Find("items/repair").gameObject;
            repairingTextBG = root.transform.Find("items/repair/info/BG").gameObject;
            repairingIconImage = root.transform.Find("items/repair/icon").GetComponent<Image>();
            repairingText = root.transform.Find("items/repair/info/Txt").GetComponent<Text>();
            cannotFight = root.transform.Find("items/CantFight").gameObject;
            frightText = root.transform.Find("items/zhanli_bg/Text").GetComponent<Text>();
            lockImage = root.transform.Find("items/LockImg").GetComponent<Image>();
            lowlight = root.transform.Find("items/MaskImg").gameObject;
            highlight = root.transform.Find("items/HLImg").gameObject;
            tip = root.transform.Find("items/DisableTips").gameObject;
            modelRenderTexture = AssetManager.LoadTextureSync("ShipIcon_saipan01");
            normalImage.texture = modelRenderTexture;
            hurtImage.texture = modelRenderTexture;
            // The handler reads warShipPit when the click happens, not when it is registered, so
            // it always uses the latest SetData. Empty pits and cleared slots are ignored.
            controller.ButtonClickAndLongPress(button.gameObject,
                        (GameObject go) =>
                        {
                            if (warShipPit != null && warShipPit.warShip != null)
                            {
                                showCharacterDetailsUIAction?.Invoke(warShipPit);
                            }
                        });
            animation = root.GetComponent<Animation>();
        }
        /// <summary>
        /// Coroutine that paints the slot for one pit. Everything up to the single yield happens in
        /// the first step. After that, the leader-level tip is decided. leaderLevel is the task's
        /// condition1. Example: leaderLevel 20 and a pit-1 ship at level 15 shows the tip; at level
        /// 20 or higher, or when leaderLevel is 0, the tip stays hidden. The argument itself must
        /// not be null; only its warShip may be.
        /// </summary>
        public IEnumerator SetData(WarShipPitData warShipPit, int leaderLevel)
        {
            ResetData();
            this.warShipPit = warShipPit;
            // Empty pit: show the add marker, hide all ship visuals, and clear the name, state and
            // fight-value texts. This leaves no text from the previous team in the slot.
            if (warShipPit.warShip == null)
            {
                empty.SetActive(true);
                // Besides hiding the ship parts, this turns off raycastTarget on the root's
                // EmptyRaycast and shows the emptyShip object.
                SetActive(false);
                font_ShipName.SetText(nameText, string.Empty);
                tip.SetActive(false);
                cannotFight.SetActive(false);
                repairingText.color = new Color(1f, 1f, 1f, 1f);
                font_State.SetText(repairingText, string.Empty);
                font_FightValue.SetText(frightText, string.Empty);
                repairingTextBG.SetActive(false);
                repairing.SetActive(false);
            }
            else
            {
                // Replaces the placeholder with the ship's small model icon, looked up through its
                // figure config. The normal and hurt RawImages share this one texture.
                var sfc = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.ShipFigureConfig>(warShipPit.warShip.FigureID);
                modelRenderTexture = AssetManager.LoadTextureSync(sfc.modelMinIcon);
                normalImage.texture = modelRenderTexture;
                hurtImage.texture = modelRenderTexture;
                empty.SetActive(false);
                // Turns on both normalShip and hurtShip. The endurance block below then decides
                // which of them stays visible.
                SetActive(true);
                CommonFunction.GetShipTypeIconNameByType(shipTypeImage, warShipPit.warShip.Class);
                controller.GetShipBGIconByStarts(shipBGImage, warShipPit.warShip.WarshipStar);
                shipShadowImage.sprite = controller.GetShipBigIconByFigureId(warShipPit.warShip);
                shipImage.sprite = controller.GetShipBigIconByFigureId(warShipPit.warShip);

                // Pit 1 is the leader position. It gets the leader badge and, further down, the
                // level tip.
                if (warShipPit.warShip.PitNum == 1)
                {
                    leader.SetActive(true);
                }
                else
                {
                    leader.SetActive(false);
                }
                // Shows the first WarshipStar stars out of six. Example: WarshipStar 4 turns on
                // stars 0 to 3 and turns off 4 and 5. Any value of 6 or more shows all six.
                for (int i = 0; i < 6; i++)
                {
                    if (i < warShipPit.warShip.WarshipStar)
                    {
                        stars[i].SetActive(true);
                    }
                    else
                    {
                        stars[i].SetActive(false);
                    }
                }

                font_Level.SetText(levelText, warShipPit.warShip.Level);
                font_FightValue.SetText(frightText, warShipPit.warShip.GetFightingCapacity());
                expImage.fillAmount = controller.GetShipExpByShip(warShipPit.warShip);

                // Multiplying by 1f forces float division. Example: CurrentHp 30 and MaxHp 120
                // give 0.25. Because the division is on floats, a MaxHp of 0 produces NaN or
                // infinity rather than an exception.
                float currentEndurance = 1f * warShipPit.warShip.CurrentHp / warShipPit.warShip.MaxHp;
                enduranceImage.fillAmount = currentEndurance;
                font_NaiJiu.SetText(enduranceCurrentText, warShipPit.warShip.CurrentHp);
                // The max label uses the font_SlashNum text as a format pattern, with MaxHp as
                // argument 0.
                font_NaiJiu.SetText(enduranceMaxText, string.Format(font_SlashNum.text, warShipPit.warShip.MaxHp));
                font_ShipName.SetText(nameText, warShipPit.warShip.UnitName);

                // The ConstHumanLifeLine value is a percentage, so it is scaled by 0.01. Example:
                // value 25 gives 0.25. A ratio of 0.2 shows the hurt art with red text, a ratio of
                // 0 shows the cannot-fight marker instead, and exactly 0.25 is not below the line,
                // so it counts as normal.
                Game.Config.ConstConfig configEndurance = DataCenter.Instance.GetConfigData<Game.Config.ConstConfig>("ConstHumanLifeLine");
                if (currentEndurance < configEndurance.value * 0.01f)
                {
                    normalShip.SetActive(false);

                    if (currentEndurance == 0f)
                    {
                        cannotFight.SetActive(true);
                        hurtShip.SetActive(false);
                    }
                    else
                    {
                        cannotFight.SetActive(false);
                        hurtShip.SetActive(true);
                    }
                    enduranceCurrentText.color = redColor;
                }
                else
                {
                    normalShip.SetActive(true);
                    hurtShip.SetActive(false);
                    cannotFight.SetActive(false);
                    // The ratio is exactly 1 only when CurrentHp equals MaxHp, so green marks full
                    // health and white marks anything between the life line and full.
                    if (currentEndurance == 1f)
                    {
                        enduranceCurrentText.color = greenColor;
                    }
                    else
                    {
                        enduranceCurrentText.color = Color.white;
                    }
                }

                if (warShipPit.warShip.CurrentSelfState == EnumOwnedShipState.Repairing
                    || warShipPit.warShip.CurrentSelfState == EnumOwnedShipState.Expedition)
                {
                    repairing.SetActive(true);
                }
                else
                {
                    repairing.SetActive(false);
                }
                // Repairing and Expedition each get their own label, colour and icon. Only
                // Expedition shows the text background. Any other state hides the whole repair
                // marker.
                if (warShipPit.warShip.CurrentSelfState == EnumOwnedShipState.Repairing)
                {
                    // Byte channel values divided by 255 to fit Color's 0–1 range.
                    float r = 40 / 255f, g = 59 / 255f, b = 87 / 255f;
                    font_State.SetText(repairingText, DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(50161).text);
                    repairingText.color = new Color(r, g, b, 1);
                    repairingIconImage.sprite = AssetManager.LoadSpriteSync("Qrole_XLZ");
                    // Resizes the icon to the size of its newly assigned sprite, since the repair
                    // and expedition sprites are set into the same Image.
                    repairingIconImage.SetNativeSize();
                    repairingTextBG.SetActive(false);
                    repairing.SetActive(true);
                }
                else if (warShipPit.warShip.CurrentSelfState == EnumOwnedShipState.Expedition)
                {
                    float r = 58 / 255f, g = 231 / 255f, b = 217 / 255f;
                    font_State.SetText(repairingText, DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(50160).text);
                    repairingText.color = new Color(r, g, b, 1);
                    repairingIconImage.sprite = AssetManager.LoadSpriteSync("Qrole_WTZ");
                    repairingIconImage.SetNativeSize();
                    repairingTextBG.SetActive(true);
                    repairing.SetActive(true);
                }
                else
                {
                    repairing.SetActive(false);
                }

                // Picks the closed or open lock sprite from the OutCombat_all atlas to match the
                // ship's lock flag.
                if (warShipPit.warShip.LockState == true)
                {
                    lockImage.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
                }
                else
                {
                    lockImage.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");
                }
                // Waits one step before the leader tip is decided. WarShipPitCoroutine yields this
                // enumerator for each slot in turn.
                yield return null;
                if (warShipPit.warShip.PitNum == 1)
                {
                    if (leaderLevel > 0)
                    {
                        if (warShipPit.warShip.Level < leaderLevel)
                        {
                            tip.SetActive(true);
                        }
                        else
                        {
                            tip.SetActive(false);
                        }
                    }
                    else
                    {
                        tip.SetActive(false);
                    }
                }
                else
                {
                    tip.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Switches all ship visuals of the slot together. emptyShip always gets the opposite
        /// state, so exactly one of the two art sets shows.
        /// </summary>
        private void SetActive(bool active)
        {
            shipTypeImage.gameObject.SetActive(active);
            shipBGImage.gameObject.SetActive(active);
            shipShadowImage.gameObject.SetActive(active);
            shipImage.gameObject.SetActive(active);
            frameBG.SetActive(active);
            leader.gameObject.SetActive(active);
            endurance.gameObject.SetActive(active);
            exp.gameObject.SetActive(active);
            startParent.gameObject.SetActive(active);
            level.gameObject.SetActive(active);
            button.GetComponent<EmptyRaycast>().raycastTarget = active;
            normalShip.gameObject.SetActive(active);
            hurtShip.gameObject.SetActive(active);
            emptyShip.gameObject.SetActive(!active);
        }
        /// <summary>
        /// Drops only the data reference. The visuals are left as they are and are overwritten by
        /// the next SetData.
        /// </summary>
        public void ResetData()
        {
            warShipPit = null;
        }
        /// <summary>
        /// Clears the slot's references but does not destroy its GameObject. The slot objects stay
        /// in the panel and are bound again by the next OnVisible.
        /// </summary>
        public void Destroy()
        {
            ResetData();
            root = null;
        }

        /// <summary>
        /// Plays the root's default animation clip. WarShipPitCoroutine calls this on every slot
        /// before filling any of them.
        /// </summary>
        public void Animation()
        {
            animation.Play();
        }
    }
    /// <summary>
    /// One entry in the team list, built from its own "TeamToggle" asset instance per formation.
    /// Clicking it reports its TeamId to the callback passed to Create.
    /// </summary>
    public class TeamToggle
    {
        private GameObject root;
        private RectTransform transform;
        private Text teamIdText;
        private Animation anim;
        public int TeamId;
        /// <summary>
        /// Whether the selected animation has been played forward. SetState uses it so that the
        /// animation runs only on a real change.
        /// </summary>
        private bool select = false;
        private Game.Config.TranslationConfig font_Team;
        public TeamToggle()
        {
            font_Team = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012360);
        }

        public RectTransform Transform 
        {
            get { return transform; }
        }
        /// <summary>
        /// Loads a new TeamToggle instance and makes sure Button_group has an Image and a Button.
        /// The Image is fully transparent, so it is invisible but can still take the Button's
        /// clicks. The listener reads TeamId when clicked, so SetData can assign the id after
        /// Create.
        /// </summary>
        public GameObject Create(Action<int> selectTeamAction)
        {
            ResetData();
            root = AssetManager.LoadGameObjectSync("TeamToggle");
            transform = root.GetComponent<RectTransform>();
            GameObject button = root.transform.Find("Button_group").gameObject;
            Image image = button.GetComponent<Image>();
            if (image == null)
            {
                image = button.AddComponent<Image>();
            }
            image.color = new Color(0,0,0,0);
            Button buttonComponent = button.GetComponent<Button>();
            if (buttonComponent == null)
            {
                buttonComponent = button.AddComponent<Button>();
            }
            buttonComponent.onClick.AddListener(()=>
            {
                selectTeamAction.Invoke(TeamId);
            });
            teamIdText = root.transform.Find("Button_group/Text (1)").GetComponent<Text>();
            anim = root.GetComponent<Animation>();
            return root;
        }
        /// <summary>
        /// Resets any selected state first, then shows the team number and renames the GameObject
        /// to the id.
        /// </summary>
        public void SetData(int teamId)
        {
            ResetData();
            TeamId = teamId;
            font_Team.SetText(teamIdText, teamId);
            root.name = TeamId.ToString();
        }
        /// <summary>
        /// Zeroes the id and, if the toggle was selected, plays its animation back.
        /// </summary>
        public void ResetData()
        {
            TeamId = 0;
            ResetState();
        }
        /// <summary>
        /// Removes the click listener, which releases the callback, and then deletes the instance
        /// through AssetManager. The order matters because root is needed to find the button and is
        /// cleared last.
        /// </summary>
        public void Destroy()
        {
            ResetData();
            GameObject button = root.transform.Find("Button_group").gameObject;
            Button buttonComponent = button.GetComponent<Button>();
            if (buttonComponent != null)
            {
                buttonComponent.onClick.RemoveAllListeners();
            }
            AssetManager.DeleteAsset(root);
            root = null;
        }

        /// <summary>
        /// Plays "Label_item" only when the state changes. The last argument is true when
        /// deselecting, which matches ResetState passing true to undo a selection.
        /// </summary>
        public void SetState(bool select)
        {
            if (this.select != select)
            {
                Util.PlayStartOrBackAnimation(anim, "Label_item", !select);
                this.select = select;
            }
        }

        public void ResetState()
        {
            if (select)
            {
                Util.PlayStartOrBackAnimation(anim, "Label_item", true); ;
            }
            select = false;
        }
    }

    /// <summary>
    /// Which task requirement a ConditionCell checks. TeamLeaderLevel is compared with the task
    /// config's condition1, and TeamMemberCount with condition2.
    /// </summary>
    public enum EConditionType
    {
        TeamLeaderLevel,
        TeamMemberCount
    }

    /// <summary>
    /// One requirement row of the task. It shows the requirement text and a reached or unreached
    /// mark. CanExecute reads Reach to decide whether the team may be sent.
    /// </summary>
    public class ConditionCell
    {
        public bool Reach;
        private CommissionTeamController controller;
        private EConditionType conditionType;
        private GameObject root;
        private Image reachImage;
        private Image unReachImage;
        private Text conditionText;
        private string text;
        private Game.Config.TranslationConfig font_ConditionText;
        private Color reachColor = Color.cyan;
        private Color unReachColor = Color.red;
        public ConditionCell()
        {
            font_ConditionText = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11012322);
        }
        /// <summary>
        /// text is used as a string.Format pattern, with the task's threshold as argument 0. The
        /// cell keeps this pattern and fills it again in each SetData.
        /// </summary>
        public void Create(CommissionTeamController controller, GameObject root,string text, EConditionType conditionType)
        {
            ResetData();
            this.root = root;
            this.controller = controller;
            this.conditionType = conditionType;
            reachImage = root.transform.Find("AbleMark1").GetComponent<Image>();
            unReachImage = root.transform.Find("DisableMark").GetComponent<Image>();
            conditionText = root.transform.Find("Text").GetComponent<Text>();
            this.text = text;
        }

        /// <summary>
        /// Re-evaluates the cell for the given team. Both checks use &gt;=, so meeting the
        /// threshold exactly counts. Example: condition1 30 and a leader at level 30 sets Reach to
        /// true. The ResetData first means a type with no case here stays unreached.
        /// </summary>
        public void SetData(int teamId, WarZoneTaskDate warZoneTaskData)
        {
            ResetData();
            switch (conditionType)
            {
                case EConditionType.TeamLeaderLevel:
                    int teamLeaderLevel = controller.GetTeamLeaderLevel(teamId);
                    if (teamLeaderLevel >= warZoneTaskData.Config.condition1)
                    {
                        Reach = true;
                    }
                    else
                    {
                        Reach = false;
                    }
                    font_ConditionText.SetText(conditionText, string.Format(text, warZoneTaskData.Config.condition1));
                    break;
                case EConditionType.TeamMemberCount:
                    int teamMemberCount = controller.GetTeamMemberCount(teamId);
                    if (teamMemberCount >= warZoneTaskData.Config.condition2)
                    {
                        Reach = true;
                    }
                    else
                    {
                        Reach = false;
                    }
                    font_ConditionText.SetText(conditionText, string.Format(text, warZoneTaskData.Config.condition2));
                    break;
            }
            if (Reach)
            {
                conditionText.color = reachColor;
                reachImage.gameObject.SetActive(true);
                unReachImage.gameObject.SetActive(false);
            }
            else
            {
                conditionText.color = unReachColor;
                reachImage.gameObject.SetActive(false);
                unReachImage.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// The null checks are needed because Create calls this before the child references are
        /// bound. In that first call only Reach is reset.
        /// </summary>
        public void ResetData()
        {
            if (conditionText != null)
            {
                conditionText.color = unReachColor;
                font_ConditionText.SetText(conditionText, string.Empty);
            }
            if (reachImage != null)
            {
                reachImage.gameObject.SetActive(false);
            }
            if (unReachImage != null)
            {
                unReachImage.gameObject.SetActive(true);
            }
            Reach = false;
        }

        /// <summary>
        /// Used once, when the panel is unloaded. The cell's scene object is not destroyed, only
        /// the reference to it.
        /// </summary>
        public void Destroy()
        {
            ResetData();
            font_ConditionText.SetText(conditionText, string.Empty);
            root = null;
        }
    }

    private CommissionTeamController controller;
    /// <summary>
    /// FormationId → pit number (1–6) → pit data. Only formations with at least one ship are
    /// stored. It is rebuilt on every show.
    /// </summary>
    private Dictionary<int, Dictionary<int, WarShipPitData>> formationLookup = new Dictionary<int, Dictionary<int, WarShipPitData>>();
    /// <summary>
    /// The team chosen by SwitchTeam. WarShipPitCoroutine, CanExecute and OnSure all read it.
    /// </summary>
    private int currentFormationId;
    /// <summary>
    /// Formation ids in the order they were found. This order sets the toggle list, and the first
    /// entry is selected when the panel is shown.
    /// </summary>
    private List<int> formationIds = new List<int>();
    /// <summary>
    /// Pit number (1–6) → slot view. Pit n is bound to the child of WarShipPitParent at index n−1.
    /// </summary>
    private Dictionary<int, WarShipPitItem> warShipPitItemLookup = new Dictionary<int, WarShipPitItem>();
    private GameObject TeamToggleParent;
    private List<TeamToggle> teamToggles = new List<TeamToggle>();
    private RectTransform teamToggleParentTransform;
    private VerticalLayoutGroup teamToggleParentLayoutGroup;
    private GameObject WarShipPitParent;
    private WarZoneData warZoneData;
    private WarZoneTaskDate warZoneTaskData;

    /// <summary>
    /// Only one of the two confirm-button images is active, depending on CanExecute. Clicks are
    /// taken by their shared parent "Sure".
    /// </summary>
    private GameObject trueSureButton;
    private GameObject falseSureButton;

    private GameObject ConditionParent;
    private List<ConditionCell> conditionCells = new List<ConditionCell>();

    public override string ComponentName
    {
        get { return "CommissionTeamUI"; }
    }
    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }
    protected override string ComponentPath
    {
        get { return "CommissionTeamUI"; }
    }
    
    public override void SetController(Controller c)
    {
        controller = c as CommissionTeamController;
    }
    /// <summary>
    /// Runs once per load: it wires the close and confirm buttons, caches the list containers, and
    /// creates the two condition rows that stay alive until OnUnLoad.
    /// </summary>
    protected override void OnLoad()
    {
        EventTriggerListener.Get(GetUIObject("Title_Group/CloseBtn")).onClick = OnClose;
        trueSureButton = GetUIObject("ButtonGroup/Sure/True");
        falseSureButton = GetUIObject("ButtonGroup/Sure/False");
        EventTriggerListener.Get(GetUIObject("ButtonGroup/Sure")).onClick = OnSure;

        TeamToggleParent = GetUIObject("TeamToggleGroup/Scroll View/Viewport/Content");
        WarShipPitParent = GetUIObject("WarShipPitGroup");
        teamToggleParentTransform = TeamToggleParent.GetComponent<RectTransform>();
        teamToggleParentLayoutGroup = TeamToggleParent.GetComponent<VerticalLayoutGroup>();

        ConditionParent = GetUIObject("ConditionGroup/Conditions");

        var td = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(68000);
        string json = td.text;
        // Removes the first and last characters and collapses each doubled quote into a single
        // quote. A stored value such as "[""a"",""b""]" becomes the JSON array ["a","b"], which is
        // then read as a list of strings.
        json = json.Substring(1, json.Length - 2);
        json = json.Replace("\"\"", "\"");
        var translation = JsonConvert.DeserializeObject<List<string>>(json);

        ConditionCell conditionCell1 = new ConditionCell();
        // Entry 0 is the leader-level pattern and entry 1 is the member-count pattern. The list
        // needs at least two entries, and Conditions needs at least two children.
        conditionCell1.Create(controller,ConditionParent.transform.GetChild(0).gameObject, translation[0],EConditionType.TeamLeaderLevel);
        ConditionCell conditionCell2 = new ConditionCell();
        conditionCell2.Create(controller, ConditionParent.transform.GetChild(1).gameObject, translation[1], EConditionType.TeamMemberCount);
        conditionCells.Add(conditionCell1);
        conditionCells.Add(conditionCell2);
    }
    /// <summary>
    /// Rebuilds the panel on every show for the current war zone and task. It creates slots,
    /// formation data and toggles, then selects the first team with ships. OnDisVisible undoes all
    /// of this.
    /// </summary>
    protected override void OnVisible()
    {
        warZoneData = UserManager.Instance.GetWarZoneDataById(UserManager.Instance.CurrentWarZoneId);
        warZoneTaskData = UserManager.Instance.GetWarZoneTaskDataById(UserManager.Instance.CurrentWarZoneId, UserManager.Instance.CurrentWarZoneTaskPos);
        int formationNum = UserManager.Instance.GetFormationNum();
        // Each child index i becomes pit i+1, so WarShipPitGroup needs six children ordered by
        // pit.
        for (int i = 5; i >= 0  ; i--)
        {
            warShipPitItemLookup[i + 1] = new WarShipPitItem();
            warShipPitItemLookup[i + 1].Create(controller, WarShipPitParent.transform.GetChild(i).gameObject, i + 1,ShowCharacterDetailsUI);
        }
        
        for (int i = 1; i <= formationNum; i++)
        {
            // Formations are fetched by index 1 to formationNum, cast to byte. They are stored
            // under their own FormationId, not under this index.
            FormationProfile formationProfile = UserManager.Instance.GetFormationProfile((byte)i);
            var warShips = formationProfile.WarshipGroup;
            if (warShips.Count > 0)
            {
                Dictionary<int, WarShipPitData> warShipPitDataLookup = new Dictionary<int, WarShipPitData>();
                // All six pits are created before the ships are placed, so empty pits still have
                // an entry. WarShipPitCoroutine and CanExecute look up every pit number.
                for (int j = 1; j <= 6 ; j++)
                {
                    warShipPitDataLookup[j]=new WarShipPitData();
                }
                for (int j = 0 ; j < warShips.Count ; j++)
                {
                    // Each ship goes to the pit given by its own PitNum, which must be between 1
                    // and 6 to have an entry.
                    warShipPitDataLookup[warShips[j].PitNum].warShip = warShips[j];
                }
                formationLookup[formationProfile.FormationId] = warShipPitDataLookup;
                formationIds.Add(formationProfile.FormationId);
            }
        }
        for (int j = 0; j < formationIds.Count; j++)
        {
            TeamToggle tt = new TeamToggle();
            var go = tt.Create(SwitchTeam);
            tt.SetData(formationIds[j]);
            teamToggles.Add(tt);
            // Setting parent keeps the world scale, so the local scale is reset to one afterwards
            // to undo any scaling of the container.
            go.transform.parent = TeamToggleParent.transform;
            go.transform.localScale = Vector3.one;
        }
        float contentHeight = 0;
        if (formationIds.Count > 0)
        {
            // Example: spacing 90 with three teams and a toggle 80 high gives 90 × 3 + 80 = 350.
            // With no teams the height stays 0.
            contentHeight = teamToggleParentLayoutGroup.spacing * formationIds.Count + teamToggles[0].Transform.sizeDelta.y;
        }
        teamToggleParentTransform.sizeDelta = new Vector2(teamToggleParentTransform.sizeDelta.x, contentHeight);
        // The first team is selected only when at least one formation has ships, matching the
        // height calculation above, which allows for zero.
        if (formationIds.Count > 0)
        {
            SwitchTeam(formationIds[0]);
        }
        // Raises GetWarZoneTaskRewardInfo through EventCenter, with an empty GameEvent, each time
        // the panel is shown.
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.GetWarZoneTaskRewardInfo, new Game.Event.GameEvent());
    }
    /// <summary>
    /// Frees everything built in OnVisible so the next show starts fresh. The condition rows are
    /// only reset, because OnLoad created them and OnUnLoad destroys them.
    /// </summary>
    protected override void OnDisVisible()
    {
        foreach (var kv in warShipPitItemLookup)
        {
            kv.Value.Destroy();
        }
        warShipPitItemLookup.Clear();
        for (int i = 0; i < teamToggles.Count; i++)
        {
            teamToggles[i].Destroy();
        }
        teamToggles.Clear();
        formationLookup.Clear();
        formationIds.Clear();
        for (int i = 0; i < conditionCells.Count; i++)
        {
            conditionCells[i].ResetData();
        }
    }
    protected override void OnUnLoad()
    {
        for (int i = 0; i < conditionCells.Count; i++)
        {
            conditionCells[i].Destroy();
        }
        conditionCells.Clear();
        // Releases the TeamToggle asset that each TeamToggle.Create loaded.
        AssetManager.Unload("TeamToggle",false);
    }
    /// <summary>
    /// The order matters here. The condition rows are updated before CanExecute because CanExecute
    /// reads their Reach flags. The slot coroutine is only started, not awaited, so the button
    /// state is set at once while the pits fill over the next frames. CanExecute is called without
    /// tips, so switching teams shows no messages.
    /// </summary>
    private void SwitchTeam(int teamId)
    {
        currentFormationId = teamId;
        for (int i = 0; i < teamToggles.Count; i++)
        {
            teamToggles[i].SetState(teamToggles[i].TeamId == teamId);
        }
        Manager.CoroutineManager.Instance.StartCoroutine(WarShipPitCoroutine());
        for (int i = 0; i < conditionCells.Count; i++)
        {
            conditionCells[i].SetData(teamId, warZoneTaskData);
        }
        if (CanExecute())
        {
            trueSureButton.SetActive(true);
            falseSureButton.SetActive(false);
        }
        else
        {
            trueSureButton.SetActive(false);
            falseSureButton.SetActive(true);
        }
    }
    /// <summary>
    /// Fetches the selected formation's pits when it starts. It then plays every slot's animation
    /// first and fills each slot in turn, passing condition1 as the leader level for the pit-1 tip.
    /// </summary>
    private IEnumerator WarShipPitCoroutine()
    {
        Dictionary<int,WarShipPitData> warShipPitDataLookup = formationLookup[currentFormationId];
        foreach (var kv in warShipPitItemLookup)
        {
            kv.Value.Animation();
        }
        foreach (var kvp in warShipPitItemLookup)
        {
            yield return kvp.Value.SetData(warShipPitDataLookup[kvp.Key], warZoneTaskData.Config.condition1);
        }
    }
    /// <summary>
    /// Hides this panel and opens the character details for the clicked ship, passing this panel
    /// along with the ship.
    /// </summary>
    public void ShowCharacterDetailsUI(WarShipPitData warShipPitData)
    {
        if (warShipPitData.warShip != null)
        {
            SetVisible(false);
            CharacterDetailsUI.Instance.SetParam(warShipPitData.warShip,this);
            CharacterDetailsUI.Instance.SetVisible(true);
        }
    }
    private void OnClose(PointerEventData eventData)
    {
        controller.SwitchToCommissionUI();
    }
    /// <summary>
    /// Repeats the CanExecute check with tips, so a blocked press explains why. It then records the
    /// team as CurrentCommissionTeamId and sends the execute request. Switching back to the
    /// commission UI happens in OnExecuteWarZoneTaskComplete.
    /// </summary>
    private void OnSure(PointerEventData eventData)
    {
        if (CanExecute(true) == false)
        {
            return;
        }
        int wz = UserManager.Instance.CurrentWarZoneId;
        int pos = UserManager.Instance.CurrentWarZoneTaskPos;
        int formationId;
        formationId = currentFormationId;
        UserManager.Instance.CurrentCommissionTeamId = formationId;
        WarZoneTaskDate warZoneTaskData = UserManager.Instance.GetWarZoneTaskDataById(wz, pos);
        controller.SendExecuteWarZone(wz, pos, formationId);
    }
    /// <summary>
    /// Returns at the first failure, so at most one tip is shown. Ships are checked in pit-lookup
    /// order. Any state other than None fails, but only Repairing and Expedition have a tip. A ship
    /// at 0 HP fails next. Then an empty team fails, and then any unreached condition.
    /// </summary>
    private bool CanExecute(bool showTips = false)
    {
        Dictionary<int, WarShipPitData> warShipPitDataLookup = formationLookup[currentFormationId];
        int warShipCount = 0;
        foreach (var kv in warShipPitDataLookup)
        {
            if (kv.Value.warShip != null)
            {
                warShipCount++;
                if (kv.Value.warShip.CurrentSelfState != EnumOwnedShipState.None)
                {
                    if (kv.Value.warShip.CurrentSelfState == EnumOwnedShipState.Repairing)
                    {
                        string text = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(73841).text;
                        if (showTips)
                        {
                            Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(text);
                        }
                    }
                    if (kv.Value.warShip.CurrentSelfState == EnumOwnedShipState.Expedition)
                    {
                        string text = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(67992).text;
                        if (showTips)
                        {
                            Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(text);
                        }
                    }
                    return false;
                }
                // This check only runs for ships in the None state, since any other state has
                // already returned.
                if (kv.Value.warShip.CurrentHp == 0)
                {
                    string text = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(73840).text;
                    if (showTips)
                    {
                        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(text);
                    }
                    return false;
                }
            }
        }
        if (warShipCount == 0)
        {
            string text = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(73842).text;
            if (showTips)
            {
                Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(text);
            }
            return false;
        }
        // Uses the Reach values left by the last ConditionCell.SetData in SwitchTeam; they are not
        // recomputed here.
        for (int i = 0; i < conditionCells.Count; i++)
        {
            if (conditionCells[i].Reach == false)
            {
                string text = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(74002).text;
                if (showTips)
                {
                    Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(text);
                }
                return false;
            }
        }
        
        return true;
    }
    public void OnExecuteWarZoneTaskComplete()
    {
        controller.SwitchToCommissionUI();
    }
}
