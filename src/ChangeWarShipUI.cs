/*
 * Shows a scrollable list of warships built from config IDs that the controller supplies, and lets
 * the player pick one. Show loads the ID list and sizes the UIWarpContent. The warp content then
 * calls the initializer set in OnLoad for each slot, which wraps the slot object in a WarShipItem
 * and fills its name, icon, background and stars from WarshipConfig and ShipFigureConfig. The
 * selected ID and its item are kept in fields shared by the initializer and each item's click
 * handler, so the highlight and pit markers follow the selection. OnLoad must run before Show,
 * because Show uses the warp content that OnLoad fetches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeWarShipUI : Game.UI.UIBase<ChangeWarShipUI>
{
    public override string ComponentName { get { return "ChangeWarShipUI"; } }
    public override Game.UI.EnumUIType ComponentType { get { return Game.UI.EnumUIType.Camp; } }
    protected override string ComponentPath { get { return "ChangeWarShipUI"; } }

    /// <summary>
    /// Wraps one list slot object and caches its child components by fixed paths under Content; if
    /// the prefab lacks any of these paths, Find returns null and the constructor throws.
    /// </summary>
    private class WarShipItem
    {
        public bool isInPit;
        public int warShipId;
        public GameObject root;
        public Button button;
        public Image shipImage;
        public Image shadowImage;
        public Image bgImage;
        public Image gradient;
        public Text nameText;
        public Image hlImage;
        public Image pitImage;
        public List<GameObject> stars = new List<GameObject>();
        public WarShipItem(GameObject root)
        {
            this.root = root;
            this.button = root.transform.Find("Content").GetComponent<Button>();
            this.shipImage = root.transform.Find("Content/IconImage").GetComponent<Image>();
            this.shadowImage = root.transform.Find("Content/ShadowImage").GetComponent<Image>();
            Transform bgTrans = root.transform.Find("Content/BG").transform;
            this.bgImage = bgTrans.GetComponent<Image>();
            // Both bgImage and gradient hold the same Image on BG, so a sprite set through
            // gradient is what bgImage shows.
            this.gradient = bgTrans.GetComponent<Image>();
            this.nameText = root.transform.Find("Content/Text").GetComponent<Text>();
            this.hlImage = root.transform.Find("Content/HLImage").GetComponent<Image>();
            this.pitImage = root.transform.Find("Content/PITImage").GetComponent<Image>();
            Transform starsRoot = root.transform.Find("Content/Stars").transform;
            // Star children must be named star0, star1 and so on, one name for each counted child.
            for (int i = 0; i < starsRoot.childCount; i++)
            {
                this.stars.Add(starsRoot.transform.Find("star" + i).gameObject);
            }
        }
    }

    private ChangeWarShipController controller;
    /// <summary>
    /// ID of the selected ship; Show(int) sets it before the list is built so the matching slot
    /// starts highlighted, and each click updates it.
    /// </summary>
    private int currentWarShipId;
    /// <summary>
    /// Item of the selected ship, which the click handler uses to clear the old highlight; it stays
    /// null until a matching slot is initialised or clicked.
    /// </summary>
    private WarShipItem currentWarShipItem;
    private UIWarpContent warpContent;
    private List<WarShipItem> warShipItems = new List<WarShipItem>();
    /// <summary>
    /// Config IDs in display order; the initializer maps each dataIndex to an entry here.
    /// </summary>
    private List<int> warShipIds = new List<int>();

    public override void SetController(Controller c)
    {
        this.controller = c as ChangeWarShipController;
    }

    protected override void OnLoad()
    {
        warpContent = GetUIObject("Role/ScrollView").GetComponent<UIWarpContent>();
        warpContent.goItemPrefab = "ItemFittingAccessor";
        warpContent.onInitializeItem = (gameObject, dataIndex, realIndex) =>
        {
            int shipId = warShipIds[dataIndex];
            WarShipItem shipItem = new WarShipItem(gameObject);
            shipItem.warShipId = shipId;
            shipItem.isInPit = controller.IsInPit(shipId);
            Game.Config.WarshipConfig warshipCfg = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<Game.Config.WarshipConfig>(shipId);
            Game.Config.ShipFigureConfig figureCfg = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<Game.Config.ShipFigureConfig>(warshipCfg.figureId);
            shipItem.nameText.text = warshipCfg.name;
            Sprite sprite = Summoner.AssetManager.LoadSpriteSync(figureCfg.iconMax);
            shipItem.shipImage.sprite = sprite;
            shipItem.shadowImage.sprite = sprite;
            shipItem.shipImage.SetNativeSize();
            shipItem.shadowImage.SetNativeSize();
            controller.GetShipBGSpriteNameByStarts(shipItem.gradient, warshipCfg.star);
            // Turns on as many of the six star markers as the ship's star count; for example, star
            // 3 shows star0 to star2 and hides star3 to star5, so each item needs at least six
            // star children.
            for (int i = 0; i < 6; i++)
            {
                if (i < warshipCfg.star)
                {
                    shipItem.stars[i].SetActive(true);
                }
                else {
                    shipItem.stars[i].SetActive(false);
                }
            }
            shipItem.hlImage.gameObject.SetActive(currentWarShipId == shipId);
            // The pit marker appears only on unselected ships that are in a pit; the selected ship
            // shows the highlight instead.
            shipItem.pitImage.gameObject.SetActive(currentWarShipId != shipId && shipItem.isInPit);
            if (currentWarShipId == shipId)
            {
                currentWarShipItem = shipItem;
            }
            // Clears old handlers before adding the new one, so a slot object handed back for
            // another ship does not keep an earlier ship's click handler.
            shipItem.button.onClick.RemoveAllListeners();
            shipItem.button.onClick.AddListener(() =>
            {
                // Restores the old selection by dropping its highlight and showing its pit marker
                // again if it is in a pit, then marks the clicked item.
                if (currentWarShipItem != null)
                {
                    currentWarShipItem.hlImage.gameObject.SetActive(false);
                    currentWarShipItem.pitImage.gameObject.SetActive(currentWarShipItem.isInPit);
                }
                currentWarShipItem = shipItem;
                currentWarShipId = shipItem.warShipId;
                currentWarShipItem.hlImage.gameObject.SetActive(true);
                currentWarShipItem.pitImage.gameObject.SetActive(false);
            });
        };
        EventTriggerListener.Get(GetUIObject("Role/ChangeButton")).onClick =
        delegate (UnityEngine.EventSystems.PointerEventData eventData)
        {
        };
    }

    protected override void OnVisible()
    {

    }
    protected override void OnDisVisible()
    {

    }



    protected override void OnUnLoad()
    {

    }

    public void Show(int warShipId)
    {
        // Sets the selection before the list is built so the initializer highlights this ship.
        currentWarShipId = warShipId;
        Show();
    }

    public void Show()
    {
        SetVisible(true);
        warShipItems.Clear();
        // warShipIds is reloaded before Init because the initializer indexes it by dataIndex
        // within the count passed to Init.
        warpContent.Recycle();
        warShipIds = controller.GetWarshipConfigIDList();
        warpContent.Init(warShipIds.Count);
    }
}
