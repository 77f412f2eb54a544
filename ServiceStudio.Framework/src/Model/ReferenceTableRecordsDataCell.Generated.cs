/*
 * Models the data cell of a legacy table records widget and lets other parts of the editor reach
 * it without knowing its concrete class. Signature readers get its translations, span, height,
 * style, alignment, extended properties and child widgets through explicit interface members.
 * Visitors, drag-drop actions and widget visitors are dispatched with the concrete cell type or
 * with ITableRecordsDataCell, so the matching overload runs. The two child-collection lookups
 * answer, for an exact type, which collections may hold it at any depth or only directly.
 * Constructors that receive a parent run OnAfterInit under the write lock, while the key-only and
 * undo constructors skip it. The nested scope entry forwards almost every interface member to the
 * cell it wraps, so scope users always read and change the live cell.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Scope;
    using ServiceStudio.Import;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Commands;
    using ServiceStudio.Model.PropertyDescriptors;



    public static partial class WebWidgets
    {
        /// <summary>
        /// The data-cell widget of a legacy table records; it renders as a td. Besides the model
        /// members it exposes the cell signature, visitor hooks, child-collection lookups and scope
        /// entries.
        /// </summary>
        public sealed partial class ReferenceTableRecordsDataCell : AbstractReferenceTableRecordsCell, ITableRecordsDataCell
        {
            #region Signature

            /// <summary>
            /// A missing TextResources collection gives an empty sequence instead of null, so
            /// signature readers can enumerate it without checking.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
            /// <summary>
            /// The culture enumeration is turned into a CultureInfo before the translation call,
            /// since the model stores translations by CultureInfo.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            /// <summary>
            /// The id and behavior are passed straight on; unlike CreateOrUpdateTranslation above,
            /// no culture is involved, so the behavior is set for the id as a whole rather than per
            /// culture.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// The nullable value is handed on as the cell holds it; no default span is filled in
            /// here, so signature readers must handle null themselves.
            /// </summary>
            System.Nullable<int> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ColumnSpan => ColumnSpan;
            /// <summary>
            /// Height stays the string the cell stores; nothing here parses it or adds units.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Height => Height;
            /// <summary>
            /// The signature's StyleClasses value is the Style property.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.StyleClasses => Style;
            /// <summary>
            /// The cast converts between two different VerticalAlignment enumerations by their
            /// underlying number, so the mapping is right only while both declare matching values;
            /// a value with no counterpart still casts without error and gives an unnamed enum
            /// value.
            /// </summary>
            BridaNia.Model.Enumerations.VerticalAlignment BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.VerticalAlignment => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment;

            /// <summary>
            /// Only items that implement IExtendedPropertySignature are exposed; OfType silently
            /// drops any other entries.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ExtendedProperties => System.Linq.Enumerable.OfType<BridaNia.Model.IExtendedPropertySignature>(ExtendedProperties);
            /// <summary>
            /// Only child widgets that implement IWebWidgetSignature show up in the signature;
            /// OfType filters out any others.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Widgets => System.Linq.Enumerable.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>(ChildWidgets);
            #endregion

            #region [Kind Subclass]

#pragma warning disable 219
#region Kind
            /// <summary>
            /// The kind marker for this cell type, used through the shared generic Instance below.
            /// </summary>
            public new sealed partial class Kind : AbstractReferenceTableRecordsCellKind<Kind>
            {

#region Constructors

        /// <summary>
        /// Takes no arguments and does nothing, so a Kind holds no state of its own; callers reach
        /// it through the generic Instance rather than by constructing it.
        /// </summary>
        public Kind()
        {
        }
#endregion

            }
#endregion

#endregion

#region AbstractReferenceTableRecordsCell

            /// <summary>
            /// Returns the one shared Kind instance for this cell type rather than making a new one
            /// on each call.
            /// </summary>
            public sealed override WebWidgets.AbstractReferenceTableRecordsCellKind AbstractReferenceTableRecordsCellKind => WebWidgets.AbstractReferenceTableRecordsCellKind<WebWidgets.ReferenceTableRecordsDataCell.Kind>.Instance;
#endregion

#region Parent AbstractObject
            /// <summary>
            /// The cast assumes the parent is always a ReferenceTableRecordsDataRow, and it throws
            /// if the cell is attached anywhere else.
            /// </summary>
            public WebWidgets.ReferenceTableRecordsDataRow Parent => (WebWidgets.ReferenceTableRecordsDataRow)GetParent();

#region DragDrop			

            public sealed override void Execute(ParentDependentAction action)
            {
                // The action is dispatched with the concrete parent and cell types so it can apply
                // type-specific drag-drop rules.
                action.Execute<WebWidgets.ReferenceTableRecordsDataCell>(this.Parent, this);
            }

#endregion
#region Visitable

        /// <summary>
        /// The debugger attribute makes the debugger step over this method, so stepping goes
        /// straight into the visitor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Because this is typed as ReferenceTableRecordsDataCell, the compiler picks the Visit
            // overload for this exact class, which completes the double dispatch started by the
            // caller's virtual Accept call.
            visitor.Visit(this);
        }

        /// <summary>
        /// Called by the recursive walk when it reaches this cell, before any children are visited.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // The visitor's result is returned unchanged, so its answer alone decides how the walk
            // continues from this cell.
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Pairs with the enter hook above and runs after the walk leaves this cell.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // As with OnEnter, the static type of this selects the overload written for this cell
            // type.
            visitor.OnExit(this);
        }
#endregion

#region Children
        /// <summary>
        /// Lists which child collections can hold a descendant of Type, either directly or further
        /// down. For IIntermediateObject it returns ExtendedProperties as well as ChildWidgets,
        /// since intermediate objects can sit in either. A type that is not listed yields nothing,
        /// and it is also passed to the selector-type check.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // The tests compare types exactly, so a Type that merely derives from or implements a
            // listed type matches no branch. For example, asking with ReferenceImage yields
            // ChildWidgets, but asking with an unlisted widget class yields nothing.
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
            {
                // Any widget may be nested at some depth, so ChildWidgets is the only collection
                // that can hold one.
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                // Here ExtendedProperties is yielded before ChildWidgets, while the
                // IReferenceElement branch below yields them in the opposite order; a caller that
                // stops after the first result sees a different collection for each.
                yield return ReferenceTableRecordsDataCell.ExtendedPropertiesCollectionMetadata;
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
            {
                // ChildWidgets first, then ExtendedProperties, so both collections are searched
                // for reference elements.
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                yield return ReferenceTableRecordsDataCell.ExtendedPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
            {
                // The last listed type; from here on, only the fallback check below is left.
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else
            {
                // Reached only for types no branch names. The check is made when enumeration
                // reaches this branch, not when the method is called, because the method is an
                // iterator.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Like the method above, but it only counts direct children. That is why
        /// IIntermediateObject maps to ExtendedProperties alone, and why IObjectWithDefaultValue is
        /// missing here: it can only be reached through nested widgets.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
           // Same exact type comparisons as the method above. For example, IObjectWithDefaultValue
           // has no branch here, so it falls to the else branch and yields nothing, while the
           // method above yields ChildWidgets for it.
           if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                // Only ExtendedProperties is returned, because in this direct lookup an
                // intermediate object is counted only where it is an immediate child.
                yield return ReferenceTableRecordsDataCell.ExtendedPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
            {
                // For IReferenceElement both collections are returned, since children of either
                // kind can reference elements directly.
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                // ExtendedProperties is named through this class here, whereas ChildCollections
                // names it through AbstractReferenceCell.
                yield return ReferenceTableRecordsDataCell.ExtendedPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
            {
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
            } else
            {
                // The else branch yields nothing, so once this check returns, the caller sees an
                // empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// The order is fixed: text resources, then child widgets, then extended properties. Code
        /// that walks the children in this order sees them in this sequence.
        /// </summary>
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
        {
            // As an iterator getter, each enumeration runs the body again and yields the same
            // three entries in the same order.
            get
            {
                // TextResourcesCollectionMetadata is written without a qualifier, so it resolves
                // through this class's base chain.
                yield return TextResourcesCollectionMetadata;
                // Holds the nested widgets, which the two lookup methods above point to for most
                // types.
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                // Holds the cell's extended properties; the signature's ExtendedProperties member
                // enumerates this same list of items.
                yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
            }
        }
#endregion

#region Constructors

            /// <summary>
            /// The empty static constructor is still meaningful in C#: its presence removes
            /// beforefieldinit, so static fields are initialized when the type is first used and
            /// not earlier.
            /// </summary>
            static ReferenceTableRecordsDataCell()
            {
            }

            /// <summary>
            /// Hands the data row on as IParent of this cell type, so the call ends in the
            /// constructor below and gets the same locking and OnAfterInit.
            /// </summary>
            public ReferenceTableRecordsDataCell(WebWidgets.ReferenceTableRecordsDataRow parent)
            : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceTableRecordsDataCell>)parent)
            {
            }

            /// <summary>
            /// OnAfterInit runs inside the write lock, so no other thread sees the new cell
            /// half-initialized. The finally block releases the lock even when initialization
            /// throws.
            /// </summary>
            public ReferenceTableRecordsDataCell(ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceTableRecordsDataCell> parent)
            : base(parent.AsAbstractObject)
            {
                // The lock is taken before the try block, so if taking it throws, the finally
                // block does not try to release a lock that was never held.
                EnterWriteLock();
                try
                {
                    // OnAfterInit runs after the base constructor has attached the parent, so it
                    // sees the cell already placed under its row.
                    this.OnAfterInit();
                }
                finally
                {
                    // Releasing here is matched one to one with the EnterWriteLock above.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the cell from its key alone: there is no parent, and OnAfterInit is not
            /// called.
            /// </summary>
            private ReferenceTableRecordsDataCell(ObjectKey key)
            : base(key)
            {
            }

            /// <summary>
            /// Like the public parent constructor, but it keeps the given object key instead of
            /// making a new identity.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceTableRecordsDataCell(ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceTableRecordsDataCell> parent, ObjectKey key)
            : base(parent.AsAbstractObject, key)
            {
                // Same lock and initialization order as the public parent constructor; only the
                // kept key is different.
                EnterWriteLock();
                try
                {
                    // OnAfterInit runs after the base constructor has stored the given key, so
                    // initialization sees the final identity.
                    this.OnAfterInit();
                }
                finally
                {
                    // Released in finally so that a throw from OnAfterInit does not leave the
                    // write lock held.
                    ExitWriteLock();
                }
            }

#region Undo
            /// <summary>
            /// Rebuilds a cell from undo data; OnAfterInit does not run here.
            /// </summary>
            public ReferenceTableRecordsDataCell(IUndoDeserializer reader)
            : base(reader)
            {
            }
#endregion

#endregion
#region Scope
            /// <summary>
            /// A new entry is made on each call; it joins the given parent entry and context to
            /// this cell, and it reads the cell live rather than copying its values.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                // The entry class is private, so callers only ever see it as a ScopeEntry or
                // through the interfaces it implements.
                return new ReferenceTableRecordsDataCellScopeEntry(parent, context, this);
            }

#pragma warning restore 219
#pragma warning disable 219
            /// <summary>
            /// Overrides the cache factory so that this cell's top-level scope entries cache is the
            /// cell-specific type.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // The cache is tied to this cell as its owner, which it passes on to the base cell
                // scope cache.
                return new ReferenceTableRecordsDataCellScopeCache(this);
            }

#pragma warning restore 219
#endregion
#region
        /// <summary>
        /// The debugger attribute has the same stepping effect as on the model visitor hooks.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(WidgetVisitor visitor)
        {
            // The cell is cast to the interface so the widget visitor's ITableRecordsDataCell
            // overload is chosen.
            visitor.Visit((ITableRecordsDataCell)this);
        }
        /// <summary>
        /// Same pattern as Accept: the interface cast chooses the ITableRecordsDataCell hook on the
        /// recursive widget visitor.
        /// </summary>
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
        {
            // The scope entry also implements ITableRecordsDataCell, so widget visitors written
            // against the interface can handle both the cell and its entry.
            return visitor.OnEnter((ITableRecordsDataCell)this);
        }

        /// <summary>
        /// Exit hook that pairs with the enter hook above for the same interface overload.
        /// </summary>
        protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
        {
            // The cast gives the same overload choice as in the enter hook, so enter and exit
            // reach matching handlers.
            visitor.OnExit((ITableRecordsDataCell)this);
        }
#endregion

#region Implementation of IHtmlElementWidget
        /// <summary>
        /// The tag is a constant, so every data cell renders as td whatever its properties are; the
        /// scope entry reports it by reading this property.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public override string HtmlTag  { [System.Diagnostics.DebuggerNonUserCode] get { return "td"; } }

#region DragDrop	

#endregion
#endregion

#endregion

            #region Properties
            #region ICopyPasteable

            #endregion
            #endregion
#region ICSSClassDefiner
            /// <summary>
            /// The cell and its scope entry return the same static descriptor, so a style edit made
            /// through either of them targets the same property.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
            {
               // The descriptor is the one declared on AbstractReferenceCell, not one owned by
               // this class.
               return AbstractReferenceCell.StylePropertyDescriptor;
            }
#endregion
#region ITableRecordsDataCell

            /// <summary>
            /// Width is returned as the string stored on the cell, with no parsing or default.
            /// </summary>
            public override string GetWidth()
            {
                // Reads the Width property on each call, so the current value is always returned.
                return Width;
            }
#endregion
            /// <summary>
            /// Scope cache for this cell; all of its behavior comes from the base cell scope cache.
            /// </summary>
            private sealed partial class ReferenceTableRecordsDataCellScopeCache : WebWidgets.AbstractReferenceTableRecordsCell.AbstractReferenceTableRecordsCellScopeCache
            {
                /// <summary>
                /// The owner is only handed to the base cache; this class adds no state or
                /// behavior.
                /// </summary>
                public ReferenceTableRecordsDataCellScopeCache(WebWidgets.ReferenceTableRecordsDataCell owner)
                    : base(owner)

                {

                }
            }

            /// <summary>
            /// Scope entry that presents the cell in scope lookups. It implements
            /// ITableRecordsDataCell so scope users can read its width and style.
            /// </summary>
            private sealed partial class ReferenceTableRecordsDataCellScopeEntry : WebWidgets.AbstractReferenceTableRecordsCell.AbstractReferenceTableRecordsCellScopeEntry, ITableRecordsDataCell
            {
                /// <summary>
                /// The cell given here becomes the entry's Owner, which every forwarding member
                /// below reads.
                /// </summary>
                public ReferenceTableRecordsDataCellScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebWidgets.ReferenceTableRecordsDataCell element)
                    : base(parent, context, element)
                {
                }
#region ICSSClassDefiner
            /// <summary>
            /// Gives the same answer as the cell's GetStyleProperty, so style handling behaves the
            /// same through the entry.
            /// </summary>
            public ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
            {
                // Returns the shared static descriptor rather than asking Owner for it.
                return AbstractReferenceCell.StylePropertyDescriptor;
            }
#endregion
#region ITableRecordsDataCell

            /// <summary>
            /// Reads Owner.Width each time, so the entry reports the cell's current width rather
            /// than a value taken when the entry was built.
            /// </summary>
            public string GetWidth()
            {
                // The cast assumes Owner is always the ReferenceTableRecordsDataCell that was
                // passed to the constructor.
                return Owner.Width;
            }

            // The rest of the widget interface is handed on to the cell this entry stands for.
            string IAbstractTableRecordsCell.Width => Owner.Width;
            /// <summary>
            /// Casting Owner to each interface calls the cell's own implementation of that member,
            /// whether the cell declares it publicly or explicitly.
            /// </summary>
            int? IAbstractCellWithColumnSpan.ColumnSpan => ((IAbstractCellWithColumnSpan)Owner).ColumnSpan;
            /// <summary>
            /// Height and the members below are read from the cell on every access; the entry
            /// caches nothing.
            /// </summary>
            string IAbstractCell.Height => ((IAbstractCell)Owner).Height;
            /// <summary>
            /// Passes through the implementation-side VerticalAlignment unchanged, unlike the
            /// signature member on the cell, which casts to another enumeration.
            /// </summary>
            global::BridaNia.Model.Implementation.Enumerations.VerticalAlignment IAbstractCell.VerticalAlignment => ((IAbstractCell)Owner).VerticalAlignment;
            string IAbstractCell.Style => ((IAbstractCell)Owner).Style;
            /// <summary>
            /// The int forms of the spans are forwarded as the cell computes them; the entry does
            /// not derive them from ColumnSpan.
            /// </summary>
            int IAbstractCell.ColumnSpanIntValue => ((IAbstractCell)Owner).ColumnSpanIntValue;
            int IAbstractCell.RowSpanIntValue => ((IAbstractCell)Owner).RowSpanIntValue;
            /// <summary>
            /// The setter writes to the cell, so assigning Style through the entry changes the
            /// model cell itself, not a copy kept in the entry.
            /// </summary>
            string ILegacyWidgetWithFormatting.Style { get => ((ILegacyWidgetWithFormatting)Owner).Style; set => ((ILegacyWidgetWithFormatting)Owner).Style = value; }
            /// <summary>
            /// The three preview generation counters are the cell's own, so readers of the entry
            /// and of the cell see the same numbers.
            /// </summary>
            long IContentObject.SelfPreviewGeneration => ((IContentObject)Owner).SelfPreviewGeneration;
            long IContentObject.ChildrenPreviewGeneration => ((IContentObject)Owner).ChildrenPreviewGeneration;
            long IContentObject.ChildCollectionsPreviewGeneration => ((IContentObject)Owner).ChildCollectionsPreviewGeneration;
            /// <summary>
            /// Increasing through the entry increases the cell's counters, so a preview
            /// invalidation made from scope code reaches the model cell.
            /// </summary>
            void IContentObject.IncreasePreviewGeneration(ContentObjectChangeType changeType) => ((IContentObject)Owner).IncreasePreviewGeneration(changeType);
            bool IContentObject.InnerIncreasePreviewGeneration(ContentObjectChangeType changeType) => ((IContentObject)Owner).InnerIncreasePreviewGeneration(changeType);
            /// <summary>
            /// Returns the cell's constant td tag.
            /// </summary>
            string IHtmlElement.HtmlTag => ((IHtmlElement)Owner).HtmlTag;
            string[] IHtmlElement.CssClasses => ((IHtmlElement)Owner).CssClasses;
            /// <summary>
            /// The CSS members fill the caller's dictionary from the cell's properties; the entry
            /// adds nothing of its own.
            /// </summary>
            void IHtmlElementWidget.GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) => ((IHtmlElementWidget)Owner).GetCssPropertiesFromWidgetProperties(dictionary);
            void IHtmlElementWidget.GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) => ((IHtmlElementWidget)Owner).GetInheritedCssPropertiesFromWidgetProperties(dictionary);
            /// <summary>
            /// Import through the entry targets the cell's object and collections, so imported
            /// items land in the model cell.
            /// </summary>
            AbstractObject IImportTarget.Object => ((IImportTarget)Owner).Object;
            IEnumerable<CollectionMetadata> IImportTarget.Collections => ((IImportTarget)Owner).Collections;
            /// <summary>
            /// The plugin view of the entry has the cell's key and parent, so plugins cannot tell
            /// the entry from the cell by identity.
            /// </summary>
            string global::ServiceStudio.PluginAPI.Model.IModelObject.Key => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).Key;
            global::ServiceStudio.PluginAPI.Model.IModelObject global::ServiceStudio.PluginAPI.Model.IModelObject.GetParent() => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).GetParent();
            global::ServiceStudio.PluginAPI.Model.IEspace global::ServiceStudio.PluginAPI.Model.IModelObject.GetOwnerEspace() => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).GetOwnerEspace();
            /// <summary>
            /// Validation is forced on the cell, because the entry has no validation state of its
            /// own.
            /// </summary>
            void global::ServiceStudio.PluginAPI.Model.IModelObject.ForceValidate() => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).ForceValidate();
            bool global::ServiceStudio.PluginAPI.Model.IModelObject.IsInside<T>() => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).IsInside<T>();
            bool global::ServiceStudio.PluginAPI.Model.IModelObject.IsOrIsInside<T>() => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).IsOrIsInside<T>();
            bool global::ServiceStudio.PluginAPI.Model.IModelObject.IsOrIsInsideObjectWithDescriptor<T>() => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).IsOrIsInsideObjectWithDescriptor<T>();
            bool global::ServiceStudio.PluginAPI.Model.IModelObject.IsInsideObjectWithDescriptor<T>() => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).IsInsideObjectWithDescriptor<T>();
            /// <summary>
            /// Property reads and writes by name go to the cell; a value set here changes the
            /// model.
            /// </summary>
            object global::ServiceStudio.PluginAPI.Model.IModelObject.GetPropertyValue(string propertyName) => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).GetPropertyValue(propertyName);
            void global::ServiceStudio.PluginAPI.Model.IModelObject.SetPropertyValue(string propertyName, object value) => ((global::ServiceStudio.PluginAPI.Model.IModelObject)Owner).SetPropertyValue(propertyName, value);
            /// <summary>
            /// The IObject members return the cell and its parent, so code that unwraps the entry
            /// reaches the real model object.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObject.IsValidForToolbar() => ((ServiceStudio.Model.Interfaces.IObject)Owner).IsValidForToolbar();
            /// <summary>
            /// AsAbstractObject is the usual way to get from the entry back to the model cell.
            /// </summary>
            AbstractObject ServiceStudio.Model.Interfaces.IObject.AsAbstractObject => ((ServiceStudio.Model.Interfaces.IObject)Owner).AsAbstractObject;
            AbstractObject ServiceStudio.Model.Interfaces.IObject.GetParent() => ((ServiceStudio.Model.Interfaces.IObject)Owner).GetParent();
            /// <summary>
            /// The signature members report the cell's children, digest, keys and validity.
            /// </summary>
            IEnumerable<global::BridaNia.Model.IObjectSignature> global::BridaNia.Model.IObjectSignature.Children => ((global::BridaNia.Model.IObjectSignature)Owner).Children;
            /// <summary>
            /// Delete removes the cell itself, not just the scope entry.
            /// </summary>
            void global::BridaNia.Model.IObjectSignature.Delete() => ((global::BridaNia.Model.IObjectSignature)Owner).Delete();
            string global::BridaNia.Model.IObjectSignature.Digest => ((global::BridaNia.Model.IObjectSignature)Owner).Digest;
            IEnumerable<T> global::BridaNia.Model.IObjectSignature.GetAllDescendantsOfType<T>() => ((global::BridaNia.Model.IObjectSignature)Owner).GetAllDescendantsOfType<T>();
            global::BridaNia.Model.IESpace global::BridaNia.Model.IObjectSignature.GetESpace() => ((global::BridaNia.Model.IObjectSignature)Owner).GetESpace();
            Type global::BridaNia.Model.IObjectSignature.GetInterface() => ((global::BridaNia.Model.IObjectSignature)Owner).GetInterface();
            /// <summary>
            /// The flag is passed on unchanged, so the cell alone decides whether descendants'
            /// messages are included.
            /// </summary>
            IEnumerable<global::BridaNia.Model.IValidationMessage> global::BridaNia.Model.IObjectSignature.GetValidationMessages(bool includeMessagesFromDescendants) => ((global::BridaNia.Model.IObjectSignature)Owner).GetValidationMessages(includeMessagesFromDescendants);
            global::BridaNia.Model.IGlobalKey global::BridaNia.Model.IObjectSignature.GlobalKey => ((global::BridaNia.Model.IObjectSignature)Owner).GlobalKey;
            bool global::BridaNia.Model.IObjectSignature.IsValid => ((global::BridaNia.Model.IObjectSignature)Owner).IsValid;
            global::BridaNia.Model.IKey global::BridaNia.Model.IObjectSignature.ObjectKey => ((global::BridaNia.Model.IObjectSignature)Owner).ObjectKey;
            /// <summary>
            /// WasDeleted reflects the cell, so after a deletion an entry still held somewhere
            /// reports the cell as deleted.
            /// </summary>
            bool global::BridaNia.Model.IObjectSignature.WasDeleted => ((global::BridaNia.Model.IObjectSignature)Owner).WasDeleted;
            global::BridaNia.Model.IObjectSignature global::BridaNia.Model.IObjectSignature.Parent => ((global::BridaNia.Model.IObjectSignature)Owner).Parent;
            /// <summary>
            /// Extended properties and their metadata come from the cell, so the collection is the
            /// same one ChildCollections lists.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties => ((IObjectWithExtendedProperties)Owner).ExtendedProperties;
            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ((IObjectWithExtendedProperties)Owner).ExtendedPropertiesCollectionMetadata;
            IEnumerable<string> IObjectWithExtendedProperties.GetBasicExtendedPropertiesPredefinedValues() => ((IObjectWithExtendedProperties)Owner).GetBasicExtendedPropertiesPredefinedValues();
            /// <summary>
            /// The identifier is the cell's, so lookups by Id find the model cell.
            /// </summary>
            IObjectIdentifier IObjectWithIdentifier.Id => ((IObjectWithIdentifier)Owner).Id;
            /// <summary>
            /// Widgets created through the entry are created on the cell and become its children.
            /// </summary>
            global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(global::ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) => ((global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets)Owner).CreateWidget(customObjectDescriptor);
            WidgetType global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>() => ((global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets)Owner).CreateWidget<WidgetType>();
            IEnumerable<global::ServiceStudio.PluginAPI.Model.UI.IWidget> global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets => ((global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets)Owner).Widgets;
            /// <summary>
            /// Index lookups use the cell's child order.
            /// </summary>
            global::ServiceStudio.PluginAPI.Model.UI.IWidget global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index) => ((global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets)Owner).GetChildAtIndex(index);
            /// <summary>
            /// Serializing the entry writes the cell's data.
            /// </summary>
            void ISSSerializable.Serialize(IBinarySerializer writer) => ((ISSSerializable)Owner).Serialize(writer);
            /// <summary>
            /// Both the getter and the setter of New act on the cell's tracking flag.
            /// </summary>
            bool ITrackableObject.New { get => ((ITrackableObject)Owner).New; set => ((ITrackableObject)Owner).New = value; }
            /// <summary>
            /// Owner here is IWidget.Owner of the cell, which is not the entry's own Owner
            /// property.
            /// </summary>
            IWidgetOwner IWidget.Owner => ((IWidget)Owner).Owner;
            bool IWidget.BehavesAs<T>() => ((IWidget)Owner).BehavesAs<T>();
            /// <summary>
            /// AsAbstractWidget returns the cell, so casts to AbstractWidget work on the model
            /// object.
            /// </summary>
            ServiceStudio.Model.AbstractWidget IWidget.AsAbstractWidget => ((IWidget)Owner).AsAbstractWidget;
            string IWidget.CustomStyle => ((IWidget)Owner).CustomStyle;
            /// <summary>
            /// Loading through the entry changes the cell's properties and children in place.
            /// </summary>
            void IXmlSerializable.LoadPropertyAttributes(IObjectAttributeReader loader) => ((IXmlSerializable)Owner).LoadPropertyAttributes(loader);
            void IXmlSerializable.LoadPropertyElements(IObjectAttributeReader loader) => ((IXmlSerializable)Owner).LoadPropertyElements(loader);
            void IXmlSerializable.LoadChildren(IXmlDeserializer loader) => ((IXmlSerializable)Owner).LoadChildren(loader);
            /// <summary>
            /// Saving through the entry writes the cell's properties and children.
            /// </summary>
            void IXmlSerializable.SavePropertyAttributes(IXmlSerializer saver) => ((IXmlSerializable)Owner).SavePropertyAttributes(saver);
            void IXmlSerializable.SavePropertyElements(IXmlSerializer saver) => ((IXmlSerializable)Owner).SavePropertyElements(saver);
            void IXmlSerializable.SaveChildren(IXmlSerializer saver) => ((IXmlSerializable)Owner).SaveChildren(saver);
            /// <summary>
            /// The tag name is the cell's, so saved output looks the same whether it was written
            /// through the entry or the cell.
            /// </summary>
            string IXmlSerializable.TagName => ((IXmlSerializable)Owner).TagName;
#endregion
            }

        }
    }
}
