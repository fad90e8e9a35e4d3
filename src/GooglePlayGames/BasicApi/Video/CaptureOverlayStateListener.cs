/*
 * Callback contract that receives the new VideoCaptureOverlayState whenever the capture overlay
 * changes.
 */
namespace GooglePlayGames.BasicApi.Video
{
    public interface CaptureOverlayStateListener
    {
        void OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState);
    }
}
