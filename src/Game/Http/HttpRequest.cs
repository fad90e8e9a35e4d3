/*
 * Describes one HTTP call: a URL, an optional form whose presence makes HttpManager send POST
 * instead of GET, a success callback, an optional error callback used by HttpHandler, and a
 * payload string passed through to the response.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Http
{
    /// <summary>
    /// A struct, so copies share the WWWForm object but not a form created later by AddField on a
    /// copy.
    /// </summary>
    public struct HttpRequest
    {
        private string mUrl;
        private WWWForm mForm;
        private Action<HttpResponse> mResponse;
        public  Action<HttpError> errorCallBack;
        private string mPayLoad;
        public HttpRequest(string url, Action<HttpResponse> response = null, WWWForm form = null, Action<HttpError> errorCall = null, string payLoad = null)
        {
            this.mUrl = url;
            this.mForm = form;
            this.mResponse = response;
            this.errorCallBack = errorCall;
            this.mPayLoad = payLoad;
        }
        /// <summary>
        /// dic must not be null because it is enumerated; each pair becomes one form field.
        /// </summary>
        public HttpRequest(string url, Dictionary<string, string> dic, Action<HttpResponse> response = null, Action<HttpError> errorCall = null, string payLoad = null)
        {
            this.mUrl = url;
            this.mForm = new WWWForm();
            foreach (var item in dic)
            {
                mForm.AddField(item.Key, item.Value);
            }
            this.mResponse = response;
            this.errorCallBack = errorCall;
            this.mPayLoad = payLoad;
        }
        public HttpRequest(string url, KeyValuePair<string, string> kv, Action<HttpResponse> response = null, Action<HttpError> errorCall = null, string payLoad = null)
        {
            this.mUrl = url;
            this.mForm = new WWWForm();
            mForm.AddField(kv.Key, kv.Value);
            this.mResponse = response;
            this.errorCallBack = errorCall;
            this.mPayLoad = payLoad;
        }

        /// <summary>
        /// Creates a form on first use, which turns a GET request into a POST.
        /// </summary>
        public void AddField(string key, string value)
        {
            if (mForm == null)
             mForm = new WWWForm();
            mForm.AddField(key,value);
        }
        public string Url { get { return mUrl; } }
        public WWWForm Form { get { return mForm; } }
        /// <summary>
        /// Does nothing when no success callback was given.
        /// </summary>
        public void Dispatch(HttpResponse data)
        {
            if (mResponse != null)
                mResponse(data);
        }
        public string PayLoad { get { return mPayLoad; } }
    }
}
