/*
 * Shows battle dialogue popups: a portrait, a name and a line for units that are queued to speak.
 * Callers enqueue units through ReciveDialogue or ShowDialogue. The unit at the head of
 * dialogue_queue is the one on screen. When its display delay ends, DelayCloseSpokeDialog either
 * inserts a restrain reply or removes the head and shows the next unit. When the queue runs dry it
 * clears isPlaying and, except for AriBattle chains, sends BattleDialogAni. The shared
 * dialogConfig field holds the config of the unit most recently shown, and several methods read it
 * later, so call order matters. Loaded portrait names are recorded so that UnLoad can release
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.UI;
using Game.Event;
using Game.Config;
using Game.Battle;
using Manager;

public class BattleDialogueUI
{
    /// <summary>
    /// AriBattle takes its line id from the figure's aircraftText instead of the random line lists,
    /// and a chain that ends on it does not send BattleDialogAni.
    /// </summary>
    public enum DialogueState
    {
        None = 0,
        AriBattle = 1,
    }

    /// <summary>
    /// One queued speaking request, tied to a unit, plus the flags that let a restrain reply be
    /// inserted before the message leaves the queue.
    /// </summary>
    public class DialogueMessage
    {
        public IUnitController ship;
        public bool isHaveRestrain = false;
        /// <summary>
        /// Set once the restrain reply has been shown, so DelayCloseSpokeDialog inserts that reply
        /// at most once per message.
        /// </summary>
        public bool isShowRestrain = false;
        public DialogueState state = DialogueState.None;
        public DialogueMessage(IUnitController unit)
        {
            this.ship = unit;
            this.isShowRestrain = false;
            BattleDialogueConfig dialogeuConfig =
                Singleton<DataCenter>.Instance.GetConfigData<BattleDialogueConfig>(ship.ConfigID);
            // A unit has a restrain reply only when its BattleDialogueConfig lists at least one
            // Lines2 id; an empty list leaves isHaveRestrain false.
            if (dialogeuConfig.Lines2IdList.Count > 0)
            {
                this.isHaveRestrain = true;
            }
        }
    }

    BattleController controller;
    private static BattleDialogueUI instance;
    /// <summary>
    /// Lazily created on first access and then reused, so the queue and flags persist across
    /// battles until UnLoad clears them.
    /// </summary>
    public static BattleDialogueUI Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BattleDialogueUI();
            }
            return instance;
        }
    }

    /// <summary>
    /// The head is the message currently displayed. Messages are only removed when their display
    /// ends or when they have no line to show.
    /// </summary>
    Queue<DialogueMessage> dialogue_queue = new Queue<DialogueMessage>();
    /// <summary>
    /// True while a chain of queued messages is being shown. New requests only enqueue while it is
    /// set, and the chain itself starts the next message.
    /// </summary>
    bool isPlaying = false;
    public void SetController(Controller c)
    {
        controller = c as BattleController;
    }

    public void Load()
    {
    }

    /// <summary>
    /// Clears the queue and the playing flag, then passes each recorded texture name to
    /// UnloadTexture and forgets it.
    /// </summary>
    public void UnLoad()
    {
        isPlaying = false;
        dialogue_queue.Clear();
        for (int i = 0; i < _textureList.Count; i++)
        {
            Summoner.AssetManager.UnloadTexture(_textureList[i]);
        }
        _textureList.Clear();
    }

    public bool IsPlaying { get { return isPlaying; } }
    /// <summary>
    /// Written by ShowShipDialog, ShowDialogUI and CloseFirstWindowUI. Read afterwards by
    /// SetDialogueUI, SetFirstWindowUI, DelayCloseSpokeDialog and ShowMessage, so those rely on an
    /// earlier write.
    /// </summary>
    private BattleDialogueConfig dialogConfig;

    //临时缓存的,战斗结束后需要隐藏
    private List<string> _textureList = new List<string>();

    private bool isWaitBossWarn = false;

    /// <summary>
    /// 飘字
    /// </summary>
    /// <param name="ship">飘字person</param>
    /// <param name="dialogName">UI表名</param>
    /// <param name="linesId">台词id</param>
    public void SetDialogueUI(IUnitController ship, string dialogName, int linesId, bool isRestrain, DialogueState dialogue = DialogueState.None)
    {
        // Reuses the named UI node and activates it; the same node is later handed to the close
        // coroutine.
        GameObject dialog = UIBase<BattleUI>.Instance.GetUINode(dialogName);
        dialog.SetActive(true);
        BattleLinesConfig linesConfig =
            Singleton<DataCenter>.Instance.GetConfigData<BattleLinesConfig>(linesId);

        //头像
        RawImage dialogueImg =
            dialog.transform.Find("fankui3_group/fankui3_group/tupian").GetComponent<RawImage>();
        RawImage dialogueImgImg =
                dialog.transform.Find("fankui3_group/fankui3_group/tupian/wenluan").GetComponent<RawImage>();

        ShipFigureConfig figureConfig = null;
        // A normal line plays the portrait entry animation and open sound. A restrain reply keeps
        // the portrait already shown and only swaps its figure.
        if (!isRestrain)
        {
            Animation dialogRoleAni = dialog.transform.Find("fankui3_group/fankui3_group").GetComponent<Animation>();
            CommonFunction.PlayStartOrBackAnimation(dialogRoleAni, "fankui3_group_new", false);

            NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.PVEDialogOpenVoice, null);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo);
            // For camp 0, dialogConfig.id (or restrainId) is a MonsterInfoConfig id whose figureId
            // leads to the ShipFigureConfig. Other camps use the id directly as the
            // ShipFigureConfig id.
            if (dialogConfig.camp == 0)
            {
                MonsterInfoConfig monsterInfoConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<MonsterInfoConfig>(dialogConfig.id);
                figureConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(monsterInfoConfig.figureId);
            }
            else
            {
                figureConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(dialogConfig.id);
            }
        }
        else
        {
            if (dialogConfig.camp == 0)
            {
                MonsterInfoConfig monsterRestrtainInfoConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<MonsterInfoConfig>(dialogConfig.restrainId);
                figureConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(monsterRestrtainInfoConfig.figureId);
            }
            else
            {
                figureConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(dialogConfig.restrainId);
            }
        }

        // Both the portrait and its child overlay get the same texture, loaded synchronously by
        // the figure's roleName.
        dialogueImg.texture = Summoner.AssetManager.LoadTextureSync(figureConfig.roleName);
        dialogueImgImg.texture = Summoner.AssetManager.LoadTextureSync(figureConfig.roleName);

        Game.Battle.ShipController shipController =
            ship as Game.Battle.ShipController;

        // Records the ship's SkinRoleName once, so UnLoad passes it to UnloadTexture a single time
        // even if the ship speaks repeatedly.
        if (!_textureList.Contains(shipController.SkinRoleName))
        {
            _textureList.Add(shipController.SkinRoleName);
        }

        //对话框
        Animation dialogAni = dialog.transform.Find("duihuakuang").GetComponent<Animation>();
        CommonFunction.PlayStartOrBackAnimation(dialogAni, "Battle_HanHua", false);

        //姓名
        string shipName =
            Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(figureConfig.shipName).text;
        TranslationConfig shipNameConfig =
            Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014072);
        shipNameConfig.SetText(dialog.transform.Find("fankui3_group/fankui3_group/name").GetComponent<Text>(), shipName);
        //文本
        TranslationConfig textConfig =
            Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014071);
        // The line text from BattleLinesConfig is written into the dialogue box Text through a
        // fixed translation entry's SetText.
        textConfig.SetText(dialog.transform.Find("duihuakuang/Text_chuji").GetComponent<Text>(), linesConfig.lines);

        //台词音效
        UIBase<BattleUI>.Instance.AddCoroutine(Singleton<CoroutineManager>.Instance.StartCoroutine(WaitForAnimationPlayOver(linesConfig, dialog)));

        // The close coroutine fires after linesConfig.time seconds. With every flag true, it
        // advances the queue, so each shown line drives the next one.
        UIBase<BattleUI>.Instance.AddCoroutine(Singleton<CoroutineManager>.Instance.StartCoroutine(DelayCloseSpokeDialog(linesConfig.time, dialog, true, true, true, dialogue)));
    }

    /// <summary>
    /// Resolves the portrait figure the same way as SetDialogueUI, but hands off to
    /// FirstDialogueUI, which shows only the portrait and name and schedules no close.
    /// </summary>
    public void SetFirstWindowUI(IUnitController ship, string dialogName, int linesId, bool isRestrain)
    {
        GameObject dialog = UIBase<BattleUI>.Instance.GetUINode(dialogName);
        BattleLinesConfig linesConfig =
            Singleton<DataCenter>.Instance.GetConfigData<BattleLinesConfig>(linesId);

        ShipFigureConfig figureConfig = null;

        if (!isRestrain)
        {
            if (dialogConfig.camp == 0)
            {
                MonsterInfoConfig monsterInfoConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<MonsterInfoConfig>(dialogConfig.id);
                figureConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(monsterInfoConfig.figureId);
            }
            else
            {
                figureConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(dialogConfig.id);
            }
        }
        else
        {
            if (dialogConfig.camp == 0)
            {
                MonsterInfoConfig monsterRestrtainInfoConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<MonsterInfoConfig>(dialogConfig.restrainId);
                figureConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(monsterRestrtainInfoConfig.figureId);
            }
            else
            {
                figureConfig =
                    Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(dialogConfig.restrainId);
            }
        }

        Game.Battle.ShipController shipController =
            ship as Game.Battle.ShipController;
        // FirstDialogueUI receives the ship's SkinRoleName for the portrait and the figure's
        // shipName translation id for the name.
        FirstDialogueUI(dialog, isRestrain, shipController.SkinRoleName, figureConfig.shipName);
    }

    /// <summary>
    /// Activates the dialog and fills the portrait and name only. The text box is filled separately
    /// by FirstMessageUI, and closing is left to CloseFirstWindowUI.
    /// </summary>
    public void FirstDialogueUI(GameObject dialog, bool isRestrain, string roleName, int shipname)
    {
        dialog.SetActive(true);
        //头像
        RawImage dialogueImg =
            dialog.transform.Find("fankui3_group/fankui3_group/tupian").GetComponent<RawImage>();
        RawImage dialogueImgImg =
           dialog.transform.Find("fankui3_group/fankui3_group/tupian/wenluan").GetComponent<RawImage>();

        if (!isRestrain)
        {
            Animation dialogRoleAni =
                dialog.transform.Find("fankui3_group/fankui3_group").GetComponent<Animation>();
            CommonFunction.PlayStartOrBackAnimation(dialogRoleAni, "fankui3_group_new", false);

            NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.PVEDialogOpenVoice, null);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo);
        }

        if (!_textureList.Contains(roleName))
        {
            _textureList.Add(roleName);
        }

        // Here the portrait comes from the passed role name, which SetFirstWindowUI takes from the
        // ship's skin rather than from the figure config.
        dialogueImg.texture = Summoner.AssetManager.LoadTextureSync(roleName);
        dialogueImgImg.texture = Summoner.AssetManager.LoadTextureSync(roleName);

        UDebug.Log("roleName +" + roleName);

        //姓名
        string shipName =
            Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(shipname).text;

        dialog.transform.Find("fankui3_group/fankui3_group/name").GetComponent<Text>().text = shipName;
    }

    /// <summary>
    /// Plays the dialogue box entry animation, writes the raw line text without a translation
    /// wrapper, and schedules the line's voice one second later.
    /// </summary>
    public void FirstMessageUI(GameObject dialog, BattleLinesConfig linesConfig)
    {
        //对话框
        Animation dialogAni = dialog.transform.Find("duihuakuang").GetComponent<Animation>();
        CommonFunction.PlayStartOrBackAnimation(dialogAni, "Battle_HanHua", false);

        //文本
        dialog.transform.Find("duihuakuang/Text_chuji").GetComponent<Text>().text = linesConfig.lines;

        //台词音效
        UIBase<BattleUI>.Instance.AddCoroutine(Singleton<CoroutineManager>.Instance.StartCoroutine(WaitForAnimationPlayOver(linesConfig, dialog)));
    }

    /// <summary>
    /// 纯台词存活时间
    /// </summary>
    /// <param name="dialog"></param>
    /// <param name="time"></param>
    public void OverDialogueLife(GameObject dialog, float time)
    {
        // All flags are false: when the time ends, only the text box closes and its close sound
        // plays. The queue, the portrait and isPlaying are untouched.
        UIBase<BattleUI>.Instance.AddCoroutine(Singleton<CoroutineManager>.Instance.StartCoroutine(DelayCloseSpokeDialog(time, dialog, false, false, false)));
    }

    /// <summary>
    /// 带入技能动画的语音
    /// </summary>
    /// <param name="linesConfig"></param>
    /// <param name="dialog"></param>
    public void PlaySkillAudio(BattleLinesConfig linesConfig, GameObject dialog)
    {
        UIBase<BattleUI>.Instance.AddCoroutine(Singleton<CoroutineManager>.Instance.StartCoroutine(WaitForAnimationPlayOver(linesConfig, dialog)));
    }

    /// <summary>
    /// Waits one second so the voice starts after the entry animation, then picks the audio route
    /// from the line config.
    /// </summary>
    private IEnumerator WaitForAnimationPlayOver(BattleLinesConfig linesConfig, GameObject dialog)
    {
        yield return StaticCoroutine.WaitForSecond(1);

        // The literal string "null" marks an absent cue. With both cue name and cue sheet present,
        // the line id is sent as a PlayVoiceLines event.
        if (linesConfig != null && linesConfig.cuename != "null" && linesConfig.cuesheet != "null")
        {
            LineVoiceInfo lineVoice = LineVoiceInfo.Instance.GetLineVoiceInfo(linesConfig.id, null, false);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PlayVoiceLines, lineVoice);
        }
        else if (linesConfig != null && linesConfig.cuename != "null")
        {
            // When only the cue name is present, it is played directly through AudioManager. With
            // neither present, or a null config, nothing plays.
            Singleton<AudioManager>.Instance.Play2DStoryAndReduceMusic(linesConfig.cuename);
        }
    }

    /// <summary>
    ///  是否继续播放下一句对话
    /// </summary>
    /// <param name="ship"></param>
    /// <param name="isRestrain"></param>
    public void ShowShipDialog(DialogueMessage message, bool isRestrain, DialogueState dialogueState = DialogueState.None)
    {
        // Replaces the shared dialogConfig with this unit's config before anything else, because
        // SetDialogueUI and the later close step read it.
        var ship = message.ship;
        dialogConfig =
            Singleton<DataCenter>.Instance.GetConfigData<BattleDialogueConfig>(ship.ConfigID);

        int id = 0;
        string dialogName = string.Empty;
        // A new Random is created on every call, and the chosen index only picks which line id the
        // unit says.
        System.Random ran = new System.Random();
        
        // AriBattle always uses the fankui1_group node and the figure's aircraftText id, whatever
        // the camp.
        if (dialogueState == DialogueState.AriBattle)
        {
            //飚字0
            ShipFigureConfig shipFigureConfig =
                Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(ship.ConfigID);
            id = shipFigureConfig.aircraftText;
            dialogName = "fankui1_group";
        }
        else
        {
            if (!isRestrain)
            {
                //飘字台词
                int index = ran.Next(0, dialogConfig.Lines1IdList.Count);
                // Next(0, count) returns 0 on an empty list. For example, with count 0 the index
                // is 0, 0 < 0 fails, and id stays 0, which routes the message to the skip branch
                // below.
                if (index < dialogConfig.Lines1IdList.Count)
                {
                    id = dialogConfig.Lines1IdList[index];
                }
            }
            else
            {
                //克制艦娘台词
                int index = ran.Next(0, dialogConfig.Lines2IdList.Count);
                if (index < dialogConfig.Lines2IdList.Count)
                {
                    id = dialogConfig.Lines2IdList[index];
                }
            }
            // Camp 1 uses fankui1_group and every other camp uses fankui2_group; the same mapping
            // is repeated in ShowDialogUI, CloseFirstWindowUI and ShowMessage.
            if (dialogConfig.camp == 1)
            {
                dialogName = "fankui1_group";
            }
            else
            {
                dialogName = "fankui2_group";
            }
        }

        // An id of 0 means there is no line to show. The message is then dropped without any UI,
        // and the chain moves on at once.
        if (id != 0 && dialogName != string.Empty)
        {
            SetDialogueUI(ship, dialogName, id, isRestrain, dialogueState);
        }
        else
        {
            // This assumes the message passed in is the queue head. The next message is shown
            // recursively as a normal, non-restrain line in its own state.
            dialogue_queue.Dequeue();
            if (dialogue_queue.Count > 0)
            {
                DialogueMessage next = dialogue_queue.Peek();
                ShowShipDialog(next, false, next.state);
            }
            else
            {
                isPlaying = false;
                // As after a shown line, the end of a normal chain starts the opening animations.
                if (dialogueState != DialogueState.AriBattle)
                {
                    Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BattleDialogAni);
                }
            }
        }
    }

    /// <summary>
    /// 只有第一次的时候调用
    /// </summary>
    /// <param name="ship"></param>
    /// <param name="isRestrain"></param>
    private void ShowDialogUI(DialogueMessage dialogueMessage, bool isRestrain)
    {
        // Picks a random line id and node like ShowShipDialog, without the AriBattle case, but
        // shows only the portrait and name through SetFirstWindowUI.
        var ship = dialogueMessage.ship;
        dialogConfig =
            Singleton<DataCenter>.Instance.GetConfigData<BattleDialogueConfig>(ship.ConfigID);
        string dialogName = string.Empty;
        int id = 0;
        System.Random ran = new System.Random();
        if (!isRestrain)
        {
            //飘字台词
            int index = ran.Next(0, dialogConfig.Lines1IdList.Count);
            if (index < dialogConfig.Lines1IdList.Count)
            {
                id = dialogConfig.Lines1IdList[index];
            }
        }
        else
        {
            //克制艦娘台词
            int index = ran.Next(0, dialogConfig.Lines2IdList.Count);
            if (index < dialogConfig.Lines2IdList.Count)
            {
                id = dialogConfig.Lines2IdList[index];
            }
        }

        if (dialogConfig.camp == 1)
        {
            dialogName = "fankui1_group";
        }
        else
        {
            dialogName = "fankui2_group";
        }

        SetFirstWindowUI(ship, dialogName, id, isRestrain);
    }

    /// <summary>
    /// 延迟关闭对话框,台词延时
    /// </summary>
    /// <param name="time"></param>
    /// <param name="dialog"></param>
    /// <returns></returns>
    private IEnumerator DelayCloseSpokeDialog(float delay, GameObject obj, bool hideWindow = true, bool battleAction = true, bool overLife = true, DialogueState dialogue = DialogueState.None)
    {
        // Handles every dialogue close. The flags choose whether the queue advances (overLife),
        // whether the portrait also hides (hideWindow), and whether the next message or the chain
        // end follows (battleAction).
        yield return StaticCoroutine.WaitForSecond(delay);

        // With an empty queue after the delay, nothing is closed and isPlaying is left as it is.
        if (dialogue_queue.Count > 0)
        {
            DialogueMessage message = null;

            // Only queue-driven closes look at the head. With overLife false, message stays null
            // and the restrain branch cannot run.
            if (overLife)
            {
                message = dialogue_queue.Peek();
            }
            
            
            // A restrain reply is inserted when the head has Lines2 ids, hasn't shown one, and the
            // unit at dialogConfig.restrainId is alive. The same head stays queued, and its reply
            // schedules its own close.
            if (message != null && message.isHaveRestrain && !message.isShowRestrain &&
                 CheckCurBattleList(dialogConfig.restrainId) && overLife != false)
            {
                message.isShowRestrain = true;
                ShowShipDialog(message, true);
            }
            else
            {
                // The head is removed only for queue-driven closes. Text-only closes from
                // OverDialogueLife leave the queue intact.
                if (overLife)
                {
                    dialogue_queue.Dequeue();
                }

                //关闭对话框
                Animation ani = obj.transform.Find("duihuakuang").GetComponent<Animation>();
                CommonFunction.PlayStartOrBackAnimation(ani, "Battle_HanHua", true);

                NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.PVEDialogCloseVoice, null);
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo);

                if (hideWindow)
                {
                    // The portrait close waits 0.2 s so the text box close animation starts first.
                    yield return StaticCoroutine.WaitForSecond(0.2f);

                    Animation roleAni =
                       obj.transform.Find("fankui3_group/fankui3_group").GetComponent<Animation>();
                    CommonFunction.PlayStartOrBackAnimation(roleAni, "fankui3_group_new", true);
                }

                if (battleAction)
                {
                    // The next queued message starts in its own state. This runs after the 0.2 s
                    // wait when hideWindow is set.
                    if (dialogue_queue.Count > 0)
                    {
                        DialogueMessage dialogueMessage = dialogue_queue.Peek();
                        ShowShipDialog(dialogueMessage, false, dialogueMessage.state);
                    }
                    else
                    {
                        // An AriBattle close that empties the queue only clears isPlaying and
                        // skips the BattleDialogAni event.
                        if (dialogue == DialogueState.AriBattle)
                        {
                            isPlaying = false;
                            yield break;
                        }

                        isPlaying = false;

                        //承载空军对战的登场语音
                        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BattleDialogAni);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 查看当前存活的战舰里是否存在克制艦娘
    /// </summary>
    /// <param name="configId"></param>
    public bool CheckCurBattleList(int configId)
    {
        // Scans the battle's ship list for the given config id.
        List<WarShipProfile> profileList = BattleTool.Controller.GetWarShipBattleList();
        for (int i = 0; i < profileList.Count; i++)
        {
            if (profileList[i].ConfigId == configId)
            {
                // The first matching profile decides the result. For example, if that profile has
                // CurrentHp 0, false is returned even if a later profile with the same id is
                // alive. With no match at all, the result is also false.
                return profileList[i].CurrentHp > 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Queues a unit to speak in the given state. If no chain is running, it marks one as playing
    /// and shows the head at once.
    /// </summary>
    public void ReciveDialogue(IUnitController ship, DialogueState state = DialogueState.None)
    {
        DialogueMessage message = new DialogueMessage(ship);
        message.state = state;
        dialogue_queue.Enqueue(message);
        // Count is always at least one after the enqueue, so only isPlaying decides whether to
        // start.
        if (isPlaying == false && dialogue_queue.Count > 0)
        {
            DialogueMessage p = dialogue_queue.Peek();
            isPlaying = true;
            ShowShipDialog(p, false, p.state);
        }
    }

    /// <summary>
    /// Opening variant: queues the unit and, if idle, shows only its portrait and name. The message
    /// stays at the head until CloseFirstWindowUI closes it.
    /// </summary>
    public void ShowDialogue(IUnitController ship)
    {
        DialogueMessage message = new DialogueMessage(ship);
        dialogue_queue.Enqueue(message);
        if (isPlaying == false && dialogue_queue.Count > 0)
        {
            isPlaying = true;
            ShowDialogUI(dialogue_queue.Peek(), false);
        }
    }

    /// <summary>
    /// Reloads dialogConfig for this ship, so the restrain check in the close uses its restrainId,
    /// then closes its node through the normal queue path.
    /// </summary>
    public void CloseFirstWindowUI(IUnitController ship)
    {
        DialogueMessage message = new DialogueMessage(ship);

        dialogConfig =
            Singleton<DataCenter>.Instance.GetConfigData<BattleDialogueConfig>(ship.ConfigID);

        string dialogName = string.Empty;
        if (dialogConfig.camp == 1)
        {
            dialogName = "fankui1_group";
        }
        else
        {
            dialogName = "fankui2_group";
        }

        GameObject dialog = UIBase<BattleUI>.Instance.GetUINode(dialogName);
        // With a delay of -1 the close runs right after the wait returns, with all flags true. It
        // may insert a restrain reply or dequeue and continue the chain.
        UIBase<BattleUI>.Instance.AddCoroutine(Singleton<CoroutineManager>.Instance.StartCoroutine(DelayCloseSpokeDialog(-1, dialog, true, true, true)));
    }

    /// <summary>
    /// Shows a text-only line on the current node and closes it after half the line's time. The
    /// queue is not touched.
    /// </summary>
    public void ShowMessage(IUnitController ship, int linesId)
    {
        DialogueMessage message = new DialogueMessage(ship);

        BattleLinesConfig linesConfig =
            Singleton<DataCenter>.Instance.GetConfigData<BattleLinesConfig>(linesId);
        if (linesConfig == null)
        {
            return;
        }
        string dialogName = string.Empty;
        // Reads dialogConfig left by an earlier call rather than loading this ship's config, so
        // the node follows the last unit set up.
        if (dialogConfig.camp == 1)
        {
            dialogName = "fankui1_group";
        }
        else
        {
            dialogName = "fankui2_group";
        }

        GameObject dialog = UIBase<BattleUI>.Instance.GetUINode(dialogName);
        FirstMessageUI(dialog, linesConfig);
        // Only half of linesConfig.time is used. For example, a time of 4 closes the text box
        // after 2 seconds.
        OverDialogueLife(dialog, linesConfig.time / 2);
    }
}
