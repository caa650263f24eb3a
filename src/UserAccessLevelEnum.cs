/*
 * Access levels numbered 0 to 3 in declaration order, with None first.
 */
namespace DRALAREN.Guide.Common
{
    public enum UserAccessLevelEnum
    {
        None,
        Service,
        Admin,
        Standard
    }
}
