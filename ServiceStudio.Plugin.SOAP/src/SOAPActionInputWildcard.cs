/*
 * Models one SOAP action input wildcard as a custom action input. Every wildcard setting,
 * including namespace, occurrence bounds, nillability, placement, process contents and wildcard
 * type, is read and written through static property objects on SOAPActionInputWildcardDescriptor,
 * and the class keeps no backing fields of its own. The nested Kind creates instances on three
 * paths: loading, merging and creation in a parent. Creation in a parent goes through the
 * ModelAPIConstructor overload and binds the descriptor singleton. Kind.Instance is a single
 * shared object that ConcreteKind returns, so every instance reports the same kind.
 */
using System;
using System.Runtime.CompilerServices;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.SOAP.Enumerations;

namespace ServiceStudio.Plugin.SOAP {
    /// <summary>
    /// Represents a SOAP Action Input WildCard.
    /// </summary>
    internal sealed class SOAPActionInputWildcard : CustomActionInput, ISOAPActionInputWildcard {
        /// <summary>
        /// Reports the IsMandatory and Type properties as read-only for every wildcard. Both
        /// descriptors are reached through explicit interface casts because they are interface
        /// members. Any other property falls back to the base rule.
        /// </summary>
        public override bool PropertyIsReadOnly(BridaNia.Model.IProperty prop)
            => prop.IsOneOf(((ICustomActionInput)this).IsMandatoryPropertyDescriptor, ((ICustomObjectWithType)this).TypePropertyDescriptor)
               || base.PropertyIsReadOnly(prop);

        #region Constructors
        /// <summary>
        /// Factory and metadata for wildcard objects. It names the descriptor and the interface
        /// type, and it builds instances for the loader, for merge and for parent-based creation.
        /// </summary>
        public new class Kind : CustomActionInput.Kind {
            /// <summary>
            /// Creates a new concrete instance of a SOAPActionInputWildcard.<see cref="SOAPActionInputWildcard"/>, given its key and the owner concept object.
            /// </summary>
            /// <param name="key"></param>
            /// <returns>SOAPActionInputWildcard instance.</returns>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                => new SOAPActionInputWildcard(key: key);

            /// <summary>
            /// Creates a new concrete instance of a SOAPActionInputWildcard.<see cref="SOAPActionInputWildcard"/>, given its key, in the course of a lossy merge.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <returns>SOAPActionInputWildcard instance.</returns>
            /// <remarks>When an instance of the kind is marked as 'cannot merge', this factory method is used to create an instance that merges with the unmergeable object</remarks>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                => new SOAPActionInputWildcard(key: key);

            /// <summary>
            /// Accepts only the SOAPActionInputWildcardDescriptor singleton, compared by reference,
            /// so an equal but distinct descriptor object is still rejected.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
                if (!ReferenceEquals(objA: customObjectDescriptor, objB: CustomObjectDescriptor<SOAPActionInputWildcardDescriptor>.Instance)) {
                    // Fails fast rather than creating a wildcard bound to the wrong descriptor.
                    throw new InvalidOperationException(message: "Object descriptor is not of the correct type");
                }

                // Passes a null key, unlike the loader and merge paths, which receive an existing
                // key.
                return new SOAPActionInputWildcard(parent: parent, key: null, name: name);
            }

            /// <summary>
            /// A fixed tag string for this concrete class. Its prefix differs from the C#
            /// namespace, so it must be kept as is rather than derived from the type name.
            /// </summary>
            protected override string ConcreteClassTagName
                => "BridaNia.Plugin.SOAP.SOAPActionInputWildcard";

            /// <summary>
            /// The shared kind object that ConcreteKind returns for every instance.
            /// </summary>
            public static readonly Kind Instance = new Kind();

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<SOAPActionInputWildcardDescriptor>.Instance;
            public override Type ConcreteInterfaceType => typeof(ISOAPActionInputWildcard);
        }

        /// <summary>
        /// Creates a new SOAPActionInputWildcard instance.
        /// </summary>
        private SOAPActionInputWildcard(ObjectKey key) : base(key, null) { }

