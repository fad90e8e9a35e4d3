/*
 * Supplies the battle screen's helper types along with two BattleUI members: a guide-stage check
 * and a helper that poses an Animation clip at a chosen time. Each wrapper class caches components
 * found under fixed child paths when it is constructed, so renaming or moving a child in the
 * prefab makes the lookup return null and the constructor throws. FirstPersonBlood reads its ship
 * in RefreshHP and RefreshBloodActive, so SetShip must run before RefreshHP, which dereferences
 * the ship directly. ShipBlood runs a small queue: AddPlayBuff stores icon names, and UpdateBuff
 * must be polled to release at most one icon every 0.7 s. Each released icon goes to a pooled
 * child image, and a coroutine hides that image again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Battle;
using Game.Config;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public partial class BattleUI : UIBase<BattleUI>
{

    /// <summary>
    /// True only when the guide is not skipped, GuideNode is below 31, miscellaneous config entry
    /// 42 exists with a non-empty Condition2List, and GuideNode lies inside the inclusive range
    /// from its first to its second value. For example, with [20, 25] a node of 22 gives true, and
    /// 26 gives false. The config is fetched again on every read.
    /// </summary>
    private bool IsCanFreezeRetreatUI
    {
        get
        {
            MiscellaneousConfig miscell = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(42);
            return  Setting.SkipGuide == false && 
                    Singleton<UserManager>.Instance.GuideNode < 31 &&
                    miscell != null &&
                    miscell.Condition2List.Count > 0 &&
                    Singleton<UserManager>.Instance.GuideNode >= miscell.Condition2List[0] == true &&
                    Singleton<UserManager>.Instance.GuideNode > miscell.Condition2List[1] == false;
        }
    }
    
    /// <summary>
    /// Poses a clip at a given time without leaving it playing. The work happens only while the
    /// object is active. Any i of 1 or more is replaced by the clip length, which gives the final
    /// pose. Smaller values are used as seconds, so 0.5 samples half a second in.
    /// </summary>
    public void ResetAnim(GameObject go,string anim,float i = 0f)
    {
        if (go.activeSelf)
        {
            if (i >= 1)
            {
                i = go.GetComponent<Animation>()[anim].length;
            }
            // Play makes the clip the current state so its time can be set. The enable-and-Sample
            // step writes that pose to the object at once. The object keeps the sampled pose after
            // Stop rewinds the state, and the component is re-enabled for later playback.
            go.GetComponent<Animation>().Play(anim);
            go.GetComponent<Animation>()[anim].time = i;
            go.GetComponent<Animation>().enabled = true;
            go.GetComponent<Animation>().Sample();
            go.GetComponent<Animation>().enabled = false;
            go.GetComponent<Animation>().Stop(anim);
            go.GetComponent<Animation>().enabled = true;
        }
    }

    /// <summary>
    /// Wraps one marker object and the Image on its child named "Image". Its status starts at
    /// notBorth, and other code is left to move it through the enum below.
    /// </summary>
    public class ShipTagDot
    {
        public GameObject TagDot;
        public Image img;
        public EnumShipAliveStatus status;

        public ShipTagDot(GameObject obj)
        {
            this.TagDot = obj;
            this.img = this.TagDot.transform.Find("Image").GetComponent<Image>();
            this.status = EnumShipAliveStatus.notBorth;
        }
    }

    /// <summary>
    /// The states a ShipTagDot can hold. The wrapper's constructor sets notBorth.
    /// </summary>
    public enum EnumShipAliveStatus
    {
        notBorth,
        isBorth,
        waitBorth,
        death
    }

    /// <summary>
    /// Caches every widget of one ship card. Lookups go through BattleUI's GetUIObject, so
    /// BattleUI.Instance must exist before a card is built. The card starts with no cardData, no
    /// model2Effect and isBorn false until other code assigns them.
    /// </summary>
    public class BattleShipCard
    {
        public GameObject CardObj;
        public GameObject FX_UI_Yazhi_01;
        public GameObject card_diban1;
        public Image ren;

        public Image choose;
        public Image skillIcon;
        public Image skillFillAmount;

        public GameObject fullskill_effect;
        public Text skillCD;

        public Image loading_zhezhao;
        public Image wofang_jianzhong;

        public GameObject Dead_item;
        public Image red_dead;
        public Image white_kuang;
        public GameObject suipian_group;

        public Animator ani;
        public GameObject time_count;
        public GameObject bullet;
        public GameObject oil;
        public Animation BuffJzz;
        public Animation Buff;

        public GameObject model2;
        public GameObject model2Effect;
        public Image img1;
        public Text skilldot;
        public Image iconBlood;

        public IUnitController cardData;
        public bool isBorn;
        
        public WarShipProfile profile;

        public GameObject passiveName;

        public BattleShipCard(Transform root, string i)
        {
            // The argument i is a path segment under root. Most widgets live under "i/card_group",
            // and a few are siblings of card_group.
            CardObj = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group");
            // The effect object is created and attached to the card as soon as the card is built,
            // not when it is first used.
            FX_UI_Yazhi_01 = BattleUITools.Instance.AddCardEffect(CardObj.transform);
            ren = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/ren").GetComponent<Image>();
            choose = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/choose").GetComponent<Image>();
            loading_zhezhao = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/loading_zhezhao")
                .GetComponent<Image>();
            wofang_jianzhong = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/wofang_jianzhong")
                .GetComponent<Image>();
            Dead_item = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/Dead_item");
            red_dead = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/Dead_item/red_dead")
                .GetComponent<Image>();
            white_kuang = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/Dead_item/white_kuang")
                .GetComponent<Image>();
            suipian_group = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/Dead_item/suipian_group");
            skillCD = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/time_count/skillCD")
                .GetComponent<Text>();
            skillIcon = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/skill/Image").GetComponent<Image>();
            skillFillAmount = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/skill/mask/img")
                .GetComponent<Image>();
            fullskill_effect = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/fullskill_effect");
            // The Animator sits on card_group itself, so card state animations drive all of its
            // children.
            ani = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group").GetComponent<Animator>();
            time_count = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/time_count");
            card_diban1 = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/card_diban1");
            bullet = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/resource/bullet");
            oil = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/resource/oil");
            // Buff and BuffJzz sit beside card_group, not inside it, so card_group's Animator does
            // not reach them.
            Buff = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/Buff").GetComponent<Animation>();
            BuffJzz = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/BuffJzz").GetComponent<Animation>();
            model2 = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/model2");
            img1 = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/model2/img1").GetComponent<Image>();
            skilldot = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/skilldot").GetComponent<Text>();
            iconBlood = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/card_group/blood/iconBlood")
                .GetComponent<Image>();

            // FX_beidong_01 is another sibling of card_group.
            passiveName = UIBase<BattleUI>.Instance.GetUIObject(root, i + "/FX_beidong_01").gameObject;
            cardData = null;
            model2Effect = null;
            isBorn = false;
        }
    }

    public enum BattleAirState
    {
        None,
        Battle,
        BattleAir,
        ArenaAia,
        RaidAir,
    }

    public class FirstPersonBlood
    {
        public GameObject root;
        public Image hpSlider;
        public Image icon;
        public GameObject hurt;

        public GameObject duihuakuang; // 第一人称视角台词框
        public Text text_chuji;

        public Text name;

        public WarShipProfile ship;

        /// <summary>
        /// Finds the bar, icon, hurt marker, speech bubble and name under root. It then sets the
        /// same normal colours that RefreshHP restores, and starts with no ship.
        /// </summary>
        public FirstPersonBlood(GameObject root)
        {
            this.root = root;
            this.hpSlider = root.transform.Find("blood/Image").GetComponent<Image>();
            this.icon = root.transform.Find("icon").GetComponent<Image>();
            this.hurt = root.transform.Find("hurt").gameObject;
            this.duihuakuang = root.transform.Find("duihuakuang").gameObject;
            this.text_chuji = root.transform.Find("duihuakuang/Text_chuji").GetComponent<Text>();
            this.name = root.transform.Find("name").GetComponent<Text>();

            icon.color = Color.white;
            hpSlider.color = new Color32(49, 233, 255, 255);
            hurt.SetActive(false);
            this.ship = null;
        }

        /// <summary>
        /// Binds a ship to the widget. It sets the small icon, writes the unit name through
        /// translation entry 11014070, applies the current health, shows the root, and renames the
        /// root to the ship's instance id.
        /// </summary>
        public void SetShip(WarShipProfile ship)
        {
            this.ship = ship;
            icon.sprite = BattleUITools.Instance.GetSmallIcon(ship);
            var warshipNameConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014070);
            warshipNameConfig.SetText(name, ship.UnitName);
            RefreshHP();
            this.root.gameObject.SetActive(true);
            this.root.name = ship.InstanceId.ToString();
        }

        /// <summary>
        /// With no ship, the bar is hidden. When the controller has a selected ship, the bar hides
        /// if that ship is this one and shows for any other ship. If there is no controller or no
        /// selection, visibility is left unchanged.
        /// </summary>
        public void RefreshBloodActive()
        {
            if (this.ship == null)
            {
                if (this.root.activeSelf)
                {
                    this.root.SetActive(false);
                }
            }
            else
            {
                if (BattleUI.Instance.controller != null)
                {
                    if (BattleUI.Instance.controller.SelectedShip != null &&
                        BattleUI.Instance.controller.SelectedShip.InstanceID == ship.InstanceId)
                    {
                        if (this.root.activeSelf)
                        {
                            this.root.SetActive(false);
                        }
                    }
                    else if (BattleUI.Instance.controller.SelectedShip != null &&
                             BattleUI.Instance.controller.SelectedShip.InstanceID != ship.InstanceId)
                    {
                        if (!this.root.activeSelf)
                        {
                            this.root.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the bar with CurrentHp/MaxHp and returns true only when that fraction is below
        /// 0.2. For example, 150/1000 gives 0.15: the bar turns red, the hurt marker shows, and the
        /// method returns true. 300/1000 gives 0.3 and returns false.
        /// </summary>
        public bool RefreshHP()
        {
            if ((float)ship.CurrentHp / ship.MaxHp >= 0.2f)
            {
                hpSlider.fillAmount = (float)ship.CurrentHp / ship.MaxHp;
                // In the healthy branch, normal colours are restored only while the hurt marker is
                // active. The marker itself is not switched off here.
                if (hurt.activeSelf)
                {
                    icon.color = Color.white;
                    hpSlider.color = new Color32(49, 233, 255, 255);
                }
                
            }
            else
            {
                hpSlider.fillAmount = (float)ship.CurrentHp / ship.MaxHp;
                var c = new Color32(193, 0, 36, 255);
                // The red bar colour and the hurt marker are applied only when the marker is off.
                // This prevents setting them again on every refresh while health stays low.
                if (!hurt.activeSelf)
                {
                    hpSlider.color = c;
                    hurt.SetActive(true);
                }
                // The icon also turns red once health reaches zero or less. Otherwise it keeps its
                // current colour.
                if (ship.CurrentHp <= 0)
                {
                    icon.color = c;
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// 给第一人称视角中头上框框里的台词显示的接口
        /// </summary>
        /// <param name="str">台词</param>
        /// <param name="time">持续时间</param>
        public void ShowLine(string str, int time)
        {
            // Turning the bubble off first means the SetActive(true) below re-enables it even
            // while an earlier line is still showing.
            if(duihuakuang.activeSelf)
                duihuakuang.SetActive(false);
            
            text_chuji.text = str;
            duihuakuang.SetActive(true);
            
            // The zero-length tweens are used only as timers. After time/2 the close animation
            // plays, and after a further time/2 the bubble hides.
            duihuakuang.transform.DOScaleX(1, 0f).SetDelay(time / 2f)
                .OnComplete(() =>
                {
                    // This runs halfway through the display time. For time 4, the close animation
                    // starts at 2 s and the bubble hides at 4 s.
                    CommonFunction.PlayStartOrBackAnimation(duihuakuang.GetComponent<Animation>(),"Battle_HanHua",true);
                    duihuakuang.transform.DOScaleX(1, 0f).SetDelay(time / 2f)
                        .OnComplete(() =>
                        {
                            duihuakuang.SetActive(false);
                        });
                });
        }
        
    }


    /// <summary>
    /// Holds two bar layouts under one root: shipblood for ships and buildingblood, which has a
    /// slider. It also manages the queue of floating buff icons shown above the ship bar. isEnemy
    /// defaults to true, and isRetreateOrDead starts true until other code changes it.
    /// </summary>
    public class ShipBlood
    {
        public GameObject root;
        public GameObject shipblood;
        public GameObject buildingblood;
        public Image blood;

        public Image blood_build;

        public Blood2DEffect loseBloodEffect;
        public Image jinggao_icon;

        public Text name;
        public Text buildingName;
        public Text buildingLevel;
        public Image name_diban;
        public Text airplane_number;
        public Image icon_touxiang;
        public Image icon_touxiang_bg;
        public Text Text_TAR;
        public Text Text_NAME;
        public Transform skillBuffIconGroup;

        public Slider slider;
        public bool isEnemy = true;

        public bool isRetreateOrDead;
        public Transform converageTip;
        
        //显示buff情况
        public Transform buff_Root;//buff根节点
        public GameObject Img_Buff;//生成的模板
        public Text buff_Debug;
        private List<string> buffList = new List<string>();
        private float lastUpdateBuffTime = 0f;
        
        public ShipBlood(GameObject obj)
        {
            this.root = obj;
            this.shipblood = obj.transform.Find("shipblood").gameObject;
            this.buildingblood = obj.transform.Find("buildingblood").gameObject;
            this.blood = obj.transform.Find("shipblood/blood_di/blood").GetComponent<Image>();
            this.name_diban = obj.transform.Find("shipblood/blood_di/name_diban").GetComponent<Image>();
            this.loseBloodEffect = obj.transform.Find("LoseBloodEffect").GetComponent<Blood2DEffect>();
            this.jinggao_icon = obj.transform.Find("shipblood/jinggao_icon").GetComponent<Image>();
            this.name = obj.transform.Find("shipblood/message_group/name").GetComponent<Text>();
            this.airplane_number = obj.transform.Find("shipblood/message_group/airplane_number").GetComponent<Text>();
            this.icon_touxiang = obj.transform.Find("shipblood/message_group/icon_touxiang").GetComponent<Image>();
            this.icon_touxiang_bg = obj.transform.Find("shipblood/message_group/icon_touxiang_bg").GetComponent<Image>();
            this.Text_TAR = obj.transform.Find("shipblood/message_group/Text_TAR").GetComponent<Text>();
            this.Text_NAME = obj.transform.Find("shipblood/message_group/Text_TAR/Text_NAME").GetComponent<Text>();
            skillBuffIconGroup = obj.transform.Find("skillBuffIconGroup");

            /*
             *  兵力条对象
             */
            this.slider = obj.transform.Find("buildingblood/slider").GetComponent<Slider>();
            this.buildingName = obj.transform.Find("buildingblood/name").GetComponent<Text>();
            this.buildingLevel = obj.transform.Find("buildingblood/Lv").GetComponent<Text>();
            this.isRetreateOrDead = true;
            this.blood_build = obj.transform.Find("buildingblood/slider/Fill Area/Fill").GetComponent<Image>();
            this.converageTip = obj.transform.Find("shipblood/message_group/FX_jihuo_01");
            //Buff
            this.buff_Root = obj.transform.Find("shipblood/buff");
            this.Img_Buff = obj.transform.Find("shipblood/buff/situation").gameObject;
            // The BuffDebug text is optional. When the child is absent, buff_Debug stays null.
            if (obj.transform.Find("BuffDebug") != null)
            {
                this.buff_Debug = obj.transform.Find("BuffDebug").GetComponent<Text>();
            }
            //隐藏所有buff
            for (int i = 0; i < buff_Root.childCount; i++)
            {
                buff_Root.GetChild(i).gameObject.SetActive(false);
            }
            buffList.Clear();
        }
        
        /// <summary>
        /// 添加准备播放的Buff
        /// </summary>
        /// <param name="buff"></param>
        public void AddPlayBuff(BuffInfo buff)
        {
            // Skips buffs whose Icon2 is empty or the literal text "null". Duplicate names are
            // queued again, so each one gets its own pop-up.
            if (string.IsNullOrEmpty(buff.buff.Icon2) == false && buff.buff.Icon2 != "null")
            {
                buffList.Add(buff.buff.Icon2);
            }
        }
        
        //播放buff动态提示
        public void UpdateBuff()
        {
            //播放间隔
            if (Time.realtimeSinceStartup - lastUpdateBuffTime >= 0.7f)
            {
                // The timestamp moves forward even when the queue is empty. A newly added buff can
                // therefore wait up to 0.7 s before it shows.
                lastUpdateBuffTime = Time.realtimeSinceStartup;
                if (buffList.Count > 0)
                {
                    // Icons leave in the order AddPlayBuff queued them, first in, first out.
                    string buff = buffList[0];
                    buffList.RemoveAt(0);
                    PlayBuffAnimation(buff);
                }
            }
        }
        
        /// <summary>
        /// 播放buff动画
        /// </summary>
        private void PlayBuffAnimation(string buff)
        {
            //当前播放的Buff植
            GameObject buff_go = null;
            //寻找第一个非激活状态的对象
            for (int i = 0; i < buff_Root.childCount; i++)
            {
                // Any inactive child counts as free, including the template. An image becomes free
                // again once StopBuffAnimation hides it.
                GameObject go = buff_Root.GetChild(i).gameObject;
                if (go.activeSelf == false)
                {
                    buff_go = go;
                    break;
                }
            }
            //重新生成
            if (buff_go == null)
            {
                // A clone is made only when every child is busy. Clones stay under buff_Root and
                // are reused later rather than destroyed.
                buff_go = UnityEngine.Object.Instantiate(Img_Buff);
                buff_go.transform.SetParent(buff_Root.transform);
            }
            //强制转化到指定位置
            buff_go.transform.localPosition = Vector3.zero;
            buff_go.transform.localScale = Vector3.one;
            //确保图标在最后一层
            buff_go.transform.SetAsLastSibling();
            //设置buff图标
            buff_go.GetComponent<Image>().sprite =
                Summoner.AssetManager.FetchSpriteSync("SP_hurtUI", buff);
            //重新播放动画
            buff_go.SetActive(false);
            buff_go.SetActive(true);
            //自动隐藏
            Singleton<CoroutineManager>.Instance.StartCoroutine(StopBuffAnimation(buff_go));
        }

        /// <summary>
        /// 动画停止播放
        /// </summary>
        /// <returns></returns>
        private IEnumerator StopBuffAnimation(GameObject obj)
        {
            // WaitForSeconds uses scaled time, unlike the realtime throttle in UpdateBuff. With
            // timeScale at 0 the icon stays visible until time resumes.
            yield return new WaitForSeconds(1);
            // Unity's overloaded null check also catches an object that was destroyed during the
            // wait, such as when the bar is torn down.
            if (obj != null && !obj.Equals("null"))
            {
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Caches the parts of one deployment tip. The Animator sits on the root object, and every
    /// image and text widget is found under DC_diban, with the icon and edge pieces nested under
    /// DC_diban/ball.
    /// </summary>
    public class ShipTips
    {
        public GameObject corner;
        public Animator conrnerAni;
        public Image bg;
        public Image smooth_DC;
        public Text Text_dengchang;
        public Image outlight;
        public Text Text_name;
        public Text Text_jianzhong;
        public Image ball;
        public Image ball_white;
        public Image left_neibian2;
        public Image icon;
        public Image left_waibian2;
        public Image right_waibian2;
        public Image right_neibian2;
        public Image jiantou;
        public Image DClight;
        public Image right_neibian;
        public Image right_waibian;
        public Image left_neibian;
        public Image left_waibian;


        public ShipTips(GameObject obj)
        {
            this.corner = obj;
            this.conrnerAni = obj.GetComponent<Animator>();
            this.bg = obj.transform.Find("DC_diban/bg").GetComponent<Image>();
            this.smooth_DC = obj.transform.Find("DC_diban/smooth_DC").GetComponent<Image>();
            this.Text_dengchang = obj.transform.Find("DC_diban/Text_dengchang").GetComponent<Text>();
            this.outlight = obj.transform.Find("DC_diban/outlight").GetComponent<Image>();
            this.Text_name = obj.transform.Find("DC_diban/Text_name").GetComponent<Text>();
            this.Text_jianzhong = obj.transform.Find("DC_diban/Text_jianzhong").GetComponent<Text>();
            this.ball = obj.transform.Find("DC_diban/ball").GetComponent<Image>();
            this.ball_white = obj.transform.Find("DC_diban/ball/ball_white").GetComponent<Image>();
            this.left_neibian2 = obj.transform.Find("DC_diban/ball/left_neibian2").GetComponent<Image>();
            this.icon = obj.transform.Find("DC_diban/ball/icon").GetComponent<Image>();
            this.left_waibian2 = obj.transform.Find("DC_diban/ball/left_waibian2").GetComponent<Image>();
            this.right_waibian2 = obj.transform.Find("DC_diban/ball/right_waibian2").GetComponent<Image>();
            this.right_neibian2 = obj.transform.Find("DC_diban/ball/right_neibian2").GetComponent<Image>();
            this.jiantou = obj.transform.Find("DC_diban/ball/jiantou").GetComponent<Image>();
            this.DClight = obj.transform.Find("DC_diban/DClight").GetComponent<Image>();
            this.right_neibian = obj.transform.Find("DC_diban/right_neibian").GetComponent<Image>();
            this.right_waibian = obj.transform.Find("DC_diban/right_waibian").GetComponent<Image>();
            this.left_neibian = obj.transform.Find("DC_diban/left_neibian").GetComponent<Image>();
            this.left_waibian = obj.transform.Find("DC_diban/left_waibian").GetComponent<Image>();
        }
    }

    /// <summary>
    /// Pairs a flag with a callback. Both are plain fields and are set by whatever code builds the
    /// struct.
    /// </summary>
    public struct FirstPersonParam
    {
        public bool toFirstPerson;
        public Action callBack;
    }
}
