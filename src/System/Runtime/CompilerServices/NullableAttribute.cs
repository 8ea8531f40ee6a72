namespace System.Runtime.CompilerServices;

// ReSharper disable once CheckNamespace
/// <summary>Records the nullability of the type of a member, parameter or return value.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
internal sealed class NullableAttribute : Attribute
{
    /// <summary>The nullability flags for the type and its nested generic type arguments.</summary>
    public readonly byte[] NullableFlags;

    /// <summary>Initializes a new instance of the <see cref="NullableAttribute" /> class.</summary>
    /// <param name="value">A single nullability flag that applies to the whole type.</param>
    public NullableAttribute(byte value)
    {
        // A single flag is stored as a one-element array, so readers always see the same array
        // shape.
        NullableFlags = new[]
        {
            value
        };
    }

    /// <summary>Initializes a new instance of the <see cref="NullableAttribute" /> class.</summary>
    /// <param name="value">Nullability flags for the type and its nested generic type arguments.</param>
    public NullableAttribute(byte[] value)
    {
        // The array is kept as given, with the first element for the type itself and the rest for
        // nested generic arguments in order.
        NullableFlags = value;
    }
}
