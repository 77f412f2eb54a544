/*
 * Thin extension helpers over plugin model types. They read and write the JSON name of a structure
 * attribute through RestStructureAttributeDescriptor, and expose the type kind and the fields.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model.Integration;
using JetBrains.Annotations;

namespace ServiceStudio.Plugin.REST
{
	public static class StructureHelperExtensions {

		internal static TypeKind TypeKind(this IType type) { return type.TypeKind; }
		
		/// <summary>
		/// The argument is annotated NotNull and is passed straight to the descriptor.
		/// </summary>
		internal static string GetNameInJSON([NotNull] this ICustomStructureAttribute attr) { return (string)RestStructureAttributeDescriptor.NameInJSONProperty.GetValue(attr); }
		/// <summary>
		/// Fields that are not ICustomStructureAttribute get an empty string instead of a
		/// descriptor read.
		/// </summary>
		internal static string GetNameInJSON(this IStructureField attr) { return (attr is ICustomStructureAttribute) ? (string)RestStructureAttributeDescriptor.NameInJSONProperty.GetValue((ICustomStructureAttribute)attr) : string.Empty ; }
		internal static void SetNameInJSON(this ICustomStructureAttribute attr, string name) { RestStructureAttributeDescriptor.NameInJSONProperty.SetValue(attr, name); }

		internal static IEnumerable<IStructureField> Fields(this IStructureType structure) { return structure.Fields; }
	}
}
