namespace XSangoCommon.Plugin
{
    /// <summary>
    /// Marks a validation event that replays must keep as well: XSGReplayRecorder records a
    /// ValidateEvent only when it also carries this. Events that are not validation events are
    /// recorded without it.
    /// </summary>
    public interface ReplayEvent
    {
    }
}
