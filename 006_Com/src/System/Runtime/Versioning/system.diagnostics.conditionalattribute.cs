using System;

#if !NET
#nullable enable
namespace System.Runtime.Versioning {
	[global::System.Diagnostics.ConditionalAttribute("NEVER")]
	[global::System.AttributeUsage (
		global::System.AttributeTargets.Class |
		global::System.AttributeTargets.Constructor |
		global::System.AttributeTargets.Enum |
		global::System.AttributeTargets.Event |
		global::System.AttributeTargets.Field |
		global::System.AttributeTargets.Interface |
		global::System.AttributeTargets.Method |
		global::System.AttributeTargets.Module |
		global::System.AttributeTargets.Property |
		global::System.AttributeTargets.Struct,
		AllowMultiple=true, Inherited=false)]
	internal sealed class SupportedOSPlatformAttribute : System.Attribute {
		public SupportedOSPlatformAttribute (string platformName)
		{
		}
	}
}
#nullable disable

#endif
