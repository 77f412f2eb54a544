/*
 * Models the exception raised when the current user lacks a role, as an ESpace child holding one
 * reference to an AbstractRole. Every change through the Role property goes through SetRole.
 * SetRole takes the write lock, records an undo step, moves referer registration from the old role
 * to the new one, raises a property update, and deletes this object when the value is null.
 * Binary, undo and XML persistence, merge and post-import refresh all read or write the same _role
 * field. The object's name, merge id and custom-view placement are all derived from that role. The
 * nested Kind class gives the framework the tag names, the allowed parent, the property list and
 * the factory used by the loader and by merge.
 */
#pragma warning disable 109

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using GoldParser;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.Encryption;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;

using BridaNia.Model.Logic;




using BridaNia.Model;
using ServiceStudio.Model;
using ServiceStudio.Model.API;

namespace ServiceStudio.Model
{
/// <summary>
/// Exception that is raised implicitly by the Role function when the current user doesn't have one or more of the specified roles.
/// </summary>
public sealed class RoleException : AbstractException, BridaNia.Model.Logic.IException, BridaNia.Model.Logic.IRoleException, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Per-instance cache for the Properties getter, filled on first read and reused
        /// afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by all RoleException instances; propertyCollection is built under a
        /// type lock in PropertyCollection, while specificProperties is filled without one.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Exposes the Metadata collection through the interface as a lazily read sequence, with an
        /// identity conversion for each element.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IException.Metadata
        {
            get
            {
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        /// <summary>
        /// Creates a metadata object of type T whose parent is this exception, passing the given
        /// name and managedBy.
        /// </summary>
        T BridaNia.Model.Logic.IException.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        public override AbstractExceptionKind AbstractExceptionKind
        {
            get { return AbstractExceptionKind<RoleException.Kind>.Instance; }
        }
        #region Kind

        /// <summary>
        /// Type descriptor registered with the model framework; it is reached through the singleton
        /// returned by AbstractExceptionKind.
        /// </summary>
        public sealed class Kind : AbstractExceptionKind<RoleException.Kind>
        {

            public override string TagName
            {
                get { return "RoleException"; }
            }

            public override string DisplayName
            {
                get { return "Role Exception"; }
            }

            /// <summary>
            /// Builds an empty instance from its key through the private constructor; its Role is
            /// filled in later by LoadPropertyAttributes.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new RoleException(key);
            }

            /// <summary>
            /// Merge also starts from a key-only instance; MergeRegularProperties later sets its
            /// Role from the matched foreign object.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new RoleException(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Besides the base checks, the only accepted parent kind is ESpace, which the
                // Parent cast relies on.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }

            public override bool HasExtendedName
            {
                get { return true; }
            }

            public override bool StoresTextResources
            {
                get { return false; }
            }





            public override string DocName
            {
                get { return "RoleException"; }
            }



            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.SimpleQueryRecord; }
            }

