/*
 * Decides whether a configured plot should start, and starts it. TriggerPlot first checks the
 * plot's closing conditions, then its trigger conditions, against the config from DataCenter;
 * PlayPlot runs only when the plot is not closed and the trigger check passes. The component name
 * passed in is kept in a field so the Place check can compare against it. Playing resets the time
 * scale, reports the plot id to the server, bumps the stored play count that later closing checks
 * read, and hands the id to StoryManager as a story name.
 */
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Story;
using Game.Config;
using NetProto;
using NetProto.Api;

namespace Game.Plot
{
    /// <summary>
    /// 剧情触发
    /// </summary>
    public class PlotTrigger
    {
        /// <summary>
        /// Values match the numeric entries of the config's TypeList; only Place (1) is handled.
        /// </summary>
        private enum EnumPlotTriggerType
        {
            Place = 1
        }

        /// <summary>
        /// Values match the numeric entries of ClosingTypeList; only PlayCount (1) is handled.
        /// </summary>
        private enum EnumPlotClosingType
        {
            PlayCount = 1
        }

        /// <summary>
        /// Created on the first Instance read and reused afterwards.
        /// </summary>
        private static PlotTrigger instance = null;
        public static PlotTrigger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlotTrigger();
                }

                return instance;
            }
        }

        /// <summary>
        /// Component name of the current TriggerPlot call. IsPlace reads it, so it is overwritten
        /// before each check and shared across the list overload's iterations.
        /// </summary>
        private string componentNameCache;

        public PlotTrigger()
        {
        }

        /// <summary>
        /// Returns true only when the plot is not closed and its trigger conditions pass, and in
        /// that case it has also been played. A missing config makes both IsClose and IsTrigger
        /// false, so nothing plays.
        /// </summary>
        public bool TriggerPlot(int plotId, string componentName = "")
        {
            componentNameCache = componentName;

            if (IsClose(plotId))
            {
                return false;
            }

            bool ret = IsTrigger(plotId);
            if (ret)
            {
                PlayPlot(plotId);
            }

            return ret;
        }

        /// <summary>
        /// Tries ids in order and stops at the first one that plays, so at most one plot starts per
        /// call; an empty list returns false. Example: for [5, 7, 9] where 7 triggers, 9 is never
        /// checked.
        /// </summary>
        public bool TriggerPlot(List<int> plotIdList, string componentName = "")
        {
            bool result = false;

            for (int i = 0; i < plotIdList.Count; i++)
            {
                int id = plotIdList[i];
                result = TriggerPlot(id, componentName);
                if (result)
                {
                    break;
                }
            }

            return result;
        }

        private void PlayPlot(int plotId)
        {
            //强制设置为1倍，等剧情播放完会变会原始值
            TimeManager.Instance.SetTimeScale();
            // The config is non-null here because IsTrigger only returns true after finding it.
            PlotTriggeredConfig config = Singleton<DataCenter>.Instance.GetConfigData<PlotTriggeredConfig>(plotId);
            plot_id netInfo = new plot_id();
            // The id is narrowed to ushort for the message, so it must lie in 0 to 65535 for the
            // server to receive the same value.
            netInfo.id = (ushort)config.id;
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.push_new_plot_req, netInfo);

            // Counted before the story starts; IsPlayCount compares this stored count on later
            // calls.
            Singleton<UserManager>.Instance.IncrementPlotInfo(plotId);
            // The story asset name is the config id as decimal text, e.g. id 12 loads the asset
            // named "12".
            StoryManager.Instance.ActionStory(config.id.ToString());
        }

        /// <summary>
        /// Walks TypeList and TriggerConditionList in parallel by index, skipping indexes past the
        /// shorter list. Because ret starts false, an empty TypeList never triggers. A type other
        /// than Place leaves ret unchanged, which on the first entry means false and an immediate
        /// stop.
        /// </summary>
        private bool IsTrigger(int plotId)
        {
            bool ret = false;

            PlotTriggeredConfig config = Singleton<DataCenter>.Instance.GetConfigData<PlotTriggeredConfig>(plotId);
            if (config != null)
            {
                List<int> typeList = config.TypeList;
                List<TriggerParameter> conditionList = config.TriggerConditionList;

                int count = typeList.Count;
                for (int i = 0; i < count; i++)
                {
                    if (i >= typeList.Count || i >= conditionList.Count)
                    {
                        continue;
                    }

                    int type = typeList[i];
                    TriggerParameter param = conditionList[i];
                    EnumPlotTriggerType enumType = (EnumPlotTriggerType)type;

                    switch (enumType)
                    {
                        case (EnumPlotTriggerType.Place):
                            ret = IsPlace(param);
                            break;
                    }

                    //全部条件满足才触发
                    if (!ret)
                    {
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Plain case-sensitive string equality with the cached component name.
        /// </summary>
        private bool IsPlace(TriggerParameter param)
        {
            if (componentNameCache.Equals(param.place))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes the same parallel walk as IsTrigger over the closing lists. The plot counts as
        /// closed only if the checked closing conditions hold; a missing config or an empty list
        /// means not closed.
        /// </summary>
        private bool IsClose(int plotId)
        {
            bool ret = false;

            PlotTriggeredConfig config = Singleton<DataCenter>.Instance.GetConfigData<PlotTriggeredConfig>(plotId);
            if (config != null)
            {
                List<int> typeList = config.ClosingTypeList;
                List<ClosingParameter> conditionList = config.ClosingConditionList;

                int count = typeList.Count;
                for (int i = 0; i < count; i++)
                {
                    if (i >= typeList.Count || i >= conditionList.Count)
                    {
                        continue;
                    }

                    int type = typeList[i];
                    ClosingParameter param = conditionList[i];
                    EnumPlotClosingType enumType = (EnumPlotClosingType)type;

                    switch (enumType)
                    {
                        case (EnumPlotClosingType.PlayCount):
                            ret = IsPlayCount(param, plotId);
                            break;
                    }

                    if (!ret)
                    {
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// No stored record counts as not yet played enough. Example: with param.count 2, a stored
        /// num of 1 gives false, and a num of 2 gives true, so the plot is closed.
        /// </summary>
        private bool IsPlayCount(ClosingParameter param, int plotId)
        {
            bool ret = true;

            plot_info info = Singleton<UserManager>.Instance.GetPlotInfo(plotId);
            if (info == null)
            {
                ret = false;
            }
            else
            {
                if (info.num < param.count)
                {
                    ret = false;
                }
            }

            return ret;
        }
    }
}
