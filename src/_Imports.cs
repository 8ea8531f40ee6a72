#region no-using
global using System.Runtime.CompilerServices;
#endregion
