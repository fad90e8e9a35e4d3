/*
 * Sends queued HTTP requests one at a time from a single coroutine on a MonoBehaviour singleton.
 * Send enqueues a request and starts the coroutine only if none is running. Each request gets a
 * 30-second timer coroutine. A 200 response is dispatched to the request's callback, while any
 * error or other status hands control to HttpHandler, which stops the loop until ReSend or
 * ClearQueue runs. currentRequset is the state shared by the send loop and the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Game.Config;
namespace Game.Http
{
    public class HttpManager : MonoBehaviour
    {
        private static HttpManager instance;
        /// <summary>
        /// Requests waiting to be sent; each one is dequeued before sending, so a failed request is
        /// not retried when sending restarts.
        /// </summary>
        Queue<HttpRequest> mQueue = new Queue<HttpRequest>();
        readonly float timeOut = 30f;
        private IEnumerator timeCoroutine;
        private IEnumerator wwwCoroutine;
        /// <summary>
        /// The request in flight; TimeCoroutine reads it when it fires, and StopSendingQueue and
        /// ClearQueue reset it.
        /// </summary>
        HttpRequest currentRequset;
        HttpHandler handler = new HttpHandler();

        public HttpManager()
        {
        }

        public static HttpManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // Falls back to a scene search when Instance is used before Awake has run or
                    // after the object is gone; it stays null if no HttpManager exists.
                    instance = FindObjectOfType<HttpManager>();
                }
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }

        public void Send(HttpRequest request)
        {
            mQueue.Enqueue(request);
            // A non-null wwwCoroutine means the loop is already running and will pick up the new
            // item.
            if (wwwCoroutine == null)
            {
                wwwCoroutine = WWWCoroutine();
                StartCoroutine(wwwCoroutine);
            }
        }

        public void RestartSendingQueue()
        {
            StopSendingQueue();
            // Resumes with the next queued request, not the one that failed, because that one was
            // already dequeued.
            wwwCoroutine = WWWCoroutine();
            StartCoroutine(wwwCoroutine);
        }

        IEnumerator WWWCoroutine()
        {
            while (mQueue.Count > 0)
            {
                currentRequset = mQueue.Dequeue();
                timeCoroutine = TimeCoroutine();
                // Starts the timeout before the request is sent; if the request takes longer than
                // timeOut, the timer reports an error while the send is still pending.
                StartCoroutine(timeCoroutine);
                UnityWebRequest www = null;
                if (currentRequset.Form == null)
                {
                    // A request without a form is sent as GET, and one with a form as POST.
                    www = UnityWebRequest.Get(currentRequset.Url);  //为空则不使用post
                }
                else
                {
                    www = UnityWebRequest.Post(currentRequset.Url, currentRequset.Form);
                }
                using (www)
                {
                    //发送UnityWebRequest
                    yield return www.Send();

                    // Cancels the timeout once a response or error arrives, so the timer fires
                    // only for a request still running.
                    StopCoroutine(timeCoroutine);

                    if (www.isError)
                    {
                        handler.ErrorHandle(currentRequset, EnumHttpResponseStatus.UnexpectError, www.error, www.responseCode);
                        break;
                    }

                    // Only 200 counts as success; every other code, including other 2xx codes,
                    // goes to the error handler.
                    if (www.responseCode == 200)    //200为成功响应
                    {
                        // The request's payload is copied into the response so the callback can
                        // tell which request it answers.
                        HttpResponse response = new HttpResponse(www.downloadHandler.text, www.downloadHandler.data, currentRequset.PayLoad);
                        currentRequset.Dispatch(response);  //返回响应信息
                    }
                    else
                    {
                        //请求失败
                        handler.ErrorHandle(currentRequset, EnumHttpResponseStatus.Other, www.error, www.responseCode);
                        break;
                    }
                }
            }
            // After a break the queue may still hold items; HttpHandler has already cleared
            // wwwCoroutine by then, so the next Send or RestartSendingQueue starts a new loop.
            if (mQueue.Count == 0)
            {
                wwwCoroutine = null;
            }
        }
        IEnumerator TimeCoroutine()
        {
            yield return StaticCoroutine.WaitForSecond(timeOut);  
            handler.ErrorHandle(currentRequset, EnumHttpResponseStatus.UnexpectError);
        }

        /// <summary>
        /// Does nothing when no loop is running; it leaves queued requests in place.
        /// </summary>
        public void StopSendingQueue()
        {
            if (wwwCoroutine != null)
            {
                StopCoroutine(wwwCoroutine);
                wwwCoroutine = null;
                currentRequset = default(HttpRequest);
            }
        }
        public void ClearQueue()
        {
            StopSendingQueue();
            mQueue.Clear();
            currentRequset = default(HttpRequest);
        }
    }
}
