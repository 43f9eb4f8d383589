/*
 * Tags enum members with a type. GetClassType reads the attribute on the member's field by
 * reflection and returns its type, or null when the member has no attribute.
 */
using System;


public class aUIAttribute : Attribute
{
    private Type classType;
    public Type ClassType
    {
        get { return classType; }
    }
    public aUIAttribute(Type classType)
    {
        this.classType = classType;
    }

    public static Type GetClassType(Enum value)
    {
        Type output = null;

        aUIAttribute attribute;
        if (Retrieve(value, out attribute))
        {
            output = attribute.ClassType;
        }

        return output;
    }

    static bool Retrieve(Enum value, out aUIAttribute output)
    {
        output = null;
        Type type = value.GetType();

        // Looks up the field by the value's name, so the value must be a declared member of its
        // enum. The first matching attribute wins.
        System.Reflection.FieldInfo fi = type.GetField(value.ToString());
        aUIAttribute[] attrs =
        fi.GetCustomAttributes(typeof(aUIAttribute), false) as aUIAttribute[];

        if (attrs.Length > 0)
        {
            output = attrs[0];
            return true;
        }
        return false;
    }
}
