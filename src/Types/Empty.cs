/*
 * Supplies empty values: String and Array return shared instances, while List and Dictionary build
 * a new object on each access.
 */
using JetBrains.Annotations;

namespace Multi.Scripting.Types;

[PublicAPI]
public static class Empty
{
    public static string String => string.Empty;
    
    public static object[] Array => System.Array.Empty<object>();
    
    public static List List => new();
    
    public static Dictionary Dictionary => new();
}
