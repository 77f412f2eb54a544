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
using ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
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
            /// <summary>
            /// The scope cache for this widget adds no entries of its own beyond those of the base
            /// widget.
            /// </summary>
            private partial class ComboBoxScopeCache :
                AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache
            {
                public ComboBoxScopeCache(ComboBox owner) :
                    base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private partial class ComboBoxScopeEntry :
                AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry
            {
                /// <summary>
                /// Narrows the base owner to ComboBox. The cast throws if the entry was built for
                /// another type.
                /// </summary>
                new private ComboBox Owner
                {
                    get { return (ComboBox)OwnerObject; }
                }

                public ComboBoxScopeEntry(ScopeEntry parent, AbstractObject context, ComboBox owner) :
                    base(parent, context, owner)
                {
                }

                /// <summary>
                /// The scope entry adds the runtime properties after the base children, so
                /// expressions can reach the inherited entries and the extra ones through the same
                /// node.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Exposes SpecialListValue to expressions as a Text runtime property of this
                    // widget; the name string is the one expressions refer to, so renaming it
                    // changes what they resolve.
                    yield return new RuntimeProperty(this, context, "SpecialListValue", false, TypeKind.Text);
                }
            }
            #endregion

            #region MetadataProperties
            /// <summary>
            /// Property metadata gives each widget property its display name, description and
            /// default. The first delegate computes the default for a given object, and the second
            /// returns the same metadata instance for a ComboBox.
            /// </summary>
            public static readonly PropertyMetadata VariablePropertyMetadata =
                new OptimizedExpressionPropertyMetadata(
                    false,
                    Translations.WebWidgetVariableName,
                    Translations.WebWidgetVariableDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return VariablePropertyMetadata; }
                );

            /// <summary>
            /// The Mandatory default comes from the instance through MandatoryDefaultValue, so it
            /// can differ between combo boxes. The two extra texts are the Yes and No labels shown
            /// for it.
            /// </summary>
            public static readonly PropertyMetadata MandatoryPropertyMetadata =
                new ExtendedOptimizedExpressionPropertyMetadata(
                    false,
                    Translations.WebWidgetMandatoryName,
                    Translations.WebWidgetMandatoryDescription,
                    delegate(IObject obj)
                    { return ((ComboBox)obj).MandatoryDefaultValue; },
                    delegate(ComboBox o) { return MandatoryPropertyMetadata; },
                    Translations.Yes,
                    Translations.No
                );

            public static readonly PropertyMetadata SourceRecordListPropertyMetadata =
                new OptimizedExpressionPropertyMetadata(
                    false,
                    Translations.WebWidgetSourceRecordListName,
                    Translations.WebWidgetSourceRecordListDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return SourceRecordListPropertyMetadata; }
                );

            /// <summary>
            /// The source attribute properties use unmanaged metadata. Each one has a matching
            /// PreviousValue metadata that holds the value it had before, kept in the _previous...
            /// fields.
            /// </summary>
            public static readonly PropertyMetadata SourceAttributeParentPropertyMetadata =
                new UnmanagedPropertyMetadata(
                    false,
                    Translations.WebWidgetSourceAttributeParentName,
                    Translations.WebWidgetSourceAttributeParentDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return SourceAttributeParentPropertyMetadata; }
                );

            public static readonly PropertyMetadata PreviousSourceAttributeParentValuePropertyMetadata =
                new PreviousValuePropertyMetadata(
                    false,
                    Translations.WebWidgetSourceAttributeParentName,
                    Translations.WebWidgetSourceAttributeParentDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return PreviousSourceAttributeParentValuePropertyMetadata; }
                );

            public static readonly PropertyMetadata SourceAttributePropertyMetadata =
                new UnmanagedPropertyMetadata(
                    false,
                    Translations.WebWidgetSourceAttributeName,
                    Translations.WebWidgetSourceAttributeDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return SourceAttributePropertyMetadata; }
                );

            public static readonly PropertyMetadata PreviousSourceAttributeValuePropertyMetadata =
                new PreviousValuePropertyMetadata(
                    false,
                    Translations.WebWidgetSourceAttributeName,
                    Translations.WebWidgetSourceAttributeDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return PreviousSourceAttributeValuePropertyMetadata; }
                );

            public static readonly PropertyMetadata SourceAttributeRecordPropertyMetadata =
                new UnmanagedPropertyMetadata(
                    false,
                    Translations.WebWidgetSourceAttributeRecordName,
                    Translations.WebWidgetSourceAttributeRecordDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return SourceAttributeRecordPropertyMetadata; }
                );

            /// <summary>
            /// Unlike its siblings, this previous-value metadata carries empty name and description
            /// strings.
            /// </summary>
            public static readonly PropertyMetadata PreviousSourceAttributeRecordValuePropertyMetadata =
                new PreviousValuePropertyMetadata(
                    false,
                    "",
                    "",
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return PreviousSourceAttributeRecordValuePropertyMetadata; }
                );

            public static readonly PropertyMetadata SourceIdentifierAttributeRecordPropertyMetadata =
                new UnmanagedPropertyMetadata(
                    false,
                    Translations.WebWidgetSourceIdentifierAttributeRecordName,
                    Translations.WebWidgetSourceIdentifierAttributeRecordDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return SourceIdentifierAttributeRecordPropertyMetadata; }
                );

            public static readonly PropertyMetadata PreviousSourceIdentifierAttributeRecordValuePropertyMetadata =
                new PreviousValuePropertyMetadata(
                    false,
                    Translations.WebWidgetSourceIdentifierAttributeRecordName,
                    Translations.WebWidgetSourceIdentifierAttributeRecordDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return PreviousSourceIdentifierAttributeRecordValuePropertyMetadata; }
                );

            public static readonly PropertyMetadata SourceIdentifierAttributeParentPropertyMetadata =
                new UnmanagedPropertyMetadata(
                    false,
                    Translations.WebWidgetSourceIdentifierAttributeParentName,
                    Translations.WebWidgetSourceIdentifierAttributeParentDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return SourceIdentifierAttributeParentPropertyMetadata; }
                );

            public static readonly PropertyMetadata SourceIdentifierAttributePropertyMetadata =
                new UnmanagedPropertyMetadata(
                    false,
                    Translations.WebWidgetSourceIdentifierAttributeName,
                    Translations.WebWidgetSourceIdentifierAttributeDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return SourceIdentifierAttributePropertyMetadata; }
                );

            public static readonly PropertyMetadata PreviousSourceIdentifierAttributeValuePropertyMetadata =
                new PreviousValuePropertyMetadata(
                    false,
                    Translations.WebWidgetSourceIdentifierAttributeName,
                    Translations.WebWidgetSourceIdentifierAttributeDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return PreviousSourceIdentifierAttributeValuePropertyMetadata; }
                );

            public static readonly PropertyMetadata SpecialVariablePropertyMetadata =
                new OptimizedExpressionPropertyMetadata(
                    false,
                    Translations.WebWidgetSpecialVariableName,
                    Translations.WebWidgetSpecialVariableDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return SpecialVariablePropertyMetadata; }
                );


            /// <summary>
            /// The layout strings default to an empty string, while the expression properties above
            /// default to null.
            /// </summary>
            public static readonly PropertyMetadata WidthPropertyMetadata =
                new UnmanagedPropertyMetadata(
                    false,
                    Translations.WebWidgetWidthName,
                    Translations.WebWidgetWidthDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return WidthPropertyMetadata; })
                {
                    DefaultValue = "",
                };
            public static readonly PropertyMetadata MarginLeftPropertyMetadata =
                new UnmanagedPropertyMetadata(
                    false,
                    Translations.WebWidgetMarginLeftName,
                    Translations.WebWidgetMarginLeftDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return MarginLeftPropertyMetadata; })
                {
                    DefaultValue = "",
                };
            public static readonly PropertyMetadata MarginTopPropertyMetadata =
                new UnmanagedPropertyMetadata(
                    false,
                    Translations.WebWidgetMarginTopName,
                    Translations.WebWidgetMarginTopDescription,
                    delegate(IObject obj)
                    { return null; },
                    delegate(ComboBox o) { return MarginTopPropertyMetadata; })
                {
                    DefaultValue = "",
                };
            /// <summary>
            /// The effective width and effective left margin are enumerations whose defaults are
            /// read from the instance rather than fixed here.
            /// </summary>
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata =
                new ExtendedUnmanagedEnumerationPropertyMetadata<EffectiveWidthType>(
                    false,
                    Translations.WebWidgetEffectiveWidthName,
                    Translations.WebWidgetEffectiveWidthDescription,
                    delegate(IObject obj)
                    { return ((ComboBox)obj).EffectiveWidthDefaultValue; },
                    delegate(ComboBox o) { return EffectiveWidthPropertyMetadata; });
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata =
                new ExtendedUnmanagedEnumerationPropertyMetadata<EffectiveMarginLeftType>(
                    false,
                    Translations.WebWidgetEffectiveMarginLeftName,
                    Translations.WebWidgetEffectiveMarginLeftDescription,
                    delegate(IObject obj)
                    { return ((ComboBox)obj).EffectiveMarginLeftDefaultValue; },
                    delegate(ComboBox o) { return EffectiveMarginLeftPropertyMetadata; });
            #endregion

            #region Metadata

            /// <summary>
            /// Matching uses exact type equality, not assignability, so a caller asking for a
            /// derived or wider interface gets none of these branches and falls through to the
            /// final check.
            /// </summary>
            public override IEnumerable<CollectionMetadata> GetAvailableCollections<Type>()
            {
                if (typeof(Type) == typeof(Argument))
                {
                    yield return OnChangeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return OnChangeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // For IIntermediateObject this is the only branch that also offers the
                    // metadata collection; the order of the yields is the order callers see.
                    yield return MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                    yield return SpecialListCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return OnChangeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return OnChangeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                    yield return SpecialListCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return OnChangeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return OnChangeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // Here the special list comes before OnChange, unlike the IObjectWithMetadata
                    // branch; callers that take the first entry get a different collection per
                    // type.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return SpecialListCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                }
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

            #region Properties

            public string Name
            {
                get { return _name; }
                // Renames go through SetName, so any rules it applies to names also apply to
                // assignments made here.
                set { SetName(value); }
            }

            /// <summary>
            /// Hands back the SpecialList collection itself rather than a processed copy.
            /// </summary>
            public ICollection<SpecialListEntry> PreProcessedSpecialList
            {
                get { return SpecialList; }
            }

            public bool FromSystemStructure
            {
                // A missing list gives false, but an empty list gives true, because All over no
                // entries is true.
                get { return SpecialList != null && SpecialList.All(x => x.FromSystemStructure); }
            }

            /// <summary>
            /// Maps each special list entry's Value to its ValueType, or returns null when there is
            /// no special list at all.
            /// </summary>
            public Dictionary<String, AbstractType> ValueTypes
            {
                get
                {
                    if (SpecialList == null)
                    {
                        return null;
                    }

                    var valueTypes = new Dictionary<string, AbstractType>(SpecialList.Count);

                    foreach (var specialListEntry in SpecialList)
                    {
                        // Entries without a value type are skipped. For example, entries ("A",
                        // Text), ("B", null), ("C", Integer) give a map of two keys, A and C.
                        var v = specialListEntry.ValueType;
                        if (v != null)
                            valueTypes.Add(specialListEntry.Value, v);
                    }

                    return valueTypes;
                }
            }

            public AbstractExpression Variable
            {
                get { return _variable; }
                set
                {
                    // The equality guard keeps a no-op assignment from raising PreChange and
                    // PostChange, so it records no undo step and no change notice.
                    if (_variable != value)
                    {
                        // PreChange runs before the field is written so the old value can be
                        // captured for undo; PostChange runs after, once the new value is in
                        // place.
                        PreChange(VariablePropertyMetadata);
                        _variable = value;
                        // This call passes true to PostChange, unlike Mandatory and the layout
                        // properties.
                        PostChange(VariablePropertyMetadata, true);
                        // Child widgets may hold parsed expressions whose verification depended on
                        // the old variable, so their cached results are cleared to force a fresh
                        // check against the new one. Expressions that are not ParsedExpression are
                        // left as they are.
                        foreach (IWidgetWithVariables w in GetChildObjectsOfType(typeof(IWidgetWithVariables)))
                        {
                            foreach (var v in w.GetVariables())
                            {
                                if (v is ParsedExpression)
                                    v.InvalidateSelfVerifyCache();
                            }
                        }
                    }
                }
            }

            public AbstractExpression Mandatory
            {
                get { return _mandatory; }
                set
                {
                    // Same guard and PreChange, assign, PostChange order as Variable, but no child
                    // caches are cleared here.
                    if (_mandatory != value)
                    {
                        PreChange(MandatoryPropertyMetadata);
                        _mandatory = value;
                        PostChange(MandatoryPropertyMetadata);
                    }
                }
            }

            public AbstractExpression SourceRecordList
            {
                get { return _sourceRecordList; }
                set
                {
                    if (_sourceRecordList != value)
                    {
                        PreChange(SourceRecordListPropertyMetadata);
                        _sourceRecordList = value;
                        // Like Variable, this change is posted with true and then clears the
                        // verification cache of parsed child expressions.
                        PostChange(SourceRecordListPropertyMetadata, true);
                        foreach (IWidgetWithVariables w in GetChildObjectsOfType(typeof(IWidgetWithVariables)))
                        {
                            foreach (var v in w.GetVariables())
                            {
                                if (v is ParsedExpression)
                                    v.InvalidateSelfVerifyCache();
                            }
                        }
                        // AjaxRefresh elements anywhere below this widget, not just direct
                        // children, have their verification caches cleared as well, so they are
                        // checked again against the new source list.
                        foreach (AjaxRefresh ajaxRefresh in GetAllDescendants(typeof(AjaxRefresh)))
                        {
                            ajaxRefresh.InvalidateSelfVerifyCache();
                        }
                    }
                }
            }

            public AbstractExpression SpecialVariable
            {
                get { return _specialVariable; }
                set
                {
                    if (_specialVariable != value)
                    {
                        PreChange(SpecialVariablePropertyMetadata);
                        _specialVariable = value;
                        PostChange(SpecialVariablePropertyMetadata);
                    }
                }
            }

            #region ColumnSpan properties

            public string Width
            {
                get { return _width; }
                set
                {
                    if (_width != value)
                    {
                        PreChange(WidthPropertyMetadata);
                        // The equality check compares the raw incoming value with the stored one,
                        // while the stored value is the normalized form. Two inputs that normalize
                        // to the same string therefore still count as a change.
                        _width = Utils.NormalizeStringValue(value);
                        PostChange(WidthPropertyMetadata);
                    }
                }
            }

            public string MarginLeft
            {
                get { return _marginLeft; }
                set
                {
                    if (_marginLeft != value)
                    {
                        PreChange(MarginLeftPropertyMetadata);
                        // Stored in normalized form, so readers of MarginLeft see the output of
                        // NormalizeStringValue rather than the text that was assigned.
                        _marginLeft = Utils.NormalizeStringValue(value);
                        PostChange(MarginLeftPropertyMetadata);
                    }
                }
            }

            public string MarginTop
            {
                get { return _marginTop; }
                set
                {
                    if (_marginTop != value)
                    {
                        PreChange(MarginTopPropertyMetadata);
                        // This value is stored exactly as given, without normalization.
                        _marginTop = value;
                        PostChange(MarginTopPropertyMetadata);
                    }
                }
            }

            public EffectiveWidthType EffectiveWidth
            {
                get { return _effectiveWidth; }
                set
                {
                    if (_effectiveWidth != value)
                    {
                        // Enumeration properties use the same undo bracket as the string ones:
                        // PreChange, assign, then PostChange.
                        PreChange(EffectiveWidthPropertyMetadata);
                        _effectiveWidth = value;
                        PostChange(EffectiveWidthPropertyMetadata);
                    }
                }
            }

            public EffectiveMarginLeftType EffectiveMarginLeft
            {
                get { return _effectiveMarginLeft; }
                set
                {
                    if (_effectiveMarginLeft != value)
                    {
                        PreChange(EffectiveMarginLeftPropertyMetadata);
                        _effectiveMarginLeft = value;
                        PostChange(EffectiveMarginLeftPropertyMetadata);
                    }
                }
            }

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
            /// This field backs the special list collection that the value types, system-structure
            /// flag and scope entries are derived from.
            /// </summary>
            private ISSSequence<SpecialListEntry> _specialList;
            private AbstractExpression _variable;
            private AbstractExpression _mandatory;
            private AbstractExpression _sourceRecordList;
            private AbstractExpression _specialVariable;
            #endregion
        }
    }
}
