/// <summary>
/// Maps each asset type to the relative folder or atlas path that AssetUtil puts in front of asset
/// names before loading. GetAssetPath is a plain lookup over fixed strings and changes no state. A
/// type without a case yields an empty string, which AssetUtil reads as "no folder", so it uses the
/// caller's name as the whole path. Folder paths end in a slash so a file name can be appended
/// directly. Atlas paths end without one because LoadSpriteFromAtlas passes them on unchanged.
/// </summary>
public class ResourceHelper
{
    /// <summary>
    /// Paths are relative and use forward slashes. In ResourceManager the text after the last slash
    /// becomes the asset name, and the whole string is what AssetBundleManager is asked for.
    /// </summary>
    private string s_DataPath = "uGUI/TexturePackers/common/";
    private string s_BigFigureImageDataPath = "uGUI/TexturePackers/common/BigFigureImage/";
    private string s_BigFittingImageDataPath = "uGUI/TexturePackers/common/BigFittingImage/";
    private string s_BigWeaponImageDataPath = "uGUI/TexturePackers/common/BigWeaponImage/";
    private string s_SmallFigureImageDataPath = "uGUI/TexturePackers/common/SmallFigureImage/";
    private string s_SmallShipImageDataPath = "uGUI/TexturePackers/common/SmallShipImage/";
    private string s_SmallFittingImageDataPath = "uGUI/TexturePackers/common/SmallFittingImage/";
    private string s_SmallWeaponImageDataPath = "uGUI/TexturePackers/common/SmallWeaponImage/";
    private string s_PropBgImageDataPath = "uGUI/TexturePackers/common/cardColour/";
    private string s_BuildImageDataPath = "uGUI/TexturePackers/common/BuildImage/";
    private string s_ChapterImageDataPath = "uGUI/TexturePackers/common/ChapterImage/";
    private string s_MainLevelImageDataPath = "uGUI/TexturePackers/common/MainLevelImage/";
    private string s_MilitaryRankImageDataPath = "uGUI/TexturePackers/common/MilitaryRankImage/";
    private string s_HomeItemImagePath = "uGUI/TexturePackers/common/Furniture/";
    /// <summary>
    /// Unlike most entries, this sits directly under TexturePackers rather than under common. The
    /// Plot, Dock and Combat paths below do the same.
    /// </summary>
    private string s_GridTextureDataPath = "uGUI/TexturePackers/GridTexture/";
    private string s_PlotBackgroundImagePath = "uGUI/TexturePackers/Plot/";
    private string s_BattleBossFigure = "uGUI/TexturePackers/common/Boss/";
    private string s_ShopItemImagePath = "uGUI/TexturePackers/common/shop/";
    private string s_PropIconPath = "uGUI/TexturePackers/common/material/";
    private string s_DockBGTextureDataPath = "uGUI/TexturePackers/Dock/DockBgPicture/";
    /// <summary>
    /// Lies outside TexturePackers entirely. BigShipModelTexture names are appended to
    /// uGUI/Ship_model_picture/.
    /// </summary>
    private string s_BigShipModelTextureDataPath = "uGUI/Ship_model_picture/";
    /// <summary>
    /// This entry and the following atlas entries have no trailing slash, so each names one atlas
    /// rather than a folder. They work as complete paths, which is how LoadSpriteFromAtlas uses
    /// them. LoadAsset would append a name with no separator.
    /// </summary>
    private string s_PortAtlasDataPath = "uGUI/TexturePackers/common/portUi";
    private string s_PeopleActive = "uGUI/TexturePackers/common/peopleActive";
    private string s_ReformDataPath = "uGUI/TexturePackers/common/reformShip";
    private string s_DormAtlasDataPath = "uGUI/TexturePackers/common/dorm";
    private string s_CardImagePath = "uGUI/TexturePackers/common/card";
    private string s_CharacterDetial = "uGUI/TexturePackers/common/characterDetial";
    private string s_BattleCampaignAtlasPath = "uGUI/TexturePackers/common/campaign";
    private string s_OutCombatAllAtlasDataPath = "uGUI/TexturePackers/common/OutCombat_all";
    private string s_OutCombatAllAtlasDataPath02 = "uGUI/TexturePackers/common/OutCombat_all02";
    private string s_OutCombatAllAtlasDataPath03 = "uGUI/TexturePackers/common/OutCombat_all03";
    /// <summary>
    /// The spaces are part of the path and are passed on unchanged.
    /// </summary>
    private string s_InBattleAllAtlasDataPath = "uGUI/TexturePackers/Combat/SP and Card";
    private string s_MainSceneDataPath = "uGUI/TexturePackers/common/MainSceneOperat";
    private string s_DockEnhance_shipDrawPath = "uGUI/TexturePackers/common/ship_wireframe/";
    private string s_InNotice_hornDataPath = "uGUI/TexturePackers/common/Notice/";
    /// <summary>
    /// The Notice folder serves two types. ActiveImage gets the folder with a slash, and
    /// ActiveAtlas gets the Notice_horn atlas inside it.
    /// </summary>
    private string s_InNotice_hornAtlasPath = "uGUI/TexturePackers/common/Notice/Notice_horn";
    /// <summary>
    /// Holds the same string as s_SmallFigureImageDataPath, so QSmallShipImage and SmallFigureImage
    /// load from one folder. AssetUtil tracks them under different types, so unloading one type
    /// does not drop paths recorded under the other.
    /// </summary>
    private string s_ConnerBattleShipPath = "uGUI/TexturePackers/common/SmallFigureImage/";
    private string s_BattleDialogRoleTexturePath = "uGUI/TexturePackers/common/HalfRole/";

