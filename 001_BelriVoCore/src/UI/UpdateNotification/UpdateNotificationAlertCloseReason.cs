/*
 * Records whether an update-notification alert was closed by accepting or cancelling.
 */
namespace BelriVo.Core.UI.UpdateNotification
{
    public enum UpdateNotificationAlertCloseReason
    {
        Accept,
        Cancel,
    }
}
