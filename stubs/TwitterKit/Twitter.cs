// Stand-in for Twitter Kit for Unity (TwitterKit.Unity sign-in): Twitter, TwitterSession, TwitterAuthToken, ApiError. No platform account is signed in: LogIn always answers with its failure callback.
using System;

namespace TwitterKit.Unity
{
    public class TwitterAuthToken
    {
        public string token;
        public string secret;
    }

    public class TwitterSession
    {
        public long id;
        public string userName;
        public TwitterAuthToken authToken;
    }

    public class ApiError
    {
        public ApiError(string message)
        {
            this.message = message;
        }

        public string message;
    }

    public static class Twitter
    {
        public static void Init()
        {
        }

        /// <summary>
        /// There is no Twitter account on this platform: the failure callback is called at once and
        /// the success callback never.
        /// </summary>
        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            if (failureCallback != null)
            {
                failureCallback(new ApiError("No Twitter account is signed in."));
            }
        }
    }
}

namespace TwitterKit.Internal
{
    using UnityEngine;

    /// <summary>
    /// The component that hosts the kit's callbacks; it does nothing here.
    /// </summary>
    public class TwitterInit : MonoBehaviour
    {
    }
}
