/*
 * Group kinds, numbered 0 to 3, passed by reference to IPESServer.IsUserInGroup.
 */
using System.Runtime.InteropServices;

namespace PESControllerLib
{
    [TypeIdentifier("ab62ca1f-ca69-4e8b-a2f6-bc20d21d0014", "PESControllerLib.UserGroupType")]
    public enum UserGroupType
    {
        ugNone,
        ugLocal,
        ugGlobal,
        ugAll
    }
}
