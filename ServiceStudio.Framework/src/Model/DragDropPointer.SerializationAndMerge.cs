/*
 * Loads, saves and merges a drag-and-drop pointer node that has two location enums and nine
 * expression-valued properties describing a drag source and a drop target. Loading and saving each
 * run in two passes, one for attributes and one for child elements. For each expression property,
 * the serializer's AsElement predicate picks the pass that handles it. Merging is split the same
 * way: MergeRegularProperties copies the enums and MergeExpressionsAndSQLExpressions copies the
 * expressions, and both record any properties the match skips in a shared set.
 * CallEventsForMergedProperties then raises update events for whichever properties its predicate
 * reports as set. The remaining members connect the node to translation-resource traversal and
 * scope lookup, and expose a static, lazily built list of its property descriptors.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model {
    public static partial class ScriptNodes {
        public sealed partial class DragDropPointer : AbstractPointer {
            /// <summary>
            /// Shared by every DragDropPointer instance. It stays null until
            /// SpecificPropertyCollection is first read, then holds that list, and no code here
            /// rebuilds it afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Reads the attribute form of this pointer after the base class has read its own
            /// attributes. The two location enums are always read here. Each expression property is
            /// read here only when the loader does not report it as stored in element form;
            /// otherwise InnerLoadChildren loads it. The string setters are handed to
            /// ExecuteDuringLoadOrImport rather than called directly, and each lambda reads from
            /// the captured loader at the moment it executes.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                // The locations are plain enums and never go through the attribute-or-element
                // split, so InnerLoadChildren has no matching branch for them.
                _dragSourceLocation = loader.GetEnum<PointerLocation>(DragSourceLocationPropertyMetadata);
                _dropTargetLocation = loader.GetEnum<PointerLocation>(DropTargetLocationPropertyMetadata);
                // Because the test is "true !=", this branch runs for any result other than true.
                // A property whose predicate answers false gets its value from the string
                // attribute. One answering true is skipped here and picked up by the mirrored
                // check in InnerLoadChildren.
                if (true != loader.LoadExpressionOrSQLExpressionAsElement(DragSourceTargetPropertyMetadata)) {
                    // The same metadata key drives both the predicate and GetString, so the
                    // attribute name read is the one SavePropertyAttributes writes for this
                    // property.
                    ExecuteDuringLoadOrImport(() => SetDragSourceTarget(loader.GetString(DragSourceTargetPropertyMetadata)));
                }
                if (true != loader.LoadExpressionOrSQLExpressionAsElement(DragSourceTextPositionPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetDragSourceTextPosition(loader.GetString(DragSourceTextPositionPropertyMetadata)));
                }
                if (true != loader.LoadExpressionOrSQLExpressionAsElement(DragSourceCustomObjectKindNamePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetDragSourceCustomObjectKindName(loader.GetString(DragSourceCustomObjectKindNamePropertyMetadata)));
                }
                if (true != loader.LoadExpressionOrSQLExpressionAsElement(DragSourceFolderNamePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetDragSourceFolderName(loader.GetString(DragSourceFolderNamePropertyMetadata)));
                }
                if (true != loader.LoadExpressionOrSQLExpressionAsElement(DropTargetTargetPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetDropTargetTarget(loader.GetString(DropTargetTargetPropertyMetadata)));
                }
                if (true != loader.LoadExpressionOrSQLExpressionAsElement(DropTargetTextPositionPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetDropTargetTextPosition(loader.GetString(DropTargetTextPositionPropertyMetadata)));
                }
                if (true != loader.LoadExpressionOrSQLExpressionAsElement(DropTargetFolderNamePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetDropTargetFolderName(loader.GetString(DropTargetFolderNamePropertyMetadata)));
                }
                // The drop target's X and Y are also expressions set from strings rather than
                // numeric attributes, so they follow the same two-form rule as the text-valued
                // properties above.
                if (true != loader.LoadExpressionOrSQLExpressionAsElement(DropTargetXPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetDropTargetX(loader.GetString(DropTargetXPropertyMetadata)));
                }
                if (true != loader.LoadExpressionOrSQLExpressionAsElement(DropTargetYPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetDropTargetY(loader.GetString(DropTargetYPropertyMetadata)));
                }
            }

            /// <summary>
            /// Writes the attribute form after the base attributes. Each property is written only
            /// when saver.ShouldSave approves it for this object, so any of them may be absent from
            /// the output. The location enums are written straight from their fields, with no
            /// element alternative.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, DragSourceLocationPropertyMetadata)) {
                    saver.AddAttribute(DragSourceLocationPropertyMetadata, _dragSourceLocation);
                }
                if (saver.ShouldSave(this, DropTargetLocationPropertyMetadata)) {
                    saver.AddAttribute(DropTargetLocationPropertyMetadata, _dropTargetLocation);
                }
                // This mirrors the load-side check. When the saver picks element form for this
                // property, nothing is written here and SaveChildren emits it instead. When it
                // picks attribute form, the field value is written, still subject to ShouldSave.
                // The save-side predicate pairs with the loader's
                // LoadExpressionOrSQLExpressionAsElement for the same metadata.
                if (false == saver.SaveExpressionOrSQLExpressionAsElement(DragSourceTargetPropertyMetadata)) {
                    if (saver.ShouldSave(this, DragSourceTargetPropertyMetadata)) {
                        // The backing field is written here, whereas SaveChildren passes the
                        // DragSourceTarget property value.
                        saver.AddAttribute(DragSourceTargetPropertyMetadata, _dragSourceTarget);
                    }
                }
                if (false == saver.SaveExpressionOrSQLExpressionAsElement(DragSourceTextPositionPropertyMetadata)) {
                    if (saver.ShouldSave(this, DragSourceTextPositionPropertyMetadata)) {
                        saver.AddAttribute(DragSourceTextPositionPropertyMetadata, _dragSourceTextPosition);
                    }
                }
                if (false == saver.SaveExpressionOrSQLExpressionAsElement(DragSourceCustomObjectKindNamePropertyMetadata)) {
                    if (saver.ShouldSave(this, DragSourceCustomObjectKindNamePropertyMetadata)) {
                        saver.AddAttribute(DragSourceCustomObjectKindNamePropertyMetadata, _dragSourceCustomObjectKindName);
                    }
                }
                if (false == saver.SaveExpressionOrSQLExpressionAsElement(DragSourceFolderNamePropertyMetadata)) {
                    if (saver.ShouldSave(this, DragSourceFolderNamePropertyMetadata)) {
                        saver.AddAttribute(DragSourceFolderNamePropertyMetadata, _dragSourceFolderName);
                    }
                }
                if (false == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetTargetPropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetTargetPropertyMetadata)) {
                        saver.AddAttribute(DropTargetTargetPropertyMetadata, _dropTargetTarget);
                    }
                }
                if (false == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetTextPositionPropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetTextPositionPropertyMetadata)) {
                        saver.AddAttribute(DropTargetTextPositionPropertyMetadata, _dropTargetTextPosition);
                    }
                }
                if (false == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetFolderNamePropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetFolderNamePropertyMetadata)) {
                        saver.AddAttribute(DropTargetFolderNamePropertyMetadata, _dropTargetFolderName);
                    }
                }
                if (false == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetXPropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetXPropertyMetadata)) {
                        saver.AddAttribute(DropTargetXPropertyMetadata, _dropTargetX);
                    }
                }
                if (false == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetYPropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetYPropertyMetadata)) {
                        saver.AddAttribute(DropTargetYPropertyMetadata, _dropTargetY);
                    }
                }
            }

            /// <summary>
            /// Loads the element form of the expression properties after the base children. A
            /// property is loaded here when the loader reports element form, which is the
            /// complement of the check in LoadPropertyAttributes, so each of the nine properties is
            /// loaded by one of the two methods. The descriptor's CollectionIndex identifies which
            /// child slot of this object the loaded element fills.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (true == loader.LoadExpressionOrSQLExpressionAsElement(DragSourceTargetPropertyMetadata)) {
                    loader.LoadChildren(this, DragSourceTargetPropertyDescriptor.CollectionIndex);
                }
                if (true == loader.LoadExpressionOrSQLExpressionAsElement(DragSourceTextPositionPropertyMetadata)) {
                    loader.LoadChildren(this, DragSourceTextPositionPropertyDescriptor.CollectionIndex);
                }
                if (true == loader.LoadExpressionOrSQLExpressionAsElement(DragSourceCustomObjectKindNamePropertyMetadata)) {
                    loader.LoadChildren(this, DragSourceCustomObjectKindNamePropertyDescriptor.CollectionIndex);
                }
                if (true == loader.LoadExpressionOrSQLExpressionAsElement(DragSourceFolderNamePropertyMetadata)) {
                    loader.LoadChildren(this, DragSourceFolderNamePropertyDescriptor.CollectionIndex);
                }
                if (true == loader.LoadExpressionOrSQLExpressionAsElement(DropTargetTargetPropertyMetadata)) {
                    loader.LoadChildren(this, DropTargetTargetPropertyDescriptor.CollectionIndex);
                }
                if (true == loader.LoadExpressionOrSQLExpressionAsElement(DropTargetTextPositionPropertyMetadata)) {
                    loader.LoadChildren(this, DropTargetTextPositionPropertyDescriptor.CollectionIndex);
                }
                if (true == loader.LoadExpressionOrSQLExpressionAsElement(DropTargetFolderNamePropertyMetadata)) {
                    loader.LoadChildren(this, DropTargetFolderNamePropertyDescriptor.CollectionIndex);
                }
                if (true == loader.LoadExpressionOrSQLExpressionAsElement(DropTargetXPropertyMetadata)) {
                    loader.LoadChildren(this, DropTargetXPropertyDescriptor.CollectionIndex);
                }
                if (true == loader.LoadExpressionOrSQLExpressionAsElement(DropTargetYPropertyMetadata)) {
                    loader.LoadChildren(this, DropTargetYPropertyDescriptor.CollectionIndex);
                }
            }

            /// <summary>
            /// Counterpart to InnerLoadChildren. For each expression property in element form that
            /// ShouldSave approves, SaveChild receives the current property value together with its
            /// metadata and the descriptor's CollectionIndex. That is the same index
            /// InnerLoadChildren passes to LoadChildren when reading it back.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                // Both conditions must hold, element form chosen and ShouldSave approving;
                // otherwise nothing is written for this property in the child pass.
                if (true == saver.SaveExpressionOrSQLExpressionAsElement(DragSourceTargetPropertyMetadata)) {
                    if (saver.ShouldSave(this, DragSourceTargetPropertyMetadata)) {
                        saver.SaveChild(DragSourceTargetPropertyMetadata, DragSourceTargetPropertyDescriptor.CollectionIndex, DragSourceTarget);
                    }
                }
                if (true == saver.SaveExpressionOrSQLExpressionAsElement(DragSourceTextPositionPropertyMetadata)) {
                    if (saver.ShouldSave(this, DragSourceTextPositionPropertyMetadata)) {
                        saver.SaveChild(DragSourceTextPositionPropertyMetadata, DragSourceTextPositionPropertyDescriptor.CollectionIndex, DragSourceTextPosition);
                    }
                }
                if (true == saver.SaveExpressionOrSQLExpressionAsElement(DragSourceCustomObjectKindNamePropertyMetadata)) {
                    if (saver.ShouldSave(this, DragSourceCustomObjectKindNamePropertyMetadata)) {
                        saver.SaveChild(DragSourceCustomObjectKindNamePropertyMetadata, DragSourceCustomObjectKindNamePropertyDescriptor.CollectionIndex, DragSourceCustomObjectKindName);
                    }
                }
                if (true == saver.SaveExpressionOrSQLExpressionAsElement(DragSourceFolderNamePropertyMetadata)) {
                    if (saver.ShouldSave(this, DragSourceFolderNamePropertyMetadata)) {
                        saver.SaveChild(DragSourceFolderNamePropertyMetadata, DragSourceFolderNamePropertyDescriptor.CollectionIndex, DragSourceFolderName);
                    }
                }
                if (true == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetTargetPropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetTargetPropertyMetadata)) {
                        saver.SaveChild(DropTargetTargetPropertyMetadata, DropTargetTargetPropertyDescriptor.CollectionIndex, DropTargetTarget);
                    }
                }
                if (true == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetTextPositionPropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetTextPositionPropertyMetadata)) {
                        saver.SaveChild(DropTargetTextPositionPropertyMetadata, DropTargetTextPositionPropertyDescriptor.CollectionIndex, DropTargetTextPosition);
                    }
                }
                if (true == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetFolderNamePropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetFolderNamePropertyMetadata)) {
                        saver.SaveChild(DropTargetFolderNamePropertyMetadata, DropTargetFolderNamePropertyDescriptor.CollectionIndex, DropTargetFolderName);
                    }
                }
                if (true == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetXPropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetXPropertyMetadata)) {
                        saver.SaveChild(DropTargetXPropertyMetadata, DropTargetXPropertyDescriptor.CollectionIndex, DropTargetX);
                    }
                }
                if (true == saver.SaveExpressionOrSQLExpressionAsElement(DropTargetYPropertyMetadata)) {
                    if (saver.ShouldSave(this, DropTargetYPropertyMetadata)) {
                        saver.SaveChild(DropTargetYPropertyMetadata, DropTargetYPropertyDescriptor.CollectionIndex, DropTargetY);
                    }
                }
            }

            /// <summary>
            /// Raises OnPropertyUpdate for each property of this class that wasSet reports, after
            /// the base class has handled its own. All eleven specific properties are checked: the
            /// two location enums merged by MergeRegularProperties and the nine expressions merged
            /// by MergeExpressionsAndSQLExpressions. For example, if only DropTargetX was set,
            /// exactly one event fires here, for DropTargetXPropertyMetadata. The checks follow the
            /// order of SpecificPropertyCollection.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DragSourceTargetPropertyMetadata)) OnPropertyUpdate(DragSourceTargetPropertyMetadata);
                if (wasSet(DragSourceLocationPropertyMetadata)) OnPropertyUpdate(DragSourceLocationPropertyMetadata);
                if (wasSet(DragSourceTextPositionPropertyMetadata)) OnPropertyUpdate(DragSourceTextPositionPropertyMetadata);
                if (wasSet(DragSourceCustomObjectKindNamePropertyMetadata)) OnPropertyUpdate(DragSourceCustomObjectKindNamePropertyMetadata);
                if (wasSet(DragSourceFolderNamePropertyMetadata)) OnPropertyUpdate(DragSourceFolderNamePropertyMetadata);
                if (wasSet(DropTargetTargetPropertyMetadata)) OnPropertyUpdate(DropTargetTargetPropertyMetadata);
                if (wasSet(DropTargetLocationPropertyMetadata)) OnPropertyUpdate(DropTargetLocationPropertyMetadata);
                if (wasSet(DropTargetTextPositionPropertyMetadata)) OnPropertyUpdate(DropTargetTextPositionPropertyMetadata);
                if (wasSet(DropTargetFolderNamePropertyMetadata)) OnPropertyUpdate(DropTargetFolderNamePropertyMetadata);
                if (wasSet(DropTargetXPropertyMetadata)) OnPropertyUpdate(DropTargetXPropertyMetadata);
                if (wasSet(DropTargetYPropertyMetadata)) OnPropertyUpdate(DropTargetYPropertyMetadata);
            }

            /// <summary>
            /// Copies the two location enums from the matched foreign pointer into this one.
            /// Match.ForeignObject is cast directly, so it must be a DragDropPointer, or the cast
            /// throws InvalidCastException. A property the match says to skip is left unchanged and
            /// added to skippedProperties; otherwise the foreign value is applied through the
            /// setter with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                var foreign = (DragDropPointer)Match.ForeignObject;
                // Skip decisions are made per property, so one location can be merged while the
                // other is kept. For example, skipping only DragSourceLocation leaves
                // skippedProperties with that single new entry while DropTargetLocation is still
                // copied.
                if (Match.SkipProperty(DragSourceLocationPropertyMetadata)) {
                    skippedProperties.Add(DragSourceLocationPropertyMetadata);
                } else {
                    SetDragSourceLocation(foreign.DragSourceLocation, SetReason.Merge);
                }
                if (Match.SkipProperty(DropTargetLocationPropertyMetadata)) {
                    skippedProperties.Add(DropTargetLocationPropertyMetadata);
                } else {
                    SetDropTargetLocation(foreign.DropTargetLocation, SetReason.Merge);
                }
            }

            /// <summary>
            /// Merges the nine expression properties after the base class's expressions. For each
            /// one, SkipProperty also receives the foreign expression, which may be null. A skipped
            /// property is recorded in skippedProperties and left as it is. Otherwise SetExpression
            /// installs the foreign expression on this object through the property's descriptor,
            /// with MatchTree.ForeignToLocal passed as its mapping callback.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var foreign = (DragDropPointer)Match.ForeignObject;
                if (Match.SkipProperty(DragSourceTargetPropertyMetadata, foreign?.DragSourceTarget)) {
                    skippedProperties.Add(DragSourceTargetPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression(this, DragSourceTargetPropertyDescriptor, foreign.DragSourceTarget, obj => MatchTree.ForeignToLocal(obj));
                    // When the foreign expression exists, the local expression just installed
                    // adopts the foreign one's Match, and that Match's LocalObject is then pointed
                    // at the local expression. The order matters because the second assignment
                    // goes through the Match set by the first. When the foreign expression is
                    // null, SetExpression was given null and no Match is transferred.
                    if (null != foreign.DragSourceTarget) {
                        DragSourceTarget.Match = foreign.DragSourceTarget.Match;
                        DragSourceTarget.Match.LocalObject = DragSourceTarget;
                    }
                }
                if (Match.SkipProperty(DragSourceTextPositionPropertyMetadata, foreign?.DragSourceTextPosition)) {
                    skippedProperties.Add(DragSourceTextPositionPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression(this, DragSourceTextPositionPropertyDescriptor, foreign.DragSourceTextPosition, obj => MatchTree.ForeignToLocal(obj));
                    // Same transfer as above: the local expression takes over the foreign one's
                    // Match, and that Match is re-aimed at the local expression.
                    if (null != foreign.DragSourceTextPosition) {
                        DragSourceTextPosition.Match = foreign.DragSourceTextPosition.Match;
                        DragSourceTextPosition.Match.LocalObject = DragSourceTextPosition;
                    }
                }
                if (Match.SkipProperty(DragSourceCustomObjectKindNamePropertyMetadata, foreign?.DragSourceCustomObjectKindName)) {
                    skippedProperties.Add(DragSourceCustomObjectKindNamePropertyMetadata);
                } else {
                    AbstractExpression.SetExpression(this, DragSourceCustomObjectKindNamePropertyDescriptor, foreign.DragSourceCustomObjectKindName, obj => MatchTree.ForeignToLocal(obj));
                    if (null != foreign.DragSourceCustomObjectKindName) {
                        DragSourceCustomObjectKindName.Match = foreign.DragSourceCustomObjectKindName.Match;
                        DragSourceCustomObjectKindName.Match.LocalObject = DragSourceCustomObjectKindName;
                    }
                }
                if (Match.SkipProperty(DragSourceFolderNamePropertyMetadata, foreign?.DragSourceFolderName)) {
                    skippedProperties.Add(DragSourceFolderNamePropertyMetadata);
                } else {
                    AbstractExpression.SetExpression(this, DragSourceFolderNamePropertyDescriptor, foreign.DragSourceFolderName, obj => MatchTree.ForeignToLocal(obj));
                    if (null != foreign.DragSourceFolderName) {
                        DragSourceFolderName.Match = foreign.DragSourceFolderName.Match;
                        DragSourceFolderName.Match.LocalObject = DragSourceFolderName;
                    }
                }
                if (Match.SkipProperty(DropTargetTargetPropertyMetadata, foreign?.DropTargetTarget)) {
                    skippedProperties.Add(DropTargetTargetPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression(this, DropTargetTargetPropertyDescriptor, foreign.DropTargetTarget, obj => MatchTree.ForeignToLocal(obj));
                    if (null != foreign.DropTargetTarget) {
                        DropTargetTarget.Match = foreign.DropTargetTarget.Match;
                        DropTargetTarget.Match.LocalObject = DropTargetTarget;
                    }
                }
                if (Match.SkipProperty(DropTargetTextPositionPropertyMetadata, foreign?.DropTargetTextPosition)) {
                    skippedProperties.Add(DropTargetTextPositionPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression(this, DropTargetTextPositionPropertyDescriptor, foreign.DropTargetTextPosition, obj => MatchTree.ForeignToLocal(obj));
                    if (null != foreign.DropTargetTextPosition) {
                        DropTargetTextPosition.Match = foreign.DropTargetTextPosition.Match;
                        DropTargetTextPosition.Match.LocalObject = DropTargetTextPosition;
                    }
                }
                if (Match.SkipProperty(DropTargetFolderNamePropertyMetadata, foreign?.DropTargetFolderName)) {
                    skippedProperties.Add(DropTargetFolderNamePropertyMetadata);
                } else {
                    AbstractExpression.SetExpression(this, DropTargetFolderNamePropertyDescriptor, foreign.DropTargetFolderName, obj => MatchTree.ForeignToLocal(obj));
                    if (null != foreign.DropTargetFolderName) {
                        DropTargetFolderName.Match = foreign.DropTargetFolderName.Match;
                        DropTargetFolderName.Match.LocalObject = DropTargetFolderName;
                    }
                }
                if (Match.SkipProperty(DropTargetXPropertyMetadata, foreign?.DropTargetX)) {
                    skippedProperties.Add(DropTargetXPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression(this, DropTargetXPropertyDescriptor, foreign.DropTargetX, obj => MatchTree.ForeignToLocal(obj));
                    if (null != foreign.DropTargetX) {
                        DropTargetX.Match = foreign.DropTargetX.Match;
                        DropTargetX.Match.LocalObject = DropTargetX;
                    }
                }
                if (Match.SkipProperty(DropTargetYPropertyMetadata, foreign?.DropTargetY)) {
                    skippedProperties.Add(DropTargetYPropertyMetadata);
                } else {
                    AbstractExpression.SetExpression(this, DropTargetYPropertyDescriptor, foreign.DropTargetY, obj => MatchTree.ForeignToLocal(obj));
                    if (null != foreign.DropTargetY) {
                        DropTargetY.Match = foreign.DropTargetY.Match;
                        DropTargetY.Match.LocalObject = DropTargetY;
                    }
                }
            }

            /// <summary>
            /// Extends translation-resource traversal to the expression properties after the base
            /// class's own. An expression is visited only when it is non-null and
            /// HasTranslationResources accepts it for this object under its property name. The name
            /// is supplied with nameof, so the string always matches the property's declared name.
            /// The &amp;&amp; short-circuit keeps null expressions from ever reaching
            /// HasTranslationResources.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action) {
                base.ApplyToTextResources(action);
                if ((null != DragSourceTarget) && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DragSourceTarget), DragSourceTarget)) {
                    DragSourceTarget.ApplyToTextResources(action);
                }
                if ((null != DragSourceTextPosition) && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DragSourceTextPosition), DragSourceTextPosition)) {
                    DragSourceTextPosition.ApplyToTextResources(action);
                }
                if ((null != DragSourceCustomObjectKindName) && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DragSourceCustomObjectKindName), DragSourceCustomObjectKindName)) {
                    DragSourceCustomObjectKindName.ApplyToTextResources(action);
                }
                if ((null != DragSourceFolderName) && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DragSourceFolderName), DragSourceFolderName)) {
                    DragSourceFolderName.ApplyToTextResources(action);
                }
                if ((null != DropTargetTarget) && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DropTargetTarget), DropTargetTarget)) {
                    DropTargetTarget.ApplyToTextResources(action);
                }
                if ((null != DropTargetTextPosition) && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DropTargetTextPosition), DropTargetTextPosition)) {
                    DropTargetTextPosition.ApplyToTextResources(action);
                }
                if ((null != DropTargetFolderName) && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DropTargetFolderName), DropTargetFolderName)) {
                    DropTargetFolderName.ApplyToTextResources(action);
                }
                if ((null != DropTargetX) && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DropTargetX), DropTargetX)) {
                    DropTargetX.ApplyToTextResources(action);
                }
                if ((null != DropTargetY) && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(DropTargetY), DropTargetY)) {
                    DropTargetY.ApplyToTextResources(action);
                }
            }

            /// <summary>
            /// Creates a new DragDropPointerScopeEntry on each call, built from the given parent
            /// and context with this pointer as its object. Nothing is cached here.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new DragDropPointerScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Returns a new DragDropPointerScopeCache bound to this instance each time it is
            /// called.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new DragDropPointerScopeCache(this);
            }

            /// <summary>
            /// Lists the descriptors of the eleven properties this class adds, in the order
            /// CallEventsForMergedProperties checks them. The list is built on first read and kept
            /// in the static field, so every instance returns the same List object, and a change
            /// made to it through one instance is seen by all DragDropPointers.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (null == specificProperties) {
                        specificProperties = new List<IPropertyDescriptor>() {
                            DragSourceTargetPropertyDescriptor,
                            DragSourceLocationPropertyDescriptor,
                            DragSourceTextPositionPropertyDescriptor,
                            DragSourceCustomObjectKindNamePropertyDescriptor,
                            DragSourceFolderNamePropertyDescriptor,
                            DropTargetTargetPropertyDescriptor,
                            DropTargetLocationPropertyDescriptor,
                            DropTargetTextPositionPropertyDescriptor,
                            DropTargetFolderNamePropertyDescriptor,
                            DropTargetXPropertyDescriptor,
                            DropTargetYPropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }
        }
    }
}