            /// <summary>
            /// Yields the inherited Folder property first, then Role; this order is the kind's
            /// property list.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)AbstractException.FolderPropertyDescriptor, AbstractException.FolderPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)RolePropertyDescriptor, RolePropertyMetadata);

                }
            }

            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                }
            }




            /// <summary>
            /// The metadata collection is the only child collection this kind declares.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get { 
                    yield return MetadataCollectionMetadata;

                    }
            }
        }
        #endregion

        /// <summary>
        /// Backing field. Deserialization, XML loading and CleanupReferences write it directly, so
        /// they bypass the undo record, referer bookkeeping and deletion done by SetRole.
        /// </summary>
        private AbstractRole _role;

        private void SetRole(AbstractRole value, SetReason reason)
        {
            // Assigning the same reference skips the lock, the undo entry and the update event,
            // but a null value still reaches the delete check below.
            if (_role != value)
            {
                EnterWriteLock();
                try
                {
                    AbstractRole oldValue = _role;
                    // The undo step is created while _role still holds the old value; it uses the
                    // raw getter and setter, so undoing it does not run SetRole again.
                    Undo.Operations.CreateChangeField<RoleException, AbstractRole>(this, _roleGetter!, _roleSetter!, RolePropertyDescriptor.PropertyCSharpType);
                    _role = value;
                    // The new role registers this object as a referer before the old role drops
                    // it; the equality check above means they are never the same object here.
                    if (_role != null) 
                    {
                        _role.AddReferer(this);
                    }
                    if (oldValue != null) 
                    {
                        oldValue.RemoveReferer(this);
                    }
                    OnPropertyUpdate(RolePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            // Deletion runs outside the lock and whether or not the value changed, so a
            // RoleException never stays without a role. For example, a merge that finds no local
            // match passes null and removes the object.
            if (value == null) 
            {
                Delete();
            }
        }

        public AbstractRole Role
        {

            get { return _role; }
            set { SetRole(value, SetReason.PropertyChanged); }
        }







        public override bool IsReadOnly
        {
            get { return true; }
        }




        public override bool IsMergeUnit
        {
            get { return false; }
        }

        public override string Name
        {
            get
            {

                // For a role whose referenced name is "Manager", the displayed name is "Not
                // Manager"; with no role the base name is used.
                if (Role != null) return "Not " + Role.GetNameUsedInReference(this);

                return base.Name;
            }
        }

        /// <summary>
        /// The cast relies on Kind allowing only an ESpace parent.
        /// </summary>
        public ESpace Parent { get { return (ESpace)GetParent()!; } }



        public override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        [DebuggerNonUserCode()]
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode()]
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode()]
        protected override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }


        public override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return RolePropertyDescriptor;
            }
        }

        /// <summary>
        /// Built once per instance as the base properties followed by Role; later reads return the
        /// cached array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                return properties ??= base.Properties
                    .Concat(new PropertyDescriptor[] { RolePropertyDescriptor })
                    .ToArray();
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Role is matched by descriptor name first; every other name is resolved by the base
            // class.
            if (name == RolePropertyDescriptor.Name) return RolePropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // Role is mandatory, so an unset Role produces a verification message here.
            RolePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// Iterator method: its body, including the type check in the else branch, runs only when
        /// the result is enumerated. Only IIntermediateObject yields the metadata collection; every
        /// other type yields nothing.
        /// </summary>
        [DebuggerNonUserCode()]
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Same rule as GetCollectionsThatMayHaveChildrenOfType, applied to direct children.
        /// </summary>
        [DebuggerNonUserCode()]
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }


        public override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Raw field accessors for the undo record; they skip SetRole, so restoring a value neither
        /// updates referers nor deletes.
        /// </summary>
        private static readonly Func<RoleException, AbstractRole?> _roleGetter = obj => obj._role;
        private static readonly Action<RoleException, AbstractRole?> _roleSetter = (obj, val) => obj._role = val;

        public static PropertyMetadata RolePropertyMetadata = new PropertyMetadata("Role", "Role", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Unlike the raw accessors, the descriptor's accessors go through the Role property, so
        /// edits made through the descriptor get the full SetRole handling.
        /// </summary>
        private static readonly Func<ServiceStudio.Model.RoleException, AbstractRole?> _rolePropertyGetter = obj => obj.Role;
        private static readonly Action<RoleException, AbstractRole?> _rolePropertySetter = (obj, val) => obj.Role = val;

        /// <summary>
        /// Descriptor that ties the Role property type, the metadata and the property accessors
        /// together; validation, coercion and name lookup use it.
        /// </summary>
        public static ModelObjectPropertyDescriptor<RoleException, AbstractRole> RolePropertyDescriptor = new ModelObjectPropertyDescriptor<RoleException, AbstractRole>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Role, "Role", "Role", null, null, false, false, false, true, true, false, true, obj => null, null), o => RolePropertyMetadata, _rolePropertyGetter, _rolePropertySetter);
/// <summary>
/// Initializes a new object of this this class and associates it to the provided parent.
/// This method should be used when inserting a new object into a model, through a 'Create' operation.
/// </summary>
/// <param name="parent">Parent object. When set, the new object will automatically be inserted into the proper parent's collection.</param>
	public RoleException(ESpace parent, AbstractRole role) : this((IParent<RoleException>)parent, role){}


