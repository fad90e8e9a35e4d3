/*
 * Shows a row-based reveal of up to about ten reward warships with staged animations. ShowUI lays
 * out the background for the card count, then starts DelayAction. DelayAction waits one second,
 * starts ShowTenAni to place and tween the cards, then after two more seconds plays the bottom
 * animation and enables the close button. Card transforms are kept under the template's parent and
 * reused between shows by their index name. List_ships holds the cards of the current show so that
 * OnDisVisible can hide them and stop the pending sequence.
 */
using System.Collections.Generic;
using System.Collections;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using NetProto.Proto;
using Game.Config;
using DG.Tweening;
using Summoner;
using UnityEngine.UI;

public class ShowRewardTenUI : UIBase<ShowRewardTenUI>
{
    /// <summary>
    /// Hidden on every show and enabled only at the end of DelayAction, so the panel cannot be
    /// closed until the reveal has run for about three seconds.
    /// </summary>
    GameObject btn_Close;
    GameObject gb_temp;
    GameObject gb_center;
    /// <summary>
    /// Cards placed by the latest ShowTenAni; OnDisVisible hides exactly these.
    /// </summary>
    List<Transform> List_ships = new List<Transform>();
    Animation ani_BG;
    Animation ani_light;
    Animation ani_down;
    /// <summary>
    /// Handle of the running DelayAction, kept so that hiding the panel stops the remaining steps
    /// before they re-enable the close button.
    /// </summary>
    Coroutine Coroutine_1;

    #region 覆盖

