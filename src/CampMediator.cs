/*
 * Mediates the hub scene: it owns one controller per hub panel, hands itself to each in Enter, and
 * ticks the state machine plus three controllers in Update. Enter starts with the battle-ready net
 * controller and steps the state machine once part way through, so later controllers are entered
 * after that step. Exit resets the static CampaignState and clears the state machine before any
 * controller exits, ending with the battle ending and battle-ready net controllers. Public helpers
 * read DataCenter config rows and load assets synchronously for texts, sprites, weapon models,
 * route lines, unlock checks, rewards and dormitory favour. typeList and shipIdList persist
 * between calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Game.Config;
using Game.UI;
using NetProto;
using NetProto.Proto;
using Game;
using Summoner;
using Tool;
/// <summary>
/// 指挥部场景的Mediator
/// </summary>

public class CampMediator : IMediator
{
        #region 状态与事件

        /// <summary>
        /// 指挥部UI的状态机
        /// </summary>
        private CampStateMachine stateMachine = new CampStateMachine();

        /// <summary>
        /// 指挥部主界面状态
        /// </summary>
        public static EnumCampaignState CampaignState = EnumCampaignState.None;
        #endregion

        private List<WarShipProfile> tempList = new List<WarShipProfile>();

        /// <summary>
        /// A single list instance owned by the mediator. GetWarShipCurStateList clears it at the
        /// start of every call, and the same object is handed to every caller.
        /// </summary>
        private List<WarShipProfile> typeList = new List<WarShipProfile>();

        /// <summary>
        /// Queue of ship config ids for recruit screens. ShowDrawRewardUI fills it, and
        /// ShowRecruitUI reads index 0 and removes that id on each step, so it is empty again once
        /// the last screen has been opened.
        /// </summary>
        private List<uint> shipIdList = new List<uint>();

        #region controller成员

        /// <summary>
        /// The controllers below are created along with the mediator and kept for its lifetime.
        /// Enter passes this mediator to each of them, so they are reused across Exit and re-entry
        /// rather than recreated.
        /// </summary>
        private CampController campController = new CampController();

        /// <summary>
        /// Besides Enter and Exit, this controller gets a per-frame Update from this mediator.
        /// </summary>
        private WaitingController waitingController = new WaitingController();

        /// <summary>
        /// ChangeChatChannel forwards to this instance, so channel changes go through the mediator
        /// rather than straight to the chat controller.
        /// </summary>
        private ChatController chatController = new ChatController();

        private FriendChatController friendChatController = new FriendChatController();

        private ChatSelectChannelController chatSelectChannelController = new ChatSelectChannelController();

        private CampaignChapterController campaignChapterController = new CampaignChapterController();

        private CharacterSkillUpgradeController characterSkillUpgradeController = new CharacterSkillUpgradeController();

        private CharacterSkillUpgradePanelController characterSkillUpgradePanelController = new CharacterSkillUpgradePanelController();

        private WarehouseController warehouseController = new WarehouseController();

        private FormationTeamController formationTeamController = new FormationTeamController();

        private GuideTeamController guideTeamController = new GuideTeamController();

        private MailController mailController = new MailController();

        private PersonalInfoController personalInfoController = new PersonalInfoController();

        private ResWareHouseController resWareHourseController = new ResWareHouseController();

        private ResearchController researchController = new ResearchController();

        private TaskController taskController = new TaskController();

        private DockController dockController = new DockController();

        private DockRepairController docKRepairController = new DockRepairController();

        private DockShipItemController dockShipItemCont = new DockShipItemController();

        private DockEnchanceController dockEnhanceController = new DockEnchanceController();

        private DockDismantleController dockDismantle = new DockDismantleController();

        private DockBuildController dockBuildController = new DockBuildController();
        
        private DockBuildNumController dockBuildNumController = new DockBuildNumController();

        /// <summary>
        /// GetLastOverChapter delegates to this instance.
        /// </summary>
        private LevelChapterController levelChapterController = new LevelChapterController();

        private ChapterLevelInfoController chapterLevelInfoController = new ChapterLevelInfoController();

        private CampaignPointController campaignPointController = new CampaignPointController();

        private BattleFormationController battleFormation = new BattleFormationController();

        private ChooseFormationController chooseFormationController = new ChooseFormationController();

        private CharacterDetailsController characterDetails = new CharacterDetailsController();

        private DockShipItemRepairController shipItemReapirController = new DockShipItemRepairController();

        private PortController portController = new PortController();

        private ResourceItemController resourceItemController = new ResourceItemController();

        private IllustratedHandbookController handbookController = new IllustratedHandbookController();

        private WarShipFittingSlotStrController fittingSlotStrController = new WarShipFittingSlotStrController();

        private IllustrateCharacterDetailController illustrateCharacterDetail = new IllustrateCharacterDetailController();

        private ActivityFramUIController activityFramUIController = new ActivityFramUIController();

        private SignInUIController signInUIController = new SignInUIController();

        private SallyController sallyController = new SallyController();

        private CommissionController commissionController = new CommissionController();

        private CommissionTeamController commissionTeamController = new CommissionTeamController();

        private CommissionFinishController commissionFinishController = new CommissionFinishController();

        private ShopController shopController = new ShopController();

        private FriendController friendController = new FriendController();

        private BattleLogController battleLogController = new BattleLogController();

        private MatchController matchController = new MatchController();

        private RankingController rankController = new RankingController();

        private DormitoryMYUIController dormitoryMYUIController = new DormitoryMYUIController();
        private DormitoryFriendUIController dormitoryFriendUIController = new DormitoryFriendUIController();
        private DormitoryVisitUIController dormitoryVisitUIController = new DormitoryVisitUIController();
        private DormitoryInterUIController dormitoryInterUIController = new DormitoryInterUIController();
        private DormitoryBulletScreenUIController dormitoryBulletScreenUIController = new DormitoryBulletScreenUIController();
        private DormitoryDoMessageUIController dormitoryDoMessageUIController = new DormitoryDoMessageUIController();
        /// <summary>
        /// Ticked every frame in Update, and CloseDormitory calls its CloseDormitory after the
        /// camera and gift cleanup.
        /// </summary>
        private DormitorySceneController dormitorySceneController = new DormitorySceneController();
        private DormitoryTalkUIController dormitoryTalkUIController = new DormitoryTalkUIController();
        private DormitoryHUDUIController dormitoryFavorUIController = new DormitoryHUDUIController();

        private ReformController reformController = new ReformController();
        private WeaponReformController weaponReformController = new WeaponReformController();
        private WeaponReformDetailController weaponReformDetailController = new WeaponReformDetailController();

        private EnergyRepairController energyRepairController = new EnergyRepairController();

        private PeoPleActiveController peoPleActiveController = new PeoPleActiveController();

        private PvpController pvpController = new PvpController();

        private PvpTimeController pvpTimeController = new PvpTimeController();

        private PVPFormationTeamController pVPFormationTeamController = new PVPFormationTeamController();

        private PvpSelectEnemyController pvpSelectEnemyController = new PvpSelectEnemyController();

        private PvpBuyActionController pvpBuyActionController = new PvpBuyActionController();

        private ExchangePagesController exchangePagesController = new ExchangePagesController();

        /// <summary>
        /// The third controller that Update ticks each frame.
        /// </summary>
        private BlackScienceController blackScienceController = new BlackScienceController();

        private SciamachyController sciamachyController = new SciamachyController();

        private BattleReadyNetController battleReadyNetController = new BattleReadyNetController();

        // The auto-sortie's report (ZilvEndingUI) opens in the hub: it reads its ships' figures from here.
        private Game.Battle.BattleEndingController battleEndingController = new Game.Battle.BattleEndingController();

        private IllustratedPersonController illPersonController = new IllustratedPersonController();

        private QuickEnterController quickEnterController = new QuickEnterController();

        private SkinController skinController = new SkinController();

        private ActivityChapterController activityChapterController = new ActivityChapterController();

        private ScientificResearchController scientificResearchController = new ScientificResearchController();

        #endregion

        /// <summary>
        /// Nothing is done here: every controller is built by its field initializer, and all wiring
        /// waits for Enter.
        /// </summary>
        public CampMediator()
        {
        }

        /// <summary>
        /// Order matters here. Everything from the battle-ready controller through
        /// activityChapterController is entered before the state machine's first LoopState step.
        /// The controllers after that step are entered only once it has run.
        /// </summary>
        public void Enter()
        {
            // Battle-ready net controller enters first and exits last, wrapping all other panels.
            battleReadyNetController.Enter(this);
            // These three enter ahead of campController, so they already hold the mediator before
            // the main hub controller enters.
            campaignPointController.Enter(this);
            battleEndingController.Enter(this);
            resourceItemController.Enter(this);
            campController.Enter(this);
            waitingController.Enter(this);
            chatController.Enter(this);
            friendChatController.Enter(this);
            chatSelectChannelController.Enter(this);
            campaignChapterController.Enter(this);
            characterSkillUpgradeController.Enter(this);
            characterSkillUpgradePanelController.Enter(this);
            warehouseController.Enter(this);
            formationTeamController.Enter(this);
            guideTeamController.Enter(this);
            mailController.Enter(this);
            personalInfoController.Enter(this);
            resWareHourseController.Enter(this);
            researchController.Enter(this);
            taskController.Enter(this);
            dockController.Enter(this);
            docKRepairController.Enter(this);
            dockShipItemCont.Enter(this);
            dockEnhanceController.Enter(this);
            dockDismantle.Enter(this);
            dockBuildController.Enter(this);
            dockBuildNumController.Enter(this);
            levelChapterController.Enter(this);
            chapterLevelInfoController.Enter(this);
            battleFormation.Enter(this);
            chooseFormationController.Enter(this);
            characterDetails.Enter(this);
            fittingSlotStrController.Enter(this);
            shipItemReapirController.Enter(this);
            portController.Enter(this);
            handbookController.Enter(this);
            illustrateCharacterDetail.Enter(this);
            activityFramUIController.Enter(this);
            signInUIController.Enter(this);
            shopController.Enter(this);
            sallyController.Enter(this);
            commissionController.Enter(this);
            commissionTeamController.Enter(this);
            commissionFinishController.Enter(this);
            friendController.Enter(this);
            battleLogController.Enter(this);
            matchController.Enter(this);
            rankController.Enter(this);

            dormitoryMYUIController.Enter(this);
            dormitoryFriendUIController.Enter(this);
            dormitoryVisitUIController.Enter(this);
            dormitoryInterUIController.Enter(this);
            dormitoryBulletScreenUIController.Enter(this);
            dormitoryDoMessageUIController.Enter(this);
            dormitorySceneController.Enter(this);
            dormitoryTalkUIController.Enter(this);
            dormitoryFavorUIController.Enter(this);

            reformController.Enter(this);
            weaponReformController.Enter(this);
            weaponReformDetailController.Enter(this);

            activityChapterController.Enter(this);

            //此代码要防止指挥部没进去的话，开启指挥部UI中的功能出现bug
            stateMachine.LoopState();

            // From here on, controllers enter after the state machine has taken its first step, so
            // that step runs without them entered.
            peoPleActiveController.Enter(this);

            energyRepairController.Enter(this);

            pvpController.Enter(this);
            pvpTimeController.Enter(this);
            pVPFormationTeamController.Enter(this);
            pvpSelectEnemyController.Enter(this);
            pvpBuyActionController.Enter(this);

            exchangePagesController.Enter(this);
            blackScienceController.Enter(this);

            sciamachyController.Enter(this);

            illPersonController.Enter(this);

            quickEnterController.Enter(this);

            skinController.Enter(this);

            scientificResearchController.Enter(this);
        }

        /// <summary>
        /// The state machine steps before the three controller ticks in each frame. Only waiting,
        /// dormitory scene and black science get a per-frame call from here.
        /// </summary>
        public void Update()
        {
            stateMachine.LoopState();
            waitingController.Update();
            dormitorySceneController.Update();

            blackScienceController.Update();
        }

        public void Exit()
        {
            // Static state is reset here so a later entry starts from None.
            CampaignState = EnumCampaignState.None;
            // The state machine is cleared before any controller exits, so no hub state stays
            // current while the panels are being shut down.
            stateMachine.ClearCurrentState();

            // Controllers exit roughly in the order they were entered, not in reverse. The two
            // that wrap the rest are handled at the end of the method.
            campController.Exit();
            waitingController.Exit();
            chatController.Exit();
            friendChatController.Exit();
            chatSelectChannelController.Exit();
            campaignChapterController.Exit();
            characterSkillUpgradeController.Exit();
            characterSkillUpgradePanelController.Exit();
            warehouseController.Exit();
            formationTeamController.Exit();
            guideTeamController.Exit();
            mailController.Exit();
            personalInfoController.Exit();
            resWareHourseController.Exit();
            researchController.Exit();
            taskController.Exit();
            dockController.Exit();
            docKRepairController.Exit();
            dockShipItemCont.Exit();
            dockEnhanceController.Exit();
            dockDismantle.Exit();
            dockBuildController.Exit();
            dockBuildNumController.Exit();
            levelChapterController.Exit();
            chapterLevelInfoController.Exit();
            campaignPointController.Exit();
            battleFormation.Exit();
            chooseFormationController.Exit();
            characterDetails.Exit();
            shipItemReapirController.Exit();
            resourceItemController.Exit();
            handbookController.Exit();
            illustrateCharacterDetail.Exit();
            activityFramUIController.Exit();
            signInUIController.Exit();
            commissionController.Exit();
            commissionTeamController.Exit();
            commissionFinishController.Exit();
            shopController.Exit();
            sallyController.Exit();
            friendController.Exit();
            battleLogController.Exit();
            matchController.Exit();
            rankController.Exit();

            dormitoryMYUIController.Exit();
            dormitoryFriendUIController.Exit();
            dormitoryVisitUIController.Exit();
            dormitoryInterUIController.Exit();
            dormitoryBulletScreenUIController.Exit();
            dormitoryDoMessageUIController.Exit();
            dormitorySceneController.Exit();
            dormitoryTalkUIController.Exit();
            dormitoryFavorUIController.Exit();

            reformController.Exit();
            weaponReformController.Exit();
            weaponReformDetailController.Exit();

            peoPleActiveController.Exit();

            energyRepairController.Exit();

            pvpController.Exit();
            pvpTimeController.Exit();
            pVPFormationTeamController.Exit();
            pvpSelectEnemyController.Exit();
            pvpBuyActionController.Exit();

            exchangePagesController.Exit();
            blackScienceController.Exit();
            sciamachyController.Exit();
            illPersonController.Exit();

            quickEnterController.Exit();

            skinController.Exit();

            activityChapterController.Exit();

            scientificResearchController.Exit();

            // These two exit last, which mirrors their early place in Enter: the battle-ready net
            // controller is the first to enter and the last to leave.
            battleEndingController.Exit();
            battleReadyNetController.Exit();
        }

        #region 指挥部组件公共操作
        public void SetCollShipTypeText(EnumCollectShipType type, UITextIDEnum id, Text uiText = null)
        {
            // Returns early and otherwise only looks up the config: no text is ever written here.
            if (null == uiText)
            {
                return;
            }
            TranslationConfig shipTranslationConfig = null;
            // Each collect ship type picks its own text format row. A type outside the six cases
            // leaves shipTranslationConfig null.
            switch (type)
            {
                case EnumCollectShipType.All:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_All);
                    break;
                case EnumCollectShipType.Destroyer:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_Destroyer);
                    break;
                case EnumCollectShipType.Cruiser:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_Cruiser);
                    break;
                case EnumCollectShipType.Battleship:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_Battleship);
                    break;
                case EnumCollectShipType.AircraftCarrier:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_AircraftCarrier);
                    break;
                case EnumCollectShipType.Submarine:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_Submarine);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a rarity label in two lookups. The rarity name comes from its own format row and
        /// is passed into the format row named by id through SetText on uiText.
        /// </summary>
        public void SetCollectRarityTypeText(EnumCollectRarityType type, UITextIDEnum id, Text uiText = null)
        {
            if (null == uiText)
            {
                return;
            }
            TranslationConfig shipTranslationConfig = null;
            // An unknown rarity leaves shipTranslationConfig null, which the null check further
            // down turns into an early return.
            switch (type)
            {
                case EnumCollectRarityType.All:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_Rarity_All);
                    break;
                case EnumCollectRarityType.Common:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_Rarity_Common);
                    break;
                case EnumCollectRarityType.Uncommon:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_Rarity_Uncommon);
                    break;
                case EnumCollectRarityType.Crack:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_Rarity_Crack);
                    break;
                case EnumCollectRarityType.SuperRare:
                    shipTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)TextForMatType.TextFormatType_Ship_Rarity_SuperRare);
                    break;
                default:
                    break;
            }
            // The id argument names the outer format into which the rarity text is substituted.
            TranslationConfig tranConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)id);
            // Each missing piece leaves the label unchanged.
            if (tranConfig == null || uiText == null || shipTranslationConfig == null)
            {
                return;
            }
            tranConfig.SetText(uiText, shipTranslationConfig.text);
        }

        /// <summary>
        /// Two-step lookup. The fitting type picks a TextConfig row whose textTransint is a
        /// translation id, and that translation's text then fills the format row named by configId.
        /// For example, FireControl reads TextConfig 1401, follows its textTransint, and writes the
        /// result through configId's SetText.
        /// </summary>
        public void GetFittingDesBySize(byte type, Text text, EnumUIFittingTypeId configId)
        {
            int translationId = 0;
            // The raw byte is cast straight to the enum, so any byte value is accepted and
            // unmatched values reach the default case.
            EnumFittingType IsType = (EnumFittingType)type;
            switch (IsType)
            {
                case EnumFittingType.All:
                    // Each TextConfig lookup here is dereferenced without a null check, so the
                    // listed rows must exist.
                    translationId = DataCenter.Instance.GetConfigData<TextConfig>(1107).textTransint;
                    break;
                case EnumFittingType.FireControl:
                    translationId = DataCenter.Instance.GetConfigData<TextConfig>(1401).textTransint;
                    break;
                case EnumFittingType.Power:
                    translationId = DataCenter.Instance.GetConfigData<TextConfig>(1402).textTransint;
                    break;
                case EnumFittingType.Armoured:
                    translationId = DataCenter.Instance.GetConfigData<TextConfig>(1403).textTransint;
                    break;
                case EnumFittingType.Shell:
                    translationId = DataCenter.Instance.GetConfigData<TextConfig>(1404).textTransint;
                    break;
                case EnumFittingType.Assist:
                    translationId = DataCenter.Instance.GetConfigData<TextConfig>(1405).textTransint;
                    break;
                // An unmatched type keeps translationId at 0, and the result of looking up row 0
                // decides whether the label is written.
                default:
                    break;
            }
            TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(translationId);
            TranslationConfig tranConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)configId);
            if (translationConfig == null || tranConfig == null || text == null)
            {
                return;
            }
            tranConfig.SetText(text, translationConfig.text);
        }

        /// <summary>
        /// String overload. It returns display text directly, unlike the WeaponShowType overload
        /// further down, which returns the config row. All reads TextConfig 1107, the four listed
        /// types read TranslationConfig rows, type 5 reads 50907, and any other value reads 50908.
        /// </summary>
        public string GetWeaponTypeText(int type)
        {
            if (type == (int)WeaponShowType.All)
            {
                return DataCenter.Instance.GetConfigData<TextConfig>(1107).text;
            }
            else if (type == (int)WeaponShowType.Gun)
            {
                return DataCenter.Instance.GetConfigData<TranslationConfig>(50903).text;
            }
            else if (type == (int)WeaponShowType.Torpedo)
            {
                return DataCenter.Instance.GetConfigData<TranslationConfig>(50904).text;
            }
            else if (type == (int)WeaponShowType.AA)
            {
                return DataCenter.Instance.GetConfigData<TranslationConfig>(50905).text;
            }
            else if (type == (int)WeaponShowType.Fighter)
            {
                return DataCenter.Instance.GetConfigData<TranslationConfig>(50906).text;
            }
            else if(type == 5)
            {
                return DataCenter.Instance.GetConfigData<TranslationConfig>(50907).text;
            }
            return DataCenter.Instance.GetConfigData<TranslationConfig>(50908).text;
        }

        /// <summary>
        /// Type 0 follows TextConfig 1107 to its translation row with no null checks. Types 1 to 3
        /// use null-conditional reads, so a missing row yields null. Any other type returns an
        /// empty string.
        /// </summary>
        public string GetMaterialsTypeText(int type)
        {
            string str = string.Empty;
            switch (type)
            {
                case 0:
                    TextConfig textconfig = DataCenter.Instance.GetConfigData<TextConfig>(1107);
                    TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(textconfig.textTransint);
                    str = translationConfig.text;
                    break;
                case 1:
                    str = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_Entertainment_Guns_Fitting))?.text;
                    break;
                case 2:
                    str = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_Entertainment_Armor_Fitting))?.text;
                    break;
                case 3:
                    str = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_Entertainment_Fitting))?.text;
                    break;

            }

            return str;
        }

        /// <summary>
        /// Unknown order types fall back to the GetOrder row, so the result is null only when that
        /// config row itself is missing.
        /// </summary>
        public TranslationConfig GetOrderTypeText(CardOrderType type)
        {
            TranslationConfig translationConfig = null;
            switch (type)
            {
                case CardOrderType.Star:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_Card_Dispatch_Star));
                    break;
                case CardOrderType.Level:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_Card_Dispatch_Level));
                    break;
                case CardOrderType.GetOrder:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_Card_Dispatch_GetOrder));
                    break;
                default:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_Card_Dispatch_GetOrder));
                    break;

            }
            return translationConfig;
        }

        /// <summary>
        /// Stars 1 to 6 map directly to "colour1" through "colour6". Example: a star of 4 loads
        /// "colour4" with an opaque white tint.
        /// </summary>
        public void GetShipBGSpriteNameByStarts(Image image, int starNum)
        {
            string icon = "colour1";
            Color32 attriColor = new Color32(255, 255, 255, 255);
            switch (starNum)
            {
                case 1:
                    icon = "colour1";
                    break;
                case 2:
                    icon = "colour2";
                    break;
                case 3:
                    icon = "colour3";
                    break;
                case 4:
                    icon = "colour4";
                    break;
                case 5:
                    icon = "colour5";
                    break;
                case 6:
                    icon = "colour6";
                    break;
                default:
                    UDebug.LogWarning("GetShipBGSpriteNameByStarts failed");
                    break;
            }
            // Resets any tint left by earlier use. An out-of-range star falls back to "colour1"
            // after the warning.
            image.color = attriColor;
            image.sprite = AssetManager.LoadSpriteSync(icon);
        }

        /// <summary>
        /// Stars 1 to 6 map to "com_6sebg01" through "com_6sebg06". Unlike
        /// GetShipBGSpriteNameByStarts, there is no fallback name and no warning here, and the
        /// image colour is left as it was.
        /// </summary>
        public void GetSmallBGSpriteNameByStarts(Image bg, int star)
        {
            string tmweName = string.Empty;
            switch (star)
            {
                case 1:
                    tmweName = "com_6sebg01";
                    break;
                case 2:
                    tmweName = "com_6sebg02";
                    break;
                case 3:
                    tmweName = "com_6sebg03";
                    break;
                case 4:
                    tmweName = "com_6sebg04";
                    break;
                case 5:
                    tmweName = "com_6sebg05";
                    break;
                case 6:
                    tmweName = "com_6sebg06";
                    break;
            }
            bg.sprite=AssetManager.LoadSpriteSync(tmweName);
        }

        /// <summary>
        /// suitId must have a ShipAttrIdConfig row, because its name is read without a null check.
        /// </summary>
        public string GetShipAttriNameBySuitId(int suitId)
        {
            string des = string.Empty;
            des = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(suitId).name;
            return des;
        }

        /// <summary>
        /// The path is the prefix, then b_ for the own camp or r_ for any other camp id, then the
        /// type name. Example: type 4 with the own camp gives "zd_icon_b_zhanlie", fetched from the
        /// "material" atlas.
        /// </summary>
        public Sprite warShipIconByType(int type, int campId)
        {
            string path = "zd_icon_";
            if (campId == (int)EnumCampType.OWN)
            {
                path = path + "b_";
            }
            else
            {
                path = path + "r_";
            }
            switch (type)
            {
                case 1:
                    path = path + "quzhu";
                    break;
                case 2:
                    path = path + "qingxun";
                    break;
                case 3:
                    path = path + "zhongxun";
                    break;
                case 4:
                    path = path + "zhanlie";
                    break;
                case 5:
                    path = path + "qinghang";
                    break;
                case 6:
                    path = path + "hangmu";
                    break;
                default:
                    // An unknown type yields a path with no sprite behind it, so the fetch returns
                    // no usable icon.
                    path = "没有这个种类";
                    break;
            }

            return AssetManager.FetchSpriteSync("material" ,path);
        }

        /// <summary>
        /// 根据路径创建预制体
        /// </summary>
        /// <param name="path"></param>
        public GameObject CreatPrefab(Transform parent, string path, EnumAssetType type = EnumAssetType.Default)
        {
            GameObject Obj = AssetManager.LoadGameObjectSync(path);
            // Holds the loaded object's own RectTransform, so the anchors and offsets copied below
            // come from the prefab itself, not from parent.
            RectTransform parentRecTrans = null != Obj ? Obj.transform as RectTransform : null;

            // A failed load returns null untouched. With a null parent, the loaded object is
            // returned without being reparented or reset.
            if (null != Obj && null != parent)
            {
                RectTransform objTrans = Obj.transform as RectTransform;
                // SetParent keeps the world position, so the local position, rotation and scale
                // are reset right after it to sit the object at the parent's origin.
                objTrans.SetParent(parent);
                objTrans.localPosition = Vector3.zero;
                objTrans.localRotation = Quaternion.identity;
                objTrans.localScale = Vector3.one;
                objTrans.anchorMin = parentRecTrans.anchorMin;
                objTrans.anchorMax = parentRecTrans.anchorMax;
                objTrans.offsetMin = parentRecTrans.offsetMin;
                objTrans.offsetMax = parentRecTrans.offsetMax;
                // Matches the parent's layer so the object renders under the same camera culling.
                Obj.layer = parent.gameObject.layer;
            }
            return Obj;
        }

        public Camera GetShipFormationCamera()
        {
            // Looks up the active scene object first. Otherwise it searches under
            // CommonFunction.GetShipModel(), which must contain the child or .gameObject throws.
            GameObject findObj = GameObject.Find("HighModel/ShipModel/ShipFormationModelCam");
            if (findObj == null)
            {
                GameObject shipParentObj = CommonFunction.GetShipModel();
                findObj = shipParentObj.transform.Find("ShipFormationModelCam").gameObject;
            }
            return findObj.GetComponent<Camera>();
        }

        /// <summary>
        /// Uses the same two-step lookup as GetShipFormationCamera. If the found object has no
        /// Camera component, GetComponent returns null.
        /// </summary>
        public Camera GetShipDetailCamera()
        {
            GameObject findObj = GameObject.Find("HighModel/ShipModel/ShipDetailModelCamera"); 
            if (findObj == null)
            {
                GameObject shipParentObj = CommonFunction.GetShipModel();
                findObj = shipParentObj.transform.Find("ShipDetailModelCamera").gameObject;
            }
            return findObj.GetComponent<Camera>();
        }

        /// <summary>
        /// Uses the same lookup pattern, but returns the model root GameObject itself rather than a
        /// component on it.
        /// </summary>
        public GameObject GetShipModelParent()
        {
            GameObject findObj = GameObject.Find("HighModel/ShipModel/Model"); 
            if (findObj == null)
            {
                GameObject shipParentObj = CommonFunction.GetShipModel();
               findObj = shipParentObj.transform.Find("Model").gameObject;
            }
            return findObj;
        }

        /// <summary>
        /// The instance is deleted only when one is given, but the asset named by name is unloaded
        /// in both cases.
        /// </summary>
        public void DeleteShipMode(GameObject model,string name)
        {
            if (model!=null)
            {
                AssetManager.DeleteAsset(model);
            }
            AssetManager.Unload(name);
        }

        /// <summary>
        /// Mirrors CreateShipWeapon by unloading per equipped slot. Aircraft types unload their
        /// model and the material named from the first five model characters plus shipName, while
        /// every other weapon unloads only its model.
        /// </summary>
        public void DestroyShipWeapon(WarshipConfig warshipConfig,string shipName)
        {
            if (warshipConfig == null)
            {
                return;
            }
            // Slots come from the warship config here, whereas CreateShipWeapon reads them from
            // the ship profile.
            List<WeaponSlot> weaponSlotList = warshipConfig.GetWeaponSlots();
            for (int i = 0; i < weaponSlotList.Count; i++)
            {
                if (weaponSlotList[i].Weapon == null)
                {
                    continue;
                }
                bool IsSpecial = weaponSlotList[i].Weapon.Type == EnumWeaponType.Fighter
                    || weaponSlotList[i].Weapon.Type == EnumWeaponType.Bomber
                    || weaponSlotList[i].Weapon.Type == EnumWeaponType.TorpedoPlane;
                WeaponConfig weaponDate = DataCenter.Instance.GetConfigData<WeaponConfig>(weaponSlotList[i].Weapon.ConfigId);
                if (weaponDate != null)
                {
                    // The figure row is used without a null check, so every weapon config that is
                    // found must point at an existing WeaponFigureConfig.
                    WeaponFigureConfig weaponFigureDate = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weaponDate.figureId);
                    if (IsSpecial)
                    {
                        AssetManager.Unload(weaponFigureDate.weaponModel);
                        // Material assets are named from the first 5 characters of the weapon
                        // model name plus the ship name. Model names shorter than 5 characters
                        // throw here.
                        string materialPath = weaponFigureDate.weaponModel.Substring(0, 5) + shipName;
                        AssetManager.Unload(materialPath);
                    }
                    else
                    {
                        AssetManager.Unload(weaponFigureDate.weaponModel);
                    }
                }
            }
        }

        /// <summary>
        /// For each equipped slot this finds the bones, looks up the weapon and figure configs,
        /// loads one model per bone, attaches and scales it, and swaps in a ship-specific material
        /// for non-aircraft weapons. Slots with no weapon, no config or no bones are skipped.
        /// </summary>
        public void CreateShipWeapon(WarShipProfile shipProfile, GameObject shipModel)
        {
            if (shipProfile == null || shipModel == null)
            {
                return;
            }
            List<WeaponSlot> weaponSlotList = shipProfile.WeaponSlots;
            for (int i = 0; i < weaponSlotList.Count; i++)
            {
                if (weaponSlotList[i].Weapon == null)
                {
                    continue;
                }
                GameObject[] weaponBoneArray = null;

                if (weaponSlotList[i].IsMain)
                {
                    // Main weapons hang on one "arms_m_00<Pos>" bone. Others are mirrored onto the
                    // l_ and r_ children of "zygomorphic_00<Pos>", and both must exist or the slot
                    // is skipped.
                    weaponBoneArray = new GameObject[1] { shipModel.transform.Find("arms_m_00" + weaponSlotList[i].Pos).gameObject };
                }
                else
                {
                    // Example: a side slot at Pos 2 looks for "zygomorphic_002/l_002" and
                    // "zygomorphic_002/r_002".
                    Transform lPart = shipModel.transform.Find("zygomorphic_00" + weaponSlotList[i].Pos + "/l_00" + weaponSlotList[i].Pos);
                    Transform rPart = shipModel.transform.Find("zygomorphic_00" + weaponSlotList[i].Pos + "/r_00" + weaponSlotList[i].Pos);
                    if (lPart && rPart)
                        weaponBoneArray = new GameObject[2] { lPart.gameObject, rPart.gameObject };
                }
                WeaponConfig weaponDate = DataCenter.Instance.GetConfigData<WeaponConfig>(weaponSlotList[i].Weapon.ConfigId);
                if (weaponDate == null)
                {
                    continue;
                }
                // The figure row is dereferenced below without a null check, so it must exist for
                // every weapon config that is found.
                WeaponFigureConfig weaponFigureDate = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weaponDate.figureId);
                
                List<GameObject> tempWeaponObjList = new List<GameObject>();
                if (weaponBoneArray==null)
                {
                    continue;
                }
                // One model instance is loaded per bone, so the list index j matches
                // weaponBoneArray index j in the next loop.
                for (int j = 0; j < weaponBoneArray.Length; j++)
                {
                    tempWeaponObjList.Add(AssetManager.LoadGameObjectSync(weaponFigureDate.weaponModel));
                }
                
                
				if(tempWeaponObjList.Count == 0)
					continue;
				
                bool IsSpecial = weaponDate.Type == EnumWeaponType.Fighter
                    || weaponDate.Type == EnumWeaponType.Bomber
                    || weaponDate.Type == EnumWeaponType.TorpedoPlane;
                for (int j = 0; j < weaponBoneArray.Length; j++)
                {
                    GameObject tempWeaponModel = tempWeaponObjList[j];
                    // Assigning transform.parent keeps the world pose, so the local position and
                    // rotation are zeroed here, and SetInitState then sets them again along with
                    // the size scale.
                    tempWeaponModel.transform.parent = weaponBoneArray[j].transform;
                    tempWeaponModel.transform.localPosition = Vector3.zero;
                    tempWeaponModel.transform.localRotation = Quaternion.identity;
                    // Example: a slot of size M gets a local scale of 1.5 on every axis.
                    SetInitState(tempWeaponModel, GetWeaponScale(weaponSlotList[i].Size));
                    // Aircraft types keep their own material. Other weapons take the ship-specific
                    // material when one exists.
                    if (!IsSpecial)
                    {
                        // The material name joins the first five model characters with the ship
                        // model object's name, so a model name shorter than five characters throws
                        // here.
                        string materialPath = weaponFigureDate.weaponModel.Substring(0, 5) + shipModel.name;
                        Material materialTemp = AssetManager.LoadMaterialSync(materialPath);
                        if (materialTemp != null)
                        {
                            // This requires a MeshRenderer on the weapon model root. Assigning
                            // .material gives that renderer its own material instance.
                            tempWeaponModel.GetComponent<MeshRenderer>().material = materialTemp;
                        }
                    }
                }
            }
        }
        public Vector3 GetWeaponScale(int size)
        {
            Vector3 modelScale = Vector3.one;
            switch (size)
            {
                case (int)EnumWeaponSize.S:
                    return modelScale;
                case (int)EnumWeaponSize.M:
                    // M and XL are drawn 1.5 times larger; every other size keeps unit scale.
                    return modelScale * 1.5f;
                case (int)EnumWeaponSize.L:
                    return modelScale;
                case (int)EnumWeaponSize.XL:
                    return modelScale * 1.5f;
                case (int)EnumWeaponSize.A:
                    return modelScale;
                default:
                    return modelScale;
            }
        }
        /// <summary>
        /// Puts the weapon at its bone's origin with no local rotation and applies the given scale.
        /// </summary>
        private void SetInitState(GameObject weaponObj, Vector3 tempScale)
        {
            weaponObj.transform.localPosition = Vector3.zero;
            weaponObj.transform.localRotation = Quaternion.identity;
            weaponObj.transform.localScale = tempScale;
        }
        /// <summary>
        /// Always returns false; no ship or skill state is consulted.
        /// </summary>
        public bool IsShipSkillUpgarde()
        {
            return false;
        }

        public float CeilNum(float num, int formatNum)
        {
            if (num <= 0)
            {
                return formatNum;
            }
            // A formatNum of 0 returns 0 before the division, which avoids dividing by zero.
            if (formatNum == 0)
            {
                return formatNum;
            }

            // Rounds a positive num up to a multiple of formatNum. Example: 23 with 10 gives 30,
            // and 20 stays 20. A num of 0 or less returns formatNum itself.
            float n = Mathf.Floor(num / formatNum);
            float m = num - n * formatNum;
            if (m > 0)
            {
                n = n + 1;
            }
            return n * formatNum;
        }

        public List<WarShipProfile> GetWarShipCurStateList(EnumOwnedShipState shipState)
        {
            // Returns the shared typeList, which the next call clears and refills. Callers must
            // copy it if they need to keep it.
            typeList.Clear();
            // This local tempList hides the field of the same name. It holds the user's full ship
            // list and is only read here.
            List<WarShipProfile> tempList = UserManager.Instance.GetAllWarShipList();
            for (int i = 0; i < tempList.Count; i++)
            {
                WarShipProfile profile = tempList[i];
                // Only ships in the Stable state with the requested owned-ship state are returned.
                if (profile.CurrentState == EnumWarshipState.Own && profile.CurrentSelfState == shipState)
                {
                    typeList.Add(profile);
                }
            }
            return typeList;
        }

        /// <summary>
        /// The building's ConstructionConfig row must exist. A player level equal to the required
        /// level passes.
        /// </summary>
        public bool IsBuildingMeetPlayerLV(BuildingProfile building)
        {
            ConstructionConfig currentResourceConfig = DataCenter.Instance.GetConfigData<ConstructionConfig>(building.ConfigId);
            if (currentResourceConfig.playerLv <= UserManager.Instance.PlayerLevel)
            {
                return true;
            }
            return false;
        }

        public void ChangeChatChannel(uint channel)
        {
            chatController.SetCurrentChannel(channel);
        }

        /// <summary>
        /// Draws one line per link for each level point id in list. Ids with no config or no links
        /// are skipped, and a link to a missing point draws nothing. If two points list each other,
        /// two lines are drawn. The caller receives every created line.
        /// </summary>
        public List<GameObject> DrawPoint(List<int> list, GameObject parent,int model,int lineSortOrder)
        {
            List<GameObject> lines = new List<GameObject>();
            for (int i = 0; i < list.Count; i++)
            {
                LevelPointConfig levelPoint = DataCenter.Instance.GetConfigData<LevelPointConfig>(list[i]);
                if (levelPoint == null || levelPoint.LevelPointList == null)
                    continue;

                for (int j = 0; j < levelPoint.LevelPointList.Count; j++) 
                {
                    // Draws one curve from each point to every linked point.
                    // CoordinateMiddleList[j] is the bend point for link j, so it must line up
                    // with LevelPointList.
                    LevelPointConfig levelPoint1 = DataCenter.Instance.GetConfigData<LevelPointConfig>(levelPoint.LevelPointList[j]);
					if(levelPoint1!=null)
					{
                        // Argument order puts levelPoint1.id into id and levelPoint.id into id2.
                        // So a link from point 101 to point 102 gives a line named "101-102".
                        GameObject line = DrawPoint(levelPoint.PointPos, levelPoint1.PointPos,
                            levelPoint.CoordinateMiddleList[j], parent, levelPoint1.id, levelPoint.id,model, lineSortOrder);				
	                    lines.Add(line);
					}
                }
            }
            return lines;
        }

        /// <summary>
        /// Builds a "line" object under parent with Begin, Mid and End children at local positions.
        /// A BezierMaker then uses those three transforms, with SmoothSens 2, as its control
        /// points.
        /// </summary>
        private GameObject DrawPoint(Vector3 begin, Vector3 end, UnityEngine.Vector3 mid, GameObject parent, int id, int id2, int model,int lineSortOrder)
        {
            GameObject lineParent = new GameObject("line");
            lineParent.transform.SetParent(parent.transform);
            lineParent.transform.localScale = Vector3.one;
            lineParent.transform.localPosition = Vector3.zero;
            // Named "fromId-toId" so a route segment can be found by its two level points.
            lineParent.name = id2.ToString() + "-" + id.ToString();

            GameObject objBegin = new GameObject("Begin");
            objBegin.transform.parent = lineParent.transform;
            objBegin.transform.localScale = Vector3.one;
            objBegin.transform.localPosition = begin;

            GameObject objMid = new GameObject("Mid");
            objMid.transform.parent = lineParent.transform;
            objMid.transform.localScale = Vector3.one;
            objMid.transform.localPosition = mid;

            GameObject objEnd = new GameObject("End");
            objEnd.transform.parent = lineParent.transform;
            objEnd.transform.localScale = Vector3.one;
            objEnd.transform.localPosition = end;


            // The bezier path is approximated by the two straight legs. The material's _Length is
            // set to that sum so the shader scales to the route.
            float length = Vector3.Distance(begin, mid) + Vector3.Distance(mid, end);
            Material tmpMater = null;
            // Model 0 selects the plain light material with width 1. Any other model selects the
            // stencil variant with width 0.8.
            if (model == 0)
            {
                tmpMater = AssetManager.LoadMaterialSync("UI_Map_Line_Light");
            }
            else
            {
                tmpMater = AssetManager.LoadMaterialSync("UI_Map_Line_Light_Stencil");
            }
           
            // The material must load, because it is used here without a null check.
            float value = tmpMater.GetFloat("_Length");
            // LoadMaterialSync may return a shared material, and if so every line drawn from it
            // shares the last length written here.
            tmpMater.SetFloat("_Length",length);

            LineRenderer tmpLineRender = lineParent.AddComponent<LineRenderer>();
            // The UI sorting layer and lineSortOrder place the line renderer among UI elements,
            // and the "Line" layer at the end lets cameras cull it separately.
            tmpLineRender.sortingLayerName = "UI";
            tmpLineRender.sortingOrder = lineSortOrder;
            tmpLineRender.material = tmpMater;
            if (model == 0)
            {
                tmpLineRender.SetWidth(1, 1);
            }
            else
            {
                tmpLineRender.SetWidth(0.8f, 0.8f);
            }
           
            BezierMaker tmpBezier = lineParent.AddComponent<BezierMaker>();
            tmpBezier.SmoothSens = 2;
            tmpBezier.Target = new Transform[3] { objBegin.transform, objMid.transform, objEnd.transform };
            lineParent.layer = LayerMask.NameToLayer("Line");

            return lineParent;
        }
        //获取玩家的经验条
        public float GetPlayerExpRate(uint level, ulong exp)
        {
            UDebug.Log("level:::" + level + "exp:::" + exp);
            float rate = 0.0f;
            // Logs every call with level and exp.
            List<IConfig> data = DataCenter.Instance.GetConfigList<PlayerRiseConfig>();
            uint listLenth = (uint)data.Count;
            // PlayerRiseConfig rows are indexed by level - 1. Level 0 and the last level, which
            // has no next row, both give rate 0.
            if (level >= 1 && level < listLenth)
            {
                PlayerRiseConfig para = data[(int)(level - 1)] as PlayerRiseConfig;
                rate = (exp / (float)para.exp);
            }
            return rate;
        }
      
        //按钮长按
        public void ButtonClickAndLongPress(GameObject ga, OnButtonListener onLongPress)
        {
            LongPressOrClickEventTrigger longPressClick = ga.GetComponent<LongPressOrClickEventTrigger>();
            if (longPressClick == null)
            {
                longPressClick = ga.AddComponent<LongPressOrClickEventTrigger>();
            }

            if (onLongPress != null)
            {
                longPressClick.isLongPress = true;
                // Clears earlier handlers so repeated setup does not stack long-press callbacks.
                longPressClick.onLongPress.RemoveAllListeners();
                longPressClick.onLongPress.AddListener(() => { onLongPress(ga); });
            }
        }
        /// <summary>
        /// 获取接取类型的图片背景
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string AccessTypeIcon(int index)
        {
            switch (index)
            {
                case 1:
                    return "iconbg_hkld";
                case 2:
                    return "iconbg_dlxj";
                case 3:
                    return "iconbg_zj";
                case 4:
                    return "iconbg_pd";
                case 5:
                    return "iconbg_fz";
                default:
                    return "iconbg_fz";
            }
        }

       
        /// <summary>
        /// Finds the config for id in the given list by linear search, then builds a tip only when
        /// the requirement is unmet. Claim type 1 compares the player level with claimLevel. Claim
        /// type 2 compares the stage clear rate, and text_tran chooses a TextConfig or a
        /// TranslationConfig format.
        /// </summary>
        public bool ShowLockTipInfo(List<FunctionOpenConfig> openConfigList,int id,bool showTips=true,bool text_tran = false)
        {
            FunctionOpenConfig openConfig = null;	
            for (int i = 0; i < openConfigList.Count; i++)
            {
                if (openConfigList[i].id == id)
                {
                    openConfig = openConfigList[i];
                    break;
                }
            }

            if (openConfig!=null)
            {
                string tipInfo = string.Empty;
                if (openConfig.claimType == 1)
                {
                    // claimLevel is parsed with int.Parse, so a non-numeric value throws. Reaching
                    // the level exactly leaves the tip empty.
                    if (UserManager.Instance.PlayerLevel <  int.Parse(openConfig.claimLevel))
                    {
                        TextConfig tipInfoConfig = DataCenter.Instance.GetConfigData<TextConfig>(1885);
                        tipInfo=string.Format(tipInfoConfig.text, openConfig.claimLevel);
                    }
                }
                else if (openConfig.claimType == 2)
                {
                    // GetLevelRate is a 0..1 fraction while config rate is a percentage, so it is
                    // scaled by 100 before comparing.
                    if (UserManager.Instance.GetLevelRate(openConfig.LevelRate.id) * 100 < openConfig.LevelRate.rate)
                    {
                        if (!text_tran)
                        {
                            TextConfig tipInfoConfig = DataCenter.Instance.GetConfigData<TextConfig>(1886);
                            // The level-rate id is read as digits: the hundreds digit is the
                            // chapter and the units digit is the level. Example: id 1203 shows
                            // "2-3".
                            int lastChapter = openConfig.LevelRate.id / 100 % 10;
                            int lastLevel = openConfig.LevelRate.id % 10;
                            tipInfo =  string.Format(tipInfoConfig.text, lastChapter + "-" + lastLevel);
                        }
                        else
                        {
                            TranslationConfig tipInfoConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(50149);
                            int lastChapter = openConfig.LevelRate.id / 100 % 10;
                            int lastLevel = openConfig.LevelRate.id % 10;
                            tipInfo = string.Format(tipInfoConfig.text, lastChapter + "-" + lastLevel);
                        }
                        
                    }
                }

                // A non-empty tip means the function is still locked. The return value reports
                // that lock even when showTips is false.
                if (tipInfo != string.Empty)
                {
                    if (showTips)
                    {
                        UIBase<ShowTipsUI>.Instance.ShowTips(tipInfo);
                    }
                    
                    return true;
                }

            }
            // Returns false both when the id is absent from the list and when its requirement is
            // met.
            return false;
        }

        /// <summary>
        /// 根据功能表格式来设置功能按钮的状态和点击事件
        /// </summary>
        /// <param name="btnParent">功能按钮的根父节点</param>
        /// <param name="openConfig">功能开启表格</param>
        public void GetFunctionOpenBtnState(Transform btnParent, FunctionOpenConfig openConfig, bool isCampUI = false)
        {
            // Claim type 1 is a player level gate; type 2 is a stage clear-rate gate. Any other
            // type leaves the button untouched.
            if (openConfig.claimType == 1)
            {
                // An equal level counts as reached. int.Parse throws if claimLevel is not a
                // number.
                if (UserManager.Instance.PlayerLevel >= int.Parse(openConfig.claimLevel))
                {
                    //如果已达到等级
                    SetLockBtnState(true, btnParent, openConfig, isCampUI);
                }
                else
                {
                    SetLockBtnState(false, btnParent, openConfig, isCampUI);
                }
            }
            else if (openConfig.claimType == 2)
            {
                float tmpLevelRate = UserManager.Instance.GetLevelRate(openConfig.LevelRate.id);
                // Compared in percent: a clear rate of 0.8 is 80, which meets a config rate of 80
                // and unlocks.
                if (tmpLevelRate * 100 >= openConfig.LevelRate.rate)
                {
                    SetLockBtnState(true, btnParent, openConfig, isCampUI);
                }
                else
                {
                    SetLockBtnState(false, btnParent, openConfig, isCampUI);
                }
            }
        }
        /// <summary>
        /// 根据路径找到对应的按钮，设置为解锁，关闭锁的按钮
        /// </summary>
        /// <param name="isOpen">判断否解锁</param>
        /// <param name="btnParent">根节点</param>
        /// <param name="openConfig">菜单表</param>
        private void SetLockBtnState(bool isOpen, Transform btnParent, FunctionOpenConfig openConfig, bool isCampUI = false)
        {
            Transform tmpButtonTrans = btnParent.Find(openConfig.interfacePath);

            Transform tmpLockTransfrom = btnParent.Find(openConfig.interfacePath + "/" + "lock");
			Transform tmpTipLockTransfrom = btnParent.Find(openConfig.interfacePath + "/" + "tip");
			Transform tmpIconTransfrom = btnParent.Find(openConfig.interfacePath + "/" + "icon");
            Transform tmptmMask = btnParent.Find(openConfig.interfacePath + "/" + "Mask");
            Transform tmpUnlockTexture = btnParent.Find(openConfig.interfacePath + "/" + "tx_yanjiusuo_jiesuo_01");
            if (isOpen)
            {
                // Hub buttons also toggle their own tip, "1" and zhuti children. The ADMask shader
                // intensity is 0.68 when unlocked and 0.3 when locked.
                if (isCampUI && tmpButtonTrans != null)
                {
                    Transform tmpLockTipTransform = tmpButtonTrans.Find("tip");
                    Transform tmpWorkImg = tmpButtonTrans.Find("1");
                    Transform tmpAdMask = tmpButtonTrans.Find("ADMask");
                    Transform tmpzhuti = tmpButtonTrans.Find("zhuti");
                    if (tmpLockTipTransform != null && tmpWorkImg != null)
                    {
                        tmpLockTipTransform.gameObject.SetActive(false);
                        tmpWorkImg.gameObject.SetActive(false);
                        // Only the tip and "1" children are checked. zhuti must exist whenever
                        // both are present.
                        tmpzhuti.gameObject.SetActive(true);
                        if (tmpAdMask != null)
                        {
                            // This needs a RawImage with a material on the ADMask child.
                            tmpAdMask.GetComponent<RawImage>().material.SetFloat("_color_qiangdu", 0.68f);
                        }
                    }
                }

                if (tmpLockTransfrom != null)
                {
                    tmpLockTransfrom.gameObject.SetActive(false);
                }
                if (tmpIconTransfrom != null)
                {
                    tmpIconTransfrom.GetComponent<Image>().color = Color.white;
                }
                if(tmptmMask != null)
                {
                    tmptmMask.gameObject.SetActive(false);
                }
                if(tmpTipLockTransfrom != null)
                {
                    tmpTipLockTransfrom.gameObject.SetActive(false);
                    // The unlock texture is hidden here, and it is hidden in the locked branch as
                    // well.
                    if(tmpUnlockTexture != null)
                    {
                        tmpUnlockTexture.gameObject.SetActive(false);
                    }
                }
                
            }
            else
            {
                Sprite tmpSprite = null;
                if (isCampUI && tmpButtonTrans != null)
                {
                    Transform tmpLockTipTransform = tmpButtonTrans.Find("tip");
                    Transform tmpWorkImg = tmpButtonTrans.Find("1");
                    Transform tmpAdMask = tmpButtonTrans.Find("ADMask");
                    Transform tmpzhuti = tmpButtonTrans.Find("zhuti");
                    if (tmpLockTipTransform != null && tmpWorkImg != null)
                    {
                        tmpLockTipTransform.gameObject.SetActive(true);
                        tmpWorkImg.gameObject.SetActive(true);
                        tmpzhuti.gameObject.SetActive(false);
                        if (tmpAdMask != null)
                        {
                            tmpAdMask.GetComponent<RawImage>().material.SetFloat("_color_qiangdu", 0.3f);
                        }
                    }
                }

                if (tmpIconTransfrom != null)
                {
                    tmpIconTransfrom.GetComponent<Image>().color = new Color32(99, 100, 100, 255);
                }
                if (tmptmMask != null)
                {
                    tmptmMask.gameObject.SetActive(true);
                }
                if (tmpTipLockTransfrom != null)
                {
                    tmpTipLockTransfrom.gameObject.SetActive(true);
                    if (tmpUnlockTexture != null)
                    {
                        tmpUnlockTexture.gameObject.SetActive(false);
                    }
                }
                else if (tmpLockTransfrom != null)
                {
                    tmpLockTransfrom.gameObject.SetActive(true);
                }
            }

        }
        /// <summary>
        /// 将功能按钮上的图标替换为正常状态
        /// </summary>
        /// <param name="img">按钮上存在的Image</param>
        public void SwitchNormalSprite(Image img)
        {
            if (img != null)
            {
                // Lock sprites are named as the normal sprite plus "_lock". Stripping those 5
                // characters gives the normal name in the MainSceneOperat atlas.
                if (img.sprite.name.EndsWith("_lock"))
                {
                    string iconPath = img.sprite.name.Substring(0, img.sprite.name.Length - 5);
                    Sprite tmpSp = AssetManager.FetchSpriteSync("MainSceneOperat", iconPath);
                    if (tmpSp != null)
                    {
                        img.sprite = tmpSp;
                    }
                }

            }

        }
        /// <summary>
        /// Unlike GetFunctionOpenBtnState, this looks up its own config by id, and that row must
        /// exist. uint.Parse throws on a non-numeric or negative claimLevel, and an equal level
        /// counts as open.
        /// </summary>
        public bool IsUnlockFunctionOpen(int id)
        {
            bool isOpen = false;
            FunctionOpenConfig tmpOpenConfig = DataCenter.Instance.GetConfigData<FunctionOpenConfig>(id);
            // Other claim types leave isOpen false, so those functions read as locked.
            if (tmpOpenConfig.claimType == 1)
            {
                uint needLevel = uint.Parse(tmpOpenConfig.claimLevel);
                uint tmpPlayerLevel = UserManager.Instance.PlayerLevel;
                if (tmpPlayerLevel >= needLevel)
                {
                    isOpen = true;
                }
                else
                {
                    isOpen = false;
                }
            }
            else if (tmpOpenConfig.claimType == 2)
            {
                // Same check as elsewhere, but the config percentage is divided by 100 here
                // instead of multiplying the rate. Example: rate 80 becomes 0.8.
                float tmpRate = tmpOpenConfig.LevelRate.rate / 100f;
                float tmpLevelRate = UserManager.Instance.GetLevelRate(tmpOpenConfig.LevelRate.id);
                if (tmpLevelRate >= tmpRate)
                {
                    isOpen = true;
                }
                else
                {
                    isOpen = false;
                }
            }
            return isOpen;
        }

        #endregion

        #region 强化相关 start

        /// <summary>
        /// 检测披挂数据中是否存在匹配的披挂
        /// </summary>
        /// <returns>是否存在</returns>
        public bool CheckIsExistFitting(WarShipProfile shipProfile,byte type)
        {
            List<AccessoriesProfile> allFittingList = UserManager.Instance.GetAllAccesoriesProfileList();
            for (int i = 0; i < allFittingList.Count; i++)
            {
                // Only unequipped fittings of the requested size count. A fitting matches by ship
                // id list first, then by ship type list. When both lists start with 0 it fits any
                // ship.
                if (allFittingList[i].AccessorSize == type && allFittingList[i].FittedShipInstanceID== 0)
                {
                    if (allFittingList[i].ShipIdList[0] != 0)
                    {
                        for (int j = 0; j < allFittingList[i].ShipIdList.Count; j++)
                        {
                            if (allFittingList[i].ShipIdList[j] == shipProfile.ConfigId)
                            {
                                return true;
                            }
                        }
                    }
                    else if (allFittingList[i].ShipTypeList[0] != 0)
                    {
                        for (int j = 0; j < allFittingList[i].ShipTypeList.Count; j++)
                        {
                            switch (allFittingList[i].ShipTypeList[j])
                            {
                                // Type groups: 1 maps to unit type 1, 2 to unit types 2 or 3, 3 to
                                // unit type 4, and 4 to unit types 5 or 6. Type 0 matches every
                                // ship.
                                case 0:
                                    return true;
                                case 1:
                                    if (shipProfile.UnitType == (int)Game.Battle.EnumUnitType.DD)
                                    {
                                        return true;
                                    }
                                    break;
                                case 2:
                                    if (shipProfile.UnitType == (int)Game.Battle.EnumUnitType.CL || shipProfile.UnitType == (int)Game.Battle.EnumUnitType.CA)
                                    {
                                        return true;
                                    }
                                    break;
                                case 3:
                                    if (shipProfile.UnitType == (int)Game.Battle.EnumUnitType.BB)
                                    {
                                        return true;
                                    }
                                    break;
                                case 4:
                                    if (shipProfile.UnitType == (int)Game.Battle.EnumUnitType.CVL || shipProfile.UnitType == (int)Game.Battle.EnumUnitType.CV)
                                    {
                                        return true;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 检测是否有可强化的披挂
        /// </summary>
        /// <returns>是否存在</returns>
        public bool CheckIsExistStrSlot(WarShipProfile shipProfile)
        {
            for (int i = 0; i < shipProfile.AccessoriesSlotList.Count; i++)
            {
                // Slot indices passed to IsCanStr start at 1. A result of 1 means the slot can be
                // strengthened.
                if (UIBase<WarShipFittingSlotStrUI>.Instance.IsCanStr(shipProfile,(ushort)(i+1))==1)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion 强化相关 end

        #region 抽奖相关
        /// <summary>
        /// Clears the recruit queue, then queues each rewarded warship whose class is not DogShip.
        /// Every warship tid must have a WarshipConfig row, because Class is read without a null
        /// check.
        /// </summary>
        public void ShowDrawRewardUI(item_change_info chang_info, Action callback=null)
        {
            shipIdList.Clear();
            for (int i = 0; i < chang_info.warship.Length; i++)
            {
                WarshipConfig warshipConfig= DataCenter.Instance.GetConfigData<WarshipConfig>((int)chang_info.warship[i].tid);
                // Ships of class DogShip get no recruit screen, but they still go through the
                // reward dialog below.
                if (warshipConfig.Class!= ShipType.DogShip)
                {
                    shipIdList.Add(chang_info.warship[i].tid);
                }
            }

            // Recruit screens run first, then the reward dialog. The callback still runs when
            // there are no rewards to show.
            if (shipIdList.Count>0)
            {
                ShowRecruitUI(() =>
                {
                    // The reward list is built inside this callback, so it is computed only after
                    // the recruit screens have run.
                    List<PropData> tmpList = PropIconHandle.Instance.GetItemDataList(chang_info, false);
                    List<int> newItemList = PropIconHandle.Instance.NewItemList;
                    if (tmpList.Count > 0)
                    {
                        UIBase<ShowRewardDialogUI>.Instance.ShowUI(tmpList, newItemList, () =>
                        {
                            if (callback != null)
                            {
                                callback();
                            }
                        }, EnumShowRewardTitle.GXHD);
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                });
            }
            else
            {
                List<PropData> tmpList = PropIconHandle.Instance.GetItemDataList(chang_info, false);
                List<int> newItemList = PropIconHandle.Instance.NewItemList;
                if (tmpList.Count > 0)
                {
                    UIBase<ShowRewardDialogUI>.Instance.ShowUI(tmpList, newItemList, () =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }, EnumShowRewardTitle.GXHD);
                }
                else
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        }

        /// <summary>
        /// Example: with the queue [7, 9], id 7 opens with the jump option and a close delegate.
        /// Closing it shows 9, which is the last, so 9 gets the OverCallBack.
        /// </summary>
        public void ShowRecruitUI(Action action=null)
        {
            // Shows the first queued ship and removes it afterwards. With more queued, closing the
            // UI recurses to the next one. The last ship hands the callback to OverCallBack, so
            // action runs once, after all ships are shown. Needs a non-empty shipIdList.
            uint ShipCfgID = shipIdList[0];
            bool showJump = shipIdList.Count > 1 ? true : false;
            UIBase<RecruitShipUI>.Instance.OpenUI((int)ShipCfgID, showJump);
            if (showJump)
            {
                UIBase<RecruitShipUI>.Instance.CloseDelegate = () => { ShowRecruitUI(action); };
            }
            else
            {
                UIBase<RecruitShipUI>.Instance.OverCallBack = action;
            }
            // List.Remove deletes the first matching id, which is index 0 here. So a duplicate
            // such as [5, 5] shows ship 5 twice, once per entry.
            shipIdList.Remove(ShipCfgID);
        }
        #endregion 抽奖相关

        #region 技能描述
        /// <summary>
        /// 技能触发概率和条件
        /// </summary>
        /// <param name="config">技能配置表</param>
        /// <returns>描述</returns>
        public string GetSkillTriggerDes(SkillConfig config, int level)
        {
            SkillTriggerConfig skillTriggerConfig =
                DataCenter.Instance.GetConfigData<SkillTriggerConfig>(config.triggerId);
            string triggerDes = string.Empty;
            if (skillTriggerConfig != null)
            {
                triggerDes = string.Format(skillTriggerConfig.TriggerDes, skillTriggerConfig.GetCondition(level),
                    skillTriggerConfig.GetRandom(level));
            }
            return triggerDes;
        }
        #endregion 技能描述

        #region 宿舍相关

        //对话随机
        public void GetFravInfo(ulong shipId, int shipTid, out Sprite sprite, out float percent,
            out TranslationConfig text, out string line, out string action, out float current, out int max)
        {     
            int state = 0;
            max = 0;
            List<int> lineList = new List<int>();
           
            // The ship's data must exist, because its Favorable value is read on every path, even
            // when no favour row is found.
            WarShipProfile data = UserManager.Instance.GetShipData(shipId);
            DormFavorConfig favor = DataCenter.Instance.GetConfigData<DormFavorConfig>(shipTid);

            // Without a favour row the cap falls back to 100 and the state stays 0, which falls
            // into the default branch below with no text, sprite or line.
            if (favor == null)
            {
                max = 100;
            }
            else
            {
                // Zero favour keeps state 0 and caps at the first limit, or 100 when the list is
                // empty.
                if (data.Favorable == 0)
                {
                    if (favor.HappinessLimitList.Count > 0)
                    {
                        max = favor.HappinessLimitList[0];
                    }
                    else
                    { max = 100; }
                }
                else
                {
                    bool overHappinessLimit = false;
                    // An empty HappinessLimitList with non-zero favour skips this loop, and the
                    // breakthrough branch then indexes that empty list.
                    for (int i = 0; i < favor.HappinessLimitList.Count; i++)
                    {
                        // The first limit at or above the current favour sets the cap and the
                        // state, counted from 1. Example: limits {100, 200, 300} and favour 150
                        // give state 2 and max 200.
                        if (data.Favorable <= favor.HappinessLimitList[i])
                        {
                            state = i + 1;
                            max = favor.HappinessLimitList[i];
                            overHappinessLimit = true;
                            break;
                        }
                    }
                    if (!overHappinessLimit)
                    {
                        int tempNumOfSurpass = 0;
                        // Favour is past the last normal limit: count breakthroughs done. stages
                        // starts at 1 when the first break limit already exceeds the last
                        // happiness limit, so that stage adds a state step.
                        int stages = favor.BreakLimitList[0] <= favor.HappinessLimitList[favor.HappinessLimitList.Count - 1] ? 0 : 1;
                        // Example: limits {100, 200, 300}, breaks {400, 500, 600}, favour 450 and
                        // ConditionStatus {true, false}. Here stages begins at 1 because 400 >
                        // 300, and one true flag reaches index 1 (500 > 300), so stages becomes 2.
                        // That gives max 500, state 5 and percent 0.9.
                        for (int i = 0; i < data.ConditionStatus.Length; i++)
                        {
                            if (data.ConditionStatus[i])
                            {
                                tempNumOfSurpass++;
                                // Each true entry in ConditionStatus moves one slot further along
                                // BreakLimitList, so the list must hold one more entry than the
                                // number of true flags or this index runs past its end.
                                if (favor.BreakLimitList[tempNumOfSurpass] > favor.HappinessLimitList[favor.HappinessLimitList.Count - 1])
                                {
                                    stages++;
                                }
                            }
                        }

                        // With no breakthroughs max is BreakLimitList[0]; with two it is
                        // BreakLimitList[2].
                        max = favor.BreakLimitList[tempNumOfSurpass];
                        // State continues after the happiness stages. Example: three happiness
                        // limits and stages 1 gives state 3 - 1 + 1 + 1 = 4.
                        state = favor.HappinessLimitList.Count - 1 + stages + 1;
                    }
                }
            }
            current = data.Favorable;
            // max is never zero on the paths shown unless a config limit is zero, in which case
            // percent becomes infinity or NaN.
            percent = current / max;

            // The state picks the title row, the line list and the sprite together. A state above
            // 5 falls to the default case and gets no text, no sprite and no lines.
            switch (state)
            {
                // States 0 and 1 share the first text, lines and sprite; state 5 reuses the fourth
                // sprite.
                case 0:
                    // State 0 with no favour row jumps to the default case, because LineList1
                    // cannot be read without a row.
                    if (favor == null)
                    {
                        goto default;
                    }
                    text = DataCenter.Instance.GetConfigData<TranslationConfig>(100029);
                    lineList = favor.LineList1;
                    sprite = AssetManager.FetchSpriteSync("dorm", "close01");
                    break;
                case 1:
                    text = DataCenter.Instance.GetConfigData<TranslationConfig>(100029);
                    lineList = favor.LineList1;
                    sprite = AssetManager.FetchSpriteSync("dorm", "close01");
                    break;
                case 2:
                    text = DataCenter.Instance.GetConfigData<TranslationConfig>(100030);
                    lineList = favor.LineList2;
                    sprite = AssetManager.FetchSpriteSync("dorm", "close02");
                    break;
                case 3:
                    text = DataCenter.Instance.GetConfigData<TranslationConfig>(100031);
                    lineList = favor.LineList3;
                    sprite = AssetManager.FetchSpriteSync("dorm", "close03");
                    break;
                case 4:
                    text = DataCenter.Instance.GetConfigData<TranslationConfig>(100032);
                    lineList = favor.LineList4;
                    sprite = AssetManager.FetchSpriteSync("dorm", "close04");
                    break;
                case 5:
                    text = DataCenter.Instance.GetConfigData<TranslationConfig>(100033);
                    lineList = favor.LineList5;
                    sprite = AssetManager.FetchSpriteSync("dorm", "close04");
                    break;
                default:
                    text = null;
                    lineList = new List<int>();
                    sprite = null;
                    break;
            }
            // An empty line list, including the default case, returns empty line and action
            // strings rather than null.
            if (lineList.Count == 0)
            {
                line = string.Empty;
                action = string.Empty;
            }
            else
            {
                // Picks one line id at random; Random.Range with int bounds excludes the upper
                // bound, so every index is valid.
                int random = lineList[UnityEngine.Random.Range(0, lineList.Count)];     
                // The chosen line id must have a BattleLinesConfig row, because lines and mood are
                // read without a null check.
                BattleLinesConfig tmpDataFavor = DataCenter.Instance.GetConfigData<BattleLinesConfig>(random);
                line = tmpDataFavor.lines;
                action = tmpDataFavor.mood;
            }
        }
        #endregion 宿舍相关

        #region 出击相关
        /// <summary>
        /// Stars 1 to 5 share "ship_colour01" with a different tint per star. Star 6 uses
        /// "ship_colour06" and keeps whatever colour the image already has. Other values leave the
        /// image untouched.
        /// </summary>
        public void GetWarshipImageByStart(int start,Image image)
        {
            switch (start)
            {
                case 1:
                    image.sprite = AssetManager.FetchSpriteSync("peopleActive", "ship_colour01");
                    image.color = new Color(0.86f, 0.86f, 0.86f, 1f);
                    break;
                case 2:
                    image.sprite = AssetManager.FetchSpriteSync("peopleActive", "ship_colour01");
                    image.color = new Color(0.188f, 0.858f, 0.87f, 1f);
                    break;
                case 3:
                    image.sprite = AssetManager.FetchSpriteSync("peopleActive", "ship_colour01");
                    image.color = new Color(0.215f, 0.631f, 1, 1f);
                    break;
                case 4:
                    image.sprite = AssetManager.FetchSpriteSync("peopleActive", "ship_colour01");
                    image.color = new Color(0.686f, 0.588f, 1f, 1f);
                    break;
                case 5:
                    image.sprite = AssetManager.FetchSpriteSync("peopleActive", "ship_colour01");
                    image.color = new Color(1f, 0.85f, 0.15f, 1f);
                    break;
                case 6:
                    image.sprite = AssetManager.FetchSpriteSync("peopleActive", "ship_colour06");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Levels 0 to 3 map to "ship_class00" through "ship_class03", and any other level returns
        /// null.
        /// </summary>
        public Sprite GetWarshipImageByPeoPle(int peopleLvel)
        {
            Sprite tempSprite = null;

            switch (peopleLvel)
            {
                case 0:
                    tempSprite = AssetManager.FetchSpriteSync("peopleActive", "ship_class00");
                    break;
                case 1:
                    tempSprite = AssetManager.FetchSpriteSync("peopleActive", "ship_class01");
                    break;
                case 2:
                    tempSprite = AssetManager.FetchSpriteSync("peopleActive", "ship_class02");
                    break;
                case 3:
                    tempSprite = AssetManager.FetchSpriteSync("peopleActive", "ship_class03");
                    break;
                default:
                    break;
            }

            return tempSprite;
        }


        /// <summary>
        /// Only levels 1 to 3 have an up sprite, so level 0 and every other value return null.
        /// </summary>
        public Sprite GetWarshipImageByPeopleUp(int peopleLvel)
        {
            Sprite tempSprite = null;

            switch (peopleLvel)
            {               
                case 1:
                    tempSprite = AssetManager.FetchSpriteSync("peopleActive", "ship_classUP01");
                    break;
                case 2:
                    tempSprite = AssetManager.FetchSpriteSync("peopleActive", "ship_classUP02");
                    break;
                case 3:
                    tempSprite = AssetManager.FetchSpriteSync("peopleActive", "ship_classUP03");
                    break;
                default:
                    break;
            }

            return tempSprite;
        }

        /// <summary>
        /// Types 0 to 4 map to card sprites, with type 0 as "weapon_allok". Any other type returns
        /// null.
        /// </summary>
        public Sprite GetWarshipType(int type)
        {
            Sprite tempSprite = null;

            switch (type)
            {
                case 0:
                    tempSprite = AssetManager.FetchSpriteSync("card", "weapon_allok");
                    break;
                case 1:
                    tempSprite = AssetManager.FetchSpriteSync("card", "weapon_quzhu");
                    break;
                case 2:
                    tempSprite = AssetManager.FetchSpriteSync("card", "weapon_xunyang");
                    break;
                case 3:
                    tempSprite = AssetManager.FetchSpriteSync("card", "weapon_zhanlie");
                    break;
                case 4:
                    tempSprite = AssetManager.FetchSpriteSync("card", "weapon_hangmu");
                    break;
               
                default:
                    break;
            }

            return tempSprite;
        }

        /// <summary>
        /// Qualities 1 to 6 select their own colour format row, and any other value reuses the
        /// white row.
        /// </summary>
        public TranslationConfig GetQualityColor(int quality)
        {
            TranslationConfig tempTranslationConfig = null;

            switch (quality)
            {
                case 1:
                    tempTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(
                        (int)TextForMatType.TextFormatType_Quality_White);
                    break;
                case 2:
                    tempTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(
                        (int)TextForMatType.TextFormatType_Quality_Green);
                    break;
                case 3:
                    tempTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(
                        (int)TextForMatType.TextFormatType_Quality_Blue);
                    break;
                case 4:
                    tempTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(
                        (int)TextForMatType.TextFormatType_Quality_Purple);
                    break;
                case 5:
                    tempTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(
                        (int)TextForMatType.TextFormatType_Quality_Yellow);
                    break;
                case 6:
                    tempTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(
                        (int)TextForMatType.TextFormatType_Quality_Orange);
                    break;
                default:
                    tempTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(
                        (int)TextForMatType.TextFormatType_Quality_White);
                    break;

            }

            return tempTranslationConfig;
        }

        #endregion 出击相关

        #region 武器改装 start
        /// <summary>
        /// Enum overload that returns the config row rather than text. AA maps to the WeaponType_PD
        /// row, and any value past Fighter falls back to the Air row.
        /// </summary>
        public TranslationConfig GetWeaponTypeText(WeaponShowType type)
        {
            TranslationConfig translationConfig = null;
            switch (type)
            {
                case WeaponShowType.All:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_Weapon_TypeAll));
                    break;
                case WeaponShowType.Gun:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_WeaponType_Gun));
                    break;
                case WeaponShowType.Torpedo:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_WeaponType_Torpedo));
                    break;
                case WeaponShowType.AA:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_WeaponType_PD));
                    break;
                case WeaponShowType.Fighter:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_WeaponType_Air));
                    break;
                default:
                    translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>((int)(TextForMatType.TextFormatType_WeaponType_Air));
                    break;
            }
            return translationConfig;
        }
        #endregion

        #region 黑科技 start
        /// <summary>
        /// Reads straight from the level chapter controller that this mediator owns.
        /// </summary>
        public int GetLastOverChapter(EnumChapterSetType type)
        {
            return levelChapterController.GetLastOverChapter(type);
        }
        #endregion
        #region 宿舍相关
        /// <summary>
        /// Camera movement is re-enabled first, then the gift and camera cleanup runs, and the
        /// dormitory scene controller closes last.
        /// </summary>
        public void CloseDormitory()
        {
            CameraController.Instance.IsAllowMove = true;
            DormitoryController.CloseGiftAndCamera();
            if (dormitorySceneController != null)
            {
                dormitorySceneController.CloseDormitory();
            }
        }

        /// <summary>
        /// Callback type for ButtonClickAndLongPress, which passes it the GameObject the trigger
        /// sits on.
        /// </summary>
        public delegate void OnButtonListener(GameObject btn);
        #endregion

}
