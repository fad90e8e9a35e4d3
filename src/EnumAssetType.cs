/// <summary>
/// Asset kinds whose numbers do not follow declaration order, because several members take explicit
/// values and the members after each one count up from it. MilitaryRankImage is 13 and
/// PlotBackgroundImage is 33, yet BigShipModelTexture resets to 11, so DockBGTexture is 12.
/// CommonAtlas02 and CommonAtlas03 are 162 and 163, and BattleAtlas returns to 17. BuffFx reaches
/// 32, and UIFx is set to 34 because 33 is taken. Every value from 0 to 74 is used once, plus 162
/// and 163.
/// </summary>
public enum EnumAssetType
{
	Default,
	BigFigureImage,
	BigFittingImage,
	BigWeaponImage,
	SmallFigureImage,
	SmallFittingImage,
	SmallWeaponImage,
	SmallShipImage,
	BuildImage,
	ChapterImage,
	MainLevelImage,
	MilitaryRankImage = 13,
	PlotBackgroundImage = 33,
	BigShipModelTexture = 11,
	DockBGTexture,
	ActiveImage = 14,
	ActiveAtlas,
	CommonAtlas,
	CommonAtlas02 = 162,
	CommonAtlas03,
	BattleAtlas = 17,
	WarShipModel_High_ForUI,
	BuildingPrefab,
	BuildingFxPrefab,
	BuildingUIPrefab,
	BattleUIPrefab,
	AmmoPrefab,
	FireFx,
	ShipModel,
	GridTexture,
	CreatCharacter,
	AirplaneModel,
	ShipFx,
	QSmallShipImage,
	RenderTexture,
	BuffFx,
	UIFx = 34,
	BattleDialogRoleTexture,
	BgMusic,
	QversionSprite,
	ShipArms,
	ShipPlane,
	Item,
	Doll,
	SkillsFx,
	HomeBubbleFavor,
	HomeItemImage,
	MainScene,
	WarZonePrefab,
	ShipDraw,
	NewVersionVoice,
	WarZoneMapTexture,
	BattleBossFigure,
	DormitoryUIPrefab,
	DormitoryScenePrefab,
	DormitorySkybox,
	ShopItemImage,
	DormitoryGiftTexture,
	ArmsMaterial,
	WeatherEffect,
	WaterMaterial,
	TransportShip,
	RenderModelCamera,
	AirFx,
	CampSceneWarShipUIPrefab,
	StoryFiles,
	ReformUIPrefab,
	WeaponReformUIPrefab,
	PropBg,
	ShipCardAtlas,
	DormAtlas,
	ReformAtlas,
	SpriteMaterial,
	CharacterDetial,
	BattleCampaign,
	PortAtlas,
	PeipleActive
}
