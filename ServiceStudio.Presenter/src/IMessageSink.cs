/// <summary>
/// Receives a status string to publish; the nullable parameter lets callers pass null.
/// </summary>
internal interface IMessageSink
{
    void PublishStatus(string? status);
}