    /// <summary>
    ///建造舰船界面
    /// </summary>
    private string s_BuildingUIPrefabPath = "uGUI/Prefabs/Camp/Building/";

    /// <summary>
    /// 气泡好感度界面
    /// </summary>
    private string s_HomeBubbleFavorPath = "uGUI/Prefabs/Camp/Homeland/";


    /// <summary>
    /// 战斗界面
    /// </summary>
    private string s_BattleUIPrefabPath = "uGUI/Prefabs/Battle/";
    private string s_CreatCharacterc = "uGUI/TexturePackers/common/CreatCharacterc";

    //战争区
    private string s_WarZonePrefabPath = "uGUI/Prefabs/Camp/Commission/";
    private string s_WarZoneMapTexturePath = "uGUI/TexturePackers/common/WarZongBg/";

    //宿舍
    private string s_DormitoryUIPrefabPath = "uGUI/Prefabs/Camp/Dormitory/";
    /// <summary>
    /// From here on several roots lie outside uGUI: Prefabs, Materials, RenderTexture,
    /// VoiceResource and Story.
    /// </summary>
    private string s_DormitoryScenePrefabPath = "Prefabs/Dormitory/";
    private string s_DormitorySkyboxPath = "Materials/Skybox/";
    private string s_WaterMatPath = "Materials/Water/";
    private string s_DormitoryGiftTexturePath = "uGUI/TexturePackers/common/dormitems/";

    //军舰
    private string s_CampSceneWarShipUIPrefabPath = "uGUI/Prefabs/Camp/WarShipDetail/";
    private string s_ReformUIPrefabPath = "uGUI/Prefabs/Camp/Reform/";

    /// <summary>
    /// This root also holds the arms and aircraft subfolders used by ShipArms and ShipPlane, so
    /// those types resolve one level deeper. It differs from the warship folder returned for
    /// ShipModel.
    /// </summary>
    private string s_WarShipHighModelPath = "Prefabs/warship_h/";
    //建筑物（模型）
    private string s_BuildingPrefabPath = "Prefabs/Building/";
    private string s_BuildingFxPrefabPath = "Prefabs/Effect/building/";

    /// <summary>
    /// 子弹
    /// </summary>
    private string s_AmmoPrefabPath = "Prefabs/ammo/";

    /// <summary>
    /// 火焰
    /// </summary>
    private string s_FireEffectPath = "Prefabs/Effect/Common/";
    /// <summary>
    /// 战舰
    /// </summary>
    private string s_ShipModelPath = "Prefabs/warship/";

    /// <summary>
    /// 飞机
    /// </summary>
    private string s_AirplaneModelPath = "Prefabs/aircraft/";

    /// <summary>
    /// 战船技能
    /// </summary>
    private string s_ShipFxPath = "Prefabs/Effect/warship/";

    /// <summary>
    /// 飞机技能
    /// </summary>
    private string s_AirFxPath = "Prefabs/Effect/aircraft/";

    private string s_WeatherFxPath = "Prefabs/Effect/weather/";

    /// <summary>
    /// 着色器渲染纹理
    /// </summary>
    private string s_ShipRenderTexturePath = "RenderTexture/";
    /// <summary>
    /// buff与装备附加效果
    /// </summary>
    private string s_BuffFxPath = "Prefabs/Effect/buff/"; //buff与战备的附加技能
    private string s_UIFxPath = "Prefabs/Effect/ui/"; //UI的特效
    private string s_SkillsFxPath = "Prefabs/Effect/Skills/"; //技能特效

    /// <summary>
    /// 3D品质框
    /// </summary>
    private string s_QversionPath = "uGUI/TexturePackers/common/Qversion/";

