/*
 * Describes the Edit Record widget kind: its display metadata, how instances are created when
 * loading, merging or placing in a parent, the child collections it exposes and where it may be
 * placed. Two conversion classes link EditRecord and ReferenceEditRecord kinds, one for each
 * direction. The scope cache and scope entry classes extend the single-record-table scope so that
 * an edit record contributes the runtime properties Record and Valid.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
public static partial class WebWidgets
{
    public sealed partial class EditRecord
    {
        public sealed partial class Kind : AbstractSingleRecordTableKind<WebWidgets.EditRecord.Kind>
        {
            /// <summary>
            /// Set once by the static constructor below, so every Kind access shares one loaded
            /// icon.
            /// </summary>
            private static readonly Icon _icon;
            public override string TagName => "WebWidgets.EditRecord";
            public override string DisplayName => "Edit Record";
            public override Icon Icon => _icon;
            public override bool IsAdvanced => true;

            public override bool IsSoftwareUnit => true;
            public override string DocName => "EditRecord";

            public override bool NotAllowedInEmail => true;

            /// <summary>
            /// Loading and merging both build the widget from its key alone, while placement in a
            /// parent uses the parent-based constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader (ObjectKey key) => new EditRecord(key);
            protected override AbstractObject CreateInstanceOnMerge (ObjectKey key) => new EditRecord(key);
            public override AbstractTopLevelWidget CreateInstanceInParent (IParent<AbstractTopLevelWidget> parent) {
                return new EditRecord(parent, null);
            }

            #region Properties

            /// <summary>
            /// Selecting an Edit Record without naming a property points to its source record
            /// property.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind => SourceRecordPropertyDescriptor;
            public override int PropertyHelpId => 4021;
            public override int HelpId => 17081;
            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.WEBBLOCK;

            #endregion

            #region Runtime Properties
            #endregion

            #region Children

            /// <summary>
            /// Enumerated lazily in this order on each access: metadata, extended properties, then
            /// rows.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                }
            }

            #endregion

            public override bool IsAllowedIn(AbstractObject parent)
            {
                // Both conditions must hold. For example, a parent that the base rule accepts is
                // still rejected if it is, or sits inside, an object behaving as ICompositeWidget.
                return base.IsAllowedIn(parent) && !parent.IsOrIsInsideObjThatBehavesAs<ICompositeWidget>();
            }

            static Kind ()
            {
                // Runs before the first use of Kind, so the Icon property never returns an unset
                // field.
                _icon = "ServiceStudio.Framework/Images/EditRecord.ico".ToIcon ();
            }
        }

        public sealed class FromEditRecordToReferenceEditRecordConversion : FromReferenceableElementToReferenceElementConversion<FromEditRecordToReferenceEditRecordConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractSingleRecordTableKind<EditRecord.Kind>.Instance;
            public override AbstractObjectKind TargetKind => AbstractReferenceSingleRecordTableKind<ReferenceEditRecord.Kind>.Instance;
        }

        public sealed class FromReferenceEditRecordToEditRecordConversion : AutoRegistryKindConversion<FromReferenceEditRecordToEditRecordConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractReferenceSingleRecordTableKind<ReferenceEditRecord.Kind>.Instance;
            public override AbstractObjectKind TargetKind => AbstractSingleRecordTableKind<EditRecord.Kind>.Instance;
        }

        #region Scope Cache and Entry classes

        class EditRecordScopeCache : AbstractSingleRecordTableScopeCache
        {
            /// <summary>
            /// The constructor accepts only an EditRecord, so this cast of the base owner holds for
            /// every instance.
            /// </summary>
            EditRecord Owner => (EditRecord)owner;
            public EditRecordScopeCache (EditRecord owner)
                : base (owner)
            {}

            /// <summary>
            /// Adds no entries beyond those of the single-record-table base.
            /// </summary>
            protected override void AddEntries ()
            {
                base.AddEntries ();
            }
        }

        partial class EditRecordScopeEntry : AbstractSingleRecordTableScopeEntry
        {
            private EditRecord Owner => (EditRecord)OwnerObject;

            public EditRecordScopeEntry(ScopeEntry parent, AbstractObject context, EditRecord owner)
                : base(parent, context, owner)
            { }

            /// <summary>
            /// Children are the base entries first, followed by the two runtime properties.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                return base.GetChildren()
                    .Concat(GetRuntimeProperties());
            }

            private IEnumerable<ScopeEntry> GetRuntimeProperties()
            {
                // The type is read through a lambda, so it reflects Owner.Type when requested.
                // When no type is set, it falls back to the unknown record type of the owner's
                // module.
                yield return new RuntimeProperty(this, context, "Record", false,
                    () => Owner.Type ?? BasicTypes.GetUnknownRecordType(OwnerESpace));
                // Unlike Record, Valid has a fixed Boolean type that does not depend on the owner.
                yield return new RuntimeProperty(this, context, "Valid", true, TypeKind.Boolean);
            }
        }
        #endregion
    }
}
}
#pragma warning restore 1591
