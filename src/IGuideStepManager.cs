/*
 * Moves between guide steps and ends the application with an exit code.
 */
namespace DRALAREN.Guide.Common
{
    public interface IGuideStepManager
    {
        void GotoGuideStep(IGuideStep guideStep);

        void ShutdownApplication(int exitCode, bool isExitingAfterACompletedRun);
    }
}
