/*
 * Implemented by an object shown in StarkUI.PropertyInspector that validates its own editable
 * properties: CheckProp answers whether one property is valid and, if not, why.
 */
namespace TTSDK.Tool
{
    internal interface IPropChecker
    {
        bool CheckProp(string propName, out string invalidReason);
    }
}
