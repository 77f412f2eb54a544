/*
 * Defines the core of a user action in the model: its parameters, its persistence, merging and
 * cache invalidation. Every constructor sets the icon and both parameter sequences to empty
 * values. Name-bearing constructors also set the name under the object's write lock. Binary undo
 * data is written by Serialize and read back by the reader constructor in the same field order.
 * XML persistence is split three ways: scalar properties go to attributes, the image goes to an
 * element, and the parameter sequences go to child collections. Dependent user actions and test
 * cases are computed lazily and kept until an invalidation call clears them. An undo-registered
 * operation is recorded so undo and redo clear them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Extensions;
using BridaNia.Model.Internal;
using BridaNia.Model.Enumerations;


namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public abstract partial class AbstractUserAction : Interfaces.IAction, IObjectWithDescription, IObjectWithWritableName, ITestableObject, Interfaces.ITestableAction
		{
			private Icon icon; // cached effective icon (see GetEffectiveIcon)
			/// <summary>
			/// Shared by all instances and built once on first access to
			/// SpecificPropertyCollection.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Inherited descriptors followed by specific ones, built once under the type lock in
			/// PropertyCollection and then reused.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			
			#region Constructors
			
			
			/// <summary>
			/// This constructor does not save the object on the model history,
			/// please only use it if you know what you're doing.
			/// </summary>
			protected AbstractUserAction(AbstractObject parent, String name) : 
					base(parent)
			{
				// Starting from empty sequences rather than null means readers never see a null
				// parameter sequence, even before any parameter is added.
				this.icon = Model.Icon.Empty;
				this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
				this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
				
				
				// The finally block releases the write lock even if SetName throws.
				base.EnterWriteLock();
				try
				{
					
					this.SetName(name);
				
					
					
				}
				finally
				{
					base.ExitWriteLock();
				}
			}
			
			/// <summary>
			/// This constructor does not save the object on the model history,
			/// please only use it if you know what you're doing.
			/// </summary>
			protected AbstractUserAction(  ObjectKey key) : 
					base(key)
			{
				// The key-only constructor sets no name, so Name keeps whatever default the base
				// or field declaration provides.
				this.icon = Model.Icon.Empty;
				this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
				this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
				
				
				
			}
			
			/// <summary>
			/// This constructor does not save the object on the model history,
			/// please only use it if you know what you're doing.
			/// </summary>
			internal protected AbstractUserAction(AbstractObject parent, ObjectKey key, String name) : 
					base(parent, key)
			{
				this.icon = Model.Icon.Empty;
				this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
				this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
				
				
				base.EnterWriteLock();
				try
				{
					
					this.SetName(name);
				
					
					
				}
				finally
				{
					base.ExitWriteLock();
				}
			}
			
			
			
			/// <summary>
			/// Fields are read in exactly the order Serialize writes them: name, description,
			/// isFunction, image, cache, public, then inputs and outputs. Reordering either side
			/// breaks undo data.
			/// </summary>
			protected AbstractUserAction(IUndoDeserializer/*!*/ reader) : 
			base(reader)
			{
				this.icon = Model.Icon.Empty;
				this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
				this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
			

reader.Read(out this._name);
reader.Read(out this._description);
reader.Read(out this._isFunction);
reader.Read(out this._image);
reader.Read(out this._cache);
reader.Read(out this._public);
reader.Read(out this._inputParameters);
// A null sequence from the reader is swapped for an empty one, preserving the non-null invariant
// the constructors establish.
if (this._inputParameters == null)
{
	this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
}
reader.Read(out this._outputParameters);
if (this._outputParameters == null)
{
	this._outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
}

			}
			#endregion
#region ISSSerializable implementation
			
			/// <summary>
			/// The base state is written first, then each property only when the writer accepts its
			/// metadata. The order must mirror the reader constructor.
			/// </summary>
			public override void Serialize(IBinarySerializer/*!*/ writer)
			{
				base.Serialize(writer);
				
				if( writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(this._name); }
if( writer.ShouldSerialize(DescriptionPropertyMetadata)) { writer.Write(this._description); }
if( writer.ShouldSerialize(IsFunctionPropertyMetadata)) { writer.Write(this._isFunction); }
if( writer.ShouldSerialize(ImagePropertyMetadata)) { writer.Write(this._image); }
if( writer.ShouldSerialize(CachePropertyMetadata)) { writer.Write(this._cache); }
if( writer.ShouldSerialize(PublicPropertyMetadata)) { writer.Write(this._public); }
// The collections are written through the InputParameters and OutputParameters properties, not the
// backing fields.
if( writer.ShouldSerialize(InputParametersCollectionMetadata)) { writer.Write(InputParameters); }
if( writer.ShouldSerialize(OutputParametersCollectionMetadata)) { writer.Write(OutputParameters); }

			}
