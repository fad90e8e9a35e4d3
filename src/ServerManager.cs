/*
 * Holds the game-server list parsed from a JSON array and picks a default server. GetDefultData
 * first looks up the ID saved under the PlayerPrefs key "ServerID". If that ID is not in the list,
 * it takes the first server whose status is New or Normal, then the first server of any status,
 * and returns null only when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ServerManager : Singleton<ServerManager>
{
    /// <summary>
    /// The numeric values match the JSON "status" field, which is cast directly; an unlisted number
    /// becomes an unnamed enum value rather than an error.
    /// </summary>
    public enum ServiceStatus
    {
        Unknown = 0,
        Normal = 1,
        Maintain = 2,
        Disable = 3,
        Keep = 4,
        Busy = 5,
        Full = 6,
        New = 7,
        Future = 8,
    }

    public class ServerData
    {
        public string Id;
        public string Ip;
        public long SubmitTime;
        public string Name;
        public ServiceStatus Status;
        public string Port;
        /// <summary>
        /// True only when the JSON "state" field parses to 1.
        /// </summary>
        public bool state;
    }

    #region ServerDataManager
    List<ServerData> serverDataList = new List<ServerData>();

    public List<ServerData> ServerDataList
    {
        get
        {
            return serverDataList;
        }
    }

    public void ClearServerList()
    {
        serverDataList.Clear();
    }

    /// <summary>
    /// The text is parsed before the clear, so text that ToObject cannot parse leaves the previous
    /// list intact. A missing field or a non-numeric value inside the loop stops the loop and
    /// leaves the list only partly rebuilt.
    /// </summary>
    public void SetServerList(string data_text)
    {
        JsonData data_json = JsonMapper.ToObject(data_text);
        serverDataList.Clear();
        foreach (JsonData json in data_json)
        {
            ServerData server_data = new ServerData();
            server_data.Id = json["serverId"].ToString();
            server_data.Ip = json["ip"].ToString();
            server_data.SubmitTime = long.Parse(json["startDate"].ToString());
            server_data.Name = json["name"].ToString();
            server_data.Status = (ServiceStatus)(int.Parse(json["status"].ToString()));
            server_data.Port = json["port"].ToString();
            server_data.state = (int.Parse(json["state"].ToString()) == 1) ? true : false;
            serverDataList.Add(server_data);
        }
    }

    /// <summary>
    /// Linear search that returns the first server with an equal ID, or null.
    /// </summary>
    ServerData GetServerDataByID(string id)
    {
        ServerData retData = null;
        for (int i = 0; i < serverDataList.Count; i++)
        {
            if (serverDataList[i].Id == id)
            {
                retData = serverDataList[i];
                break;
            }
        }
        return retData;
    }

    /// <summary>
    /// For statuses [Maintain, Busy, New, Normal] this returns the third entry; for [Maintain,
    /// Full] it falls back to the first; for an empty list it returns null.
    /// </summary>
    ServerData GetRecommendServerData()
    {
        ServerData retData = null;
        for (int i = 0; i < serverDataList.Count; i++)
        {
            if (serverDataList[i].Status == ServiceStatus.New || serverDataList[i].Status == ServiceStatus.Normal)
            {
                retData = serverDataList[i];
                break;
            }
        }
        if (retData == null && serverDataList.Count > 0)
        {
            retData = serverDataList[0];
        }
        return retData;
    }

    public ServerData GetDefultData()
    {
        ServerData retData = null;
        string id = PlayerPrefs.GetString("ServerID");
        retData = GetServerDataByID(id);
        if (retData == null)
        {
            retData = GetRecommendServerData();
        }
        return retData;
    }

    #endregion
}