    public override string ComponentName { get { return "ShowRewardTenUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Tips; } }
    protected override string ComponentPath { get { return "ShowRewardTenUI"; } }

    protected override void OnLoad()
    {
        btn_Close = GetUIObject("CloseBtn");
        gb_temp = GetUIObject("Cards/temp");
        gb_center = GetUIObject("Ani_BG/Center");
        ani_BG = GetUIObject("Ani_BG").GetComponent<Animation>();
        ani_light = GetUIObject("ani_light").GetComponent<Animation>();
        ani_down = GetUIObject("Down").GetComponent<Animation>();
        PointerEventTrigger.Get(btn_Close).onClick = OnClickCloseBtn;
    }

    protected override void OnUnLoad()
    {
    }

    protected override void OnVisible()
    {
        btn_Close.SetActive(false);
    }

    protected override void OnDisVisible()
    {
        ani_light.gameObject.SetActive(false);
        ani_down.gameObject.SetActive(false);
        if (Coroutine_1 != null)
        {
            CoroutineManager.Instance.StopCoroutine(Coroutine_1);
        }
        for (int i = 0; i < List_ships.Count; i++)
        {
            List_ships[i].gameObject.SetActive(false);
        }
    }
    #endregion
    /// <summary>
    /// An empty array returns before the panel is made visible, so nothing is shown.
    /// </summary>
    public void ShowUI(warship_info[] infos)
    {
        if (infos.Length == 0)
        {
            return;
        }
        SetVisible(true, 1);
        ani_light.Play();
        ani_light.gameObject.SetActive(true);
        SetBgPosWithCount(infos.Length);
        Coroutine_1 = CoroutineManager.Instance.StartCoroutine(DelayAction(infos));
    }

    void OnClickCloseBtn(PointerEventData data)
    {
        Debug.Log("OnClickCloseBtn");
        SetVisible(false, 0);
    }

    /// <summary>
    /// The threshold of 7 matches the one in ShowTenAni: up to 7 cards use one row; more use two
    /// rows, so the centre strip is stretched to 1.8 times its height and moved down to cover both.
    /// </summary>
    void SetBgPosWithCount(int count)
    {
        if (count <= 7)
        {
            ani_BG.transform.localPosition = new Vector3(0, -1, 0);
            gb_center.transform.localScale = new Vector3(1, 1, 1);
            gb_center.transform.localPosition = new Vector3(0, -22, 0);
        }
        else
        {
            ani_BG.transform.localPosition = new Vector3(0, 125, 0);
            gb_center.transform.localScale = new Vector3(1, 1.8f, 1);
            gb_center.transform.localPosition = new Vector3(0, -180, 0);
        }
    }

    /// <summary>
    /// Card i is looked up as a child named i; if none exists, the template is cloned. Because the
    /// name is set to i further down, later shows reuse earlier clones.
    /// </summary>
    IEnumerator ShowTenAni(warship_info[] infos)
    {
        List_ships.Clear();
        int count = infos.Length;
        Transform parent = gb_temp.transform.parent;
        Transform ship = null;
        Vector3 vctAim = Vector3.zero;
        int posY = 0;
        int width = 0;
        int numX = 0;
        for (int i = 0; i < count; i++)
        {
            ship = parent.Find(i.ToString());
            if (ship == null)
            {
                ship = GameObject.Instantiate(gb_temp).transform;
            }
            SetShowInfo(infos[i], ship);

            // One row: centred across count*260. Example: count 3 gives width 780 and x = -390 +
            // 260*i + 130, so the cards sit at -260, 0 and 260.
            if (count <= 7)
            {
                posY = -20;
                width = count * 260;
                numX = i;
            }
            else
            {
                // Two rows: cards 0–4 go at y 120 across a fixed width of 1300 (x from -520 to
                // 520). Cards 5 and above go at y -230, centred across (count-5)*260.
                posY = i >= 5 ? -230 : 120;
                width = i >= 5 ? (count - 5) * 260 : 1300;
                numX = i >= 5 ? i - 5 : i;
            }
            vctAim = new Vector3(-width * 0.5f + 260 * (numX), posY) + new Vector3(130, 0, 0);

            ship.parent = parent;
            // Each card starts at x 0 on its row and slides linearly to its slot over 0.5 seconds.
            ship.transform.localPosition = new Vector3(0, posY, 0);
            ship.localScale = new Vector3(0.8f, 0.8f, 1);
            ship.DOLocalMove(vctAim, 0.5f).SetEase(Ease.Linear);
            ship.gameObject.SetActive(true);
            ship.name = i.ToString();
            List_ships.Add(ship);
        }
        yield return null;
    }

    IEnumerator DelayAction(warship_info[] infos)
    {
        yield return new WaitForSeconds(1);
        // Runs as its own coroutine, so stopping Coroutine_1 does not cancel the card placement
        // once it has started.
        CoroutineManager.Instance.StartCoroutine(ShowTenAni(infos));
        yield return new WaitForSeconds(2);
        ani_down.Play();
        ani_down.gameObject.SetActive(true);
        btn_Close.SetActive(true);
    }

    void SetShowInfo(warship_info info, Transform trs)
    {
        // Three chained config lookups: warship tid to WarshipConfig, its id to ShipFigureConfig,
        // and its shipName to the translated name. A missing entry at any step leaves the next
        // lookup without its input.
        WarshipConfig configShip = DataCenter.Instance.GetConfigData<WarshipConfig>(info.warshipTid);
        ShipFigureConfig configShipFigure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(configShip.id);
        TranslationConfig configTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(configShipFigure.shipName);

        int star = configShip.star;
        string name = configTranslationConfig.text;
        string icon = configShipFigure.iconMax;
        string icon_bg = icon;
        CommonFunction.GetShipTypeIconNameByType(trs.Find("spr_type").GetComponent<Image>(), configShip.Class);
        trs.Find("text_name").GetComponent<Text>().text = name;
        trs.Find("spr_icon").GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(icon);
        trs.Find("spr_icon_bg").GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(icon_bg);
        // The star count picks the quality frame sprite and the number of visible star objects.
        // For example, star 4 loads "colour4" and shows star1 to star4 of the six.
        trs.Find("spr_quality").GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(string.Format("colour{0}", star));
        for (int i = 1; i <= 6; i++)
        {
            trs.Find(string.Format("starArr/star{0}", i)).gameObject.SetActive(i <= star);
        }
    }


    /// <summary>
    /// Hides the panel when it is loaded or visible; otherwise it does nothing.
    /// </summary>
    public void DisConnectCloseUI()
    {
        if ((IsLoad || IsVisible))
        {
            SetVisible(false, 0);
        }
    }
}
