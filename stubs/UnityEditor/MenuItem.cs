// Stands in for UnityEditor.MenuItem: marks a static method as an editor menu command; the host
// (example/) invokes it by its menu path.
using System;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public partial class MenuItemAttribute : Attribute
    {
        public string menuItem;
        public bool validate;

        public MenuItemAttribute(string itemName, bool isValidateFunction = false, int priority = 1000)
        {
            menuItem = itemName;
            validate = isValidateFunction;
        }
    }
}
