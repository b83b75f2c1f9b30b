namespace WFLHTMLCONVERTOR
{
    /// <summary>
    /// How a notification's body becomes the mail (NotificationQueue.Send): the action, assign or notify template
    /// around the body's three parts "p0^p1^p2", or the body sent as it is (a format string with {0}).
    /// </summary>
    public enum NotificationBodyTemplate
    {
        /// <summary>
        /// Stored in the queue's BodyTemplate column as this int, so the values must not change.
        /// </summary>
        ActionOrNotifiedTemplate = 0,
        AsIsTemplate = 1
    }
}