#endregion
#region IXmlSerializable implementation
			
			
			/// <summary>
			/// Only the scalar properties live in XML attributes. Cache is read as a nullable
			/// integer, the image comes from LoadPropertyElements, and the parameters come from
			/// InnerLoadChildren.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				
				this._name = loader.GetString(NamePropertyMetadata);
this._description = loader.GetString(DescriptionPropertyMetadata);
this._isFunction = loader.GetBoolean(IsFunctionPropertyMetadata);
this._cache = loader.GetNullableInteger(CachePropertyMetadata);
this._public = loader.GetBoolean(PublicPropertyMetadata);

			}
			
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				
				if( saver.ShouldSave(this, NamePropertyMetadata) ) { saver.AddAttribute(NamePropertyMetadata, this._name); }
if( saver.ShouldSave(this, DescriptionPropertyMetadata) ) { saver.AddAttribute(DescriptionPropertyMetadata, this._description); }
if( saver.ShouldSave(this, IsFunctionPropertyMetadata) ) { saver.AddAttribute(IsFunctionPropertyMetadata, this._isFunction); }
if( saver.ShouldSave(this, CachePropertyMetadata) ) { saver.AddAttribute(CachePropertyMetadata, this._cache); }
if( saver.ShouldSave(this, PublicPropertyMetadata) ) { saver.AddAttribute(PublicPropertyMetadata, this._public); }

			}
			
			 public override void LoadPropertyElements(IObjectAttributeReader loader)
			{
				base.LoadPropertyElements(loader);
				
				// The image is binary data, so it is stored as an XML element rather than an
				// attribute.
				this._image = loader.GetElementBinary(ImagePropertyMetadata);

			}

			
			public override void SavePropertyElements(IXmlSerializer saver)
			{
				base.SavePropertyElements(saver);
				
				if( saver.ShouldSave(this, ImagePropertyMetadata) ) { saver.AddElement(ImagePropertyMetadata, this._image); }
			}
			
			
			protected override void InnerLoadChildren (IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				
				// Each collection is loaded into its CollectionIndex slot only when the loader
				// accepts its metadata. A skipped collection keeps the empty sequence set by the
				// constructor.
				if( loader.ShouldLoad(InputParametersCollectionMetadata) ) { loader.LoadChildren(this, CollectionIndex.InputParameters); }
if( loader.ShouldLoad(OutputParametersCollectionMetadata) ) { loader.LoadChildren(this, CollectionIndex.OutputParameters); }
			}
			
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				//save for object sequences
				if (saver.ShouldSave(this, InputParametersCollectionMetadata)) { saver.SaveChildren(this, InputParametersCollectionMetadata, this.InputParameters, this.InputParameters.Count); }
				// Both sequences are saved with their current Count, passed alongside the sequence
				// itself.
				if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) { saver.SaveChildren(this, OutputParametersCollectionMetadata, this.OutputParameters, this.OutputParameters.Count); }
				
			}
			#endregion

		
		#region IInputParametersProvider
		
		IEnumerable<Interfaces.IInputParameter> IArgumentParametersProvider<Interfaces.IInputParameter>.Parameters
        {
			get 
            {
				// Exposes the same input parameters viewed through the provider's IInputParameter
				// interface.
				return InputParameters.Cast<Interfaces.IInputParameter>();
			}
		}
		
        bool IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.MayAddNewParameter
        {
			get 
            {
				// Returns true only when the action is writable and the kind system allows a
				// generic input parameter to be imported here. The lambda answers null for every
				// tag name.
				return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance, tagName => null);
			}
		}
		
        AbstractObjectKind IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.ParametersKind
        {
            get
            {
                return Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance;
            }
        }
		
		Interfaces.IInputParameter IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.AddNewParameter(String name, AbstractType type)
        {
			// The check goes through the interface cast so the same rule as MayAddNewParameter
			// applies. A read-only action or a disallowed kind throws InvalidOperationException.
			if (!((IInputOrReferenceParametersProvider<Interfaces.IInputParameter>) this).MayAddNewParameter)
            {
				throw new InvalidOperationException("Cannot add parameters because the object is readonly");
            }
			// The new parameter is parented to this action and gets its type through the object
			// initializer right after construction.
			return new Variables.GenericInputParameter(this, name){Type = type};
		}
		
        #endregion
        #region ITestableObject

        /// <summary>
        /// Test tooling sees the same input parameters, viewed as parameters carrying test values.
        /// </summary>
        IEnumerable<IInputParameterWithTestValue> ITestableObject.InputParameters => InputParameters.Cast<IInputParameterWithTestValue>();

        #endregion

        // Caches of GetDependentUserActions and GetDependentTestCases; null until computed.
        private IEnumerable<AbstractUserAction> dependentUserActions;
        private IEnumerable<TestFlows.AbstractTestCase> dependentTestCases;
        
        /// <summary>
		/// List of dependent user actions
		/// </summary>
		/// <returns>List of dependent user actions</returns>
        public IEnumerable<AbstractUserAction> GetDependentUserActions()
        {
            // Recomputation happens only while the cache is null, so an empty result is also kept
            // until an invalidation clears it.
            if (this.dependentUserActions == null)
            {
                this.dependentUserActions = ModelExtensions.CalculateDependentUserActions(this);
            }
            return this.dependentUserActions;
        }
        
        /// <summary>
        /// List of dependent test cases
        /// </summary>
        /// <returns>List of dependent test cases</returns>
        public IEnumerable<TestFlows.AbstractTestCase> GetDependentTestCases()
        {
            if (this.dependentTestCases == null)
            {
                this.dependentTestCases = ModelExtensions.CalculateDependentTestCases(this);
            }
            return this.dependentTestCases;
        }
        
        public void InvalidateDependentUserActions()
        {
            // Undo/Redo: When changing a User Action, the Target User Action's dependents cache must be invalidated
            Operations.CreateInvalidateCache<AbstractUserAction>(this, Operations.CacheType.DependentUserActions, action => action.InvalidateDependentUserActions());
            this.dependentUserActions = null;
            this.dependentTestCases = null;
        }

        public void InvalidateDependentTestCases()
        {
            // Undo/Redo: When changing a User Action, the Target User Action's dependent test cases must be invalidated
            Operations.CreateInvalidateCache<AbstractUserAction>(this, Operations.CacheType.DependentTestCases, action => action.InvalidateDependentTestCases());
            this.dependentTestCases = null;
        }
        #region Referers

        internal override void OnAfterRefererAdded( IReferer referer )
        {
            base.OnAfterRefererAdded( referer );
            // Adding and removing a referer run the same handler, after the base bookkeeping for
            // either event.
            ModelExtensions.OnAfterRefererAddedToOrRemovedFromTestableAction( this, referer );
        }

        internal override void OnAfterRefererRemoved( IReferer referer )
        {
            base.OnAfterRefererRemoved( referer );
            ModelExtensions.OnAfterRefererAddedToOrRemovedFromTestableAction( this, referer );
        }

        #endregion
        #region Invalidations
        protected override void OnAfterHashInvalidation(HashType invalidatedHashes)
        {
            base.OnAfterHashInvalidation(invalidatedHashes);
            // The base invalidation runs first, then the testable-action handling receives the
            // same hash flags.
            ModelExtensions.OnAfterTestableActionHashInvalidation(this, invalidatedHashes);
        }

        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            // Only a move inside the input parameter collection triggers this. Every
            // ParsedExpression referring to this action is rebound after the reorder.
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
            {
                this.ReferersOfType<ParsedExpression>().Apply((ParsedExpression expr) => expr.Rebind());
            }
        }
        #endregion
        #region Merge
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			// After a merge, update events fire only for the scalar properties the merge actually
			// set, checked one by one in declaration order.
			if (wasSet(NamePropertyMetadata)) { OnPropertyUpdate(NamePropertyMetadata); }
