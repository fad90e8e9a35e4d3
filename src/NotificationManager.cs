/*
 * Schedules local notifications for timed game events when the app is paused, and clears them when
 * it resumes. Init must run first, because it fills the per-type message configs and the title,
 * and without them no event matches. On pause, TimeManager's events are matched to message types
 * the user has enabled in PlayerPrefs and collected as Noti entries. The entries are sorted and
 * thinned so that none falls within 120 of its predecessor, then sent with the shared title and
 * icon. The component is a lazily found or created singleton kept across scene loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Config;

public class NotificationManager : MonoBehaviour
{


#region  field

    private static NotificationManager _instance;

    public static NotificationManager Instance
    {
        get
        {

            // Uses an existing component in the scene first, and creates a new GameObject only
            // when none is found.
            if (_instance == null)
            {
                _instance = FindObjectOfType<NotificationManager>();

                if (_instance == null)
                {
                    _instance = new GameObject("NotificationManager").AddComponent<NotificationManager>();

                }

            }
            return _instance;
        }
    }
    private string title;
    private Dictionary<SendingTextConfig.SendingType, SendingTextConfig> pushConfig = new Dictionary<SendingTextConfig.SendingType, SendingTextConfig>();
    private Dictionary<SendingTextConfig.SendingType, bool> pushState = new Dictionary<SendingTextConfig.SendingType, bool>();
    private readonly string icon = "app_icon";
    private List<Noti> notiList = new List<Noti>();
#endregion

#region code
    /// <summary>
    /// Pausing schedules through the singleton, while resuming clears this component's list and all
    /// pending local notifications.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Debug.Log("开始推送!");
            Instance.StartNotification();
        }
        else
        {
            Debug.Log("清楚推送!");
            //推送
            ClearAllNotification();
        }
    }



    public void Init()
    {
        // Kept across scene loads so that the pause callback still fires after a scene change.
        DontDestroyOnLoad(Instance.gameObject);

        List<Game.Config.IConfig> configs = Game.Config.DataCenter.Instance.GetConfigList<SendingTextConfig>();
        for (int i = 0; i < configs.Count; i++)
        {
            SendingTextConfig config = (SendingTextConfig)configs[i];
            // A later config with the same SendType overwrites an earlier one.
            pushConfig[config.SendType] = config;
        }
        title = Game.Config.DataCenter.Instance.GetConfigData<TranslationConfig>(90007).text;
    }

    private void StartNotification()
    {


        if (TimeManager.Instance.EventList == null || TimeManager.Instance.EventList.Count == 0)
        {
            return;
        }

        pushState.Clear();
        // Settings are reread at each pause, so toggles changed since the last pause take effect.
        GetUserSetting(1);



        for (int i = 0; i < TimeManager.Instance.EventList.Count; i++)
        {
            ITimeEvent timeEvent = TimeManager.Instance.EventList[i];
            // Each event matches at most one branch. A branch applies only when a config exists
            // for its type and the user setting for that type is stored and true; types with no
            // stored setting are skipped.
            if (timeEvent is BuildingEvent && pushConfig.ContainsKey(SendingTextConfig.SendingType.building) &&
                pushState.ContainsKey(SendingTextConfig.SendingType.building) &&
                pushState[SendingTextConfig.SendingType.building])
            {


                AddNotification((timeEvent as BuildingEvent).Building.BuildTLeftime, pushConfig[SendingTextConfig.SendingType.building], ((BuildingEvent)timeEvent).Building.UnitName);


            }
            else if (timeEvent is BuildingUpgradeEvent && pushConfig.ContainsKey(SendingTextConfig.SendingType.portUpgrade) &&
                pushState.ContainsKey(SendingTextConfig.SendingType.portUpgrade) &&
                pushState[SendingTextConfig.SendingType.portUpgrade])
            {
                AddNotification((timeEvent as BuildingUpgradeEvent).Building.UpgradeLeftTime, pushConfig[SendingTextConfig.SendingType.portUpgrade], ((BuildingUpgradeEvent)timeEvent).Building.UnitName);


            }
            else if (timeEvent is CommissionEvent && pushConfig.ContainsKey(SendingTextConfig.SendingType.comission) &&
                pushState.ContainsKey(SendingTextConfig.SendingType.comission) &&
                pushState[SendingTextConfig.SendingType.comission])
            {
                // The formation id becomes the format argument, while the dock and research
                // branches below pass none.
                AddNotification((long)(timeEvent as CommissionEvent).formation.ExpeditionTime, pushConfig[SendingTextConfig.SendingType.comission], ((CommissionEvent)timeEvent).formation.FormationId.ToString());


            }
            else if (timeEvent is DockRepairEvent && pushConfig.ContainsKey(SendingTextConfig.SendingType.maintain) &&
                    pushState.ContainsKey(SendingTextConfig.SendingType.maintain) &&
                    pushState[SendingTextConfig.SendingType.maintain])
            {
                AddNotification((timeEvent as DockRepairEvent).ShipProfile.RepairTime, pushConfig[SendingTextConfig.SendingType.maintain]);

            }
            else if (timeEvent is DockBuildEvent && pushConfig.ContainsKey(SendingTextConfig.SendingType.newship) &&
                pushState.ContainsKey(SendingTextConfig.SendingType.newship) &&
                pushState[SendingTextConfig.SendingType.newship])
            {
                AddNotification((timeEvent as DockBuildEvent).ShipProfile.BuildTime, pushConfig[SendingTextConfig.SendingType.newship]);

            }
            else if (timeEvent is ResearchBuildEvent && pushConfig.ContainsKey(SendingTextConfig.SendingType.mountings) &&
                pushState.ContainsKey(SendingTextConfig.SendingType.mountings) &&
                pushState[SendingTextConfig.SendingType.mountings])
            {
                AddNotification((timeEvent as ResearchBuildEvent).Accessories.ProduceTime, pushConfig[SendingTextConfig.SendingType.mountings]);

            }
        }


        FilterNotification();

        //推送
        for (int i = 0; i < notiList.Count; i++)
        {
            Debug.Log("推送::" + ((SendingTextConfig.SendingType)notiList[i].config.id).ToString() + "_____" + notiList[i].time + "___" + string.Format(notiList[i].config.SendText, notiList[i].strs));
            Noti noti = notiList[i];
            // The config id serves as the notification id and the delay is scaled by 1000. The
            // text is SendText formatted with the event's arguments.
            LocalNotification.SendNotification(noti.config.id, notiList[i].time * 1000, title, string.Format(notiList[i].config.SendText, notiList[i].strs), new Color32(0xff, 0x44, 0x44, 255),
          true, true, true, icon);



        }
    }
    private void GetUserSetting(int key)
    {
        // Reads GamePush1, GamePush2 and so on until the first missing key, mapping each number to
        // the SendingType with that value. A gap hides every setting after it.
        while (PlayerPrefs.HasKey("GamePush" + key))
        {
            pushState[(SendingTextConfig.SendingType)key] = (PlayerPrefs.GetInt("GamePush" + key) == 1);
            key++;
        }
    }
    private void ClearAllNotification()
    {
        notiList.Clear();
        LocalNotification.ClearNotifications();
    }

    public void AddNotification(long time, SendingTextConfig config, params string[] args)
    {
        Noti noti = new Noti(time, config, args);
        notiList.Add(noti);
    }

    public void FilterNotification()
    {
        // Sorted by delay so that each entry can be compared with the next earlier one.
        notiList.Sort((a, b) =>
        {

            return a.time.CompareTo(b.time);
        });


        // Walks backwards and compares each entry with its original predecessor. Delays 100, 150,
        // 300 become 100, 300, and delays 100, 200, 300 become only 100.
        for (int i = notiList.Count - 1; i > 0; i--)
        {

            Noti noti = notiList[i];

            //过滤时间差为120s以下
            if (noti.time - notiList[i - 1].time < 120)
            {
                notiList.RemoveAt(i);
            }
        }
    }

    public void OnAction(string identifier)
    {
        Debug.Log("Got action " + identifier);
    }


#endregion
    /// <summary>
    /// One pending notification: its delay, message config and format arguments.
    /// </summary>
    public struct Noti
    {
        public long time;
        public SendingTextConfig config;
        public string[] strs;
        public Noti(long time, SendingTextConfig config, params string[] args)
        {
            this.time = time;
            this.config = config;
            strs = args;
        }
    }
}
