/*
 * Run states of a protocol, plus the reason recorded when that state changes.
 */
namespace DRALAREN.Guide.Common
{
    public enum ProtocolRunStateEnum
    {
        Error,
        AssitanceRequired,
        Idle,
        Paused,
        Running
    }

    public enum ProtocolRunStateChangeReason
    {
        RunStateReasonNone,
        RunStateReasonUserAborted
    }
}
