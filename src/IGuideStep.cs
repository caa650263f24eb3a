/*
 * A guide step whose activation and deactivation each report success.
 */
namespace DRALAREN.Guide.Common
{
    public interface IGuideStep
    {
        bool Deactivate();

        bool Activate();
    }
}
