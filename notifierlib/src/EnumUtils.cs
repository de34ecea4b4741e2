using System;
using System.Reflection;
using System.ComponentModel;


/// <summary>
/// Class used for enum-related utility methods.
/// </summary>
public static class EnumUtils
{
    /// <summary>
    /// Returns the Description text of the member, or its name when it has none. The value must
    /// equal a single named member so that GetField can find a field.
    /// </summary>
    public static string stringValueOfDescAttr(this Enum value)
    {
        // Get the type
        Type type = value.GetType();

        // Get fieldinfo for this type
        System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());

        // Get the stringvalue attributes
        DescriptionAttribute[] attribs = fieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) as DescriptionAttribute[];

        // Return the first if there was a match.
        return attribs.Length > 0 ? attribs[0].Description : value.ToString();

    }
    
    /// <summary>
    /// Same lookup as stringValueOfDescAttr, but reads GeneralValueAttribute.Value.
    /// </summary>
    public static string stringValueOGenAttr(this Enum value)
    {
        // Get the type
        Type type = value.GetType();

        // Get fieldinfo for this type
        System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());

        // Get the stringvalue attributes
        GeneralValueAttribute[] attribs = fieldInfo.GetCustomAttributes(typeof(GeneralValueAttribute), false) as GeneralValueAttribute[];

        // Return the first if there was a match.
        return attribs.Length > 0 ? attribs[0].Value : value.ToString();
    }

    // parses out the description string to an enum (e.g., TestEnum.ResultsList)
    public static object enumValueOf(string value, Type enumType)
    {
        string[] names = Enum.GetNames(enumType);
        foreach (string name in names)
        {
            // Matches the description, or the name for members without one. The comparison is
            // case-sensitive, and the first matching member in GetNames order wins.
            if (stringValueOfDescAttr((Enum)Enum.Parse(enumType, name)).Equals(value))
            {
                return Enum.Parse(enumType, name);
            }
        }

        throw new ArgumentException("The string is not a description or value of the specified enum.");
    }

    /// <summary>
    /// Parsing ignores case and, as Enum.Parse does, also accepts numeric strings and
    /// comma-separated names.
    /// </summary>
    public static T ParseEnum<T>(string value)
    {
        return (T)Enum.Parse(typeof(T), value, true);
    }

    /// <summary>
    /// Both values are unboxed as int, so only int-based enums work. A value of 0 always reports
    /// true. For example, flags 5 with value 4 gives true, and flags 5 with value 2 gives false.
    /// </summary>
    public static bool IsFlagSet<T>(this Enum type, T value)
    {
        return (((int)(object)type & (int)(object)value) == (int)(object)value);
    }
}

/// <summary>
/// Holds a free-form string that stringValueOGenAttr returns for a member.
/// </summary>
class GeneralValueAttribute : Attribute    
{    
    private string _value;    
    
    
    public GeneralValueAttribute(string value)
    {
        _value = value;
    }    
    
    public string Value
    {
        get
        {
            return _value;
        }
    }
}
