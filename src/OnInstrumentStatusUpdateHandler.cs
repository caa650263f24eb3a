namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Definition for the events that are raised when the instrument has reported a new status.
    /// </summary>
    public delegate void OnInstrumentStatusUpdateHandler(object sender, IStatusUpdate update);
}
