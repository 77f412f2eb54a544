/*
 * Defines the Input widget's kind metadata: its icon, the runtime properties it declares and the
 * child collections it owns. It also defines two kind conversions, one from Input to
 * ReferenceInput and one back. Finally it defines the scope cache and scope entry for an Input,
 * which present the widget to expression scope. The scope entry appends a TypedValue runtime
 * property after whatever children the base entry yields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Input

        public sealed partial class Input : AbstractInput
        {
            #region Inner classes

            public sealed partial class Kind : AbstractInputKind<Kind>
            {
                #region Constructors

                /// <summary>
                /// Runs once per type, before Kind is first used, so the icon is loaded a single
                /// time and shared by every instance.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Input.ico");
                }

                #endregion

                #region Properties

                /// <summary>
                /// Each triplet holds a property name, a flag and a type name; TypedValue and Id
                /// carry true, Valid and ValidationMessage carry false.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create("TypedValue", true, "Text");
                        yield return Triplet.Create("Valid", false, "Boolean");
                        yield return Triplet.Create("ValidationMessage", false, "Text");
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }

                /// <summary>
                /// Lazily yields three collection descriptors in a fixed order: metadata, then
                /// extended properties, then the OnChange collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    }
                }

                #endregion
            }

            /// <summary>
            /// Maps the Input kind to the ReferenceInput kind, building on the base for turning a
            /// referenceable element into a reference element.
            /// </summary>
            public sealed class FromInputToReferenceInputConversion : FromReferenceableElementToReferenceElementConversion<FromInputToReferenceInputConversion>
            {
                #region Properties

                public override AbstractObjectKind SourceKind
                {
                    get { return AbstractInputKind<Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractReferenceInputKind<ReferenceInput.Kind>.Instance; }
                }

                #endregion
            }

            /// <summary>
            /// Covers the reverse mapping, from ReferenceInput back to Input, on a different base
            /// class than the conversion above.
            /// </summary>
            public sealed class FromReferenceInputToInputConversion : AutoRegistryKindConversion<FromReferenceInputToInputConversion>
            {
                #region Properties

                public override AbstractObjectKind SourceKind
                {
                    get { return AbstractReferenceInputKind<ReferenceInput.Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractInputKind<Kind>.Instance; }
                }

                #endregion
            }

            #endregion

            #region Cache and entry classes

            private class InputScopeCache : AbstractInputScopeCache
            {
                #region Properties

                /// <summary>
                /// Hides the base Owner with a typed view; the cast holds because the only
                /// constructor accepts an Input.
                /// </summary>
                private new Input Owner
                {
                    get
                    {
                        return (Input)owner;
                    }
                }

                #endregion

                #region Constructors

                public InputScopeCache(Input owner)
                    : base(owner)
                { }

                #endregion

                #region Methods

                /// <summary>
                /// Adds no entries of its own, so the cache contents are exactly what the base
                /// produces.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }

                #endregion
            }

            private partial class InputScopeEntry : AbstractInputScopeEntry
            {
                #region Properties

                /// <summary>
                /// Casts OwnerObject, which the constructor set from an Input argument, so the cast
                /// succeeds for entries built here.
                /// </summary>
                private new Input Owner
                {
                    get
                    {
                        return (Input)OwnerObject;
                    }
                }

                #endregion

                #region Constructors

                public InputScopeEntry(ScopeEntry parent, AbstractObject context, Input owner)
                    : base(parent, context, owner)
                { }

                #endregion

                #region Methods

                /// <summary>
                /// Base children come first and the runtime properties follow; Concat keeps both
                /// sequences lazy until enumerated.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Only TypedValue is added here, even though Kind.RuntimeProperties lists four
                    // names. The entry itself is passed as the parent, and the shared context is
                    // passed along.
                    yield return new RuntimeProperty(this, context, "TypedValue", true, TypeKind.Text);
                }

                #endregion
            }

            #endregion
        }

        #endregion
    }
}
