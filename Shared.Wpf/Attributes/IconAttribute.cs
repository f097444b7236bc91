using System.Reflection;
using Shared.Wpf.Enums;

namespace Shared.Wpf.Attributes;

/// <summary>
/// Attribute to associate a Unicode icon character with an enum field.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
public sealed class IconAttribute(string unicode) : Attribute
{
    /// <summary>
    /// Gets the Unicode character associated with the field.
    /// </summary>
    public string Unicode { get; } = unicode;

    /// <summary>
    /// Retrieves the Unicode character for a given <see cref="FontAwesomeIcon"/> enum field by reflecting
    /// on the <see cref="IconAttribute"/> attached to the field.
    /// </summary>
    /// <param name="icon">The <see cref="FontAwesomeIcon"/> enum value to retrieve the Unicode for.</param>
    /// <returns>
    /// The Unicode character as a string if the attribute is found; otherwise, an empty string.
    /// </returns>
    public static string GetIconUnicode(FontAwesomeIcon icon)
    {
        // Lookup goes through the enum member name, so a value with no named member, such as a
        // cast integer, finds nothing.
        MemberInfo[]? memberInfo = icon.GetType().GetMember(icon.ToString());
        if (memberInfo is { Length: > 0 })
        {
            object[] attributes = memberInfo[0].GetCustomAttributes(typeof(IconAttribute), false);
            if (attributes.Length > 0)
            {
                return ((IconAttribute)attributes[0]).Unicode;
            }
        }

        // An empty string is returned, not an exception, when the member has no IconAttribute.
        return string.Empty;
    }
}