    private string s_ShipArms = "Prefabs/warship_h/arms/";
    private string s_ShipPlane = "Prefabs/warship_h/aircraft/";
    private string s_Item = "Prefabs/Item/";
    private string s_Doll = "Prefabs/Character/";
    private string s_GameVoiceResearcePath = "VoiceResource/";
    /// <summary>
    /// Nested inside the VoiceResource folder that BgMusic uses, so a name loaded under
    /// NewVersionVoice gets the extra UIVoice/ segment.
    /// </summary>
    private string s_GameNewVoiceResearcePath = "VoiceResource/UIVoice/";
    /// <summary>
    /// 武器特效材质球
    /// </summary>
    private string s_ArmsMaterialsPath = "Materials/arms_h/";
    //运输船
    private string s_transport_shipPath = "Prefabs/Building/transport_ship/";
    private string s_RenderModelCamera = "Prefabs/RenderModelCamera/";
    /// <summary>
    /// 剧情文件地址
    /// </summary>
    private string s_StoryFiles = "Story/";
    /// <summary>
    /// Prefab folder for WeaponReformUIPrefab. It sits directly under uGUI/Prefabs, unlike the Camp
    /// screen folders above.
    /// </summary>
    private string s_WeaponReform = "uGUI/Prefabs/WeaponReform/";

