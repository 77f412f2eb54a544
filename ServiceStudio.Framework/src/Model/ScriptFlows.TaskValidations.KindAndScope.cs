/*
 * Describes the TaskValidations node type and adds its scope types. The nested Kind gives, in a
 * fixed order, three properties with their metadata, no runtime properties, and four child
 * collections. The scope cache and scope entry classes hand their arguments to the abstract bases
 * and add only a typed Owner view.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
    #region Script Flows

    public static partial class ScriptFlows {

        #region Task Validations

        public sealed partial class TaskValidations : AbstractTaskValidations {

            #region Kind

            public sealed partial class Kind : AbstractTaskValidationsKind<Kind> {

                /// <summary>
                /// This is a lazy iterator, so each enumeration yields the same three pairs in this
                /// order. The casts on the first and third pairs make Pair.Create infer
                /// PropertyDescriptor as the first type, which the second pair does with explicit
                /// type arguments.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create((PropertyDescriptor) UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata> (HasValidationsPropertyDescriptor, HasValidationsPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) MessagePropertyDescriptor, MessagePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // Enumerable.Empty returns an empty sequence rather than null, so callers
                        // can iterate without a null check.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                     get {
                        // Callers get the child collections in this fixed order on every
                        // enumeration.
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                     }
                }

            }

            #endregion Kind

            #region TaskValidationsScopeCache

            private class TaskValidationsScopeCache : AbstractTaskValidationsScopeCache {

                TaskValidations Owner {
                    get {
                        // Casts the base field to TaskValidations. The constructor accepts only a
                        // TaskValidations, so the cast holds for caches built through it.
                        return (TaskValidations) owner;
                    }
                }

                #region Constructors

                public TaskValidationsScopeCache (TaskValidations owner)
                    : base(owner) {
                }

                #endregion

                protected override void AddEntries () {
                    // Adds only the entries that the base class adds; no entries specific to
                    // TaskValidations are added here.
                    base.AddEntries();
                }
            }
            #endregion TaskValidationsScopeCache

            #region TaskValidationsScopeEntry

            private class TaskValidationsScopeEntry : AbstractTaskValidationsScopeEntry
            {

                TaskValidations Owner {
                    get {
                        // Casts OwnerObject to TaskValidations, so an owner of any other type
                        // would throw InvalidCastException.
                        return (TaskValidations) OwnerObject;
                    }
                }

                #region Constructors

                public TaskValidationsScopeEntry (ScopeEntry parent, AbstractObject context, TaskValidations owner)
                    : base(parent, context, owner) { }

                #endregion

            }

            #endregion TaskValidationsScopeEntry

        }

        #endregion
    }

    #endregion
}
