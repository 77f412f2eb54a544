/*
 * Abstract base for extension data types, exposing the Xif type and record type strings.
 * TypeResolver passes a resolved type to a setter callback instead of returning it.
 */
using BridaNia.Model.Extensions;
using BridaNia.Model.Implementation;
using System;
using BridaNia.FrameworkExtensions;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	internal delegate void TypeResolver(XElement element, Action<Type> typeSetter);

	internal abstract class Type : ExtensionObject, IType {
		public Type(IExtensionObjectParent parent, string name = null, IKey key = null) : base(parent, name, key) {
		}
		public Type(Extension parent, XElement element, TypeResolver resolveType)
			: base(parent, element, resolveType) {
		}

		public abstract string XifType { get; }
		public abstract string XifRecordType { get; }

		public override string ToString() {
			// For a Structure, XifRecordType is null, so this text ends with a colon.
			return GetType().Name + " " + XifType + ":" + XifRecordType;
		}
	}
}
