/*
 * Defines the kind metadata for the user-raisable system exception: its tag, display and doc
 * names, and which parent kind may hold it. It also says how instances are built when a model is
 * loaded or merged, and which properties and child collections it exposes. Both creation paths use
 * the private key-only constructor. The exception's other partial files reach this kind through
 * AbstractSystemExceptionKind<Kind>.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
    public partial class UserRaisableSystemException
    {

        public sealed class Kind : AbstractSystemExceptionKind<Kind> {

            #region Implementation

            public override string TagName {
                get { return "UserRaisableSystemException"; }
            }

            public override string DisplayName {
                get { return "SystemException"; }
            }

            /// <summary>
            /// Marks the kind as left out of automatic documentation, even though DocName is still
            /// supplied.
            /// </summary>
            public override bool ExcludeFromAutoDoc {
                get { return true; }
            }

            /// <summary>
            /// Loading and merging both build the object from its key alone, so no parent is passed
            /// and OnAfterInit is not run here, unlike the ESpace-plus-key constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new UserRaisableSystemException(key); }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new UserRaisableSystemException(key); }

            /// <summary>
            /// Only an ESpace can be the parent, and only when the base check also passes; the
            /// comparison is by reference against the ESpace kind instance, so any other kind
            /// object is rejected.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractObjectKind<ESpace.Kind>.Instance);
            }

            public override bool IsSystemObject => true;

            public override string DocName {
                get { return "SystemException"; }
            }

            public override SoftwareUnitClass SoftwareUnitClass {
                get { return SoftwareUnitClass.SYS_MODEL; }
            }

            /// <summary>
            /// Exposes exactly one property, the folder, reusing the descriptor and metadata
            /// defined on AbstractException.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractException.FolderPropertyDescriptor, AbstractException.FolderPropertyMetadata);
                }
            }

            /// <summary>
            /// Returns an empty sequence rather than null, so callers can enumerate it without a
            /// check.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }


            /// <summary>
            /// Declares one child collection, the metadata collection shared with
            /// AbstractException.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return AbstractException.MetadataCollectionMetadata;

                }
            }

            #endregion

        }
    }
}
