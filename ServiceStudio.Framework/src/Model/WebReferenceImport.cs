/*
 * Models a WSDL import that belongs to a web reference, holding a URL and its data through the
 * base class and allowed only under a WebReference parent. The nested Kind gives the framework the
 * metadata it needs for this object: how to build instances during loading or merging, which
 * properties and child collections it has, and which parents accept it. Scope lookups use a cache
 * and entry type that add nothing beyond the base behaviour. The visitor methods call back with
 * this concrete type, so visitors can handle imports separately.
 */
using ServiceStudio.Model.Interfaces;
using System;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Scope;
using System.Linq;

namespace ServiceStudio.Model
{
	public sealed class WebReferenceImport : AbstractWebReferenceExternalData
	{

		public override AbstractWebReferenceExternalDataKind AbstractWebReferenceExternalDataKind
		{
			get
			{
				return Kind.Instance;
			}
		}

		public override string DisplayName
		{
			get
			{
				// The name is built on each read from the current URL, so it follows later changes
				// to it.
				return "WSDL imported from " + URL;
			}
		}

		public WebReference Parent
		{
			get
			{
				// The cast throws if the parent is not a WebReference; Kind.IsAllowedInKind admits
				// only that parent kind.
				return (WebReference)GetParent();
			}
		}

		#region Kind

		public sealed class Kind : AbstractWebReferenceExternalDataKind<WebReferenceImport.Kind>
		{
			#region Standard stuff


			public override string TagName
			{
				get
				{
					return "WebReferenceImport";
				}
			}

			public override string DisplayName
			{
				get
				{
					return "WebReferenceImport";
				}
			}


			public override bool ExcludeFromAutoDoc
			{
				get
				{
					return true;
				}
			}

			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
				return new WebReferenceImport(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
				return new WebReferenceImport(key);
			}

			#endregion Standard stuff

			#region Model presence and usage properties

			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{
				// The base rule and the exact WebReference kind must both pass; any other parent
				// is refused even when the base rule allows it.
				return ( BaseIsAllowedInKind(parentKind) && ( parentKind == WebReference.Kind.Instance ) );
			}

			public override string DocName
			{
				get
				{
					return "Import";
				}
			}

			#endregion Model presence and usage properties

			#region Properties

			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					// Only URL and Data are declared here, and both descriptors are shared from
					// the base class.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebReferenceExternalData.URLPropertyDescriptor, AbstractWebReferenceExternalData.URLPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebReferenceExternalData.DataPropertyDescriptor, AbstractWebReferenceExternalData.DataPropertyMetadata);
				}
			}

			public override IEnumerable<Triplet<string/*runtime name*/, bool/*show in reset*/, string/*default value*/>> RuntimeProperties
			{
				get
				{
					// Imports expose no runtime properties, so this sequence is always empty.
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}

			#endregion Properties

			#region Children

			public override IEnumerable<CollectionMetadata> Children
			{
				get
				{
					// Only the metadata collection is reported here, while ChildCollections also
					// lists text resources.
					yield return AbstractWebReferenceExternalData.MetadataCollectionMetadata;
				}
			}

			#endregion Children

			#region Implementation Specific


			public override SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.WebReferenceImport;

			#endregion Implementation Specific
		}

		#endregion Kind

		#region Constructors

		public WebReferenceImport(WebReference parent, String url, String data ):this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebReferenceImport>)parent, url, data)
		{
		}

		[ModelAPIConstructor]
		public WebReferenceImport(IParent<WebReferenceImport> parent, String url, String data) : base(parent.AsAbstractObject, url, data)
		{
			// OnAfterInit runs under the write lock, and the finally block releases the lock even
			// if it throws.
			EnterWriteLock();
			try
			{
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Only Kind's loader and merge factories reach this key-only constructor, which does not
		/// run OnAfterInit.
		/// </summary>
		private WebReferenceImport(ObjectKey key) : base(key) {}

		public WebReferenceImport(IUndoDeserializer reader) : base(reader) {}

		#endregion

		#region ScopeEntries


		public override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new WebReferenceImportScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new WebReferenceImportScopeCache(this);
		}


		class WebReferenceImportScopeCache : AbstractWebReferenceExternalDataScopeCache
		{
			WebReferenceImport Owner { get { return ( WebReferenceImport )( this.owner ); } }

			public WebReferenceImportScopeCache(WebReferenceImport owner) : base(owner)
			{
			}
			protected override void AddEntries()
			{
				// No entries are added beyond those of the base cache.
				base.AddEntries();

			}
		}

		#endregion

		#region ScopeEntries

		class WebReferenceImportScopeEntry : AbstractWebReferenceExternalDataScopeEntry
		{
			WebReferenceImport Owner { get { return ( WebReferenceImport )( this.OwnerObject ); } }

			public WebReferenceImportScopeEntry(ScopeEntry parent, AbstractObject context, WebReferenceImport owner) : base(parent, context, owner)
			{
			}

		}

		#endregion

		#region Visitor

		public override void Execute( ParentDependentAction action )
		{
			// The action receives the WebReference parent together with this import, so a parent
			// must already be set.
			action.Execute( Parent, this );
		}

		#endregion Visitor

		#region Meta-Model

		public override void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}

		protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			return visitor.OnEnter( this );
		}

		protected override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit( this );
		}

		public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			// Only a request for IIntermediateObject maps to the metadata collection. Other types
			// are passed to the element-selector check and yield nothing. Because this is an
			// iterator, that check runs only when the result is enumerated.
			if ( typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject ) )
			{
				yield return AbstractWebReferenceExternalData.MetadataCollectionMetadata;
				yield break;
			}
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector( typeof(Type) );
		}

		public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if ( typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject ) )
			{
				yield return AbstractWebReferenceExternalData.MetadataCollectionMetadata;
				yield break;
			}
			// The check runs only for types other than IIntermediateObject and returns no
			// collections.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector( typeof(Type) );
		}

		public override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				// Text resources come first here, ahead of the metadata collection that holds
				// intermediate objects.
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return AbstractWebReferenceExternalData.MetadataCollectionMetadata;
			}
		}

		#endregion
	}
}
