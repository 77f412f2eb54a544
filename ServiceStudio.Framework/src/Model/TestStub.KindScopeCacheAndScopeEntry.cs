/*
 * Supplies the test stub model object with its kind descriptor and its scope lookup classes. Kind
 * reports nine property descriptor and metadata pairs, six child collections, no runtime
 * properties and an icon built once per process. TestStubScopeCache adds the stub's input and
 * output parameters on top of the base test flow entries, skipping either collection when
 * AvoidEntry rejects it. TestStubScopeEntry passes its arguments to the base entry and only
 * narrows Owner to TestStub.
 */
#pragma warning disable 540, 169

using Newtonsoft.Json;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using GenericInputParameter = ServiceStudio.Model.Variables.GenericInputParameter;
using GenericOutputParameter = ServiceStudio.Model.Variables.GenericOutputParameter;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestStub : AbstractTestFlow
        {
            public sealed partial class Kind : AbstractTestFlowKind<Kind>
            {
                /// <summary>
                /// Assigned only in the static constructor, so every Kind instance returns the same
                /// Icon object.
                /// </summary>
                private static readonly Icon icon;
#pragma warning disable CS0109 // Es posible que el miembro no utilice new. 
                /// <summary>
                /// Pairs are yielded lazily in this fixed order on each enumeration; each
                /// descriptor is cast to the shared base type so every Pair.Create call yields the
                /// same element type.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties { get {
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata );
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata );
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata );
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata );
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata );
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata );
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata );
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ActionPropertyDescriptor, ActionPropertyMetadata );
                    yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)FolderPropertyDescriptor, FolderPropertyMetadata );
                } }
#pragma warning restore CS0109

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

                /// <summary>
                /// Yields the six child collection metadata objects in this order each time; the
                /// input and output parameter entries are the same metadata the scope cache tests
                /// with AvoidEntry.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                    }
                }

                public override Icon Icon { get { return icon; } }

                public Kind()
                { }

                /// <summary>
                /// Runs once before the first use of Kind, so the icon files are loaded a single
                /// time for all instances.
                /// </summary>
                static Kind()
                {
                    icon = new Icon( "ServiceStudio.Framework/Images/Action.ico", "ServiceStudio.Framework/Images/TestStubOverlay.ico", true );
                }
            }

            private class TestStubScopeCache : AbstractTestFlowScopeCache
            {
                /// <summary>
                /// Hides the base Owner with a typed view; the cast holds because the only
                /// constructor accepts a TestStub.
                /// </summary>
                private new TestStub Owner { get { return (TestStub)owner; } }

                public TestStubScopeCache(TestStub owner)
                    : base(owner)
                { }

                protected override void AddEntries()
                {
                    // Base entries are added first, so the parameters below come after them in the
                    // cache.
                    base.AddEntries();

                    // Each collection is checked separately, so input parameters can be left out
                    // while output parameters are still added, or the other way round.
                    if (!AvoidEntry(InputParametersCollectionMetadata))
                    {
                        Owner.InputParameters.Apply(obj => Add(obj));
                    }
                    if (!AvoidEntry(OutputParametersCollectionMetadata))
                    {
                        Owner.OutputParameters.Apply(obj => Add(obj));
                    }
                }
            }

            private class TestStubScopeEntry : AbstractTestFlowScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject on each read; the constructor's owner argument is typed
                /// TestStub.
                /// </summary>
                private new TestStub Owner { get { return (TestStub)OwnerObject; } }

                public TestStubScopeEntry(ScopeEntry parent, AbstractObject context, TestStub owner)
                    : base(parent, context, owner)
                { }
            }
        }
    }
}
