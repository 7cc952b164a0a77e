/*
 * Turns window events into info-level log lines. Each public method of the shared Instance
 * forwards to Record. The compiler fills in the calling method's name as the event name, so no
 * event is named by hand. The source is appended only when the caller gives one.
 */
using Brimerix.UiCommon;
using System.Runtime.CompilerServices;

namespace MagicMove.Services
{
    /// <summary>
    /// Where in the window an analytics event came from.
    /// </summary>
    public enum AnalyticsOpEnum
    {
        hamburgerMenu,
        pairingRequiredClicked,
        permissionRequiredClicked,
        progressBar,
        thumbnail,
        nextPrevPreviewButtons,
        drag,
        bluetoothError,
        wifiError
    }

    /// <summary>
    /// Records the window's analytics events, each with its source, through Logger.
    /// </summary>
    class Analytics
    {
        public static Analytics Instance { get; } = new Analytics();

        public void OpenGallery(AnalyticsOpEnum source) => Record(source);
        public void OpenGalleryMMStatus(AnalyticsOpEnum source) => Record(source);
        public void TransferToPhoneInitiated(AnalyticsOpEnum source) => Record(source);
        public void TransferCanceled(AnalyticsOpEnum source) => Record(source);
        public void PreviewImageShown(AnalyticsOpEnum source) => Record(source);
        public void ImageDragOut() => Record(null);
        public void WindowMinimized() => Record(null);
        public void WindowClosed() => Record(null);

        /// <summary>
        /// Example: OpenGallery(AnalyticsOpEnum.thumbnail) logs "Analytics event OpenGallery from
        /// thumbnail", while WindowClosed() logs "Analytics event WindowClosed". The event name is
        /// also passed on as Logger.Log's third argument.
        /// </summary>
        private static void Record(AnalyticsOpEnum? source, [CallerMemberName] string analyticsEvent = "")
        {
            Logger.Log(level_enum.info, $"Analytics event {analyticsEvent}" + (source == null ? "" : $" from {source}"), analyticsEvent);
        }
    }
}
