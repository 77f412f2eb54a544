using System;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.CopyPaste;
using System.Collections.Generic;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
	/// <summary>
	/// A reference to an element that lives in another module, kept together with its signature
	/// hashes and availability.
	/// </summary>
	public interface ITopLevelReferenceElement:IUserVisibleReferenceElement, ISignatureVisibleReferenceElement, IObjectWithWritableOriginalName, IObjectWithWritableName, IObjectWithDescription, IObjectWithChangeTracking
	{

		/// <summary>
		/// Whether this reference is hidden from the user.
		/// </summary>
		bool Hidden { get; set; }

		bool HiddenWhenIndirectlyReferenced { get; }
		
		/// <summary>
		/// Flag to indicate the associated server element should be hidden after the app is published.
		/// </summary>
		bool? PendingHiddenStatus { get; set; }
		
		/// <summary>
		/// Signature hash, which takes into account all changes to the signature, even those that are compatible with consumers
		/// </summary>
		Guid FullSignatureHash { get; set; }

		/// <summary>
		/// Signature hash, which takes into account only changes to the signature, which require the consumers to be updated
		/// </summary>
		Guid CompatibilitySignatureHash { get; set; }

		/// <summary>
		/// List of references to other elements of the model that could nor be found in the module dependencies
		/// </summary>
		IList<ObjectKey> UnavailableReferences { get; set; }

		/// <summary>
		/// True if UnavailableReferences is not empty. False otherwise.
		/// </summary>
		bool Unavailable { get; }
	}
}
