/*
 * Scrolls a user's messages across the panel as bullet-screen text in ten horizontal rows. OnLoad
 * divides the panel height into rows and creates one empty row object for each. Show loads the
 * message list for controller.CurrentUserId into a queue and starts a coroutine that places one
 * text, then waits two seconds, until the queue is empty. Each text picks a row, starts past the
 * right edge, tweens linearly past the left edge and destroys itself. Two lists indexed by row
 * hold each row's transform and the last text placed in it; HideBulletScreen stops the coroutine,
 * destroys every text and clears those references.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;
using Game.Event;
using Game.UI;
using System;
using Game.Config;
using NetProto.Proto;

public class DormitoryBulletScreenUI : UIBase<DormitoryBulletScreenUI>
{
    public override string ComponentName { get { return "DormitoryBulletScreenUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }
    protected override string ComponentPath { get { return "DormitoryBulletScreenUI"; } }

    private DormitoryBulletScreenUIController controller;
    /// <summary>
    /// OnLoad divides the panel height by this count, so a panel 500 high gives rows 50 high.
    /// </summary>
    private int bulletScreenRolCount = 10;
    /// <summary>
    /// Paired by index with bulletScreenTextOutLineColors, because one random index picks from
    /// both; the two arrays must have the same length.
    /// </summary>
    private Color[] bulletScreenTextColors;
    private Color[] bulletScreenTextOutLineColors;
    private float bulletScreenRolHeight;
    private float bulletScreenTotalWidth;
    private float bulletScreenTotalHeight;
    /// <summary>
    /// Gap kept between the tail of a row's previous text and a new text queued behind it.
    /// </summary>
    private float bulletScreenTextInterval = 100;
    /// <summary>
    /// Speed in local units per second; a tween's duration is its travel distance divided by this.
    /// </summary>
    private float bulletScreenTextSpeed =  150;
    private List<RectTransform> bulletScreenRolTransformList = new List<RectTransform>();
    /// <summary>
    /// Same length and order as bulletScreenRolTransformList. A null entry, or a text already
    /// destroyed (which compares equal to null under Unity's object equality), marks that row as
    /// free.
    /// </summary>
    private List<RectTransform> bulletScreenRolLastTextTransformList = new List<RectTransform>();
    private RectTransform bulletScreenTransform;
    private GridLayoutGroup bulletScreenLayoutGroup;
    private Message_info[] messageList = new Message_info[0];
    private Queue<Message_info> messageQueue = new Queue<Message_info>();
    /// <summary>
    /// Holds the coroutine instance so that HideBulletScreen can stop this exact run.
    /// </summary>
    private IEnumerator bulletScreenAnim;

    public override void SetController(Controller c)
    {
        controller = c as DormitoryBulletScreenUIController;
    }

    protected override void OnLoad()
    {
        bulletScreenTextColors = new Color[]
       {
            new Color32(235,235,235,255),
            new Color32(163,247,255,255)
       };

        bulletScreenTextOutLineColors = new Color[]
        {
            new Color32(89,124,141,255),
            new Color32(75,109,113,255)
        };

        bulletScreenTransform = thisGameObject.GetComponent<RectTransform>();
        bulletScreenLayoutGroup = thisGameObject.GetComponent<GridLayoutGroup>();

        bulletScreenTotalHeight = bulletScreenTransform.rect.height;
        bulletScreenTotalWidth = bulletScreenTransform.rect.width;
        bulletScreenRolHeight = bulletScreenTotalHeight / bulletScreenRolCount;
        bulletScreenLayoutGroup.cellSize = new Vector2(bulletScreenTransform.rect.width, bulletScreenRolHeight);
        for (int i = 0; i < bulletScreenRolCount; i++)
        {
            var rolGo = new GameObject();
            rolGo.name = "Line" + (i + 1);
            var rolTransform = rolGo.AddComponent<RectTransform>();
            rolTransform.sizeDelta = new Vector2(bulletScreenTransform.rect.width, bulletScreenRolHeight);
            rolTransform.SetParent(bulletScreenTransform);
            rolTransform.localScale = Vector3.one;

            bulletScreenRolTransformList.Add(rolTransform);
            // Adds one null per row so that both lists keep matching indexes.
            bulletScreenRolLastTextTransformList.Add(null);
        }
    }

    protected override void OnVisible()
    {

    }

    protected override void OnDisVisible()
    {
       HideBulletScreen();
    }

    protected override void OnUnLoad()
    {
        messageList = new Message_info[0];
        messageQueue.Clear();
        bulletScreenRolTransformList.Clear();
        bulletScreenRolLastTextTransformList.Clear();
    }

    public void Show()
    {
        SetVisible(true);
        // The new array replaces any earlier one and a fresh queue is filled from it in order, so
        // every Show replays the messages from the first.
        messageList = Singleton<UserManager>.Instance.GetMessageList(controller.CurrentUserId);
        messageQueue = new Queue<Message_info>();
        for (int i = 0; i < messageList.Length; i++)
        {
            messageQueue.Enqueue(messageList[i]);
        }
        // ShowBulletScreen hides first, so a coroutine left over from an earlier Show is stopped
        // before the new one starts.
        ShowBulletScreen();
    }

    #region 弹幕方法

    private IEnumerator IEBulletScreenAnim()
    {
        while(messageQueue.Count>0)
        {
            var message = messageQueue.Dequeue();
            // The coroutine waits only for the text to be placed, not for it to leave the screen,
            // so several texts can scroll at once.
            yield return IEBulletScreenTextAnim(message.message);
            yield return new WaitForSeconds(2);
        }
    }

    private IEnumerator IEBulletScreenTextAnim(string textStr)
    {
        var random = UnityEngine.Random.Range(0, bulletScreenTextColors.Length);
      
        var textGO =  Summoner.AssetManager.LoadGameObjectSync("BulletScreenText");
        var textTransform = textGO.GetComponent<RectTransform>();
        Text text = textGO.GetComponentInChildren<Text>();
        Outline outLine = textGO.GetComponent<Outline>();
        
        textGO.name = textStr;
        var textconfig= Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014111);
        textconfig.SetText(text, textStr);
        outLine.effectColor = bulletScreenTextOutLineColors[random];
        text.color = bulletScreenTextColors[random];
        // Waits one frame before textTransform.sizeDelta is read for placement.
        yield return 1;

        int rolIndex = -1;

        // At this x the text's centre sits half its own width beyond the panel's right side.
        // Example: a panel 1000 wide and a text 200 wide give 500 + 100 = 600.
        float leftDistance = bulletScreenTransform.rect.width / 2+textTransform.sizeDelta.x / 2;
        float startPosition = 0;
   
        List<int> nullTextTransforms = new List<int>();
        for (int i = 0; i < bulletScreenRolLastTextTransformList.Count; i++)
        {
            if (bulletScreenRolLastTextTransformList[i]==null)
            {
                nullTextTransforms.Add(i);
            }
        }

        // If any row is free, one free row is picked at random and the text starts right at the
        // edge.
        if (nullTextTransforms.Count>0)
        {
            rolIndex = nullTextTransforms[UnityEngine.Random.Range(0, nullTextTransforms.Count)];
            startPosition = leftDistance;
        }
        else
        {
            // When every row is busy, the code picks the row whose last text leaves room soonest.
            float minDistance =0;
            int randomToggle = UnityEngine.Random.Range(0, 2);
            for (int i = 0; i < bulletScreenRolLastTextTransformList.Count; i++)
            {
                var lastTextX = bulletScreenRolLastTextTransformList[i].anchoredPosition.x;
                var lastTextWidth = bulletScreenRolLastTextTransformList[i].sizeDelta.x;
                var floatEndX = lastTextX + lastTextWidth / 2 + bulletScreenTextInterval;
                // floatEndX is the right end of the last text plus the gap; currentDistance is how
                // far that end still reaches past the right side. Example: x 450, width 200, panel
                // 1000 gives 450 + 100 + 100 - 500 = 150.
                float currentDistance = floatEndX - bulletScreenTransform.rect.width / 2;
                
                if (rolIndex==-1)
                {
                    minDistance = currentDistance;
                    rolIndex = i;
                }
                else
                {
                    // randomToggle breaks ties. A value of 0 keeps the earliest row with the
                    // smallest distance, and 1 keeps the latest.
                    if (randomToggle==0 && currentDistance<minDistance)
                    {
                        minDistance = currentDistance;
                        rolIndex = i;
                    }
                    else if (randomToggle == 1 && currentDistance <= minDistance)
                    {
                        minDistance = currentDistance;
                        rolIndex = i;
                    }
                }
            }
            // A row whose tail has already entered the panel adds no offset. Otherwise the new
            // text starts behind the old one, for example 600 + 150 = 750.
            minDistance = minDistance < 0 ? 0 : minDistance;
            startPosition = leftDistance+minDistance;
        }

        textTransform.SetParent(bulletScreenRolTransformList[rolIndex],false);
        
        float rightDistance = bulletScreenTransform.rect.width / 2 + textTransform.sizeDelta.x / 2;

        // Example: start 600 and right distance 600 give (600 + 600) / 150 = 8 seconds, so every
        // text moves at the same speed.
        float duration = (startPosition + rightDistance) / bulletScreenTextSpeed;

        textTransform.transform.localPosition = Vector3.right * startPosition;
        textTransform.transform.DOLocalMove(Vector3.left*rightDistance, duration).SetEase(Ease.Linear).OnComplete(()=>
        {
            UnityEngine.GameObject.Destroy(textTransform.gameObject);
        });

        // Recorded so that the next text placed in this row measures against this one; destroying
        // this text frees the row again.
        bulletScreenRolLastTextTransformList[rolIndex] = textTransform;
    }

    #endregion


    private void ShowBulletScreen()
    {
        HideBulletScreen();
        thisGameObject.SetActive(true);
        bulletScreenAnim = IEBulletScreenAnim();
        // The coroutine runs on the CoroutineManager instance, so it has to be stopped through
        // that instance, as HideBulletScreen does.
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(bulletScreenAnim);
    }

    private void HideBulletScreen()
    {
        if (bulletScreenAnim!=null)
        {
            Singleton<Manager.CoroutineManager>.Instance.StopCoroutine(bulletScreenAnim);
        }
        bulletScreenAnim = null;
        for (int i = 0; i < bulletScreenRolTransformList.Count; i++)
        {
            // Destroys every text under every row, including texts that are still tweening.
            for (int j = bulletScreenRolTransformList[i].childCount-1; j >= 0; j--)
            {
                UnityEngine.GameObject.Destroy(bulletScreenRolTransformList[i].GetChild(j).gameObject);
            }
        }
        for (int i = 0; i < bulletScreenRolLastTextTransformList.Count; i++)
        {
            bulletScreenRolLastTextTransformList[i]=null;
        }

        thisGameObject.SetActive(false);
    }
}
