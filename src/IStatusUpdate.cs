namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// A new status that the instrument has reported, passed to OnInstrumentStatusUpdateHandler.
    /// </summary>
    public interface IStatusUpdate
    {
    }
}
