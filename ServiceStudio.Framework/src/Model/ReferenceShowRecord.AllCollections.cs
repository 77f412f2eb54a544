/*
 * Reports which child collections a show-record reference table exposes when it is viewed through
 * a given type. The generic methods pick a branch by comparing the type argument exactly against a
 * fixed list of widget classes and interfaces. They then yield collection metadata: rows alone, or
 * extended properties before rows for some types. A type argument with no branch goes to
 * CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. Because every method is an
 * iterator, no branch and no check runs until the caller enumerates the result.
 */
using System;
using System.Collections.Generic;

using C5;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceShowRecord : AbstractReferenceSingleRecordTable, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature/*interface*/, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature/*interface*/, BridaNia.Model.UI.Web.Widgets.IShowRecordWidgetSignature/*interface*/, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecord/*interface*/
		{			
			/// <summary>
			/// The branch depends only on the compile-time type argument, not on the runtime type
			/// of obj, and == on typeof values matches exact types only, so a subclass of
			/// AbstractWidget lands in the else branch. Example:
			/// AllCollections&lt;Interfaces.IReferenceElement&gt;(table) yields
			/// ExtendedPropertiesCollectionMetadata, then RowsCollectionMetadata, while
			/// AllCollections&lt;Interfaces.IWidget&gt;(table) yields only RowsCollectionMetadata.
			/// </summary>
			public static IEnumerable<CollectionMetadata> AllCollections<Type>(Type obj) 
			{
				// Each test is exact type equality, so at most one branch matches and reordering
				// the branches does not change any result.
				if (typeof(Type) == typeof(AbstractWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.ICustomObject) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IIfWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IIntermediateObject) ) {
				{ yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; }
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IReferedByName) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IReferenceElement) ) {
				{ yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; }
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IServerPlaceholderWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.ISignatureVisibleReferenceElement) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IUserVisibleReferenceElement) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IWatchable) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(ReferenceImage) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(ReferencePlaceholder) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else {
				// Reached for any unlisted type argument; once the check returns, the sequence
				// ends with no items.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));}
			}

			/// <summary>
			/// Covers a smaller set of types than AllCollections. For IIntermediateObject it yields
			/// extended properties without rows, so for that type argument the two methods return
			/// different sequences.
			/// </summary>
			public static IEnumerable<CollectionMetadata> AllCollections_Pt1<Type>(Type obj) 
			{
				if (typeof(Type) == typeof(AbstractWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IIntermediateObject) ) {
				{ yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IReferenceElement) ) {
				{ yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; }
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IWatchable) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IWidget) ) {
				{ yield return RowsCollectionMetadata; }
				}
				else {
				// Same fallback as AllCollections: run the check, then end with an empty sequence.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));}
			}

			/// <summary>
			/// Yields the same three entries in the same order for every argument: text resources,
			/// then rows, then extended properties.
			/// </summary>
			public static IEnumerable<CollectionMetadata> AllTextResourceCollections(Type obj) 
			{
				{ yield return TextResourcesCollectionMetadata; }
				{ yield return RowsCollectionMetadata; }
				{ yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; }
			}
		}
	}
}
