/*
 * Shows the weapons matching a config id in a recycling scroll list and lets the player pick one.
 * OnLoad resolves the widgets and installs the item initializer. SetSelectID then supplies the
 * config id and the masked instance ids, loads the profiles and sizes the list. Each initialized
 * cell is wrapped in a WeaponItem that is appended to weaponItems. A click on an equipped weapon
 * opens its info. A click on an unequipped one passes its instance id to the controller and closes
 * the screen.
 */
using System;
using System.Collections.Generic;
using Summoner;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Config;

public class WeaponSelectUI : Game.UI.UIBase<WeaponSelectUI>
{
    private WeaponSelectController controller;
    private TranslationConfig tc;
    private int chooseID;
    private Transform _backBtn;
	private Transform _container;
    private UIWarpContent cardContent;
	/// <summary>
	/// Instance ids whose cards show the "choose" marker; SetSelectID replaces this list with the
	/// caller's list object.
	/// </summary>
	private List<ulong> maskInsID = new List<ulong>();
	private List<WeaponProfile> weaponCardList = new List<WeaponProfile>();
	/// <summary>
	/// Grows by one entry per initialized cell. OnClickCard indexes it with the number parsed from
	/// the pressed object's grandparent name.
	/// </summary>
	private List<WeaponItem> weaponItems = new List<WeaponItem>();

    /// <summary>
    /// 组件唯一的标识名称，不允许重复
    /// 加载预设时可以通过组件名找该组件
    /// </summary>
    public override string ComponentName
    {
        get { return "WeaponSelectUI"; }
    }

    /// <summary>
    /// 组件类型
    /// </summary>
    public override Game.UI.EnumUIType ComponentType
    {
        get { return Game.UI.EnumUIType.WeaponReform; }
    }

    protected override string ComponentPath
    {
        get
        {
            return "weaponReformSelect";
        }
    }

    public override void SetController(Controller c)
    {
        controller = c as WeaponSelectController;
    }

    /// <summary>
    /// 第一次加载时调用，一般可以用来查找或绑定对象
    /// 可以获取参数
    /// 这个时候组件还未显示，不要有显示的处理，show后调用
    /// </summary>
    protected override void OnLoad()
    {
		base.OnLoad ();
		_backBtn = GetUIObject ("Title_noclose/But_back").transform;
		_container = GetUIObject ("diban_group/ScrollView/ScrollRect/ItemParent").transform;
		cardContent = GetUIObject("diban_group/ScrollView").GetComponent<UIWarpContent>();
		cardContent.goItemPrefab = "PersHouseItem";
		tc = DataCenter.Instance.GetConfigData<TranslationConfig>(11012388);
		cardContent.onInitializeItem = delegate(GameObject go, int dataIndex, int realIndex)
		{
			// dataIndex points into weaponCardList and is kept in weaponid so a click can find the
			// profile again.
			WeaponProfile profile = weaponCardList[dataIndex];
			WeaponItem item = new WeaponItem(go);
			weaponItems.Add(item);
			item.weapon = profile;
			item.weaponid = dataIndex;
			// Six star slots; a Quality of 3 shows star1 to star3 and hides the other three.
			for (var i = 0; i < 6; i++)
			{
				item.stars[i].SetActive(i < profile.Quality);
			}
			controller.camp.GetShipBGSpriteNameByStarts(item.bgImage,profile.Quality);
			item.choose.SetActive(maskInsID.Contains(profile.InstanceId));

			ShowTypeAndTag(go.transform.Find("items").transform, profile);
			item.iconImage.sprite = controller.GetWeaponSprite(profile.ConfigId);
			tc.SetText(item.name,controller.ShortenName(profile.Name.text));
			// The equip marker uses the same Slot test that OnClickCard uses to choose between
			// opening info and selecting.
			item.equipImage.gameObject.SetActive(profile.Slot != null);
			PointerEventTrigger.Get(item.button).onClick = OnClickCard;
		};

		EventTriggerListener.Get(_backBtn.gameObject).onClick = OnClickBack;
    }



