/*
 * Defines the cell widget that sits inside rows of a show-record reference table. Its scope cache
 * and scope entry types cast their base owner back to the cell, and static lookups return
 * collection metadata keyed on a type argument. AllCollections answers IIntermediateObject and
 * IReferenceElement itself with extended properties, and it hands every other type argument to
 * AllCollections_Pt1. That method yields nothing for the types it lists and runs a type check for
 * the rest. The nested Kind creates cells from an object key both when loading and when merging,
 * and it accepts a cell only under the row kind.
 */
using System;
using System.Collections.Generic;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	using Common;
	using Interfaces;

	public static partial class WebWidgets
	{
		public sealed partial class ReferenceShowRecordCell : AbstractReferenceSingleRecordCell, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature/*interface*/, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature/*interface*/, BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature/*interface*/, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecordCell/*interface*/
		{
			/// <summary>
			/// Scope cache for the cell; it contributes no entries of its own beyond those the base
			/// class adds.
			/// </summary>
			private class ReferenceShowRecordCellScopeCache : WebWidgets.AbstractReferenceSingleRecordCell.AbstractReferenceSingleRecordCellScopeCache
			{
				private ReferenceShowRecordCell Owner
				{
					get
					{
						// The cast relies on base.owner holding the cell that was handed to the
						// constructor; any other object there would make this getter throw
						// InvalidCastException.
						return (ReferenceShowRecordCell)base.owner;
					}
				}

				public ReferenceShowRecordCellScopeCache(ReferenceShowRecordCell owner) : base(owner)
				{}

				protected override void AddEntries()
				{
					// The base entries make up the whole set for this cell.
					base.AddEntries();
				}
			}

			private class ReferenceShowRecordCellScopeEntry : WebWidgets.AbstractReferenceSingleRecordCell.AbstractReferenceSingleRecordCellScopeEntry
			{
				private ReferenceShowRecordCell Owner
				{
					get
					{
						// Same pattern as the cache's Owner, but it reads base.OwnerObject, which
						// the constructor fills from the owner argument via base.
						return (ReferenceShowRecordCell)base.OwnerObject;
					}
				}

				public ReferenceShowRecordCellScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceShowRecordCell owner) : base(parent, context, owner)
				{ }
			}
			/// <summary>
			/// Branches on the exact compile-time type argument. Example:
			/// AllCollections&lt;Interfaces.IReferenceElement&gt;(cell) yields only
			/// ExtendedPropertiesCollectionMetadata, while
			/// AllCollections&lt;Interfaces.IWidget&gt;(cell) falls through to AllCollections_Pt1
			/// and yields nothing.
			/// </summary>
			public static IEnumerable<CollectionMetadata> AllCollections<Type>(Type obj) 
			{
				if (typeof(Type) == typeof(Interfaces.IIntermediateObject) ) {
				{ yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; }
				}
				else if (typeof(Type) == typeof(Interfaces.IReferenceElement) ) {
				{ yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; }
				}
				else {
				// Forwards the results of AllCollections_Pt1 lazily, so its type check runs only
				// when the outer enumeration reaches this branch.
				foreach (var c in AllCollections_Pt1(obj)) {
				yield return c;
				}
				}
			}

			/// <summary>
			/// Every branch produces an empty sequence; the only branch that does any work is the
			/// last one.
			/// </summary>
			public static IEnumerable<CollectionMetadata> AllCollections_Pt1<Type>(Type obj) 
			{
				if (typeof(Type) == typeof(AbstractWidget) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.ICustomObject) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IIfWidget) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IReferedByName) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IServerPlaceholderWidget) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.ISignatureVisibleReferenceElement) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IUserVisibleReferenceElement) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget) ) {
				yield break; }
				else if (typeof(Type) == typeof(Interfaces.IWidget) ) {
				yield break; }
				else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance) ) {
				yield break; }
				else if (typeof(Type) == typeof(ReferenceImage) ) {
				yield break; }
				else if (typeof(Type) == typeof(ReferencePlaceholder) ) {
				yield break; }
				else {
				// Runs only for type arguments matched by neither method, and only on enumeration;
				// the yield break afterwards means the result is empty whenever the check returns
				// normally.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				yield break;}
			}

			/// <summary>
			/// Yields a fixed pair for every argument: text resources first, then extended
			/// properties.
			/// </summary>
			public static IEnumerable<CollectionMetadata> AllTextResourceCollections<Type>(Type obj) 
			{
				{ yield return TextResourcesCollectionMetadata; }
				{ yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; }
			}

			public sealed partial class Kind : AbstractReferenceSingleRecordCellKind<ReferenceShowRecordCell.Kind>
			{				
				public override string TagName
				{
					get
					{
						return "WebWidgets.ReferenceShowRecordCell";
					}
				}

				public override string DisplayName
				{
					get
					{
						return "Cell";
					}
				}
				
				/// <summary>
				/// Loading and merging both build the cell from the key alone, so both paths
				/// produce an identical new instance.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new ReferenceShowRecordCell(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new ReferenceShowRecordCell(key);
				}

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// Both conditions must hold: the base rule and a parent kind equal to the row
					// kind's Instance. A parent of any other kind is rejected even when the base
					// rule would allow it.
					return BaseIsAllowedInKind(parentKind)
						&& parentKind == WebWidgets.ReferenceShowRecordRow.Kind.Instance;
				}
				
				//
				// ISSKind members
				//
				public override string DocName
				{
					get
					{
						return "Cell";
					}
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						return BridaNia.Model.Implementation.SoftwareUnitClass.UICell /*697*/;
					}
				}	

				//
				// IFormattableObjectKind members
				//
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// The custom style property is the only property listed, paired with its
						// metadata from AbstractWidget.
						yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield break;
					}
				}

				//
				// Web related members 
				//
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// The cell declares no runtime properties, so callers receive an empty
						// sequence.
						yield break;
					}
				}
				
				/// <summary>
				/// Exposes all of the children collections in this model class 
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Child collections come from AbstractReferenceCell's metadata, in order:
						// child widgets first, then extended properties.
						yield return ServiceStudio.Model.WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield return ServiceStudio.Model.WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
						yield break;
					}
				}
			}
		}
	}	
}
