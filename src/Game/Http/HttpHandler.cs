/*
 * Reacts to a failed HTTP request from HttpManager. Sending stops first; then the request's own
 * error callback, if it has one, receives the error text and status code. Without a callback, it
 * builds a message and two button labels from translation config entries and opens a UI window
 * whose buttons either empty the queue or restart sending.
 */
using Summoner;
using UnityEngine;
using Game.Config;
using Game.UI;

namespace Game.Http
{
    public class HttpHandler
    {
        public HttpHandler()
        {
        }

        public void ErrorHandle(HttpRequest request, EnumHttpResponseStatus status, string error = null,
            long statusCode = 0)
        {
            // Sending stays stopped on every path through this method; only ReSend or a later Send
            // starts it again.
            HttpManager.Instance.StopSendingQueue();
            if (error != null)
                Debug.LogError("Http Error:" + error);
            // A per-request callback takes over completely: no dialog opens, and nothing here
            // restarts the queue.
            if (request.errorCallBack != null)
            {
                HttpError httpError = new HttpError();
                httpError.error = error;
                httpError.statusCode = statusCode;
                request.errorCallBack(httpError);
                return;
            }

            int translationId  = 0;
            // TimeOut maps to text 7300. UnexpectError and Other map to 7301 when a status code is
            // known and to 7302 when it is 0. Any other status leaves the id at 0.
            switch (status)
            {
                case EnumHttpResponseStatus.TimeOut:
                    translationId  = 7300;
                    break;
                case EnumHttpResponseStatus.UnexpectError:
                case EnumHttpResponseStatus.Other:
                    if (statusCode != 0)
                    {
                        translationId  = 7301;
                    }
                    else
                    {
                        translationId  = 7302;
                    }
                    break;
            }

            var content = string.Empty;
            // A missing config entry leaves the message empty instead of throwing.
            TranslationConfig data = DataCenter.Instance.GetConfigData<TranslationConfig>(translationId );
            if (data != null)
            {
                content = data.text;
                if (translationId  == 7301)
                {
                    // Only text 7301 is formatted, with the status code filling its first
                    // placeholder, such as 404.
                    content = string.Format(content,statusCode);
                }
            }

            // Text 7303 is appended after a space to whichever message was chosen, including an
            // empty one.
            TranslationConfig data1 = DataCenter.Instance.GetConfigData<TranslationConfig>(7303);
            if (data1 != null)
            {
                content += " " + data1.text;
            }
            var yesStr = string.Empty;
            var noStr = string.Empty;
            TranslationConfig data2 = DataCenter.Instance.GetConfigData<TranslationConfig>(7304);
            if (data2 != null)
            {
                yesStr = data2.text;
            }
            TranslationConfig data3 = DataCenter.Instance.GetConfigData<TranslationConfig>(7305);
            if (data3 != null)
            {
                noStr = data3.text;
            }
            if (AssetObtainer.instance.CheckAssetInit)
            {
                // Labels and actions pair by position: the first button runs ClearRequest and the
                // second runs ReSend.
                UIManager.Instance.OpenWindow(content, 2,
                    new string[] {yesStr, noStr}, new System.Action[] {ClearRequest, ReSend});
            }
            else
            {
                // If assets are not ready, only a log entry is written and the queue stays stopped
                // with no way to continue from here.
                Debug.LogError("资源未初始化，网络就报错了。");
            }
        }

        private void ReSend()
        {
            HttpManager.Instance.RestartSendingQueue();
        }

        private void ClearRequest()
        {
            HttpManager.Instance.ClearQueue();
        }
    }
}
