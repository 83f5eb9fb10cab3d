namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Marks an event meant for the validation server. XSGValidateRecorder keeps every event that
    /// carries it; XSGReplayRecorder leaves it out unless the event also carries ReplayEvent.
    /// </summary>
    public interface ValidateEvent
    {
    }
}
