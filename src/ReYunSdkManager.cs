/*
 * Provides a MonoBehaviour singleton that, on first access, creates a GameObject carrying itself
 * and keeps it across scene loads. Its init, register, login and payment methods have empty
 * bodies.
 */
using Newtonsoft.Json;
using UnityEngine;

public class ReYunSdkManager : MonoBehaviour
{
    private static ReYunSdkManager _instance;
    public static ReYunSdkManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("ReYunSdkManager");
                _instance = go.AddComponent<ReYunSdkManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public void InitReYun(string apkey, string channelID)
    {
    }

    public void Register(string account)
    {
    }

    public void Login(string account)
    {
    }

    public void PaySuccess(string transactionId, string ryzfType, string currencyType, float currencyAmount)
    {
        
    }
}
