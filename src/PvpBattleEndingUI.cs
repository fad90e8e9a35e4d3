/*
 * Builds the PVP end-of-battle result screen from an npvp_result message. OnLoad wires the close
 * button, ShowVictory or ShowDefeated switches between the Victory and Fail panels, and
 * RefreshItem passes the matching panel to SetItem. SetItem writes destroy ratios, points and
 * reward icons into the shared ship rows, and the total score into the chosen panel, using
 * translation configs for the text. Closing the screen hides it and loads the camp scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.UI;
using Game.Config;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.EventSystems;
using NetProto;
using NetProto.Proto;

public class PvpBattleEndingUI : UIBase<PvpBattleEndingUI>
{
    public override string ComponentName
    {
        get { return "PortBattleEndingUI"; }
    }

    protected override string ComponentPath
    {
        get
        {
            return "PortBattleEndingUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.PVP;
        }
    }

    private PvpBattleEndingController controller;
    /// <summary>
    /// The as-cast gives null when the given controller is some other type, so controller is then
    /// null.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as PvpBattleEndingController;
    }

    private const int kStarCount = 3;
    /// <summary>
    /// The close handler is attached only here, so the close button responds only after this load
    /// step has run.
    /// </summary>
    protected override void OnLoad()
    {
        GameObject closeButton = this.GetUIObject("closeButton");
        EventTriggerListener.Get(closeButton).onClick = OnClickCloseButton;
    }

    protected override void OnVisible()
    {
    }

    /// <summary>
    /// Each Show method turns on the close button and exactly one of the two result panels, so the
    /// Victory and Fail panels are never visible together.
    /// </summary>
    public void ShowVictory()
    {
        this.GetUIObject("closeButton").SetActive(true);
        this.GetUIObject("Victory").SetActive(true);
        this.GetUIObject("Fail").SetActive(false);
    }

    public void ShowDefeated()
    {
        this.GetUIObject("closeButton").SetActive(true);
        this.GetUIObject("Victory").SetActive(false);
        this.GetUIObject("Fail").SetActive(true);
    }
    /// <summary>
    /// This method only fills the panel that matches info.win and changes no visibility, so a Show
    /// method must still decide which panel is seen.
    /// </summary>
    public void RefreshItem(npvp_result info)
    {
        GameObject resultObj;
        if (info.win)
        {
            resultObj = this.GetUIObject("Victory");
        }
        else
        {
            resultObj = this.GetUIObject("Fail");

        }
        SetItem(resultObj, info);
    }



    /// <summary>
    /// The ship rows are found from the UI root and shared by both panels; only the score line is
    /// read under resultObj.
    /// </summary>
    private void SetItem(GameObject resultObj, npvp_result info)
    {
        // lv1 and lv2 are never read in this method.
        int[] lv1 = new int[3] {10300,10500,10700 };
        int[] lv2 = new int[3] {2,3,4 };
        // Hides the destroy counters on rows 2 to 4; only rows 5 and 6 show scores.
        for (int i = 2; i < 5; i++)
        {
            GameObject child = this.GetUIObject("shipInfoList/shipInfo" + i + "/destoryNum");
            child.SetActive(false);
        }
        Text Destory = this.GetUIObject("shipInfoList/shipInfo5/destoryNum").GetComponent<Text>();
        if (Destory != null)
        {
            TranslationConfig talic = DataCenter.Instance.GetConfigData<TranslationConfig>(11019212);
            // npvpscores holds a destroy ratio then points for each of rows 5 and 6; e.g. 0.456
            // displays as 45%, and the cast truncates rather than rounds.
            talic.SetText(Destory, new object[] { (int)(info.npvpscores[0] * 100f) + "%" });
        }
        else
        {
            Destory.text = (int)(info.npvpscores[0] * 100f) + "%";
        }
        // The points value is cast to int before the plus prefix is added, so 12.9 is shown as
        // +12.PT.
        Text Pt = this.GetUIObject("shipInfoList/shipInfo5/pt").GetComponent<Text>();
        if (Pt != null)
        {
            TranslationConfig talic = DataCenter.Instance.GetConfigData<TranslationConfig>(11019213);
            talic.SetText(Pt, new object[] { "+" + (int)info.npvpscores[1] + ".PT" });
        }
        else
        {
            Pt.text = "+" + (int)info.npvpscores[1] + ".PT";
        }
        // Row 6 reuses the Destory and Pt variables with its own translation ids, and it reads
        // entries 2 and 3 of npvpscores.
        Destory = this.GetUIObject("shipInfoList/shipInfo6/destoryNum").GetComponent<Text>();
        if (Destory != null)
        {
            TranslationConfig talic = DataCenter.Instance.GetConfigData<TranslationConfig>(11019214);
            talic.SetText(Destory, new object[] { (int)(info.npvpscores[2] * 100f) + "%" });
        }
        else
        {
            Destory.text = (int)(info.npvpscores[2] * 100f) + "%";
        }
        Pt = this.GetUIObject("shipInfoList/shipInfo6/pt").GetComponent<Text>();
        if (Pt != null)
        {
            TranslationConfig talic = DataCenter.Instance.GetConfigData<TranslationConfig>(11019215);
            talic.SetText(Pt, new object[] { "+" + (int)info.npvpscores[3] + ".PT" });
        }
        else
        {
            Pt.text = "+" + (int)info.npvpscores[3] + ".PT";
        }
        // The total score is read from the Victory or Fail panel chosen by RefreshItem.
        Text Score = this.GetUIObject(resultObj.transform, "title/userInfo/num").GetComponent<Text>();
        if (Score != null)
        {
            TranslationConfig talic = DataCenter.Instance.GetConfigData<TranslationConfig>(11019216);
            talic.SetText(Score, new object[] { info.score + ".PT" });
        }
        else
        {
            Score.text = info.score + ".PT";
        }
        if (info.npvpbuild!=null)
        {
            Debug.Log(info.npvpbuild.Length+"长度");
            // Exactly two entries of npvpbuild are read, one for each of rows 5 and 6; fewer than
            // two entries throws.
            for (int i = 0; i < 2; i++)
            {

                // The row name is built from i + 5, so entry 0 fills shipInfo5 and entry 1 fills
                // shipInfo6.
                Text numText = this.GetUIObject("shipInfoList/shipInfo" + (i + 5) + "/num3").GetComponent<Text>();
                // Each reward count is shown with an x prefix, so a num of 3 is shown as x3.
                numText.text = "x" + info.npvpbuild[i].num.ToString();
                Image img = this.GetUIObject("shipInfoList/shipInfo" + (i + 5) + "/icon3").GetComponent<Image>();
                bool isQuanXian = false;
                Sprite s = CommonFunction.GetItemBigIcon(info.npvpbuild[i].tid, out isQuanXian);
                img.sprite = s;
            }
            }
    }

    private void OnClickCloseButton(PointerEventData eventData)
    {
        this.SetVisible(false);
        // Closing returns to the camp scene through the loading scene.
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene, false, null, "LoadingScene");
    }
}
