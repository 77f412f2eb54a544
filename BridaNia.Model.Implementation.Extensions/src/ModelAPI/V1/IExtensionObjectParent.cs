using System.Collections;
using BridaNia.Model;
using BridaNia.Model.Extensions;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	/// <summary>
	/// This interface abstracts any extension object that can be a parent of an ExtensionObject.
	/// </summary>
	internal interface IExtensionObjectParent {
		/// <summary>
		/// Key of the parent.
		/// </summary>
		IKey ObjectKey { get; }

		Extension Extension { get; }

		/// <summary>
		/// Returns the list that holds the given child, used to locate it among its siblings.
		/// </summary>
		System.Collections.IList GetChildCollection(ExtensionObject child);
	}
}
