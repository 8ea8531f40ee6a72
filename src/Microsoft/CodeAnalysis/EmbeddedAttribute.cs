namespace Microsoft.CodeAnalysis;

// ReSharper disable once CheckNamespace
/// <summary>Marks a type as embedded by the compiler and hidden from other assemblies.</summary>
internal sealed class EmbeddedAttribute : System.Attribute
{
}
