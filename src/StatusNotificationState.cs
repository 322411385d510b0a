/// <summary>
/// Three outcomes of a status notification: failure, success or cancel.
/// </summary>
public enum StatusNotificationState
{
    failure,
    success,
    cancel
};
