namespace GooglePlayGames.BasicApi.Video
{
    using System;
    using GooglePlayGames.BasicApi.Nearby;

    /// <summary>
    /// Main Video API interface.
    /// </summary>
    public interface IVideoClient
    {
        /// <summary>
        /// Gets progressively more detailed information about the video capabilities of the current
        /// device, callback will be called successive times with each level of detail as it 
        /// becomes available. Clients should expect to receive at least two invokations of the
        /// callback, and should be prepared to receive up to four.
        /// </summary>
        /// <remarks>
        /// The first two invokations of the callback depend only on the capabilities of the device
        /// itself, so these values will not change run to run. 
        /// 
        /// The later few fields depend on interactions between the specific device and the Google
        /// Play game services video capture service, meaning that these calls might change from
        /// day to day. These last few calls should not be cached. 
        /// </remarks>
        /// <param name="callback">Callback to invoke upon fetching the capabilities.</param>
        void GetCaptureCapabilities(Action<ResponseStatus, VideoCapabilities> callback);

        /// <summary>
        /// Retrieves a description of the most recent capture session, if such session exists.
        /// 
        /// Capture session information is preserved across activity lifecycle events where it
        /// makes sense (for example, game capture will persist the session across pausing and
        /// resuming your app).
        /// </summary>
        /// <param name="callback">The callback to invoke once the capture state is available</param>
        void GetCaptureState(Action<ResponseStatus, VideoCaptureState> callback);

        /// <summary>
        /// Reports whether a test capture in the given mode would succeed, based on the state of the
        /// device and other system conditions.
        /// </summary>
        /// <remarks>
        /// This is expected to be a relatively heavyweight operation, where a detailed analysis is
        /// performed to determine whether capture is possible. In particular, game capture 
        /// requires constant use of the graphs hardware, which will drain battery.
        /// </remarks>
        /// <param name="captureMode">The capture mode to test (currently file and stream supported)</param>
        /// <param name="callback">The callback to inform the status of capture.</param>
        void IsCaptureAvailable(VideoCaptureMode captureMode, Action<ResponseStatus, bool> callback);

        /// <summary>
        /// Reports whether the Google Play Games app supports video capture features. This method
        /// provides a hook that allows clients to examine the video capabilities of the platform.
        /// For example, it allows games to configure their UI to include a capture button only
        /// when the device supports capture.
        /// </summary>
        /// <remarks>
        /// In current versions of the Google Play Games app, video capture is only supported on
        /// Android(TM) O devices. In future releases, video capture will be supported on earlier
        /// versions of Android as well.
        /// </remarks>
        bool IsCaptureSupported();

        /// <summary>
        /// Register a listener that is invoked when the video capture overlay is shown or dismissed.
        /// </summary>
        /// <remarks>
        /// This method is useful for games that support video capture. For example, a game might
        /// register a listener that pauses the game when the capture overlay is shown, and resumes
        /// the game when the capture overlay is dismissed.
        /// </remarks>
        /// <param name="listener">The listener to register</param>
        void RegisterCaptureOverlayStateChangedListener(CaptureOverlayStateListener listener);

        /// <summary>
        /// Unregister a previously registered listener.
        /// </summary>
        void UnregisterCaptureOverlayStateChangedListener();

        /// <summary>
        /// Shows the capture overlay. This is a system applied to all games and not game
        /// dependent.
        /// 
        /// Clients are not required to call this API for the overlay to appear, users are free
        /// to start the overlay at any time by clicking the floating button. 
        /// </summary>
        void ShowCaptureOverlay();
    }
}