        /// <summary>
        /// Public entry point for creating a wildcard under a parent. It forwards with a null key
        /// to the ModelAPIConstructor overload.
        /// </summary>
        public SOAPActionInputWildcard(AbstractObject parent, string name) : this(parent: parent, key: null, name: name) {
        }

        /// <summary>
        /// All parent-based creation ends here. It hands the descriptor singleton to the base so
        /// that the descriptor properties apply to this object.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPActionInputWildcard(AbstractObject parent, ObjectKey key, string name) : base(parent,
            key,
            name,
            CustomObjectDescriptor<SOAPActionInputWildcardDescriptor>.Instance) {
        }
        /// <summary>
        /// Rebuilds an instance from undo data. All state restoration is left to the base
        /// constructor.
        /// </summary>
        public SOAPActionInputWildcard(IUndoDeserializer reader) : base(reader) { }
        #endregion Constructors

        #region Public Properties
        #region Interface properties 
        /// <summary>
        /// Explicit interface properties. Each getter and setter forwards to the matching
        /// descriptor property with this as the owner, so the values live wherever the descriptor
        /// stores them.
        /// </summary>
        DefaultValueBehavior ISOAPActionInputWildcard.DefaultValueBehavior {
            get => SOAPActionInputWildcardDescriptor.DefaultValueBehaviorProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.DefaultValueBehaviorProperty.SetValue(this, value);
        }

        string ISOAPActionInputWildcard.OriginalName {
            get => SOAPActionInputWildcardDescriptor.OriginalNameProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.OriginalNameProperty.SetValue(this, value);
        }

        string ISOAPActionInputWildcard.OriginalDescription {
            get => SOAPActionInputWildcardDescriptor.OriginalDescriptionProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.OriginalDescriptionProperty.SetValue(this, value);
        }

        /// <summary>
        /// Occurrence bounds are carried as strings and passed through unchanged. No numeric
        /// parsing or range check happens here.
        /// </summary>
        string ISOAPActionInputWildcard.MinOccurrencies {
            get => SOAPActionInputWildcardDescriptor.MinOccurrenciesProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.MinOccurrenciesProperty.SetValue(this, value);
        }

        string ISOAPActionInputWildcard.MaxOccurrencies {
            get => SOAPActionInputWildcardDescriptor.MaxOccurrenciesProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.MaxOccurrenciesProperty.SetValue(this, value);
        }

        Nillable ISOAPActionInputWildcard.Nillable {
            get => SOAPActionInputWildcardDescriptor.NillableProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.NillableProperty.SetValue(this, value);
        }

        InputPlacement ISOAPActionInputWildcard.InputPlacement {
            get => SOAPActionInputWildcardDescriptor.InputPlacementProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.InputPlacementProperty.SetValue(this, value);
        }

        string ISOAPActionInputWildcard.OriginalNamespace {
            get => SOAPActionInputWildcardDescriptor.OriginalNamespaceProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.OriginalNamespaceProperty.SetValue(this, value);
        }

        string ISOAPActionInputWildcard.Namespace {
            get => SOAPActionInputWildcardDescriptor.NamespaceProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.NamespaceProperty.SetValue(this, value);
        }

        ProcessContents ISOAPActionInputWildcard.ProcessContents {
            get => SOAPActionInputWildcardDescriptor.ProcessContentsProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.ProcessContentsProperty.SetValue(this, value);
        }

        WildcardType ISOAPActionInputWildcard.WildcardType {
            get => SOAPActionInputWildcardDescriptor.WildcardTypeProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.WildcardTypeProperty.SetValue(this, value);
        }

        string ISOAPActionInputWildcard.FullPath {
            get => SOAPActionInputWildcardDescriptor.FullPathProperty.GetValue(this);
            set => SOAPActionInputWildcardDescriptor.FullPathProperty.SetValue(this, value);
        }
        #endregion Interface properties

        #region Other properties
        /// <summary>
        /// Ties every instance to Kind.Instance.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind
            => Kind.Instance;
        #endregion Other properties
        #endregion Public Properties
    }
}
