using System;
using Android.Runtime;

namespace Java.Interop {

	class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			// Empty arrays mean no package-to-type mappings are added.
			TypeManager.RegisterPackages (
					new string[] {},
					new Converter<string, Type> [] {}
			);
		}

		/// <summary>
		/// Returns null when the Java type has no mapping or the mapped name cannot be resolved.
		/// </summary>
		static Type? Lookup (string[] mappings, string javaType)
		{
			var type = TypeManager.LookupTypeMapping (mappings, javaType);
			if (type == null)
				return null;
			return Type.GetType (type);
		}
	}
}
