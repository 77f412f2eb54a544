/*
 * Sets up the Decision node's metadata, construction, persistence, merging and scope behaviour.
 * The static constructor builds the field-access delegates and the Name and Flow metadata and
 * descriptors that the rest of the class uses. Constructors that create a new node set the name
 * and call OnAfterInit under the write lock, and OnAfterInit creates the node's Flows.Decision
 * child. The loading and undo constructors instead take the key or the saved field values, and
 * children are read later through InnerLoadChildren. After an import or merge, InnerRefreshState
 * creates the flow if the node has none.
 */
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using System;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using System.ComponentModel;
using ServiceStudio.Properties;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using System.CodeDom;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{
		/// <summary>
		/// Decisions are the nodes where the process flow diverges, depending on specified Boolean conditions. 
		/// They serve the same purpose as programming language If-statements.
		/// </summary>
		public sealed partial class Decision
		{
			/// <summary>
			/// Field-access delegates; the Flow setter hands _flowGetter and _flowSetter to
			/// Operations.CreateChangeField.
			/// </summary>
			private static readonly Func<Decision, string> _nameGetter;
			private static readonly Func<Decision, Flows.Decision> _flowGetter;
			private static readonly Action<Decision, string> _nameSetter;
			private static readonly Action<Decision, Flows.Decision> _flowSetter;

			/// <summary>
			/// NamePropertyMetadata is assigned before NamePropertyDescriptor, which refers to it
			/// through a lambda. The Flow metadata is tied to Flows.Decision.Kind, the same kind
			/// that AcceptsKindInCollection checks.
			/// </summary>
			static Decision()
			{
				_nameGetter = (obj) => obj._name;
				_nameSetter = (obj, val) => obj._name = val;
				NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
				_flowGetter = (obj) => obj._flow;
				_flowSetter = (obj, val) => obj._flow = val;
				FlowCollectionMetadata = new CollectionMetadata(CollectionIndex.Flow, "ActionFlow", false, false, true, true, false, true, false, null, "All", false, typeof(Flows.Decision.Kind), false, false, false, false, true, false, false, false, false, false);
				// Writes made through this descriptor go through SetName, not straight to _name.
				NamePropertyDescriptor = new NamePropertyDescriptor<Decision>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LabelNoCatalogNoVariable, "Name", "Name", null, null, false, false, false, true, true, false, false, (x) => null, null), (Decision o) => NamePropertyMetadata, (obj) => obj.Name, (obj, val) => obj.SetName(val));
			}

			/// <summary>
			/// Creates a new instance of the <see cref="Decision" /> class.
			/// </summary>
			public Decision(AbstractEntity parent, System.String name)
				: this((Interfaces.IParent<AbstractNode>)parent, name) {}

			/// <summary>
			/// Creates a new instance of the <see cref="Decision" /> class.
			/// </summary>
			public Decision(AbstractFlow parent, System.String name)
				: this((Interfaces.IParent<AbstractNode>)parent, name) {}

			/// <summary>
			/// Creates a new instance of the <see cref="Decision" /> class.
			/// </summary>
			public Decision(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode parent, System.String name)
				: this((Interfaces.IParent<AbstractNode>)parent, name) {}

			/// <summary>
			/// Creates a new instance of the <see cref="Decision" /> class.
			/// </summary>
			public Decision(Interfaces.IParent<AbstractNode> parent, System.String name)
				: base(parent, name)
			{
				// The name and the initial flow child are both set while the write lock is held,
				// and finally releases the lock even if SetName or OnAfterInit throws.
				EnterWriteLock();
				try
				{
					SetName(name);
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <inheritdoc />
			public override void OnAfterInit()
			{
				base.OnAfterInit();
				// The new flow is not stored here; its constructor receives this node as its
				// parent.
				new Flows.Decision(this);
			}

			// Loading constructor.
			
			private Decision(BridaNia.ObjectKeys.ObjectKey key)
				: base(key) {}
			
			// Model API constructor.
			
			[ModelAPIConstructorAttribute]
			internal Decision(Interfaces.IParent<AbstractNode> parent, ObjectKey key, string name)
				: base(parent, key, name)
			{
				// Same steps as the public constructor, but the given ObjectKey is passed on to
				// the base.
				EnterWriteLock();
				try
				{
					SetName(name);
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			// Undo constructor

			/// <summary>
			/// Creates a new instance of the <see cref="Decision" /> class.
			/// </summary>
			/// <param name="reader">The <see cref="ServiceStudio.Undo.IUndoDeserializer" /> to read the values from.</param>
			public Decision(ServiceStudio.Undo.IUndoDeserializer reader)
				: base(reader)
			{
				// Reads name, then flow, after the base fields: the same order in which Serialize
				// writes them.
				reader.Read(out _name);
				reader.Read(out _flow);
			}

			/// <inheritdoc />
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				// Each field is written only when the writer asks for its metadata.
				if(writer.ShouldSerialize(NamePropertyMetadata))
				{
					writer.Write(_name);
				}
				if(writer.ShouldSerialize(FlowCollectionMetadata))
				{
					writer.Write(_flow);
				}
			}


			/// <inheritdoc />
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				// Only Name is an XML attribute; the flow is read as a child in InnerLoadChildren.
				_name = loader.GetString(NamePropertyMetadata);
			}

			/// <inheritdoc />
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if(saver.ShouldSave(this, NamePropertyMetadata))
				{
					saver.AddAttribute(NamePropertyMetadata, _name);
				}
			}

			/// <inheritdoc />
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if(loader.ShouldLoad(FlowCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.Flow);
				}
			}

			/// <inheritdoc />
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if(saver.ShouldSave(this, FlowCollectionMetadata))
				{
					// Saves the single Flow object as the only child of the Flow collection.
					saver.SaveChild(this, FlowCollectionMetadata, Flow);
				}
			}

			/// <inheritdoc />
			protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				// Raises a property update for Name only if the merge set it.
				if(wasSet(NamePropertyMetadata))
				{
					OnPropertyUpdate(NamePropertyMetadata);
				}
			}

			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// Match.ForeignObject is the other side's Decision in the merge; its Name is
				// copied unless the match says to skip it.
				Decision @this = (Decision)Match.ForeignObject;
				if(Match.SkipProperty(NamePropertyMetadata))
				{
					// Skipped properties are collected for the caller instead of being merged.
					skippedProperties.Add(NamePropertyMetadata);
				}
				else
				{
					SetName(@this.Name, SetReason.Merge);
				}
			}

			/// <inheritdoc />
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				// A Decision is never excluded from scope, whatever the context or the property
				// being edited.
				return false;
			}

			/// <inheritdoc />
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new DecisionScopeEntry(parent, context, this);
			}

			/// <inheritdoc />
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new DecisionScopeCache(this);
			}

			/// <inheritdoc />
			protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				// An imported or merged node may arrive without a flow. One is created before the
				// base refresh runs, so the base sees a complete node.
				if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					if(Flow == null)
					{
						new Flows.Decision(this);
					}
				}
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			}
		}
	}
}
