/*
 * Plays a branching story script on the story UI: each node shows a dialog box, narration, a scene
 * cut, a choice list, a speech bubble or a voice-over, plus character sprites, comm windows, emoji
 * effects and music. RecursionNode shows a node, and Next moves to its first child or to OverStory
 * at a leaf. Every DOTween animation a node starts goes into one list. Update uses that list to
 * show the Next button once all of it has stopped, and clicks complete the whole list early. Reset
 * must run before a story (it rebuilds the role slot map that OverStory nulls), Enter binds input,
 * and Exit unbinds it and unloads textures.
 */
using DG.Tweening;
using Game.Config;
using Game.UI;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Story
{
    public class StoryController : Controller
    {
        /// <summary>
        /// Cached once when the controller is built, so every method works on the same StoryUI
        /// instance.
        /// </summary>
        private StoryUI story = UIBase<StoryUI>.Instance;

        /// <summary>
        /// Actions run by OverStory when the story ends, invoked last-added first, then cleared.
        /// </summary>
        public List<Action> onCallBack = new List<Action>();

        private bool _isEnter;

        /// <summary>
        /// Names of textures loaded for backgrounds and comm windows, each recorded once, so Exit
        /// can unload them all.
        /// </summary>
        private List<string> _textureList = new List<string>();

        private StoryNode currentNode;

        /// <summary>
        /// Multicast cleanup for the node on screen (hide its box, clear its text, hide a window
        /// that animated out). Node handlers append to it with Delegate.Combine, and Next or the
        /// skip button invokes it once and then drops it.
        /// </summary>
        private Action clickBGCallBack;

        /// <summary>
        /// Arms the auto-advance timer in Update. It is static, so it is shared by every instance.
        /// </summary>
        public static bool startDelay;

        /// <summary>
        /// Milliseconds accumulated toward the current node's delayTime while auto-advance is
        /// armed.
        /// </summary>
        public float time;

        private string lastAnimName;

        /// <summary>
        /// Tint applied to a character who is not speaking. LightRole raises the speaker to 0.5
        /// grey.
        /// </summary>
        private Color roleDimColor = new Color(0.25f, 0.25f, 0.25f, 0.5f);

        /// <summary>
        /// Every tween started for the current node, including null entries from ScaleBox and
        /// ScaleBubble when they skip the animation. Both ClearAllTweener and Update allow for the
        /// nulls.
        /// </summary>
        private List<Tween> tweener = new List<Tween>();

        private TranslationConfig font_ChooseBox;

        private TranslationConfig font_VoiceOver;

        private TranslationConfig font_BubbleBox;

        private TranslationConfig font_ChatDialog;

        private TranslationConfig font_ChatName;

        private TranslationConfig font_AsideTalk;

        /// <summary>
        /// Static input gate. RecursionNode sets it to true, and OnNextButton and Choice set it to
        /// false, so one press advances only one node and background and Next clicks are ignored
        /// while a choice is open.
        /// </summary>
        private static bool CanClickBackGround = true;

        private const float animTime = 0.6f;

        /// <summary>
        /// Maps each of Left, Center and Right to the role id standing there, with 0 meaning the
        /// slot is empty. Reset creates it and OverStory sets it back to null.
        /// </summary>
        private Dictionary<Enum_Story_Location, int> roleID;

        public bool IsEnter => _isEnter;

        /// <summary>
        /// Reverse lookup from a role id to the slot holding it, returning the first match or None
        /// when the id is absent. For id 0 it returns whichever empty slot enumerates first.
        /// </summary>
        private Enum_Story_Location RoldID(int roleid)
        {
            foreach (KeyValuePair<Enum_Story_Location, int> item in roleID)
            {
                if (item.Value == roleid)
                {
                    return item.Key;
                }
            }
            return Enum_Story_Location.None;
        }

        public void AddTweener(Tween tween)
        {
            tweener.Add(tween);
        }

        /// <summary>
        /// Kill with complete jumps each tween to its end, so completion callbacks fire. Count is
        /// read on every pass, so a tween added by one of those callbacks is also completed in this
        /// loop. For example, a finishing ScaleBox starts the typewriter, which is then completed
        /// as well, so the full line shows at once.
        /// </summary>
        private void ClearAllTweener()
        {
            for (int i = 0; i < tweener.Count; i++)
            {
                tweener[i]?.Kill(complete: true);
            }
            tweener.Clear();
        }

        /// <summary>
        /// Closes every role, window, text box, choice and bubble and hides the Next button and
        /// cursor. It also makes sure the three slots exist with id 0, which OverStory requires
        /// because it leaves roleID null.
        /// </summary>
        public void Reset(bool visible)
        {
            story.CloseRole();
            story.CloseCW();
            story.CloseSW();
            story.CloseRoleRegion();
            story.CloseTextBoxChild();
            story.CloseChoiceChild();
            story.CloseBubble();
            if (roleID == null)
            {
                roleID = new Dictionary<Enum_Story_Location, int>(3);
            }
            if (roleID.Count == 0)
            {
                roleID.Add(Enum_Story_Location.Left, 0);
                roleID.Add(Enum_Story_Location.Center, 0);
                roleID.Add(Enum_Story_Location.Right, 0);
            }
            story.NextButton.SetActive(value: false);
            if (story.Cursor.activeSelf)
            {
                story.Cursor.SetActive(value: false);
            }
            story.SetVisible(visible);
        }

        /// <summary>
        /// Runs every frame. It first applies the forced auto-advance, then the auto-advance timer,
        /// then shows the Next button.
        /// </summary>
        public override void Update()
        {
            base.Update();
            // When the user's guide node is 3 and the story UI is loaded and visible, every node
            // is forced to auto-advance after 2000 ms. This is reapplied each frame, so it
            // overrides the node's own settings.
            if (Singleton<UserManager>.Instance.GuideNode == 3 && UIBase<StoryUI>.Instance.IsLoad && UIBase<StoryUI>.Instance.IsVisible && currentNode != null)
            {
                currentNode.autoPlay = true;
                startDelay = true;
                currentNode.delayTime = 2000f;
            }
            if (currentNode != null && currentNode.autoPlay && startDelay)
            {
                // delayTime is in milliseconds, matching time. With the 1000 ms minimum from
                // DelayNode at 60 fps, about 60 frames of roughly 16.7 ms pass before the node
                // advances.
                if (time > currentNode.delayTime)
                {
                    // Clears the three narration texts right after moving on. The timer is then
                    // disarmed until the new node calls DelayNode.
                    Next(currentNode);
                    NoneText(string.Empty, story.DialogText, font_ChatDialog);
                    NoneText(string.Empty, story.AsideText, font_AsideTalk);
                    NoneText(string.Empty, story.VoiceText, font_VoiceOver);
                    startDelay = false;
                    time = 0f;
                }
                else
                {
                    time += Time.deltaTime * 1000f;
                }
            }
            // No tween recorded means nothing has been shown yet, so the Next button stays hidden.
            // This is also the case right after ClearAllTweener.
            if (tweener == null || tweener.Count == 0)
            {
                return;
            }
            // Waits until every recorded tween has finished or been killed before offering the
            // Next button. Null entries count as finished.
            for (int i = 0; i < tweener.Count; i++)
            {
                if (tweener[i] != null && tweener[i].IsPlaying())
                {
                    return;
                }
            }
            if (!story.NextButton.activeSelf)
            {
                story.NextButton.SetActive(value: true);
            }
        }

        /// <summary>
        /// Shows the UI, loads the six text style configs used for each text area, binds the
        /// background, Next, Skip and choice buttons, and makes linear easing the DOTween default.
        /// </summary>
        public override void Enter(IMediator m = null)
        {
            base.Enter(m);
            if (!story.IsVisible)
            {
                story.SetVisible(true);
            }
            font_ChooseBox = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012556);
            font_VoiceOver = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012547);
            font_BubbleBox = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012553);
            font_ChatDialog = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012546);
            font_ChatName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012544);
            font_AsideTalk = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012545);
            _isEnter = true;
            EventTriggerListener.Get(story.ClickButton).onClick = OnClickBackground;
            EventTriggerListener.Get(story.NextButton).onClick = OnNextButton;
            EventTriggerListener.Get(story.SkipButton).onClick = OnClickSkipButton;
            for (int i = 0; i < story.Choice.transform.childCount; i++)
            {
                // Every child of the Choice container gets the same handler. OnClickChoiceButton
                // tells the children apart by their GameObject name.
                EventTriggerListener.Get(story.Choice.transform.GetChild(i).gameObject).onClick = OnClickChoiceButton;
            }
            DOTween.defaultEaseType = Ease.Linear;
        }

        /// <summary>
        /// Unbinds the background, skip and choice handlers, and unloads every texture in
        /// _textureList, which is then emptied. The story UI is unloaded only if it is loaded.
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            _isEnter = false;
            EventTriggerListener.Get(story.ClickButton).onClick = null;
            EventTriggerListener.Get(story.SkipButton).onClick = null;
            for (int i = 0; i < story.Choice.transform.childCount; i++)
            {
                EventTriggerListener.Get(story.Choice.transform.GetChild(i).gameObject).onClick = null;
            }
            for (int j = 0; j < _textureList.Count; j++)
            {
                Summoner.AssetManager.UnloadTexture(_textureList[j]);
            }
            _textureList.Clear();
            if (story.IsLoad)
            {
                story.UnLoad();
            }
        }

        /// <summary>
        /// A background tap completes all running tweens, so text and animations jump to their end.
        /// Taps are ignored on auto-play nodes.
        /// </summary>
        private void OnClickBackground(PointerEventData eventData)
        {
            if (CanClickBackGround && !currentNode.autoPlay)
            {
                CanClickBackGround = false;
                ClearAllTweener();
                // On a Choice node the gate stays closed, so only a choice button can advance the
                // story.
                if (currentNode.type == Enum_Story_Type.Choice)
                {
                    return;
                }
                if (!story.NextButton.activeSelf)
                {
                    story.NextButton.SetActive(value: true);
                }
                CanClickBackGround = true;
            }
        }

        /// <summary>
        /// Closes the gate before advancing. RecursionNode reopens it for the next node, but a
        /// story that ends here leaves it closed until the next story starts.
        /// </summary>
        private void OnNextButton(PointerEventData eventData)
        {
            if (CanClickBackGround)
            {
                CanClickBackGround = false;
                Next(currentNode);
            }
        }

        /// <summary>
        /// Ends the story at once and then runs the current node's cleanup.
        /// </summary>
        private void OnClickSkipButton(PointerEventData eventData)
        {
            OverStory();
            if (clickBGCallBack != null)
            {
                clickBGCallBack();
                clickBGCallBack = null;
            }
        }

        /// <summary>
        /// The selected button's name must parse as an integer index into the choice node's
        /// children; a name such as "1" picks the second child. That child only supplies the label,
        /// and Next continues from its first child.
        /// </summary>
        private void OnClickChoiceButton(PointerEventData eventData)
        {
            story.CloseChoiceChild();
            int index = int.Parse(eventData.selectedObject.name);
            currentNode = (StoryNode)currentNode.childNodeList[index];
            Next(currentNode);
            story.CloseChoiceChild();
        }

        /// <summary>
        /// Shows one node. It sets the node as current and opens the gate, applies music only if
        /// the node has children, hides the parent's box when the type changes, and dispatches on
        /// the node type. An auto-play node then arms the timer.
        /// </summary>
        public void RecursionNode(NodeRoot rootNode)
        {
            CanClickBackGround = true;
            currentNode = (StoryNode)rootNode;
            if (currentNode.childNodeList != null && currentNode.childNodeList.Count > 0)
            {
                PlayAudio(currentNode);
            }
            CloseTextBox(currentNode);
            switch (currentNode.type)
            {
                case Enum_Story_Type.Dialog:
                    Dialog(currentNode);
                    break;
                case Enum_Story_Type.Aside:
                    Aside(currentNode);
                    break;
                case Enum_Story_Type.CutTo:
                    CutTo(currentNode);
                    break;
                case Enum_Story_Type.Choice:
                    Choice(currentNode);
                    break;
                case Enum_Story_Type.Bubble:
                    Bubble(currentNode);
                    break;
                case Enum_Story_Type.VoiceOver:
                    VoiceOver(currentNode);
                    break;
            }
            if (currentNode.autoPlay)
            {
                DelayNode(currentNode);
            }
        }

        /// <summary>
        /// Arms the Update timer and raises the node's delay to at least 1000 ms. For example, a
        /// delayTime of 300 becomes 1000, while 2500 stays 2500.
        /// </summary>
        public void DelayNode(StoryNode node)
        {
            startDelay = true;
            if (node.delayTime <= 1000f)
            {
                node.delayTime = 1000f;
            }
        }

        /// <summary>
        /// Advances past a node. It finishes all tweens and runs and drops the node's cleanup
        /// callback before showing anything new. A node with no children ends the story, and
        /// otherwise only the first child is followed.
        /// </summary>
        public void Next(StoryNode node)
        {
            if (story.Cursor.activeSelf)
            {
                story.Cursor.SetActive(value: false);
            }
            ClearAllTweener();
            if (clickBGCallBack != null)
            {
                clickBGCallBack();
                clickBGCallBack = null;
            }
            if (story.NextButton.activeSelf)
            {
                story.NextButton.SetActive(value: false);
            }
            // Drops the callback even when it was already null, so nothing registered for the old
            // node can run against the next one.
            clickBGCallBack = null;
            if (node.childNodeList == null || node.childNodeList.Count == 0)
            {
                OverStory();
            }
            else
            {
                RecursionNode(node.childNodeList[0]);
            }
        }

        /// <summary>
        /// Tears down all story visuals and hides the UI, forgets emoji instances, and unloads the
        /// plot picture of each role still standing in a slot. It then restores the music recorded
        /// by StoryManager or stops it, runs onCallBack in reverse order, and clears the current
        /// node.
        /// </summary>
        public void OverStory()
        {
            ClearAllTweener();
            story.CloseCW();
            story.CloseSW();
            story.CloseRole();
            story.CloseRoleRegion();
            story.CloseTextBoxChild();
            story.CloseChoiceChild();
            story.CloseBubble();
            story.SetVisible(false);
            story.lastEmoji = string.Empty;
            story.emojiList.Clear();
            if (roleID != null && roleID.Count != 0)
            {
                Dictionary<Enum_Story_Location, int>.Enumerator enumerator = roleID.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    KeyValuePair<Enum_Story_Location, int> current = enumerator.Current;
                    if (current.Value != 0)
                    {
                        Summoner.AssetManager.Unload(Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(enumerator.Current.Value).PlotPic, false);
                    }
                }
            }
            roleID.Clear();
            // After this, Reset must run again before any role handler uses roleID.
            roleID = null;
            if (!string.IsNullOrEmpty(StoryManager.Instance.curBGMName))
            {
                Singleton<AudioManager>.Instance.PlayMusic(StoryManager.Instance.curBGMName, 1f);
            }
            else
            {
                Singleton<AudioManager>.Instance.StopMusic();
            }
            if (onCallBack != null && onCallBack.Count != 0)
            {
                for (int index = onCallBack.Count - 1; index >= 0; index--)
                {
                    onCallBack[index]();
                }
            }
            onCallBack.Clear();
            currentNode = null;
        }

        /// <summary>
        /// Hides the black voice-over backdrop. The normal background stays shown only when
        /// backGround2 is empty. When backGround1 is set, it is loaded synchronously into the
        /// background image and recorded for unloading on Exit.
        /// </summary>
        private void SetBackGround(StoryNode node)
        {
            if (story.BlackGround.activeSelf)
            {
                story.BlackGround.SetActive(value: false);
            }
            if (string.IsNullOrEmpty(node.backGround2))
            {
                if (!story.BackGround.activeSelf)
                {
                    story.BackGround.SetActive(value: true);
                }
            }
            else if (story.BackGround.activeSelf)
            {
                story.BackGround.SetActive(value: false);
            }
            if (!string.IsNullOrEmpty(node.backGround1))
            {
                RawImage background = story.BackGround.GetComponent<RawImage>();
                if (!_textureList.Contains(node.backGround1))
                {
                    _textureList.Add(node.backGround1);
                }
                background.texture = Summoner.AssetManager.LoadTextureSync(node.backGround1);
            }
        }

        /// <summary>
        /// Opens the role region and sends the node to the animation set for its role type: Spine
        /// character, comm window or noise window.
        /// </summary>
        public void RoleHandle(StoryNode node)
        {
            story.OpenRoleRegion();
            switch (node.roleType)
            {
                case Enum_Story_Role.Normal:
                    RoleAnim(node);
                    break;
                case Enum_Story_Role.Window:
                    CWAnim(node);
                    break;
                case Enum_Story_Role.NoiseWindow:
                    SWAnim(node);
                    break;
            }
        }

        /// <summary>
        /// Swaps the Spine skeleton at the node's slot unless the role id is 0 or that same role
        /// already stands in that slot. In that case it keeps the current animation rather than
        /// reloading.
        /// </summary>
        public void ChangeRole(StoryNode node)
        {
            if (node.roleId == 0 || (roleID.ContainsValue(node.roleId) && RoldID(node.roleId) == node.location))
            {
                return;
            }
            SkeletonAnimation spine = story.GetRole(node.location).GetComponent<SkeletonAnimation>();
            ShipFigureConfig configData = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(node.roleId);
            Util.ChangeSkillSpineAni(spine, configData.PlotPic, configData.mvpFigure);
        }

        /// <summary>
        /// Loads the role's texture into both comm window images at the node's location. It skips
        /// this when the parent node has the same role type and role id, so the same window is not
        /// reloaded.
        /// </summary>
        public void ChangeCW(StoryNode node)
        {
            if (node.parent != null && node.roleType == ((StoryNode)node.parent).roleType && node.roleId == ((StoryNode)node.parent).roleId)
            {
                return;
            }
            ShipFigureConfig configData = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(node.roleId);
            RawImage cWFocus = story.GetCWFocus(node.location);
            if (!_textureList.Contains(configData.roleName))
            {
                _textureList.Add(configData.roleName);
            }
            cWFocus.texture = Summoner.AssetManager.LoadTextureSync(configData.roleName);
            RawImage cWAnamorphose = story.GetCWAnamorphose(node.location);
            cWAnamorphose.texture = Summoner.AssetManager.LoadTextureSync(configData.roleName);
        }

        /// <summary>
        /// Hides the parent node's text container only when this node's type differs. When two
        /// nodes of the same type follow each other, the box stays open, which lets ScaleBox skip
        /// its pop-in.
        /// </summary>
        public void CloseTextBox(StoryNode node)
        {
            if (node.parent == null)
            {
                return;
            }
            StoryNode storyNode = (StoryNode)node.parent;
            if (node.type == storyNode.type)
            {
                return;
            }
            switch (storyNode.type)
            {
                case Enum_Story_Type.None:
                    break;
                case Enum_Story_Type.Dialog:
                    if (story.Dialog.activeSelf)
                    {
                        story.Dialog.SetActive(value: false);
                    }
                    break;
                case Enum_Story_Type.Aside:
                    if (story.Aside.activeSelf)
                    {
                        story.Aside.SetActive(value: false);
                    }
                    break;
                case Enum_Story_Type.CutTo:
                    break;
                case Enum_Story_Type.Choice:
                    if (story.Choice.activeSelf)
                    {
                        story.Choice.SetActive(value: false);
                    }
                    break;
                case Enum_Story_Type.Bubble:
                    if (story.Bubble.activeSelf)
                    {
                        story.Bubble.SetActive(value: false);
                    }
                    break;
                case Enum_Story_Type.VoiceOver:
                    if (story.VoiceOver.activeSelf)
                    {
                        story.VoiceOver.SetActive(value: false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Pops the box in by animating its Y scale from 0 to its current scale over 0.3 s, and
        /// runs onComplete when done. If the parent has the same role and type, onComplete runs at
        /// once and a null tween is recorded.
        /// </summary>
        public void ScaleBox(StoryNode node, GameObject box, TweenCallback onComplete)
        {
            Tweener tween = null;
            if (node.parent == null)
            {
                tween = box.transform.DOScaleY(0f, 0.3f).From().OnComplete(onComplete);
            }
            else
            {
                StoryNode storyNode = (StoryNode)node.parent;
                if (storyNode.roleId != node.roleId || storyNode.type != node.type)
                {
                    tween = box.transform.DOScaleY(0f, 0.3f).From().OnComplete(onComplete);
                }
                else
                {
                    onComplete();
                }
            }
            AddTweener(tween);
        }

        /// <summary>
        /// Like ScaleBox but scales on all axes and compares location instead of role. The optional
        /// delay, 0.6 s for an appearing role, lets the character finish sliding in before the
        /// bubble pops.
        /// </summary>
        public void ScaleBubble(StoryNode node, GameObject Bubble, TweenCallback onComplete, float delay = 0f)
        {
            Tweener tween = null;
            if (node.parent == null)
            {
                tween = Bubble.transform.DOScale(0f, 0.3f).From().OnComplete(onComplete).SetDelay(delay);
            }
            else
            {
                StoryNode storyNode = (StoryNode)node.parent;
                if (storyNode.location != node.location || storyNode.type != node.type)
                {
                    tween = Bubble.transform.DOScale(0f, 0.3f).From().OnComplete(onComplete).SetDelay(delay);
                }
                else
                {
                    onComplete();
                }
            }
            AddTweener(tween);
        }

        /// <summary>
        /// Sets the background and animates the speaker. Then, unless this is a text-free appear or
        /// disappear step, it fills in the name, opens the dialog box and types the line once the
        /// box has popped in.
        /// </summary>
        public void Dialog(StoryNode node)
        {
            SetBackGround(node);
            RoleHandle(node);
            if ((node.animType == Enum_Story_RoleAnim.Disappear && node.textId == 0) || (node.animType == Enum_Story_RoleAnim.Appear && node.textId == 0))
            {
                return;
            }
            // The speaker name comes through two lookups: the role's figure config gives a
            // translation id, and that translation gives the text.
            string roleName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(node.roleId).shipName).text;
            string line = Singleton<DataCenter>.Instance.GetConfigData<PlotTextConfig>(node.textId).text;
            line = ((!string.IsNullOrEmpty(line)) ? line : string.Empty);
            // Turns the literal two-character sequence backslash-n stored in the text config into
            // real line breaks.
            line = line.Replace("\\n", "\n");
            NoneText(roleName, story.NameText, font_ChatName);
            if (!story.Dialog.activeSelf)
            {
                story.Dialog.SetActive(value: true);
            }
            clickBGCallBack = (Action)Delegate.Combine(clickBGCallBack, (Action)delegate
            {
                story.Dialog.SetActive(value: false);
                font_ChatName.SetText(story.NameText.GetComponent<Text>(), string.Empty);
                font_ChatDialog.SetText(story.DialogText.GetComponent<Text>(), string.Empty);
            });
            ScaleBox(node, story.Dialog, delegate
            {
                // Typing lasts 0.6 s per 8 characters. For example, a 40-character line types over
                // 40 × 0.6 / 8 = 3 s.
                NarratorText(line, story.DialogText, line.Length * 0.6f / 8f, font_ChatDialog);
            });
        }

        /// <summary>
        /// Shows narration text with the previous speaker dimmed. If the previous node was also
        /// narration, the box is already open, so typing starts at once with no pop-in.
        /// </summary>
        public void Aside(StoryNode node)
        {
            font_AsideTalk.SetText(story.AsideText.GetComponent<Text>(), string.Empty);
            SetBackGround(node);
            string line = Singleton<DataCenter>.Instance.GetConfigData<PlotTextConfig>(node.textId).text;
            line = line.Replace("\\n", "\n");
            BlackRole(node);
            if (!story.Aside.activeSelf)
            {
                story.Aside.SetActive(value: true);
            }
            clickBGCallBack = (Action)Delegate.Combine(clickBGCallBack, (Action)delegate
            {
                story.Aside.SetActive(value: false);
                font_AsideTalk.SetText(story.AsideText.GetComponent<Text>(), string.Empty);
            });
            if (node.parent != null && ((StoryNode)node.parent).type == Enum_Story_Type.Aside)
            {
                NarratorText(line, story.AsideText, line.Length * 0.6f / 8f, font_AsideTalk);
            }
            else
            {
                ScaleBox(node, story.Aside, delegate
                {
                    NarratorText(line, story.AsideText, line.Length * 0.6f / 8f, font_AsideTalk);
                });
            }
        }

        /// <summary>
        /// Scene cut on one 1.2 s sequence. The curtain fades to black over 0.6 s, the background
        /// is swapped and every role, window and text part is closed at the black point, and then
        /// the curtain fades back to clear over 0.6 s.
        /// </summary>
        public void CutTo(StoryNode node)
        {
            Sequence tween = DOTween.Sequence();
            Tweener tweener = story.Curtain.GetComponent<Image>().DOColor(Color.black, 0.6f).OnComplete(delegate
            {
                SetBackGround(node);
                story.CloseSW();
                story.CloseCW();
                story.CloseRole();
                story.CloseBubble();
                story.CloseChoiceChild();
                story.CloseRoleRegion();
                story.CloseTextBoxChild();
            });
            Tweener t = story.Curtain.GetComponent<Image>().DOColor(Color.clear, 0.6f);
            tween.Append(tweener);
            tween.Append(t);
            AddTweener(tween);
        }

        /// <summary>
        /// Lists the choice node's children as buttons. Child i fills button i, so the Choice
        /// container needs at least as many children as the node. Each button fades in from clear,
        /// staggered by 0.075 s, so the third button (i = 2) starts at 0.15 s.
        /// </summary>
        public void Choice(StoryNode node)
        {
            CanClickBackGround = false;
            SetBackGround(node);
            BlackRole(node);
            // Completes leftover tweens first, so only the button fades count toward the
            // Next-button check in Update.
            ClearAllTweener();
            if (!story.Choice.activeSelf)
            {
                story.Choice.SetActive(value: true);
            }
            int count = node.childNodeList.Count;
            for (int i = 0; i < count; i++)
            {
                string label = Singleton<DataCenter>.Instance.GetConfigData<PlotTextConfig>(((StoryNode)node.childNodeList[i]).textId).text;
                Transform child = story.Choice.transform.GetChild(i);
                font_ChooseBox.SetText(child.GetComponentInChildren<Text>(true), label);
                Image image = child.gameObject.GetComponent<Image>();
                image.color = Color.clear;
                child.gameObject.SetActive(value: true);
                Tweener tweener = image.DOColor(Color.white, 0.3f).SetDelay(i * 0.075f);
                AddTweener(tweener);
            }
        }

        /// <summary>
        /// Shows a speech bubble at the node's location. The text goes into the bubble's second
        /// child, and both its parent and the Bubble root are activated before the bubble pops in
        /// and types.
        /// </summary>
        public void Bubble(StoryNode node)
        {
            SetBackGround(node);
            RoleHandle(node);
            string line = Singleton<DataCenter>.Instance.GetConfigData<PlotTextConfig>(node.textId).text;
            line = line.Replace("\\n", "\n");
            GameObject bubbleParent = story.GetBubble(node.location).transform.parent.gameObject;
            if (!story.Bubble.activeSelf)
            {
                story.Bubble.SetActive(value: true);
            }
            if (!bubbleParent.activeSelf)
            {
                bubbleParent.SetActive(value: true);
            }
            if (!story.GetBubble(node.location).activeSelf)
            {
                story.GetBubble(node.location).SetActive(value: true);
            }
            clickBGCallBack = (Action)Delegate.Combine(clickBGCallBack, (Action)delegate
            {
                font_BubbleBox.SetText(story.GetBubble(node.location).transform.GetChild(1).GetComponent<Text>(), string.Empty);
                story.GetBubble(node.location).SetActive(value: false);
                story.CloseBubble();
            });
            float delay = 0f;
            if (node.animType == Enum_Story_RoleAnim.Appear)
            {
                delay = 0.6f;
            }
            ScaleBubble(node, bubbleParent, delegate
            {
                NarratorText(line, story.GetBubble(node.location).transform.GetChild(1).gameObject, line.Length * 0.6f / 8f, font_BubbleBox);
            }, delay);
        }

        /// <summary>
        /// Full-screen voice-over. It swaps the background for the black backdrop and types at half
        /// the usual speed: a 40-character line takes 40 × 0.6 / 4 = 6 s.
        /// </summary>
        public void VoiceOver(StoryNode node)
        {
            font_VoiceOver.SetText(story.VoiceText.GetComponent<Text>(), string.Empty);
            if (story.BackGround.activeSelf)
            {
                story.BackGround.SetActive(value: false);
            }
            if (!story.BlackGround.activeSelf)
            {
                story.BlackGround.SetActive(value: true);
            }
            if (!story.VoiceOver.activeSelf)
            {
                story.VoiceOver.SetActive(value: true);
            }
            string line = Singleton<DataCenter>.Instance.GetConfigData<PlotTextConfig>(node.textId).text;
            line = line.Replace("\\n", "\n");
            clickBGCallBack = (Action)Delegate.Combine(clickBGCallBack, (Action)delegate
            {
                story.VoiceOver.SetActive(value: false);
            });
            NarratorText(line, story.VoiceText, line.Length * 0.6f / 4f, font_VoiceOver);
        }

        /// <summary>
        /// Loads the right skeleton first, then runs the movement chosen by animType.
        /// </summary>
        public void RoleAnim(StoryNode node)
        {
            ChangeRole(node);
            switch (node.animType)
            {
                case Enum_Story_RoleAnim.None:
                    RoleNone(node);
                    break;
                case Enum_Story_RoleAnim.Appear:
                    RoleAppear(node);
                    break;
                case Enum_Story_RoleAnim.Disappear:
                    RoleDisappear(node);
                    break;
                case Enum_Story_RoleAnim.Move:
                    RoleMove(node);
                    break;
                case Enum_Story_RoleAnim.Jump:
                    RoleJump(node);
                    break;
                case Enum_Story_RoleAnim.Rock:
                    RoleRock(node);
                    break;
            }
        }

        /// <summary>
        /// Records the role in its slot without moving it, dims the previous speaker, shows the
        /// emoji and brightens this speaker. An unknown location only logs a warning.
        /// </summary>
        public void RoleNone(StoryNode node)
        {
            if (roleID.ContainsKey(node.location))
            {
                roleID[node.location] = node.roleId;
            }
            else
            {
                UDebug.LogWarning("位置错误！");
            }
            BlackRole(node);
            CreateEmoji(node);
            LightRole(node);
        }

        /// <summary>
        /// Brightens the speaker and draws it above dimmed roles (order 11 against 10) with a 0.6 s
        /// tint tween. Nothing happens if the parent node had the same role, since that role is
        /// already lit.
        /// </summary>
        public void LightRole(StoryNode node)
        {
            if (node.parent != null && node.roleId == ((StoryNode)node.parent).roleId)
            {
                return;
            }
            GameObject role = story.GetRole(node.location);
            Material material = role.GetComponent<MeshRenderer>().materials[0];
            material.color = roleDimColor;
            role.GetComponent<MeshRenderer>().sortingOrder = 11;
            Tweener tween = material.DOColor(new Color(0.5f, 0.5f, 0.5f, 0.5f), "_TintColor", 0.6f);
            AddTweener(tween);
        }

        /// <summary>
        /// Dims the parent node's character when the speaker changes slot. It returns when there is
        /// no parent, when the parent's location is the enum's zero value, or when the slot is
        /// unchanged, and it only dims a character that is active.
        /// </summary>
        public void BlackRole(StoryNode node)
        {
            if (node.parent == null || ((StoryNode)node.parent).location == 0 || node.location == ((StoryNode)node.parent).location)
            {
                return;
            }
            GameObject role = story.GetRole(((StoryNode)node.parent).location);
            if (role.activeSelf)
            {
                Material material = role.GetComponent<MeshRenderer>().materials[0];
                role.GetComponent<MeshRenderer>().sortingOrder = 10;
                Tweener tween = material.DOColor(roleDimColor, "_TintColor", 0.6f);
                AddTweener(tween);
            }
        }

        /// <summary>
        /// Activates the slot's character and slides it in over 0.6 s: from 120 units left for Left
        /// and from 120 right for Right. Center appears in place. The slot then records the role
        /// id.
        /// </summary>
        public void RoleAppear(StoryNode node)
        {
            BlackRole(node);
            GameObject role = story.GetRole(node.location);
            role.SetActive(value: true);
            LightRole(node);
            CreateEmoji(node);
            Material material = role.GetComponent<MeshRenderer>().materials[0];
            material.SetColor("_TintColor", roleDimColor);
            Tweener tweener = null;
            switch (node.location)
            {
                case Enum_Story_Location.Left:
                    tweener = role.transform.DOLocalMoveX(-120f, 0.6f).From();
                    break;
                case Enum_Story_Location.Right:
                    tweener = role.transform.DOLocalMoveX(120f, 0.6f).From();
                    break;
            }
            if (tweener != null)
            {
                AddTweener(tweener);
            }
            if (roleID.ContainsKey(node.location))
            {
                roleID[node.location] = node.roleId;
            }
            else
            {
                UDebug.LogWarning("位置错误！");
            }
        }

        /// <summary>
        /// Slides the character 120 units out (left for Left, right for Center and Right) and
        /// deactivates it when the slide ends. The slot is marked empty at once.
        /// </summary>
        public void RoleDisappear(StoryNode node)
        {
            GameObject role = story.GetRole(node.location);
            Tweener tween = null;
            BlackRole(node);
            switch (node.location)
            {
                case Enum_Story_Location.Left:
                    tween = role.transform.DOLocalMoveX(-120f, 0.6f);
                    break;
                case Enum_Story_Location.Center:
                    tween = role.transform.DOLocalMoveX(120f, 0.6f);
                    break;
                case Enum_Story_Location.Right:
                    tween = role.transform.DOLocalMoveX(120f, 0.6f);
                    break;
            }
            tween.OnComplete(delegate
            {
                role.SetActive(value: false);
            });
            AddTweener(tween);
            roleID[node.location] = 0;
        }

        /// <summary>
        /// Moves a role already on screen to a new slot. The target slot object is placed where the
        /// old one was, shown at full tint and slid to local X 0, and the old slot is hidden and
        /// dimmed. The id then moves from the old slot to the new one in roleID.
        /// </summary>
        public void RoleMove(StoryNode node)
        {
            CreateEmoji(node);
            GameObject role = story.GetRole(node.location);
            Enum_Story_Location location = RoldID(node.roleId);
            GameObject role2 = story.GetRole(location);
            role.transform.position = role2.transform.position;
            role.GetComponent<MeshRenderer>().materials[0].color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            role.SetActive(value: true);
            role2.SetActive(value: false);
            role2.GetComponent<MeshRenderer>().materials[0].color = roleDimColor;
            Tweener tween = role.transform.DOLocalMoveX(0f, 0.6f);
            roleID[location] = 0;
            if (roleID.ContainsKey(node.location))
            {
                roleID[node.location] = node.roleId;
            }
            else
            {
                UDebug.LogWarning("位置错误！");
            }
            AddTweener(tween);
        }

        /// <summary>
        /// Hops the character's parent in world Y over three chained legs: to 1 in 0.1 s, to 4 in
        /// 0.2 s, then to 2 in 0.1 s. Only the first leg is put in the tween list.
        /// </summary>
        public void RoleJump(StoryNode node)
        {
            GameObject role = story.GetRole(node.location);
            BlackRole(node);
            float uptime = 0.1f;
            float downtime = 0.2f;
            LightRole(node);
            CreateEmoji(node);
            Tweener tween = role.transform.parent.DOMoveY(1f, uptime).OnComplete(delegate
            {
                role.transform.parent.DOMoveY(4f, downtime).OnComplete(delegate
                {
                    role.transform.parent.DOMoveY(2f, uptime);
                });
            });
            if (roleID.ContainsKey(node.location))
            {
                roleID[node.location] = node.roleId;
            }
            else
            {
                UDebug.LogWarning("位置错误！");
            }
            AddTweener(tween);
        }

        /// <summary>
        /// Shakes the character horizontally only, with strength 40 on X, 30 vibrations over 0.5 s
        /// and zero randomness.
        /// </summary>
        public void RoleRock(StoryNode node)
        {
            GameObject role = story.GetRole(node.location);
            BlackRole(node);
            int vibrato = 30;
            Vector2 strength = new Vector2(40f, 0f);
            float duration = 0.5f;
            LightRole(node);
            CreateEmoji(node);
            Tweener tween = role.transform.DOShakePosition(duration, strength, vibrato, 0f);
            if (roleID.ContainsKey(node.location))
            {
                roleID[node.location] = node.roleId;
            }
            else
            {
                UDebug.LogWarning("位置错误！");
            }
            AddTweener(tween);
        }

        /// <summary>
        /// Hides the last emoji shown, then attaches this node's emoji to the character at its bone
        /// offset. Each emoji kind is loaded from the pool once, as the prefab named "FX_bq_" plus
        /// the lowercased enum name, and is reused afterward. A None emoji only hides the previous
        /// one.
        /// </summary>
        private void CreateEmoji(StoryNode node)
        {
            if (story.emojiList.Count != 0 && !string.IsNullOrEmpty(story.lastEmoji))
            {
                story.emojiList[story.lastEmoji].SetActive(value: false);
            }
            if (node.emoji != Enum_Story_Emoji.None)
            {
                GameObject role = story.GetRole(node.location);
                if (!story.emojiList.ContainsKey(node.emoji.ToString()))
                {
                    story.emojiList.Add(node.emoji.ToString(), Summoner.AssetManager.LoadGameObjectPooledSync("FX_bq_" + node.emoji.ToString().ToLower(), true));
                }
                story.emojiList[node.emoji.ToString()].transform.SetParent(role.transform);
                story.emojiList[node.emoji.ToString()].transform.localScale = Vector3.one;
                story.emojiList[node.emoji.ToString()].transform.localPosition = Vector3.zero;
                story.emojiList[node.emoji.ToString()].transform.position += story.GetRoleBone(node.location);
                if (!story.emojiList[node.emoji.ToString()].activeSelf)
                {
                    story.emojiList[node.emoji.ToString()].SetActive(value: true);
                }
                story.lastEmoji = node.emoji.ToString();
            }
        }

        /// <summary>
        /// Sets the comm window texture, then runs its animation. Move, Jump and Rock have no
        /// effect on windows.
        /// </summary>
        public void CWAnim(StoryNode node)
        {
            ChangeCW(node);
            switch (node.animType)
            {
                case Enum_Story_RoleAnim.None:
                    CWNone(node);
                    break;
                case Enum_Story_RoleAnim.Appear:
                    CWAppear(node);
                    break;
                case Enum_Story_RoleAnim.Disappear:
                    CWDisappear(node);
                    break;
                case Enum_Story_RoleAnim.Move:
                    break;
                case Enum_Story_RoleAnim.Jump:
                    break;
                case Enum_Story_RoleAnim.Rock:
                    break;
            }
        }

        /// <summary>
        /// Shows the comm window already opened, with no open animation: the clip time is set to
        /// 1500 before activation and its particles are stopped. A snow window at the same location
        /// is hidden, so each location shows one window kind. An already visible window is left as
        /// it is.
        /// </summary>
        public void CWNone(StoryNode node)
        {
            BlackRole(node);
            GameObject communicationWindow = story.GetCommunicationWindow(node.location);
            if (communicationWindow.activeSelf)
            {
                return;
            }
            Animation anim = communicationWindow.transform.GetChild(0).GetChild(0).GetComponent<Animation>();
            anim["fankui3_group_new"].time = 1500f;
            communicationWindow.SetActive(value: true);
            communicationWindow.transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().Stop();
            GameObject snowWindow = story.GetSnowWindow(node.location);
            if (snowWindow.activeSelf)
            {
                snowWindow.SetActive(value: false);
            }
        }

        /// <summary>
        /// Activates the comm window and plays its open clip forward from the start.
        /// </summary>
        public void CWAppear(StoryNode node)
        {
            BlackRole(node);
            GameObject communicationWindow = story.GetCommunicationWindow(node.location);
            communicationWindow.SetActive(value: true);
            Animation anim = communicationWindow.transform.GetChild(0).GetChild(0).GetComponent<Animation>();
            anim["fankui3_group_new"].speed = 1f;
            anim.Play("fankui3_group_new");
        }

        /// <summary>
        /// Plays the open clip backwards from its end. The window is deactivated only by the node's
        /// cleanup callback, when the story advances.
        /// </summary>
        public void CWDisappear(StoryNode node)
        {
            BlackRole(node);
            GameObject cw = story.GetCommunicationWindow(node.location);
            Animation anim = cw.transform.GetChild(0).GetChild(0).GetComponent<Animation>();
            anim["fankui3_group_new"].speed = -1f;
            anim["fankui3_group_new"].time = anim["fankui3_group_new"].length;
            anim.Play("fankui3_group_new");
            clickBGCallBack = (Action)Delegate.Combine(clickBGCallBack, (Action)delegate
            {
                cw.SetActive(value: false);
            });
        }

        /// <summary>
        /// Same dispatch as CWAnim for the noise window, but with no texture swap first.
        /// </summary>
        public void SWAnim(StoryNode node)
        {
            switch (node.animType)
            {
                case Enum_Story_RoleAnim.None:
                    SWNone(node);
                    break;
                case Enum_Story_RoleAnim.Appear:
                    SWAppear(node);
                    break;
                case Enum_Story_RoleAnim.Disappear:
                    SWDisappear(node);
                    break;
                case Enum_Story_RoleAnim.Move:
                    break;
                case Enum_Story_RoleAnim.Jump:
                    break;
                case Enum_Story_RoleAnim.Rock:
                    break;
            }
        }

        /// <summary>
        /// Noise-window version of CWNone. The clip sits on the window's first child and the
        /// particles on its second, one level shallower than in the comm window. An open comm
        /// window at the location is hidden.
        /// </summary>
        public void SWNone(StoryNode node)
        {
            BlackRole(node);
            GameObject SW = story.GetSnowWindow(node.location);
            if (SW.activeSelf)
            {
                return;
            }
            Animation anim = SW.transform.GetChild(0).GetComponent<Animation>();
            anim["fankui3_group_new"].time = 1500f;
            SW.SetActive(value: true);
            SW.transform.GetChild(1).GetComponent<ParticleSystem>().Stop();
            GameObject communicationWindow = story.GetCommunicationWindow(node.location);
            if (communicationWindow.activeSelf)
            {
                communicationWindow.SetActive(value: false);
            }
        }

        public void SWAppear(StoryNode node)
        {
            BlackRole(node);
            GameObject SW = story.GetSnowWindow(node.location);
            SW.SetActive(value: true);
            Animation anim = SW.transform.GetChild(0).GetComponent<Animation>();
            anim["fankui3_group_new"].speed = 1f;
            anim.Play("fankui3_group_new");
        }

        /// <summary>
        /// Closes the noise window by playing its clip in reverse from the end. Deactivation is
        /// deferred to the cleanup callback that runs on Next.
        /// </summary>
        public void SWDisappear(StoryNode node)
        {
            BlackRole(node);
            GameObject sw = story.GetSnowWindow(node.location);
            Animation anim = sw.transform.GetChild(0).GetComponent<Animation>();
            anim["fankui3_group_new"].speed = -1f;
            anim["fankui3_group_new"].time = anim["fankui3_group_new"].length;
            anim.Play("fankui3_group_new");
            clickBGCallBack = (Action)Delegate.Combine(clickBGCallBack, (Action)delegate
            {
                sw.SetActive(value: false);
            });
        }

        /// <summary>
        /// Sets text instantly through the style config, with no typing effect.
        /// </summary>
        public void NoneText(string s, GameObject container, TranslationConfig font)
        {
            font.SetText(container.GetComponent<Text>(), s);
        }

        /// <summary>
        /// Clears the text, then types s over the given number of seconds at a constant rate. When
        /// typing ends, or is completed early by a click, it shows the continue cursor and runs the
        /// optional callback.
        /// </summary>
        public void NarratorText(string s, GameObject container, float time, TranslationConfig font, Action callback = null)
        {
            container.GetComponent<Text>().text = string.Empty;
            Tweener tween = font.DoText(container.GetComponent<Text>(), time, s).SetEase(Ease.Linear).OnComplete(delegate
            {
                if (!story.Cursor.activeSelf)
                {
                    story.Cursor.SetActive(value: true);
                }
                if (callback != null)
                {
                    callback();
                }
            });
            AddTweener(tween);
        }

        /// <summary>
        /// Applies the node's music instruction. Play with an empty name stops the music and logs a
        /// warning. ReplayInitBGM restores the music StoryManager recorded, or stops the music when
        /// none was recorded.
        /// </summary>
        private void PlayAudio(StoryNode node)
        {
            switch (node.bgmType)
            {
                case Enum_Story_BGM.Play:
                    if (!string.IsNullOrEmpty(node.BGM))
                    {
                        Singleton<AudioManager>.Instance.PlayMusic(node.BGM, 1f);
                    }
                    else
                    {
                        Debug.LogWarning("播放了一个空的音乐，停止音乐。");
                        Singleton<AudioManager>.Instance.StopMusic();
                    }
                    break;
                case Enum_Story_BGM.Pause:
                    Singleton<AudioManager>.Instance.PauseMusic();
                    break;
                case Enum_Story_BGM.Continue:
                    Singleton<AudioManager>.Instance.UnPauseMusic();
                    break;
                case Enum_Story_BGM.Stop:
                    Singleton<AudioManager>.Instance.StopMusic();
                    break;
                case Enum_Story_BGM.ReplayInitBGM:
                    if (!string.IsNullOrEmpty(StoryManager.Instance.curBGMName))
                    {
                        Singleton<AudioManager>.Instance.PlayMusic(StoryManager.Instance.curBGMName, 1f);
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.StopMusic();
                    }
                    break;
            }
        }
    }
}
