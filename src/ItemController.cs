/*
 * Wraps prefab instances of ship cards, weapon entries, weapon slots, property rows and sort
 * buttons in plain classes. Each constructor looks up the child Image, Text and GameObject nodes
 * of its root once, by fixed hierarchy path, and keeps them as public fields for other code to
 * fill in. If a child is renamed in the prefab, Transform.Find returns null and the following
 * .gameObject or GetComponent call throws. Star rows are cached as six-element arrays built from
 * numbered child names. WarShipItem also records the team label position of the first card built,
 * in a static field that all instances share.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the parts of one warship card; the constructor leaves warShip and warShipId at their
/// defaults.
/// </summary>
public class WarShipItem
{
  public WarShipProfile warShip;
  public int warShipId;
  public GameObject root;
  public CanvasGroup canvasGroup;
  public GameObject button;
  public Image shadowImage;
  public Image iconImage;
  public Image typeImage;
  public Text nameText;
  public Text levelText;
  public Image lockImage;
  public GameObject teamGO;
  public Text teamText;
  public GameObject teamDui;
  public Image bgImage;
  public GameObject[] stars;
  /// <summary>
  /// Shared by every WarShipItem. Vector3.zero means "not recorded yet", and the TeamPos setter
  /// writes only while it is still zero, so it keeps the first card's team label position.
  /// </summary>
  public static Vector3 teamPos = Vector3.zero;
  public WarShipItem(GameObject root)
  {
    this.root = root;
    button = root.transform.Find("kapai_button_item").gameObject;
    // The CanvasGroup is read from the same node that button refers to.
    canvasGroup = root.transform.Find("kapai_button_item").GetComponent<CanvasGroup>();
    shadowImage = root.transform.Find("kapai_button_item/ShadowImg").GetComponent<Image>();
    iconImage = root.transform.Find("kapai_button_item/shipImg").GetComponent<Image>();
    typeImage = root.transform.Find("kapai_button_item/TypeImg").GetComponent<Image>();
    nameText = root.transform.Find("kapai_button_item/Name_bg/NameText").GetComponent<Text>();
    levelText = root.transform.Find("kapai_button_item/LevelText/LevelText").GetComponent<Text>();
    lockImage = root.transform.Find("kapai_button_item/LockImg").GetComponent<Image>();
    teamGO = root.transform.Find("kapai_button_item/Team").gameObject;
    teamText = root.transform.Find("kapai_button_item/Team/Num").GetComponent<Text>();
    teamDui = root.transform.Find("kapai_button_item/Team/dui").gameObject;
    // Runs on every construction, but only the first call takes effect. For example, if the first
    // card's label sits at (12, -4, 0), later cards leave teamPos at (12, -4, 0). A label at the
    // local origin leaves it zero, so the next card can still set it.
    TeamPos = teamText.transform.localPosition;
    bgImage = root.transform.Find("kapai_button_item/BG").GetComponent<Image>();
    // StarGroup children are named star1 to star6, and index 0 maps to star1.
    stars = new GameObject[6];
    for (int index = 0; index < 6; ++index)
      stars[index] = root.transform.Find("kapai_button_item/StarGroup/star" + (index + 1)).gameObject;
  }

  /// <summary>
  /// Write-only property with no getter; readers use the static teamPos field directly.
  /// </summary>
  public Vector3 TeamPos
  {
    set
    {
      // Unity's Vector3 == compares with a small tolerance, so a value that is almost zero also
      // counts as unset.
      if (!(teamPos == Vector3.zero))
        return;
      teamPos = value;
    }
  }
}

/// <summary>
/// Holds the parts of one weapon list entry under its WeaponItem child; weapon and weaponId stay at
/// their defaults.
/// </summary>
public class WeaponItem
{
  public WeaponProfile weapon;
  public int weaponId;
  public GameObject root;
  public GameObject button;
  public Image bgImage;
  public Image iconImage;
  public Image sizeImage;
  public Image chooseImage;
  public GameObject equipImage;
  public GameObject typeGO;
  public Image typeImage;
  public Image airTypeImage;
  public GameObject[] stars;

  public WeaponItem(GameObject root)
  {
    this.root = root;
    button = root.transform.Find("WeaponItem").gameObject;
    bgImage = root.transform.Find("WeaponItem/iconbg").GetComponent<Image>();
    // sizeImage comes from the node named "type", while typeImage comes from "T/num"; keep the two
    // apart when editing the prefab.
    sizeImage = root.transform.Find("WeaponItem/type").GetComponent<Image>();
    iconImage = root.transform.Find("WeaponItem/icon").GetComponent<Image>();
    chooseImage = root.transform.Find("WeaponItem/choose").GetComponent<Image>();
    equipImage = root.transform.Find("WeaponItem/equip").gameObject;
    airTypeImage = root.transform.Find("WeaponItem/airtypeBg/airtype").GetComponent<Image>();
    typeGO = root.transform.Find("WeaponItem/T").gameObject;
    typeImage = root.transform.Find("WeaponItem/T/num").GetComponent<Image>();
    stars = new GameObject[6];
    // Weapon stars use two-digit names, star01 to star06, unlike the warship card's star1 to
    // star6.
    for (int index = 0; index < 6; ++index)
      stars[index] = root.transform.Find("WeaponItem/stars/star0" + (index + 1)).gameObject;
  }
}

/// <summary>
/// Holds the parts of one equipment slot. Besides the weapon entry parts, it has an add button, a
/// plane count panel and a canEquip marker.
/// </summary>
public class WeaponPit
{
  public CacheWeaponSlot cacheWeaponSlot;
  public int weaponSlotId;
  public GameObject root;
  public GameObject button;
  public GameObject add;
  public GameObject planes;
  public Text plane_MAX;
  public Text plane_CUR;
  public Image iconImage;
  public Image sizeImage;
  public Image bgImage;
  public GameObject starContent;
  public GameObject[] stars;
  public Image chooseImage;
  public Image canEquipImage;
  public GameObject typeGO;
  public Image typeImage;
  public Image airTypeImage;

  public WeaponPit(GameObject root)
  {
    this.root = root;
    button = root.transform.Find("WeaponPit").gameObject;
    bgImage = root.transform.Find("WeaponPit/iconbg").GetComponent<Image>();
    sizeImage = root.transform.Find("WeaponPit/type").GetComponent<Image>();
    iconImage = root.transform.Find("WeaponPit/icon").GetComponent<Image>();
    chooseImage = root.transform.Find("WeaponPit/choose").GetComponent<Image>();
    // starContent is the parent of the six star nodes cached below, so hiding it hides all of
    // them.
    starContent = root.transform.Find("WeaponPit/stars").gameObject;
    canEquipImage = root.transform.Find("WeaponPit/canEquip").GetComponent<Image>();
    airTypeImage = root.transform.Find("WeaponPit/airtypeBg/airtype").GetComponent<Image>();
    typeGO = root.transform.Find("WeaponPit/T").gameObject;
    typeImage = root.transform.Find("WeaponPit/T/num").GetComponent<Image>();
    stars = new GameObject[6];
    for (int index = 0; index < 6; ++index)
      stars[index] = root.transform.Find("WeaponPit/stars/star0" + (index + 1)).gameObject;
    add = root.transform.Find("WeaponPit/add_button").gameObject;
    planes = root.transform.Find("WeaponPit/many_planes").gameObject;
    // These paths are searched from planes rather than root, so they are relative to many_planes.
    plane_MAX = planes.transform.Find("txt/all").GetComponent<Text>();
    plane_CUR = planes.transform.Find("txt/num").GetComponent<Text>();
  }
}

/// <summary>
/// Holds one row with a property name, its current value and a change value, each found by a fixed
/// child name.
/// </summary>
public class ChangePropertyItem
{
  public GameObject root;
  public Text nameText;
  public Text valueText;
  public Text changeValueText;

  public ChangePropertyItem(GameObject root)
  {
    this.root = root;
    nameText = root.transform.Find("PropertyNameText").GetComponent<Text>();
    valueText = root.transform.Find("PropertyValueText").GetComponent<Text>();
    changeValueText = root.transform.Find("PropertyChangeValueText").GetComponent<Text>();
  }
}

/// <summary>
/// sortType is not set by the constructor.
/// </summary>
public class WarShipSortButton
{
  public int sortType;
  public GameObject root;
  public Image image;
  public Text text;

  public WarShipSortButton(GameObject root)
  {
    this.root = root;
    image = root.transform.Find("Btn").GetComponent<Image>();
    text = root.transform.Find("Text").GetComponent<Text>();
  }
}

public class WeaponSortButton
{
  public int sortType;
  public GameObject root;
  public Image image;
  public Text text;

  public WeaponSortButton(GameObject root)
  {
    this.root = root;
    // Unlike WarShipSortButton, the Image comes from the root itself and the label from the child
    // "txt".
    image = root.GetComponent<Image>();
    text = root.transform.Find("txt").GetComponent<Text>();
  }
}

public class WeaponSelectSortButton
{
  public int sortType;
  public GameObject root;
  public Image selectImage;

  public WeaponSelectSortButton(GameObject root)
  {
    this.root = root;
    // Only the "ok" selection marker is cached; sortType is left at its default.
    selectImage = root.transform.Find("ok").GetComponent<Image>();
  }
}

public class ChangeWeaponPitsButton
{
  public bool select;
  public int index;
  public GameObject root;
  /// <summary>
  /// Both components are read from the root. GetComponent returns null when a component is absent,
  /// so a missing one fails later rather than here.
  /// </summary>
  public Animation animation;
  public DOTweenAnimation dtAnimation;

  public ChangeWeaponPitsButton(GameObject root)
  {
    this.root = root;
    animation = root.GetComponent<Animation>();
    dtAnimation = root.GetComponent<DOTweenAnimation>();
  }
}

public class OverWeightPropertyItem
{
  public GameObject root;
  public Text propertyText;

  public OverWeightPropertyItem(GameObject root)
  {
    this.root = root;
    // The Text component sits on the root itself, not on a child.
    propertyText = root.GetComponent<Text>();
  }
}

public class PropertyItem
{
  public GameObject root;
  public Text nameText;
  public Text valueText;

  public PropertyItem(GameObject root)
  {
    this.root = root;
    // The name is the root's own Text, and the value comes from the child "info".
    nameText = root.GetComponent<Text>();
    valueText = root.transform.Find("info").GetComponent<Text>();
  }
}
