/*
 * Ties the table-records widget into the model's parent/child and expression machinery. The table
 * holds at most one header row and one data row, each in a single slot. The explicit IParent
 * implementations change a slot inside OwnerESpace.DoModelChangeAffectingScopeCaches and then
 * raise after-child hooks and collection-update notifications. Four expression slots (source
 * record list, empty message, line count, start index) are chosen by comparing an expression's
 * property descriptor with the four known descriptors, and anything else goes to the base class.
 * The default-value properties return fixed expression text, style names, a flag and a design
 * mode.
 */
using System.Collections.Generic;
using System;

using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Verify;
using BridaNia.Model;
using System.Collections.Concurrent;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        public sealed partial class TableRecords :
            AbstractTable,
            Interfaces.WebWidgetInterfaces.ITableRecords, IParent<TableRecordsDataRow>, IParent<TableRecordsHeaderRow>

        {
            /// <summary>
            /// Backing fields for the four expression properties. The public getters read them, and
            /// AddExpression and RemoveExpression change them through the Set overloads that take
            /// an AbstractExpression and a SetReason.
            /// </summary>
            private AbstractExpression _sourceRecordList;
            private AbstractExpression _emptyMessage;
            private AbstractExpression _lineCount;
            private AbstractExpression _startIndex;
            #region IParent<TableRecordsHeaderRow>
            //--------------------------------------------------------------
            //--------------------------------------------------------------

            void IParent<TableRecordsHeaderRow>.AddChild(TableRecordsHeaderRow child, bool isLazyLoading)
            {
                // The slot is assigned inside DoModelChangeAffectingScopeCaches, and the caller's
                // isLazyLoading flag is passed through unchanged, so the owner eSpace sees this as
                // a change that affects scope caches.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // The header row is a single slot, not a list. MustNotBeSet asserts that it is
                    // still empty, because a second AddChild would otherwise quietly replace the
                    // first row.
                    DebugExtensions.MustNotBeSet(this.HeaderRow);
                    this.HeaderRow = child;
                });

                // The slot is filled before OnAfterChildAdded and the ChildCreated collection
                // update run, so both see the header row already in place.
                this.OnAfterChildAdded(child);

                this.OnCollectionUpdate(
                    metadata: TableRecords.HeaderRowCollectionMetadata,
                    reason: UpdateReason.ChildCreated,
                    originalChangeMetadata: null,
                    originalChangeMetadataOwner: null,
                    ignoreChangeTracking: false
                    );
            }

            void IParent<TableRecordsHeaderRow>.RemoveChild(TableRecordsHeaderRow child)
            {
                // Stays -1 because the header row has no position in a list; this is the index
                // OnAfterChildRemoved receives.
                int childIndex = -1;

                // Removal always passes false for lazy loading, while AddChild forwards its
                // caller's flag.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    DebugExtensions.MustBeSet(HeaderRow);
                    this.HeaderRow = null;
                });

                // Removal runs in the reverse order of AddChild: the ChildDeleted collection
                // update fires before OnAfterChildRemoved, and the slot is already null by then.
                this.OnCollectionUpdate(
                    metadata: TableRecords.HeaderRowCollectionMetadata,
                    reason: UpdateReason.ChildDeleted,
                    originalChangeMetadata: null,
                    originalChangeMetadataOwner: null,
                    ignoreChangeTracking: false);

                this.OnAfterChildRemoved(child, childIndex);
            }

            /// <summary>
            /// A change inside the header row is re-raised as ChildUpdated on the header-row
            /// collection. The original change metadata, its owner and the change-tracking flag are
            /// forwarded untouched, so the change can still be traced to where it started.
            /// </summary>
            void IParent<TableRecordsHeaderRow>.OnChildUpdate(TableRecordsHeaderRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(
                    metadata: TableRecords.HeaderRowCollectionMetadata,
                    reason: UpdateReason.ChildUpdated,
                    originalChangeMetadata: originalChangeMetadata,
                    originalChangeMetadataOwner: originalChangeMetadataOwner,
                    ignoreChangeTracking: ignoreChangeTracking);

                this.OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<TableRecordsHeaderRow>.GetChildCollectionMetadata(TableRecordsHeaderRow child)
            {
                return TableRecords.HeaderRowCollectionMetadata;
            }

            ISSCollection<TableRecordsHeaderRow> IParent<TableRecordsHeaderRow>.GetChildCollection(TableRecordsHeaderRow child)
            {
                // The child argument is ignored, and the current HeaderRow slot is returned
                // wrapped as a sequence.
                return HeaderRow.ToSSSequence();
            }


            #endregion

            #region IParent<TableRecordsDataRow>
            //--------------------------------------------------------------
            //--------------------------------------------------------------

            void IParent<TableRecordsDataRow>.AddChild(TableRecordsDataRow child, bool isLazyLoading)
            {
                // Same pattern as the header row, but for the data-row slot: assert that it is
                // empty, assign it inside the scope-cache change, then fire OnAfterChildAdded and
                // ChildCreated in that order.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    DebugExtensions.MustNotBeSet(this.DataRow);
                    this.DataRow = child;
                });

                this.OnAfterChildAdded(child);

                this.OnCollectionUpdate(
                    metadata: TableRecords.DataRowCollectionMetadata,
                    reason: UpdateReason.ChildCreated,
                    originalChangeMetadata: null,
                    originalChangeMetadataOwner: null,
                    ignoreChangeTracking: false
                    );
            }

            void IParent<TableRecordsDataRow>.RemoveChild(TableRecordsDataRow child)
            {
                // The data row is also a single slot, so the index reported on removal is always
                // -1.
                int childIndex = -1;

                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    DebugExtensions.MustBeSet(DataRow);
                    this.DataRow = null;
                });

                this.OnCollectionUpdate(
                    metadata: TableRecords.DataRowCollectionMetadata,
                    reason: UpdateReason.ChildDeleted,
                    originalChangeMetadata: null,
                    originalChangeMetadataOwner: null,
                    ignoreChangeTracking: false);

                this.OnAfterChildRemoved(child, childIndex);
            }

            void IParent<TableRecordsDataRow>.OnChildUpdate(TableRecordsDataRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(
                    metadata: TableRecords.DataRowCollectionMetadata,
                    reason: UpdateReason.ChildUpdated,
                    originalChangeMetadata: originalChangeMetadata,
                    originalChangeMetadataOwner: originalChangeMetadataOwner,
                    ignoreChangeTracking: ignoreChangeTracking);

                this.OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<TableRecordsDataRow>.GetChildCollectionMetadata(TableRecordsDataRow child)
            {
                return TableRecords.DataRowCollectionMetadata;
            }

            ISSCollection<TableRecordsDataRow> IParent<TableRecordsDataRow>.GetChildCollection(TableRecordsDataRow child)
            {
                return DataRow.ToSSSequence();
            }


            #endregion

            #region IAbstractParent
            //--------------------------------------------------------------
            //--------------------------------------------------------------

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // ReSharper disable ReferenceEqualsWithTypeCast
                if (kind == AbstractTableRecordsRowKind<TableRecordsHeaderRow.Kind>.Instance)
                    return HeaderRowCollectionMetadata;
                // Row kinds are compared with == against their singleton Instance. A header-row
                // kind maps to HeaderRowCollectionMetadata, a data-row kind to
                // DataRowCollectionMetadata, and any other kind goes to the base table.
                if (kind == AbstractTableRecordsRowKind<TableRecordsDataRow.Kind>.Instance)
                    return DataRowCollectionMetadata;
                // ReSharper restore ReferenceEqualsWithTypeCast

                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion

            #region Custom Properties
            //--------------------------------------------------------------
            //--------------------------------------------------------------


            public AbstractExpression SourceRecordList { get { return this._sourceRecordList; } }
            /// <summary>
            /// Each setter takes the expression as source text and passes it, with the matching
            /// descriptor, to AbstractExpression.SetExpression. The getter next to it returns the
            /// stored expression object, not that text.
            /// </summary>
            public void SetSourceRecordList(string value) { AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, value); }
            
            public AbstractExpression EmptyMessage { get { return this._emptyMessage; } }
            public void SetEmptyMessage(string value) { AbstractExpression.SetExpression(this, EmptyMessagePropertyDescriptor, value); }
            
            public AbstractExpression LineCount { get { return this._lineCount; } }
            public void SetLineCount(string value) { AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, value); }
            
            public AbstractExpression StartIndex { get { return this._startIndex; } }
            public void SetStartIndex(string value) { AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, value); }
            

            #endregion

            #region IExpressionParent
            //--------------------------------------------------------------
            //--------------------------------------------------------------
            
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                // Yields exactly four collections in a fixed order: source list, empty message,
                // line count, start index. The base class's expressions are not yielded here.
                get
                {
                    yield return SourceRecordListCollectionMetadata;
                    yield return EmptyMessageCollectionMetadata;
                    yield return LineCountCollectionMetadata;
                    yield return StartIndexCollectionMetadata;
                    }
            }

            /// <summary>
            /// The index is compared in turn with each descriptor's CollectionIndex. For example,
            /// an index equal to LineCountPropertyDescriptor.CollectionIndex returns the LineCount
            /// field as stored, and an index that matches none of the four is passed to the base.
            /// </summary>
            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
                    return this.SourceRecordList;
                if (expressionIndex == EmptyMessagePropertyDescriptor.CollectionIndex)
                    return this.EmptyMessage;
                if (expressionIndex == LineCountPropertyDescriptor.CollectionIndex)
                    return this.LineCount;
                if (expressionIndex == StartIndexPropertyDescriptor.CollectionIndex)
                    return this.StartIndex;
                            
                return base.GetExpression(expressionIndex);
            }

            protected sealed override void AddExpression(AbstractExpression child)
            {
                // The descriptor of the expression's associated property decides which of the four
                // slots it fills; the expression's contents play no part.
                PropertyDescriptor pd = child.AssociatedProperty.AsPropertyDescriptor;

                if(pd == SourceRecordListPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(SourceRecordList);
                    // Each branch asserts that the slot is empty, stores the expression with
                    // reason PropertyChanged, and runs OnAfterChildAdded. It then returns, so the
                    // base AddExpression is reached only for descriptors not handled here.
                    this.SetSourceRecordList(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);

                    return;
                }
                if(pd == EmptyMessagePropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(EmptyMessage);
                    this.SetEmptyMessage(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);

                    return;
                }
                if(pd == LineCountPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(LineCount);
                    this.SetLineCount(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);

                    return;
                }
                if(pd == StartIndexPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(StartIndex);
                    this.SetStartIndex(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);

                    return;
                }
                

                base.AddExpression(child);
            }

            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                PropertyDescriptor pd = child.AssociatedProperty.AsPropertyDescriptor;

                if(pd == SourceRecordListPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(SourceRecordList);
                    // The cast to AbstractExpression makes the call resolve to the overload that
                    // clears the stored expression. A bare null could match both that overload and
                    // the string SetSourceRecordList.
                    this.SetSourceRecordList((AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }
                if(pd == EmptyMessagePropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(EmptyMessage);
                    this.SetEmptyMessage((AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }
                if(pd == LineCountPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(LineCount);
                    this.SetLineCount((AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }
                if(pd == StartIndexPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(StartIndex);
                    this.SetStartIndex((AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }
                

                base.RemoveExpression(child);
            }

            /// <summary>
            /// Uses the same descriptor-to-metadata mapping as the Expressions property. The
            /// collection id therefore matches the entry that Expressions yields for the same slot.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                PropertyDescriptor pd = child.AssociatedProperty.AsPropertyDescriptor;

                if(pd == SourceRecordListPropertyDescriptor)
                    return SourceRecordListCollectionMetadata;
                if(pd == EmptyMessagePropertyDescriptor)
                    return EmptyMessageCollectionMetadata;
                if(pd == LineCountPropertyDescriptor)
                    return LineCountCollectionMetadata;
                if(pd == StartIndexPropertyDescriptor)
                    return StartIndexCollectionMetadata;
                

                return base.GetExpressionCollectionId(child);
            }

            //--------------------------------------

            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                // Source list must be a RecordList, empty message must be Text, and line count and
                // start index must both be Integer. Each RequiredTypes is built against
                // OwnerESpace.
                PropertyDescriptor pd = exprProperty.AsPropertyDescriptor;

                if(pd == SourceRecordListPropertyDescriptor)
                    return new RequiredTypes(OwnerESpace, TypeKind.RecordList);
                if(pd == EmptyMessagePropertyDescriptor)
                    return new RequiredTypes(OwnerESpace, TypeKind.Text);
                if(pd == LineCountPropertyDescriptor)
                    return new RequiredTypes(OwnerESpace, TypeKind.Integer);
                if(pd == StartIndexPropertyDescriptor)
                    return new RequiredTypes(OwnerESpace, TypeKind.Integer);
                
                return base.GetRequiredExpressionTypes(exprProperty);
            }

            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                // Only three descriptors get mandatory checks here. EmptyMessage has no branch, so
                // it falls through to the base ValidateMandatoryOfExpression like any unknown
                // property.
                PropertyDescriptor pd = exprProperty.AsPropertyDescriptor;

                if(pd == SourceRecordListPropertyDescriptor)
                {
                    SourceRecordListPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);

                    return;
                }
                if(pd == LineCountPropertyDescriptor)
                {
                    LineCountPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);

                    return;
                }
                if(pd == StartIndexPropertyDescriptor)
                {
                    StartIndexPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);

                    return;
                }
                

                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            

            #endregion

            #region Defaults
            //--------------------------------------------------------------
            //--------------------------------------------------------------


            public string EmptyMessageDefaultValue
            {
                // In a verbatim string a doubled quote yields one quote, so the value is the
                // nine-character-plus-quotes text "No items to show..." with its quote marks
                // included. That makes it a Text literal in expression syntax, which matches
                // EmptyMessage's required Text type.
                get { return @"""No items to show..."""; }
            }
            
            
            public string LineCountDefaultValue
            {
                // Held as expression text, not an int, because it is set like the other
                // expressions; "50" parses as an Integer literal, which matches LineCount's
                // required type.
                get { return @"50"; }
            }
            
            /// <summary>
            /// "0" is also Integer expression text, matching StartIndex's required type.
            /// </summary>
            public string StartIndexDefaultValue
            {
                get { return @"0"; }
            }
            
            
            /// <summary>
            /// A plain bool rather than expression text, unlike the defaults above.
            /// </summary>
            public bool ShowHeaderDefaultValue
            {
                get { return true; }
            }
            
            
            
            /// <summary>
            /// Style defaults are bare names with no embedded quotes, unlike the EmptyMessage
            /// default, so they are not Text expression literals.
            /// </summary>
            public string StyleDefaultValue
            {
                get { return "TableRecords"; }
            }
            
            /// <summary>
            /// Header-row style name; it carries the same TableRecords prefix as the table style.
            /// </summary>
            public string HeaderStyleDefaultValue
            {
                get { return "TableRecords_Header"; }
            }
            
            /// <summary>
            /// Odd-line and even-line style names differ only in their suffix.
            /// </summary>
            public string OddLineStyleDefaultValue
            {
                get { return "TableRecords_OddLine"; }
            }
            
            public string EvenLineStyleDefaultValue
            {
                get { return "TableRecords_EvenLine"; }
            }
             

            /// <summary>
            /// Returns DesignMode.HtmlClick as the default design mode.
            /// </summary>
            public DesignMode DesignModeDefaultValue
            {
                get
                {
                    return DesignMode.HtmlClick;
                }
            }

            #endregion
        }



    }
}