    /// <summary>
    /// 当组件被释放时调用
    /// </summary>
    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        chooseID = 0;
		// Both lists are emptied so a later load does not see stale cells or profiles.
		weaponItems.Clear ();
		weaponCardList.Clear ();
    }

    /// <summary>
    /// 当组件变成不可见时调用
    /// </summary>
    protected override void OnDisVisible()
    {
        base.OnDisVisible();
    }

    public void SetSelectID(int configId, List<ulong> maskID){
		chooseID = configId;
		maskInsID = maskID;
		// The old item wrappers are dropped before the warp content is rebuilt for the new profile
		// list.
		weaponItems.Clear ();
		weaponCardList.Clear ();
		weaponCardList = controller.GetWeaponProfileListByID (chooseID);
		SetVisible(true,0);
		// Recycle runs before Init, which is given the new profile count.
		cardContent.Recycle ();
		cardContent.Init (weaponCardList.Count);
    }





    /// <summary>
    /// 收到按钮事件的回调
    /// </summary>
    private void OnClickBack(PointerEventData data)
    {
        UnLoad();
    }
    private void OnClickCard(PointerEventData data){
		// The grandparent's name must parse as an int, or int.Parse throws a FormatException.
		WeaponItem card = weaponItems[int.Parse(data.pointerPress.transform.parent.parent.name)];
		WeaponProfile profile = weaponCardList[card.weaponid];
		// Equipped weapon: open its info and keep this screen. Unequipped: pass its instance id to
		// the controller and unload.
		if(profile.Slot != null){
			controller.OpenInfo(profile.InstanceId);
		} else {
			controller.SetInfo(profile.InstanceId);
			UnLoad();
		}
    }

	private void ShowTypeAndTag(Transform go, WeaponProfile weapon){
		GameObject tObject = GetUIObject(go, "T");
		// ClassTag 0 hides the tag; otherwise the sprite is "t" plus the tag, so tag 3 loads "t3"
		// from "card".
		if (weapon.ClassTag == 0){
			tObject.SetActive(false);
		} else {
			tObject.SetActive(true);
			tObject.transform.Find("num").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("card","t" + weapon.ClassTag);

		}

		Image airType = GetUIObject(go, "airtypeBg/airtype").GetComponent<Image>();
		string spriteName = string.Empty;
		// The air-type badge is shown first. Only Fighter, Bomber and TorpedoPlane keep it visible
		// and load a sprite; any other type hides it.
		airType.transform.parent.gameObject.SetActive(true);
		switch(weapon.Type){
		case EnumWeaponType.Fighter:
			spriteName = "t_air_zhan";
			break;
		case EnumWeaponType.Bomber:
			spriteName = "t_air_bao";
			break;
		case EnumWeaponType.TorpedoPlane:
			spriteName = "t_air_gong";
			break;
		default:
			airType.transform.parent.gameObject.SetActive(false);
			break;
		}
		if(airType.transform.parent.gameObject.activeSelf){
			if (!string.IsNullOrEmpty(spriteName)){
				airType.sprite = AssetManager.FetchSpriteSync("card", spriteName);
			}
		}
	}
	public class WeaponItem{
		public WeaponProfile weapon;
		public int weaponid;
		public GameObject root;
		public GameObject button;
		public Text name;
		public Image bgImage;
		public Image iconImage;
		public Image equipImage;
		public GameObject[] stars;
		public GameObject choose;
		/// <summary>
		/// Caches the cell's child widgets under "items", hides NumText and sets the CanvasGroup
		/// alpha to 1.
		/// </summary>
		public WeaponItem(GameObject root){
			this.root = root;
			button = root.transform.Find("items/BtnFrame").gameObject;
			root.transform.Find("items/NumText").gameObject.SetActive(false);
			name = root.transform.Find("items/NameText").GetComponent<Text>();
			bgImage = root.transform.Find("items/BG").GetComponent<Image>();
			iconImage = root.transform.Find("items/iconImg").GetComponent<Image>();
			stars = new GameObject[6];
			for(int i = 0;i<6;i++){
				stars[i] = root.transform.Find("items/StarGroup/star" + (i+1)).gameObject;
			}
			equipImage = root.transform.Find("items/haveEquip").GetComponent<Image>();
			choose = root.transform.Find("items/choose").gameObject;
			root.transform.Find("items").GetComponent<CanvasGroup>().alpha = 1;
		}
	}


}
