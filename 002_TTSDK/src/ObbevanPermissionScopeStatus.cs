/*
 * Permission scope states: required, or optional and either selected or unselected.
 */
namespace TTSDK
{
    public enum ObbevanPermissionScopeStatus
    {
        Required,
        OptionalSelected,
        OptionalUnselected
    }
}
