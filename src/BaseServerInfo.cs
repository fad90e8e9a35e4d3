/*
 * Groups string settings, SDK lists and platform options as public mutable fields, with no
 * methods, defaults or validation.
 */
using System.Collections.Generic;
public class BaseServerInfo
{
    public string bundleID;
    public string serverURL;
    public string versionPath;
    public string listPath;
    public string initPath;    
    public string encrptKey;
    public string platformId;
    public string kefuURL;
    /// <summary>
    /// Both lists stay null until assigned, because nothing here creates them.
    /// </summary>
    public List<LoadSdk> LoadSDKDic;
    public List<LoginSdkType> LoginSdkTypes;
    public PlatformPurchaseType purchaseType;
    public PlatformLoginType loginType;
    public bool useGetui;

    public string updatePath;
}