/// <remarks>Code marked with this attribute may not change without changes to ModelAPI.generator too</remarks>
[ModelAPIConstructor]
public RoleException(IParent<RoleException> parent, AbstractRole role):
    base(parent.AsAbstractObject)
{
    // The write lock wraps both the Role assignment and OnAfterInit, so initialization finishes
    // under a single lock scope.
    EnterWriteLock();



    try
    {
            // Passing the role through the Role setter gives the new object its referer
            // registration and undo record, the same as any later change.
            this.Role = role.AndCheckNotNull();


    OnAfterInit();
    }
	finally
	{
         ExitWriteLock();
    }
}
    /// <summary>
    /// Key-only constructor used by Kind for loading and merging; it sets no role.
    /// </summary>
    private RoleException(ObjectKey key):base(key){}
    public RoleException(IUndoDeserializer reader): base(reader)

{
			// Restores the raw field from the undo stream without touching referers.
			reader.Read(out _role);


}
/// <summary>
/// Save the properties of this object using a binary serializer.
/// </summary>
/// <param name="writer">Serializer to use to save this object.</param>
    	public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);


			// The role reference is written only when the serializer asks for this property.
			if (writer.ShouldSerialize(RolePropertyMetadata)) writer.Write(_role);
			// For the compilation interface hash the role's name (or null) is also written, so
			// renaming the referenced role changes the hash.
			if (writer.ForCompilationInterfaceHash)
			{
                writer.Write(Role == null ? null : Role.Name);
			}





        }


    public override void LoadPropertyAttributes(IObjectAttributeReader loader)
    {
        base.LoadPropertyAttributes(loader);


        // The loaded reference goes straight into the field, so a null result does not delete the
        // object here.
        _role = (AbstractRole)loader.LoadReference<AbstractRole>(this, RolePropertyMetadata);



    }

    public override void SavePropertyAttributes(IXmlSerializer saver)
    {
        base.SavePropertyAttributes(saver);


            // Saved as a reference only when the saver reports the property should be saved.
            if (saver.ShouldSave(this, RolePropertyMetadata))
                saver.SaveReference(this, RolePropertyMetadata, null, _role == null ? null : _role);









    }

    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
    {
        base.ReplaceReferences(previousObject, newObject);

        if (_role != null)
        {
            // Only acts when the replaced object is the current role. A replacement that is not an
            // AbstractRole becomes null through the as cast, and SetRole then deletes this
            // exception.
            if ((object)previousObject == _role)

            {
                var newReference = newObject as AbstractRole;
                SetRole(newReference, SetReason.ReferenceReplaced);

            }
        }


    }

    /// \see AbstractObject.CleanupReferences
    public override void CleanupReferences(AbstractObject previousObject)
    {
        // When the referenced role is the one being cleaned up, the field is cleared directly,
        // without SetRole's delete or referer removal.
        base.CleanupReferences(previousObject);


        if (_role != null)
        {
           if ((object)previousObject == _role)
                _role = null;

        }

    }

    public override IEnumerable<AbstractObject> ReferedObjects
    {
        get
        {
            // Base references come first, followed by the role when it is set.
            foreach (AbstractObject value in base.ReferedObjects)
                yield return value;

            if (_role != null)
                yield return _role;






        }
    }


    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
        base.CallEventsForMergedProperties(wasSet);


        // Raises the Role update only when the merge actually set that property.
        if (wasSet(RolePropertyMetadata)) OnPropertyUpdate(RolePropertyMetadata);




    }


    internal override void MergeRegularProperties(HashSet<PropertyMetadata>? skippedProperties)
    {

        base.MergeRegularProperties(skippedProperties);

        RoleException foreignObject = (RoleException)Match.ForeignObject;

        // A skipped Role is recorded in skippedProperties when the caller passed a set, and the
        // local value is left unchanged.
        if (Match.SkipProperty(RolePropertyMetadata))
        {
            skippedProperties?.Add(RolePropertyMetadata);
        }
        else
        {
            AbstractRole foreignRole = foreignObject.Role;
            // The foreign role is mapped to its local counterpart. A missing or zombie match
            // becomes null, and SetRole then deletes this exception.
            AbstractRole? matchedRole = foreignRole == null ? null : (AbstractRole?)MatchTree.ForeignToLocal(foreignRole);
            if (matchedRole != null && matchedRole.IsZombie) matchedRole = null;
            SetRole(matchedRole, SetReason.Merge);
        }



    }

    public override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
    {
        // Scope entry and cache add no behaviour beyond the abstract exception versions, apart
        // from tying them to this owner.
        return new RoleExceptionScopeEntry(parent, context, this);
    }

    protected override ScopeCache CreateTopLevelScopeEntriesCache()
    {
       return new RoleExceptionScopeCache(this);
    }

    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool>? wasSet, Func<string, IImportAdditionalData>? additionalDataGetter)
    {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);

        // After an import or merge, an exception left without a role is deleted and refresh stops
        // at that point.
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            if (Role == null)
            {
                Delete();
                return;
            }
        // Otherwise the Role value is coerced, keeping the previous value where coercion allows.
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            RolePropertyDescriptor.CoerceValueAndKeepPrevious(this);
    }

	protected override List<IPropertyDescriptor> SpecificPropertyCollection
	{
        get
        {
            // Filled lazily with just the Role descriptor; this check runs outside the lock used
            // by PropertyCollection.
            if (specificProperties == null) specificProperties = new List<IPropertyDescriptor>
            {
                RolePropertyDescriptor
            };
            return specificProperties;
        }
	}

    protected override List<IPropertyDescriptor> PropertyCollection
    {
        get
        {
            // The lock on the type object guards the shared static lists. The combined list is
            // built once, inherited (always empty here) followed by specific, then reordered by
            // CustomizePropertiesOrder.
            lock(typeof(RoleException))
            {
                if (inheritedProperties == null) inheritedProperties = new List<IPropertyDescriptor>();
                if (propertyCollection == null)
                {
                    propertyCollection = new List<IPropertyDescriptor>();
                    propertyCollection.AddRange(inheritedProperties);
                    propertyCollection.AddRange(SpecificPropertyCollection);
                    CustomizePropertiesOrder(propertyCollection);
                }
                return propertyCollection;
            }
        }
    }

    /// <summary>
    /// Returns the parent of this object in its custom view.
    /// </summary>
    public override AbstractObject CustomViewParent
    {
        get
        {
            // In the custom view the object appears under the parent ESpace's system exception
            // stored at the NotRegisteredException fixed key.
            return Parent.SystemExceptions[BridaNia.Model.Implementation.FixedKeys.NotRegisteredException];
        }
    }








    protected override ServiceStudio.Hashes.MergeId InnerGetMergeId()
    {

        // The merge id combines the role's id with the id of the role's parent, so equal role
        // names under different parents stay distinct. This line dereferences Role and its parent
        // without a null check.
        return Role.GetMergeId().Append(Role.GetParent().GetMergeId());
    }



#region ScopeEntries

	/// <summary>
	/// Scope entry with support for <see cref="RoleException"/> items.
	/// </summary>
	/// <remarks>For internal use only.</remarks>
	private class RoleExceptionScopeEntry : AbstractExceptionScopeEntry
	{
		/// <summary>
		/// Typed view of the owner object passed to the base entry.
		/// </summary>
		private RoleException Owner { get { return (RoleException)OwnerObject; } }

		public RoleExceptionScopeEntry(ScopeEntry parent, AbstractObject context, RoleException owner) : base(parent, context, owner)
		{
		}
	}

	/// <summary>
	/// Scope cache with support for <see cref="RoleException"/> items.
	/// </summary>
	/// <remarks>For internal use only.</remarks>
	private class RoleExceptionScopeCache : AbstractExceptionScopeCache
	{
		private RoleException Owner { get { return (RoleException)owner; } }

		public RoleExceptionScopeCache(RoleException owner) : base(owner)
		{
		}

		/// <summary>
		/// Adds only the entries supplied by the base cache.
		/// </summary>
		protected override void AddEntries()
		{
			base.AddEntries();
		}
	}


#endregion

}
}
