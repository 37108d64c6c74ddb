/*
 * Turns an enum value into a localized string by building a key from its type and value names and
 * passing it, wrapped in ${...}, to Localizer.Translate.
 */
using System;

//--------------------
// Useful extension methods for translating objects into strings

public static class ObjectLocalizerExtensions
{
    public static string ToLocalizedString(this Enum o)
    {
        Type type = o.GetType();
        string nested = "";
        if (type.IsNested)
        {
            nested = type.DeclaringType.Name + "/";
        }
        string name = Enum.GetName(type, o);
        // For value Red of enum Color nested in class Car, the input is ${Enum/Car/Color/Red}; a
        // key with no translation comes back unchanged.
        return Localizer.Translate(string.Format("${{Enum/{2}{0}/{1}}}", type.Name, name, nested));
    }
}