    /// <summary>
    /// 根据类型获取资源的路径
    /// </summary>
    public string GetAssetPath(EnumAssetType iconType)
    {
        switch (iconType)
        {
            // Example: BigFigureImage with the name "a01" becomes
            // "uGUI/TexturePackers/common/BigFigureImage/a01" in AssetUtil.LoadAsset.
            case EnumAssetType.BigFigureImage://BigFigure大人物
                return s_BigFigureImageDataPath;
            case EnumAssetType.BigFittingImage://BigFitting大装备
                return s_BigFittingImageDataPath;
            case EnumAssetType.BigWeaponImage://BigWeapon大武器
                return s_BigWeaponImageDataPath;
            case EnumAssetType.SmallFigureImage://SmallFigur小人物
                return s_SmallFigureImageDataPath;
            case EnumAssetType.SmallFittingImage://SmallFitting小装备
                return s_SmallFittingImageDataPath;
            case EnumAssetType.SmallWeaponImage://SmallWeapon小武器
                return s_SmallWeaponImageDataPath;
            case EnumAssetType.BuildImage://建造背景图
                return s_BuildImageDataPath;
            case EnumAssetType.ChapterImage://章节图
                return s_ChapterImageDataPath;
            case EnumAssetType.MainLevelImage://关卡图
                return s_MainLevelImageDataPath;
            case EnumAssetType.SmallShipImage://小型战舰图标
                return s_SmallShipImageDataPath;
            case EnumAssetType.BigShipModelTexture://船带渲染图
                return s_BigShipModelTextureDataPath;
            case EnumAssetType.DockBGTexture://干船坞背景图片
                return s_DockBGTextureDataPath;
            case EnumAssetType.MilitaryRankImage: //军衔图标
                return s_MilitaryRankImageDataPath;
            case EnumAssetType.HomeItemImage:
                return s_HomeItemImagePath;
            case EnumAssetType.ActiveImage:
                return s_InNotice_hornDataPath;
            case EnumAssetType.ShopItemImage:
                return s_ShopItemImagePath;
            case EnumAssetType.ShipCardAtlas:
                return s_CardImagePath;
            case EnumAssetType.DormAtlas:
                return s_DormAtlasDataPath;
            case EnumAssetType.ReformAtlas:
                return s_ReformDataPath;
            case EnumAssetType.ActiveAtlas:
                return s_InNotice_hornAtlasPath;
            // Three atlases for the same area are split across separate types. Each is cached on
            // its own in AssetUtil's atlasDic, so a sprite must be requested under the type whose
            // atlas holds it.
            case EnumAssetType.CommonAtlas://出征部分
                return s_OutCombatAllAtlasDataPath;
            case EnumAssetType.CommonAtlas02://出征部分
                return s_OutCombatAllAtlasDataPath02;
            case EnumAssetType.CommonAtlas03://出征部分
                return s_OutCombatAllAtlasDataPath03;
            case EnumAssetType.BattleAtlas://战斗部分
                return s_InBattleAllAtlasDataPath;
            // Points at the warship_h root, not the warship folder used by ShipModel, so the two
            // types load from different folders.
            case EnumAssetType.WarShipModel_High_ForUI:
                return s_WarShipHighModelPath;

            case EnumAssetType.BuildingPrefab:
                return s_BuildingPrefabPath;
            case EnumAssetType.BuildingFxPrefab:
                return s_BuildingFxPrefabPath;

            case EnumAssetType.BuildingUIPrefab:
                return s_BuildingUIPrefabPath;
            case EnumAssetType.HomeBubbleFavor:
                return s_HomeBubbleFavorPath;


            case EnumAssetType.BattleUIPrefab:
                return s_BattleUIPrefabPath;
            case EnumAssetType.AmmoPrefab:
                return s_AmmoPrefabPath;

            case EnumAssetType.FireFx:
                return s_FireEffectPath;

            case EnumAssetType.ShipModel:
                return s_ShipModelPath;

            case EnumAssetType.GridTexture:
                return s_GridTextureDataPath;
            case EnumAssetType.CreatCharacter:
                return s_CreatCharacterc;

            case EnumAssetType.AirplaneModel:
                return s_AirplaneModelPath;
            case EnumAssetType.ShipFx:
                return s_ShipFxPath;
            case EnumAssetType.AirFx:
                return s_AirFxPath;

            case EnumAssetType.QSmallShipImage:
                return s_ConnerBattleShipPath;

            case EnumAssetType.RenderTexture:
                return s_ShipRenderTexturePath;

            case EnumAssetType.PlotBackgroundImage:
                return s_PlotBackgroundImagePath;
            case EnumAssetType.BuffFx:
                return s_BuffFxPath;
            case EnumAssetType.UIFx:
                return s_UIFxPath;
            case EnumAssetType.BattleDialogRoleTexture:
                return s_BattleDialogRoleTexturePath;
            // BgMusic names are appended to VoiceResource/, and AssetUtil.LoadAudioClip tries its
            // three extensions against that same path.
            case EnumAssetType.BgMusic:
                return s_GameVoiceResearcePath;
            case EnumAssetType.QversionSprite:
                return s_QversionPath;
            case EnumAssetType.ShipArms:
                return s_ShipArms;
            case EnumAssetType.ShipPlane:
                return s_ShipPlane;
            case EnumAssetType.Item:
                return s_Item;
            case EnumAssetType.Doll:
                return s_Doll;
            case EnumAssetType.SkillsFx:
                return s_SkillsFxPath;
            // MainScene returns an atlas path without a trailing slash, like the other atlas
            // types.
            case EnumAssetType.MainScene:
                return s_MainSceneDataPath;
            case EnumAssetType.WarZonePrefab:
                return s_WarZonePrefabPath;
            case EnumAssetType.ShipDraw:
                return s_DockEnhance_shipDrawPath;
            case EnumAssetType.NewVersionVoice:
                return s_GameNewVoiceResearcePath;
            case EnumAssetType.WarZoneMapTexture:
                return s_WarZoneMapTexturePath;
            case EnumAssetType.BattleBossFigure:
                return s_BattleBossFigure;
            case EnumAssetType.DormitoryUIPrefab:
                return s_DormitoryUIPrefabPath;
            case EnumAssetType.DormitoryScenePrefab:
                return s_DormitoryScenePrefabPath;
            case EnumAssetType.DormitorySkybox:
                return s_DormitorySkyboxPath;
            case EnumAssetType.DormitoryGiftTexture:
                return s_DormitoryGiftTexturePath;
            case EnumAssetType.ArmsMaterial:
                return s_ArmsMaterialsPath;
            case EnumAssetType.WeatherEffect:
                return s_WeatherFxPath;
            case EnumAssetType.WaterMaterial:
                return s_WaterMatPath;
            case EnumAssetType.TransportShip:
                return s_transport_shipPath;
            case EnumAssetType.RenderModelCamera:
                return s_RenderModelCamera;
            case EnumAssetType.CampSceneWarShipUIPrefab:
                return s_CampSceneWarShipUIPrefabPath;
            case EnumAssetType.StoryFiles:
                return s_StoryFiles;
            case EnumAssetType.ReformUIPrefab:
                return s_ReformUIPrefabPath;
            case EnumAssetType.WeaponReformUIPrefab:
                return s_WeaponReform;
            // PropBg resolves to the cardColour folder, whose name differs from the field's.
            case EnumAssetType.PropBg:
                return s_PropBgImageDataPath;

            // SpriteMaterial resolves to the material icon folder, not to a Materials root.
            // ArmsMaterial and WaterMaterial are the types that point under Materials/.
            case EnumAssetType.SpriteMaterial:
                return s_PropIconPath;
            case EnumAssetType.CharacterDetial:
                return s_CharacterDetial;

            case EnumAssetType.BattleCampaign:
                return s_BattleCampaignAtlasPath;
            case EnumAssetType.PortAtlas:
                return s_PortAtlasDataPath;
            case EnumAssetType.PeipleActive:
                return s_PeopleActive;
            // Unlisted types return an empty string, and AssetUtil then uses the caller's name as
            // the whole path. For example, an unlisted type with "UI/Panel" loads "UI/Panel".
            default:
                return string.Empty;
        }
    }
}
