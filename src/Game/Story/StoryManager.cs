/*
 * Runs stories through one StoryController owned by an eagerly created singleton. ActionStory
 * remembers the playing music name, enters and resets the controller, and registers an optional
 * callback. It then loads the named asset, deserializes it into a NodeRoot tree and passes that
 * tree to the controller. Update forwards each frame to the controller.
 */
using System;
using UnityEngine;

namespace Game.Story
{
    public class StoryManager
    {
        #region  单例==========================================

        private static StoryManager _instance = new StoryManager();
        public static StoryManager Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Single controller shared by every story and every callback registration.
        /// </summary>
        StoryController story = new StoryController();
        public string curBGMName = string.Empty;

        public void ActionStory(string storyName, Action callBack = null)
        {
            Debug.Log("播放剧情:" + storyName);
            // Captured before the story starts and kept readable through curBGMName.
            curBGMName = Singleton<AudioManager>.Instance.GetCurMusicName();

            story.Enter();
            story.Reset(true);

            if (callBack != null)
            {
                story.onCallBack.Add(callBack);
            }

            ReadNode(storyName);
        }

        public void Load()
        {
            if (!story.IsEnter)
            {
                story.Enter();
            }
        }

        public void UnLoad()
        {
            if (story.IsEnter)
            {
                story.Exit();
            }
        }

        public void RegisterCallBack(Action callBack)
        {
            if (callBack != null)
            {
                story.onCallBack.Add(callBack);
            }
        }

        public void UnRegisterCallBack(Action callBack)
        {
            if (callBack != null)
            {
                // Removes only the first matching entry, so a callback added twice needs two
                // calls.
                for (int i = 0; i < story.onCallBack.Count; i++)
                {
                    if (story.onCallBack[i].Equals(callBack))
                    {
                        story.onCallBack.RemoveAt(i);
                        break;
                    }
                }
            }
        }


        public void Update()
        {
            story.Update();
        }

        public void ReadNode(string storyName)
        {
            NodeRoot root = AnalyzeNode(storyName);
            story.RecursionNode(root);
        }
        
        /// <summary>
        /// The asset is loaded synchronously by name; if the bytes deserialize to another type, the
        /// as cast yields null.
        /// </summary>
        private NodeRoot AnalyzeNode(string storyName)
        {
            var asset = Summoner.AssetManager.LoadTextAssetSync(storyName);

            NodeRoot root = BinaryUtil.FormatterBytesObject(asset.bytes) as NodeRoot;

            return root;
        }

    }
}
