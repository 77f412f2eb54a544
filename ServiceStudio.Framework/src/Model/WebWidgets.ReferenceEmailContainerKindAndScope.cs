/*
 * Supplies generated metadata for two reference web widgets: the collections of an edit record
 * row, and the kind descriptor and scope classes of an email container. AvailableCollections maps
 * a requested element type to the row collections that can hold it. AllCollections lists every
 * collection the row owns. The nested Kind creates email container instances for loading, merging
 * and insertion under a parent, and reports the container's names, properties and child
 * collections. The scope cache and scope entry subclasses tie the base container scope handling to
 * an email container owner and add no entries of their own.
 */
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI.Web;
using ServiceStudio.PluginAPI.Commands;

using BridaNia.SOAP.Introspection;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceEditRecordRow : AbstractReferenceSingleRecordRow, IEditRecordRow
		{
		    /// <summary>
		    /// Matches the type argument against a fixed list of types, in order, and yields the
		    /// collections of this row that accept that element type. Because this is an iterator
		    /// method, none of the checks run until the result is enumerated. For example,
		    /// AvailableCollections&lt;IWidget&gt;() yields only CellsCollectionMetadata, while
		    /// AvailableCollections&lt;IReferenceElement&gt;() yields
		    /// ExtendedPropertiesCollectionMetadata and then CellsCollectionMetadata.
		    /// </summary>
		    public static IEnumerable<CollectionMetadata> AvailableCollections<Type>()
		    {
		            // Each test uses exact Type equality, not assignability, so a derived class or
		            // interface that is not named here skips every branch. The first match yields
		            // its collections and then yield break ends the sequence, so the order of the
		            // tests decides the result.
		            if (typeof(Type) == typeof(AbstractWidget))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(ICustomObject))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IHtmlElementWidget))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IIfWidget))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IInlineExpressionWidget))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            // Only this branch and the IReferenceElement branch add the extended
		            // properties collection, and in both it is yielded before the cells
		            // collection.
		            if (typeof(Type) == typeof(IIntermediateObject))
		            {
		                yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IObjectWithDefaultValue))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IObjectWithWritableName))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IPlaceholderWidget))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IReferedByName))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            // Same pair as the IIntermediateObject branch, in the same order: extended
		            // properties first, then cells.
		            if (typeof(Type) == typeof(IReferenceElement))
		            {
		                yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IServerPlaceholderWidget))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IUserVisibleReferenceElement))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IWatchable))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IWebBlockInstanceWidget))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IWidget))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(IAbstractTable))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            // From here on, the checks compare against concrete reference widget classes,
		            // not interfaces, and still require an exact type match.
		            if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
		            {
		                yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		                yield break;
		            }
		            // Reached only when no listed type matched. The type is passed to the element
		            // selector type check, and the sequence then ends without yielding anything,
		            // so callers get an empty sequence for any unlisted type.
		            ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		            yield break;
		    }
		    
		    
		    /// <summary>
		    /// Yields all three collections of the row in a fixed order: text resources, then
		    /// cells, then extended properties. Each read of the property starts a new iterator.
		    /// </summary>
		    public static IEnumerable<CollectionMetadata> AllCollections
		    {
		        get
		        {
		            yield return ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
		            yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
		            yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
		        }
		    }
		}
		
		public sealed partial class ReferenceEmailContainer : AbstractReferenceContainer, IEmailContainer
		{
		    /// <summary>
		    /// Describes the email container kind. The names it reports, how it builds instances,
		    /// where it is allowed, its editable properties and its child collections all come from
		    /// the members below.
		    /// </summary>
		    public sealed class Kind : AbstractReferenceContainerKind<WebWidgets.ReferenceEmailContainer.Kind>
		    {
		        public override string TagName
		        {
		            get
		            {
		                // TagName is the full qualified widget name, while DisplayName and DocName
		                // both return the short label "Container".
		                return "WebWidgets.ReferenceEmailContainer";
		            }
		        }
		        
		        public override string DisplayName
		        {
		            get
		            {
		                return "Container";
		            }
		        }
		        
		        /// <exclude />
		        protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(ObjectKey key)
		        {
		            // Loading and merging build the container the same way, from the object key
		            // alone. CreateInstanceInParent instead builds it from a parent.
		            return new WebWidgets.ReferenceEmailContainer(key);
		        }
		        
		        /// <exclude />
		        protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(ObjectKey key)
		        {
		            return new WebWidgets.ReferenceEmailContainer(key);
		        }
		        
		        public override WebWidgets.AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent)
		        {
		            // Builds the container through the parent-taking constructor, so the new
		            // widget is created under the given top-level widget parent.
		            return new WebWidgets.ReferenceEmailContainer(parent);
		        }
		        
		        public override bool OnlyAllowedInEmail
		        {
		            get
		            {
		                // Always true, which marks this kind as allowed only inside email content.
		                return true;
		            }
		        }
		        
		        public override string DocName
		        {
		            get
		            {
		                return "Container";
		            }
		        }
		        
		        public override SoftwareUnitClass SoftwareUnitClass
		        {
		            get
		            {
		                // Reports this kind under the Window software unit class.
		                return SoftwareUnitClass.Window;
		            }
		        }
		        
		        /// <summary>
		        /// Yields seven descriptor and metadata pairs in a fixed order. The custom style
		        /// pair comes from AbstractWidget; the width, margin, effective width, effective
		        /// margin and height pairs come from AbstractReferenceContainer.
		        /// </summary>
		        public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
		        {
		            get
		            {
		                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
		                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.WidthPropertyDescriptor, ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.WidthPropertyMetadata);
		                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.MarginLeftPropertyDescriptor, ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.MarginLeftPropertyMetadata);
		                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.MarginTopPropertyDescriptor, ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.MarginTopPropertyMetadata);
		                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.EffectiveWidthPropertyDescriptor, ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.EffectiveWidthPropertyMetadata);
		                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.EffectiveMarginLeftPropertyDescriptor, ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.EffectiveMarginLeftPropertyMetadata);
		                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.HeightPropertyDescriptor, ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.HeightPropertyMetadata);
		            }
		        }
		        
		        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
		        {
		            get
		            {
		                // This kind declares no runtime properties, so an empty sequence is
		                // returned instead of null.
		                return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
		            }
		        }
		        
		        /// <summary>
		        /// Two child collections are declared, both taken from AbstractReferenceContainer:
		        /// child widgets first, then extended properties.
		        /// </summary>
		        public override IEnumerable<CollectionMetadata> Children
		        {
		            get
		            {
		                yield return WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
		                yield return WebWidgets.AbstractReferenceContainer.ExtendedPropertiesCollectionMetadata;
		            }
		        }
		        
		    }
		    
		    /// <summary>
		    /// Scope cache for an email container. Construction and entry building are left to the
		    /// base container cache.
		    /// </summary>
		    private class ReferenceEmailContainerScopeCache : AbstractReferenceContainer.AbstractReferenceContainerScopeCache
		    {
		        private WebWidgets.ReferenceEmailContainer Owner
		        {
		            get
		            {
		                // Casts the base owner field back to the email container. The constructor
		                // below accepts only a ReferenceEmailContainer and hands it to the base
		                // class.
		                return ((WebWidgets.ReferenceEmailContainer)owner);
		            }
		        }
		        
		        public ReferenceEmailContainerScopeCache(WebWidgets.ReferenceEmailContainer owner) : 
		                base(owner)
		        {
		        }
		        
		        /// <summary>
		        /// Delegates entirely to the base implementation, so the cache holds exactly the
		        /// entries the base container cache adds.
		        /// </summary>
		        protected override void AddEntries()
		        {
		            base.AddEntries();
		        }
		        
		    }
		    
		    /// <summary>
		    /// Scope entry for an email container. It gives typed access to the owner and otherwise
		    /// relies on the base container entry.
		    /// </summary>
		    private class ReferenceEmailContainerScopeEntry : AbstractReferenceContainer.AbstractReferenceContainerScopeEntry
		    {
		        private WebWidgets.ReferenceEmailContainer Owner
		        {
		            get
		            {
		                // Reads OwnerObject from the base entry and casts it to the email
		                // container. The constructor passes an email container as the owner.
		                return ((WebWidgets.ReferenceEmailContainer)(this.OwnerObject));
		            }
		        }
		        
		        /// <summary>
		        /// Passes the parent entry, the context object and the owner to the base
		        /// constructor unchanged.
		        /// </summary>
		        public ReferenceEmailContainerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebWidgets.ReferenceEmailContainer owner) : 
		                base(parent, context, owner)
		        {
		        }
		    }
		}
	}
}
