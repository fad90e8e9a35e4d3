/*
 * Holds a ship figure's display data: resource names, Spine placement, and text ids for tags and
 * for voice and artist credits. Four text properties turn their ids into translated text through
 * DataCenter on first read and cache the result. Their backing fields start as empty strings, so
 * the first read always does the lookup. SkillPathList splits the skill cartoon cell into bare
 * resource names once and caches the result.
 */
using System.Collections.Generic;
using Game.Config;
using LitJson;
using System;
using UnityEngine;

namespace Game.Config
{
    public class ShipFigureConfig : IConfig
    {
        public int id;
        public string des;
        
        public string iconMin;
        public string shipIcon;
        public string iconMax;
        
        public string modelMinIcon;     //造船界面模型小图矩阵
        public string modelMin;     //造船界面模型小图矩阵
        public string modelMax;     //造船界面模型大图矩阵

        public string skillCartoon;    //技能cartoon名称
        private List<string> skillPathList;    //技能动画的资源路径  配置没写路径，此处需截取
        
        public string shipPicture;

        /// <summary>
        /// tagTextint and planeTextint are translation ids read by tagText and planeText, not the
        /// text itself.
        /// </summary>
        public int tagTextint;      //船只标签文本
        
        public int planeTextint;    //船只标签文本

        public string paintEffect;    //涂装名称

        public int winText;    //胜场
        public int skillText;    //技能数量
        public int aircraftText;   //飞机数量
        public int kill;      //击沉总数
        public int strengthenText;    //强化改修
        public int gainText;    //收获经验
        public int remouldText;    //改修经验
        public int arrayText;   //改修消费
        public int overfulfilText;   //超额完成任务
        public int repairText;   //修复体力恢复

        public string roleName;    //模型角色Area分类

        public string qversionName;    //Qversion动画名称
        public string qversionHeadName;    //Qversion Head动画名称

        public string mvpFigure;    //MVP界面调入图
        public int cvNameint;       //配音员名称
        public int designerNameint;    //原画师名称
        public string skillFigure;    //技能界面立绘
        public string bossFigure;   //Boss模式立绘

        public float spineX;   //spine坐标X
        public float spineY;   //spine坐标Y
        public float scaleX;   //Spine缩放X
        public float scaleY;   //Spine缩放Y

        public int shipName;   //船名   用于生成船只的时候使用船只的名字
        
        public string PlotPic; //无船坞后宫形象图片取值参数

        /// <summary>
        /// Resolved from tagTextint. Emptiness is the cache test, so an empty translated text is
        /// looked up again on each read.
        /// </summary>
        public string tagText{
            get{
                if(string.IsNullOrEmpty(_tagText)){
                    _tagText = DataCenter.Instance.GetConfigData<TranslationConfig>(tagTextint).text;
                }
                return _tagText;
            }
        }

        /// <summary>
        /// Starts empty so that IsNullOrEmpty sends the first read to the translation lookup.
        /// </summary>
        private string _tagText = string.Empty;

        public string cvName{
            get{
                if(string.IsNullOrEmpty(_cvName)){
                    _cvName = DataCenter.Instance.GetConfigData<TranslationConfig>(cvNameint).text;
                }
                return _cvName;
            }
        }

        private string _cvName = string.Empty;

        public string designerName{
            get{
                if(string.IsNullOrEmpty(_designerName)){
                    _designerName = DataCenter.Instance.GetConfigData<TranslationConfig>(designerNameint).text;
                }
                return _designerName;
            }
        }

        private string _designerName = string.Empty;

        public string planeText{
            get
            {
                if(string.IsNullOrEmpty(_planeText)){
                    _planeText = DataCenter.Instance.GetConfigData<TranslationConfig>(planeTextint).text;
                }

                return _planeText;
            }
        }

        private string _planeText = string.Empty;

        /// <summary>
        /// Built once and cached even when empty. The literal text "null" in skillCartoon yields an
        /// empty list.
        /// </summary>
        public List<string> SkillPathList
        {
            get
            {
                if (null == skillPathList)
                {
                    skillPathList = new List<string>();
                    if (skillCartoon !="null"){
                        // Each comma piece has its quotes removed and keeps only the part after
                        // its last slash; for example a/b/fx1,fx2 gives fx1 and fx2.
                        string[] s = skillCartoon.Split(',');
                        for (int i = 0; i < s.Length; i++)
                        {
                            s[i] = s[i].Replace("\"", string.Empty);
                            if (s[i].Contains("/"))
                            {
                                skillPathList.Add(s[i].Substring(s[i].LastIndexOf("/") + 1));
                            }
                            else
                            {
                                skillPathList.Add(s[i]);
                            }
                        }
                    }
                }
                return skillPathList;
            }
        }
        
        public int Key
        {
            get
            {
                return this.id;
            }
        }
    }
}
