/*
 * Whether a run proceeds to the end or advances one step at a time.
 */
namespace DRALAREN.Guide.Common
{
    public enum SingleStepModeEnum
    {
        RunToEnd,
        SingleStep
    }
}
