namespace System.Runtime.CompilerServices;

// ReSharper disable once CheckNamespace
/// <summary>Specifies the default nullable context used for all unannotated elements in a generic type or method definition.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
internal sealed class NullableContextAttribute : Attribute
{
    /// <summary>The default nullable context.</summary>
    public readonly byte Flag;

    /// <summary>Initializes a new instance of the <see cref="NullableContextAttribute" /> class with the specified default nullable context.</summary>
    /// <param name="flag">An identifier for the default nullable context.</param>
    public NullableContextAttribute(byte flag)
    {
        // This flag applies to members with no NullableAttribute of their own.
        Flag = flag;
    }
}
