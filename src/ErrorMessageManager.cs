/*
 * A lazily created singleton that, once RegisterErrorMsg has run, handles error_ack messages from
 * NetCore. It unpacks the error code and uses it as a TranslationConfig id, then shows that
 * entry's text as a tip or logs the code if no entry exists.
 */
using Game.Config;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
public class ErrorMessageManager
{
    private static ErrorMessageManager _instance;

	public ErrorMessageManager()
	{
	}

    public static ErrorMessageManager Instance()
    {
        if (_instance == null)
        {
            _instance = new ErrorMessageManager();
        }
        return _instance;
    }

    //消息提示
    public void RegisterErrorMsg()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.error_ack, GetMatchiFailed);
    }

    /// <summary>
    /// Returns null in both cases.
    /// </summary>
    object GetMatchiFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_index errorIndex = error_index.UnPack(byteArray);
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(errorIndex.code);
        if(config != null)
        {
            ShowTipsUI.Instance.ShowTips(config.text);
        }
        else
        {
            UDebug.LogError("失败回调  id: " + errorIndex.code);
        }
        return null;
    }
}
