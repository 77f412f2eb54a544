/*
 * Reports which child collections of a reference link can hold objects of a requested type. The
 * type argument is compared against a fixed list, and a match yields the metadata of the
 * collections that qualify. Almost every match yields only the child widgets collection. Types
 * that match nothing fall through to a shared check. Because the method is an iterator, none of
 * this runs until the caller enumerates the result.
 */
using System.Collections.Generic;
namespace ServiceStudio.Model;

public static partial class WebWidgets
{
	public sealed partial class ReferenceLink : 
			AbstractReferenceSubmitWidget,
			Interfaces.WebWidgetInterfaces.ILink
	{
		/// <summary>
		/// Type is the generic parameter and shadows System.Type, so typeof(Type) is the caller's
		/// type argument. The tests use exact equality, not assignability: a class derived from a
		/// listed type, or an interface extending one, matches nothing here and reaches the final
		/// check. Each branch ends the sequence with yield break, so at most one branch
		/// contributes.
		/// </summary>
		public override IEnumerable<CollectionMetadata> AllChildrenOfType<Type>()
		{
			if (typeof(Type) == typeof (AbstractWidget)) {yield return ChildWidgetsCollectionMetadata; yield break;}

			if (typeof(Type) == typeof (Interfaces.ICustomObject)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IHtmlElementWidget)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IIfWidget)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IInlineExpressionWidget)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			// This is one of only two cases that yield two collections. For example,
			// AllChildrenOfType<IIntermediateObject>() gives the extended properties metadata
			// first and the child widgets metadata second, in that order.
			if (typeof(Type) == typeof (Interfaces.IIntermediateObject)) {yield return ExtendedPropertiesCollectionMetadata; yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IObjectWithDefaultValue)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IObjectWithPropertiesReferedByName)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IObjectWithWritableName)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IPlaceholderWidget)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IReferedByName)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			// The second two-collection case, using the same
			// extended-properties-then-child-widgets order as IIntermediateObject.
			if (typeof(Type) == typeof (Interfaces.IReferenceElement)) {yield return ExtendedPropertiesCollectionMetadata; yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IServerPlaceholderWidget)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IServerWebBlockInstanceWidget)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.ISignatureVisibleReferenceElement)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IUserVisibleReferenceElement)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IWatchable)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IWebBlockInstanceWidget)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.IWidget)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (Interfaces.WebWidgetInterfaces.IAbstractTable)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (AbstractReferenceWebBlockInstance)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (ReferenceImage)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			if (typeof(Type) == typeof (ReferencePlaceholder)) {yield return ChildWidgetsCollectionMetadata; yield break;}
			// This is reached only when no listed type matched. If the call returns, the sequence
			// ends without having yielded anything.
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));			
		}
	}
}
