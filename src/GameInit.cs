/*
 * Loads per-app server settings from an XML file in streaming assets, then asks the chosen server
 * for init data. A lazily created singleton runs Init as a coroutine, which fills a dictionary
 * keyed by bundle ID and then fires the callback given to Initiallze, whether or not the read
 * worked. GetCurrentServerInfo picks the entry for Application.identifier, falling back to the
 * "normal" entry. GetServerInitData(Action) builds a signed URL from that entry and sends it; the
 * response handler parses JSON into the stored init data and then fires the stored callback.
 * Initiallze must finish first, or no entry is found and the callback fires at once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Xml;
using Game.Http;
using LitJson;
using System.Text;

public class GameInit : MonoBehaviour {
	
	static private GameInit _instance;
	/// <summary>
	/// Keyed by each Server element's bundleID attribute; an absent attribute gives an empty-string
	/// key.
	/// </summary>
	private Dictionary<string, BaseServerInfo> base_server_infoes = new Dictionary<string, BaseServerInfo>();
	
	private System.Action initEndCallback;
	private System.Action getInitDataCallback;

    /// <summary>
    /// Stays null until a response parses, and keeps its last good value when a later parse fails.
    /// </summary>
    private BaseServerInitData server_init_data;

	static public GameInit Instance {
		
		get {
			
			// The first access creates a new GameObject carrying this component, and Awake then
			// keeps it across scene loads.
			if (_instance == null) {
				GameObject o = new GameObject ("GameInit");
				_instance = o.AddComponent<GameInit> ();
			}
			return GameInit._instance;
		}
	}
	
	public void Initiallze(Action callback) {
		this.initEndCallback = callback;
		StartCoroutine (Init ());
	}
	
	private IEnumerator Init() {

		string file_path = CommonFunction.GetStreamingAssetPath () + "/ServerManager.xml";
		WWW www = new WWW (file_path);
		yield return www;
		// On a failed read the dictionary is left as it was and the callback still runs, so
		// GetCurrentServerInfo may return null afterwards.
		if (www.isDone && string.IsNullOrEmpty (www.error)) {
			XmlDocument file_doc = new XmlDocument ();
			// A null resolver stops the parser from fetching external DTDs or entities.
			file_doc.XmlResolver = null;
			file_doc.LoadXml (www.text);
			GetServerManagerInfo (file_doc);
		} else {
			Debug.LogError ("!!!!!!!!!!!!!!!!!!!!!! Read server's info error!");
		}

		if (this.initEndCallback != null) {
			this.initEndCallback ();
		}
	}
	
	private void GetServerManagerInfo(XmlDocument xmlDoc) {
		base_server_infoes.Clear ();

		// The root element must be named ServerManger; if it is absent, SelectSingleNode returns
		// null and the next line throws.
		XmlNode xml_servergameInfo = xmlDoc.SelectSingleNode ("ServerManger");
		XmlNodeList xml_serverNodes = xml_servergameInfo.ChildNodes;

		foreach (XmlNode xn in xml_serverNodes) {
			if(xn.Name.CompareTo("Server") == 0)
			{
				BaseServerInfo si = new BaseServerInfo();
				XmlElement xe = (XmlElement)xn;
				
				si.bundleID = xe.GetAttribute("bundleID");
				si.LoadSDKDic = new List<LoadSdk>();
				foreach(XmlNode xnn in xn.ChildNodes)
				{
					if(xnn.Name.CompareTo("Param") == 0)
					{
						XmlElement xelement = (XmlElement)xnn;
						string key = xelement.GetAttribute("key"), value = xelement.GetAttribute("value");
						// GetAttribute yields an empty string for an absent attribute, which
						// matches no case and is ignored.
						if (key != null) {
							switch(key)
							{
							case "serverURL":
								si.serverURL = value;
								break;
							case "versionPath":
								si.versionPath = value;
								break;
							case "listPath":
								si.listPath = value;
								break;
							case "initPath":
								si.initPath = value;
								break;
							case "encrptKey":
								si.encrptKey = value;
								break;
							case "platformId":
								si.platformId = value;
								break;
							case "PlatformPurchaseType":
								// Enum.Parse is case-sensitive and throws on an unknown name,
								// which stops the coroutine before the callback runs.
								si.purchaseType = (PlatformPurchaseType)Enum.Parse (typeof(PlatformPurchaseType), value);
								break;
							case "PlatformLoginType":
								si.loginType = (PlatformLoginType)Enum.Parse (typeof(PlatformLoginType), value);
								break;
							case "UseGetui":
								// Only the exact integer 1 turns the flag on; any other or
								// unparsable value leaves it unchanged.
								int use = 0;
								if (int.TryParse(value, out use))
								{
									if (use == 1)
										si.useGetui = true;
								}
								break;
							case "UpdatePath":
								si.updatePath = value;
								break;
							case "kefuURL":
								si.kefuURL = value;
								break;
							} 
						}
					}
					else if(xnn.Name.CompareTo("LoadSDK") == 0)
					{
						foreach(XmlNode xnnn in xnn.ChildNodes)
						{
							if(xnnn.Name.CompareTo("SDK")==0)
							{
								XmlElement xlement = (XmlElement)xnnn;
								string key = xlement.GetAttribute("key"), value = xlement.GetAttribute("value");
								if(key != string.Empty)
								{
									LoadSdk loadSDK = new LoadSdk();

									// Convert.ToBoolean accepts only "true" or "false" in any
									// letter case and throws a FormatException on anything else.
									loadSDK.open = System.Convert.ToBoolean(value);
									
									loadSDK.sdkType =(LoadSDK) Enum.Parse(typeof(LoadSDK), key);

									si.LoadSDKDic.Add(loadSDK); 
								}
							}
						}
					}
                    else if (xnn.Name.CompareTo("LoginSDKType") == 0)
                    {
                        // A new list is made per LoginSDKType element, so a second such element
                        // replaces the first one's entries, unlike LoadSDKDic, which is created
                        // once per server.
                        si.LoginSdkTypes = new List<LoginSdkType>();
                        foreach (XmlNode xnnn in xnn.ChildNodes)
                        {
                            if (xnnn.Name.CompareTo("Type") == 0)
                            {
                                XmlElement xlement = (XmlElement)xnnn;
                                string key = xlement.GetAttribute("key"), value = xlement.GetAttribute("value");
                                if (key != string.Empty)
                                {
                                    LoginSdkType sdkType = new LoginSdkType();

                                    sdkType.open = System.Convert.ToBoolean(value);

                                    sdkType.loginSdkType = (PlatformLoginType)Enum.Parse(typeof(PlatformLoginType), key);

                                    si.LoginSdkTypes.Add(sdkType);
                                }
                            }
                        }
                    }
				}
				// Dictionary.Add throws if two Server elements share a bundleID.
				base_server_infoes.Add (si.bundleID, si);
			}
		}

	}
	
	/// <summary>
	/// With identifier "a.b.c" absent from the file, the "normal" entry is returned; with neither
	/// present, null.
	/// </summary>
	public BaseServerInfo GetCurrentServerInfo() {
		string bundleID = Application.identifier;
		BaseServerInfo _server_info = null;
		if (!base_server_infoes.TryGetValue (bundleID, out _server_info)) {
			base_server_infoes.TryGetValue ("normal", out _server_info);
		}
		return _server_info;
	}

    public BaseServerInitData GetServerInitData()
    {
        return this.server_init_data;
    }

	public void GetServerInitData(Action GetInitDataCallback)
    {
        this.getInitDataCallback = GetInitDataCallback;
        BaseServerInfo serverInfo = GetCurrentServerInfo();
        if (serverInfo != null)
        {
            string channel = CommonFunction.GetChannel();
            string local_version = Application.version;
            // The token is the MD5 of channel, key and version joined with no separators.
            string md5Str = Util.Md5(channel + serverInfo.encrptKey + local_version);
            // serverURL and initPath are joined directly, so one of them must supply the slash
            // between them.
            string url = string.Format(serverInfo.serverURL + serverInfo.initPath + "?channel={0}&version={1}&token={2}&platformId={3}", channel, local_version, md5Str, serverInfo.platformId);

            // The reply arrives later through ServerInitDataResponse or ServerInitDataError, each
            // ending in InitDataCallback.
            Game.Http.HttpRequest req = new Game.Http.HttpRequest(url, ServerInitDataResponse, null, ServerInitDataError);
            Game.Http.HttpManager.Instance.Send(req);
        }
        else
        {
            Debug.LogError("Can't find " + Application.identifier + " or normal info");
            // Firing the callback anyway lets the waiting caller continue without init data.
            this.InitDataCallback();
        }
    }

    private void ServerInitDataResponse(Game.Http.HttpResponse data)
    {
        string result = data.Text;

        UTF8Encoding utf8 = new UTF8Encoding();
        byte[] bytes = utf8.GetBytes(result);
        result = utf8.GetString(bytes);
        Debug.Log(result);
        
        // An empty body leaves the previous data in place and still fires the callback.
        if (!string.IsNullOrEmpty(result))
        {
            BaseServerInitData previous_init_data = server_init_data;
            try
            {
            // 解析json
            JsonData jsonData = JsonMapper.ToObject(result);

            // A missing field or malformed JSON throws inside this block, and the catch restores
            // the previous data.
            server_init_data = new BaseServerInitData();

            server_init_data.operatorId = jsonData["operatorId"].ToString();
            server_init_data.id = jsonData["id"].ToString();
            server_init_data.resVersion = jsonData["resVersion"].ToString();
            server_init_data.cfgVersion = jsonData["cfgVersion"].ToString();
            server_init_data.url = jsonData["url"].ToString();
            if (!server_init_data.url.EndsWith("/"))
            {
                server_init_data.url += "/";
            }

            Debug.Log(server_init_data.resVersion + " " + server_init_data.cfgVersion);
            }
            catch (Exception e)
            {
                server_init_data = previous_init_data;
                Debug.LogError("Parse server init data error: " + e.Message);
            }
        }

        this.InitDataCallback();
    }

    private void ServerInitDataError(Game.Http.HttpError error)
    {
        this.InitDataCallback();
    }

    /// <summary>
    /// Runs the callback stored by the latest GetServerInitData call, if any.
    /// </summary>
    private void InitDataCallback()
    {
        if (this.getInitDataCallback != null)
        {
            this.getInitDataCallback();
        }
    }

    void Awake() {
		// Passing the component keeps its whole GameObject alive across scene loads.
		DontDestroyOnLoad(this);
	}
	
	void Update() {
	}
}
