/*
 * Defines part of a combo box widget: how it appears in name scope, a few properties derived from
 * its special list, and its backing fields. ComboBoxScopeCache adds nothing to its base entries.
 * ComboBoxScopeEntry adds one runtime child after the base children. FromSystemStructure and
 * ValueTypes are both recomputed from SpecialList on every read, so they always reflect the list's
 * current entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using GoldParser;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Descriptors.Builtin;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ComboBox :
            AbstractTopLevelWidgetWithParentEditRecordAndValidation,
            IComboBox
        {
            #region CachingScope
            private partial class ComboBoxScopeCache :
                AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache
            {
                public ComboBoxScopeCache(ComboBox owner) :
                    base(owner)
                {
                }

                /// <summary>
                /// Only defers to the base class, so the cache holds exactly the entries its base
                /// registers.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private partial class ComboBoxScopeEntry :
                AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry
            {
                new private ComboBox Owner
                {
                    // The cast throws InvalidCastException if OwnerObject is not a ComboBox.
                    get { return (ComboBox)OwnerObject; }
                }

                public ComboBoxScopeEntry(ScopeEntry parent, AbstractObject context, ComboBox owner) :
                    base(parent, context, owner)
                {
                }

                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    // Base children come first and the runtime property last, so anything that
                    // reads children in order sees inherited entries before SpecialListValue.
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Because this is an iterator, every enumeration of the children builds a
                    // fresh RuntimeProperty instance rather than reusing one.
                    yield return new RuntimeProperty(this, context, "SpecialListValue", false, TypeKind.Text);
                }
            }
            #endregion

            #region MetadataProperties

            /// <summary>
            /// Like its siblings, this previous-value metadata carries an empty doc name.
            /// </summary>
            public static readonly PropertyMetadata PreviousSourceAttributeRecordValuePropertyMetadata =
                new PropertyMetadata("PreviousSourceAttributeRecordValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            #endregion

            #region Metadata

            #endregion

            #region Properties

            public string Name
            {
                get { return _name; }
                // Writes go through SetName instead of assigning _name directly, so whatever
                // SetName does runs on every change.
                set { SetName(value); }
            }

            public C5.ICollection<SpecialListEntry> PreProcessedSpecialList
            {
                // Returns the same object that SpecialList returns; this getter does no processing
                // of its own.
                get { return SpecialList; }
            }

            public bool FromSystemStructure
            {
                // A null list gives false, but an empty non-null list gives true, because All
                // holds vacuously when there are no entries. For example, entries flagged true and
                // false give false.
                get { return SpecialList != null && SpecialList.All(x => x.FromSystemStructure); }
            }

            public Dictionary<String, AbstractType> ValueTypes
            {
                get
                {
                    // Callers must handle null here, which is distinct from an empty dictionary.
                    if (SpecialList == null)
                    {
                        return null;
                    }

                    // The capacity is sized to the entry count, since at most one key is added per
                    // entry.
                    var valueTypes = new Dictionary<string, AbstractType>(SpecialList.Count);

                    foreach (var specialListEntry in SpecialList)
                    {
                        var v = specialListEntry.ValueType;
                        // Entries whose ValueType is null are skipped, so an entry A with a type
                        // and an entry B without one give {A: type}.
                        if (v != null)
                            valueTypes.Add(specialListEntry.Value, v);
                    }

                    return valueTypes;
                }
            }

            #region ColumnSpan properties

            #endregion

            #endregion

            #region Fields

            private string _name;
            private AbstractAttribute _sourceAttributeParent;
            private PreviousValue _previousSourceAttributeParentValue;
            private AbstractAttribute _sourceAttribute;
            private PreviousValue _previousSourceAttributeValue;
            private AbstractNamedRecord _sourceAttributeRecord;
            private PreviousValue _previousSourceAttributeRecordValue;
            private AbstractNamedRecord _sourceIdentifierAttributeRecord;
            private PreviousValue _previousSourceIdentifierAttributeRecordValue;
            private AbstractAttribute _sourceIdentifierAttributeParent;
            private AbstractAttribute _sourceIdentifierAttribute;
            private PreviousValue _previousSourceIdentifierAttributeValue;
            private string _width;
            private string _marginLeft;
            private string _marginTop;
            private EffectiveWidthType _effectiveWidth;
            private EffectiveMarginLeftType _effectiveMarginLeft;
            /// <summary>
            /// Starts as an empty sequence rather than null, so a new combo box has a non-null list
            /// until it is replaced.
            /// </summary>
            private ISSSequence<SpecialListEntry> _specialList = Collections.EmptySequence<SpecialListEntry>();
            private AbstractExpression _variable;
            private AbstractExpression _mandatory;
            private AbstractExpression _sourceRecordList;
            private AbstractExpression _specialVariable;
            #endregion
        }
    }
}