if (wasSet(DescriptionPropertyMetadata)) { OnPropertyUpdate(DescriptionPropertyMetadata); }
if (wasSet(IsFunctionPropertyMetadata)) { OnPropertyUpdate(IsFunctionPropertyMetadata); }
if (wasSet(ImagePropertyMetadata)) { OnPropertyUpdate(ImagePropertyMetadata); }
if (wasSet(CachePropertyMetadata)) { OnPropertyUpdate(CachePropertyMetadata); }
if (wasSet(PublicPropertyMetadata)) { OnPropertyUpdate(PublicPropertyMetadata); }

		}

		internal override void MergeRegularProperties( HashSet<PropertyMetadata> skippedProperties )
		{
			base.MergeRegularProperties( skippedProperties );
			// Match.ForeignObject must be an AbstractUserAction, or this cast throws
			// InvalidCastException.
			AbstractUserAction foreignObject = (AbstractUserAction)Match.ForeignObject;
			// Each of the six scalar properties is handled the same way. It is either recorded in
			// skippedProperties or copied from the foreign object with SetReason.Merge. The
			// parameter collections are not handled here.
			if (Match.SkipProperty(NamePropertyMetadata))
			{
				skippedProperties.Add(NamePropertyMetadata);
			}
			else
			{
				SetName(foreignObject.Name, SetReason.Merge);
			}
			if (Match.SkipProperty(DescriptionPropertyMetadata))
			{
				skippedProperties.Add(DescriptionPropertyMetadata);
			}
			else
			{
				SetDescription(foreignObject.Description, SetReason.Merge);
			}
			if (Match.SkipProperty(IsFunctionPropertyMetadata))
			{
				skippedProperties.Add(IsFunctionPropertyMetadata);
			}
			else
			{
				SetIsFunction(foreignObject.IsFunction, SetReason.Merge);
			}

			if (Match.SkipProperty(ImagePropertyMetadata))
			{
				skippedProperties.Add(ImagePropertyMetadata);
			}
			else
			{
				SetImage(foreignObject.Image, SetReason.Merge);
			}

			if (Match.SkipProperty(CachePropertyMetadata))
			{
				skippedProperties.Add(CachePropertyMetadata);
			}
			else
			{
				SetCache(foreignObject.Cache, SetReason.Merge);
			}
			if (Match.SkipProperty(PublicPropertyMetadata))
			{
				skippedProperties.Add(PublicPropertyMetadata);
			}
			else
			{
				SetPublic(foreignObject.Public, SetReason.Merge);
			}

		}

		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
		{
			// When Cache was set, the owning eSpace's uses-licensed cache is invalidated before
			// the base refresh runs.
			if (wasSet(CachePropertyMetadata))
			{
				OwnerESpace.InvalidateUsesLicensedCache();
			}
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
		}
		#endregion

		#region IObjectWithWritableName
		/// <summary>
		/// A user action must always have a name.
		/// </summary>
		bool	IObjectWithWritableName.NameIsOptional { get { return false; } }
		PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }
		#endregion

		#region IObjectWithDescription
		PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
		String IObjectWithDescription.CompleteDescription { get { return this.Description; } }
		#endregion

		protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				// The list is built without a lock here, but PropertyCollection calls this from
				// inside its type lock. Descriptor order follows the array: name, description,
				// public, isFunction, image, cache, inputs, outputs.
				if (specificProperties == null)
				{
					specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>(
						new PropertyDescriptors.IPropertyDescriptor[]
						{
							NamePropertyDescriptor,
							DescriptionPropertyDescriptor,
							PublicPropertyDescriptor,
							IsFunctionPropertyDescriptor,
							ImagePropertyDescriptor,
							CachePropertyDescriptor,
							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(InputParametersCollectionMetadata.Index, "InputParameters"),
							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(OutputParametersCollectionMetadata.Index, "OutputParameters"),
						});
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// Property collection that contains the inherited and specific (SpecificPropertyCollection)
		/// PropertyDescriptors, in this specific order.
		/// </summary>
		protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
		{
			get
			{
				// Locking on the type object serializes the first-time build of the shared static
				// lists, so concurrent callers all get the same list.
				lock (typeof (AbstractUserAction))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
					}
					if (propertyCollection == null)
					{
						propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
						// Inherited descriptors go first and specific ones after, then
						// CustomizePropertiesOrder may rearrange them. The result is built once
						// and reused.
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}

		#region Invalidation
		protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
		{
			base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

			// Only a name change does extra work beyond the base. It touches direct children only,
			// not deeper descendants.
			if (metadata == NamePropertyMetadata)
			{
				// Content nodes of both node families get Compilation, Debugger and
				// CompilationInterface hashes invalidated. Web screens and web blocks get only
				// Compilation and Debugger. Process activities get only CompilationInterface.
				this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o =>
				{
					o.InvalidateHashes(HashType.Compilation | HashType.Debugger);
				});
				this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o =>
				{
					o.InvalidateHashes(HashType.CompilationInterface);
				});
				this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.AbstractContentNode>().Apply(o =>
				{
					o.InvalidateHashes(HashType.Compilation | HashType.Debugger);
				});
				this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.AbstractContentNode>().Apply(o =>
				{
					o.InvalidateHashes(HashType.CompilationInterface);
				});
				this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.WebScreen>().Apply(o =>
				{
					o.InvalidateHashes(HashType.Compilation | HashType.Debugger);
				});
				this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.WebBlock>().Apply(o =>
				{
					o.InvalidateHashes(HashType.Compilation | HashType.Debugger);
				});
				this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o =>
				{
					o.InvalidateHashes(HashType.CompilationInterface);
				});
				return;
			}
		}
		#endregion Invalidation

		#region IAction
		/// <summary>
		/// Forwards the action interface to the class's own LocalVariables sequence.
		/// </summary>
		ISSSequence<Variables.LocalVariable> Interfaces.IAction.LocalVariables { get { return LocalVariables; } }
		#endregion
		}
	}
}
