/*
 * Defines two widget classes of the web model. EditRecordRow is a table row whose cells are
 * EditRecordCell objects. Its property descriptors are built lazily into static lists that every
 * instance shares. It also provides scope entries, visitor exit dispatch and cell creation, and it
 * reports cell collection changes as widget collection updates. EmailContainer implements the
 * BridaNia widget interfaces explicitly by forwarding to its own members for metadata, text
 * resources and translations. It also dispatches visitors and maps a requested child type to the
 * collections that may hold instances of that type.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
  public static partial class WebWidgets
  {
    public sealed partial class EditRecordRow: AbstractSingleRecordRow, IEditRecordRow
    {
      /// <summary>
      /// Static, so one list serves every EditRecordRow. It is filled on the first read of
      /// SpecificPropertyCollection and is reused afterwards.
      /// </summary>
      private static List<IPropertyDescriptor> specificProperties;
      /// <summary>
      /// Holds the Name and Style descriptors. It is filled inside the lock in PropertyCollection
      /// and is copied into propertyCollection there.
      /// </summary>
      private static List<IPropertyDescriptor> inheritedProperties;
      /// <summary>
      /// The combined list, cached once. It holds the inherited descriptors, then the specific
      /// ones, after CustomizePropertiesOrder has been applied. Later changes to the other two
      /// lists are not seen here once it exists.
      /// </summary>
      private static List<IPropertyDescriptor> propertyCollection;
      /// <summary>
      /// The cast to IEditRecordRow makes the compiler choose the visitor's OnExit overload for
      /// that interface rather than one for a base type.
      /// </summary>
      protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
      {
        visitor.OnExit((IEditRecordRow)this);
      }

      /// <summary>
      /// The base handling runs first for every collection. Only a change to the cells collection
      /// additionally raises OnWidgetCollectionUpdated with the same reason. Changes to other
      /// collections get the base handling alone.
      /// </summary>
      protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
      {
        base.InnerOnAfterCollectionUpdate(collection, reason);
        if (collection == CellsCollectionMetadata)
        {
          this.OnWidgetCollectionUpdated(reason);
        }
      }
      /// <summary>
      /// The context and propertyInEdition arguments are ignored. A row is left out of scope
      /// exactly when StringUtils.IsEmpty reports its Name as empty, so only a named row is offered
      /// in scope.
      /// </summary>
      protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
      {
        return StringUtils.IsEmpty(this.Name);
      }
      /// <summary>
      /// Wraps this row, together with the given parent entry and context, in a new
      /// EditRecordRowScopeEntry on each call.
      /// </summary>
      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
      {
        return new EditRecordRowScopeEntry(parent, context, this);
      }
      /// <summary>
      /// Supplies the row-specific cache that the base class uses for the row's top-level scope
      /// entries.
      /// </summary>
      protected override ScopeCache CreateTopLevelScopeEntriesCache()
      {
        return new EditRecordRowScopeCache(this);
      }
      /// <summary>
      /// Returns a single descriptor that exposes the Cells collection through its
      /// CellsCollectionMetadata index under the label "Cells". PropertyCollection appends this
      /// list after the inherited descriptors.
      /// </summary>
      protected override List<IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          if (specificProperties == null)
          {
            specificProperties = new List<IPropertyDescriptor>
            {
              new ChildrenWrapperPropertyDescriptor(CellsCollectionMetadata.Index, "Cells")
            };
          }
          return specificProperties;
        }
      }
      protected override List<IPropertyDescriptor> PropertyCollection
      {
        get
        {
          // Locking on the type object serializes the first-time building of inheritedProperties
          // and propertyCollection across all instances and threads. Any later read just returns
          // the cached list while holding the lock.
          lock(typeof(EditRecordRow))
          {
            if (inheritedProperties == null)
            {
              inheritedProperties = new List<IPropertyDescriptor>
              {
                NamePropertyDescriptor,
                StylePropertyDescriptor
              };
            }
            // inheritedProperties must already be set before this point, because its entries are
            // copied in first. For example, the combined list holds Name, Style and Cells, in that
            // order, before it is reordered.
            if(propertyCollection == null)
            {
              propertyCollection = new List<IPropertyDescriptor>();
              propertyCollection.AddRange(inheritedProperties);
              // Reading SpecificPropertyCollection here also fills specificProperties if it is
              // still null, so it is never read unset.
              propertyCollection.AddRange(SpecificPropertyCollection);
              // The combined list goes through CustomizePropertiesOrder before it is cached, so
              // every later caller gets the customized order without the call being repeated.
              CustomizePropertiesOrder(propertyCollection);
            }
            return propertyCollection;
          }
        }
      }
      /// <summary>
      /// Returns the same StylePropertyDescriptor that PropertyCollection lists, so the style
      /// property and the property grid refer to one descriptor.
      /// </summary>
      public override PropertyDescriptor GetStyleProperty()
      {
        return StylePropertyDescriptor;
      }
      /// <summary>
      /// Returns Parent directly as the parent table, with no lookup up the tree.
      /// </summary>
      public override AbstractTable GetParentTable()
      {
        return Parent;
      }
      /// <summary>
      /// Computed from Parent.Rows on every read rather than stored, so it follows any reordering
      /// or removal of rows.
      /// </summary>
      public override int IndexInTableRowsCollection
      {
        get
        {
          return Parent.Rows.IndexOf(this);
        }
      }
      /// <summary>
      /// Builds an EditRecordCell with this row as its first argument and null as its second, and
      /// returns it typed as the abstract cell.
      /// </summary>
      public override AbstractCell AddCell()
      {
        return new EditRecordCell(this, null);
      }
      /// <summary>
      /// The Cast is lazy, so every enumeration reflects the current contents of Cells.
      /// </summary>
      public override IEnumerable<AbstractCell> AllCells
      {
        get
        {
          return this.Cells.Cast<AbstractCell>();
        }
      }
      /// <summary>
      /// These three helpers return the Metadata, Cells and ExtendedProperties collections typed as
      /// plain sequences.
      /// </summary>
      private IEnumerable<AbstractMetadata> GetMetadata()
      {
        return this.Metadata;
      }
      private IEnumerable<EditRecordCell> GetCells()
      {
        return this.Cells;
      }
      private IEnumerable<ExtendedProperty> GetExtendedProperties()
      {
        return this.ExtendedProperties;
      }
    }
    public sealed partial class EmailContainer: AbstractContainer, IEmailContainer
    {
      /// <summary>
      /// A new wrapper is built on each read. It takes a lambda rather than the list itself, so it
      /// reads the current Metadata whenever it is used. The identity selector presents each
      /// AbstractMetadata as an IMetadata.
      /// </summary>
      BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
      {
        get
        {
          return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, (c) => c);
        }
      }
      /// <summary>
      /// Delegates to ModelFactory.Create with this container as the owner, null as the second
      /// argument, and the given name and managedBy values.
      /// </summary>
      T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
      {
        return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
      }
      IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
      {
        get
        {
          // The null-conditional yields null when TextResources is null, and also when its
          // Resources is null. The next line replaces null with an empty sequence, so callers of
          // this interface member never receive null.
          IEnumerable<BridaNia.Model.ITextResource> a = this.TextResources?.Resources;
          return a ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
        }
      }
      void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
      {
        // The BridaNia Culture enumeration is converted with ToCultureInfo before the call goes to
        // the container's own CreateOrUpdateTranslation.
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }
      void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
      {
        // Forwards the identifier and behavior unchanged to CreateOrUpdateTranslationBehavior.
        CreateOrUpdateTranslationBehavior(id, behavior);
      }
      /// <summary>
      /// Returns the shared Instance of the generic kind for this container's Kind type rather than
      /// creating a kind per object.
      /// </summary>
      public sealed override AbstractContainerKind AbstractContainerKind
      {
        get
        {
          return AbstractContainerKind<Kind>.Instance;
        }
      }
      /// <summary>
      /// The Accept and OnEnter/OnExit overrides pass this concrete type to the visitor, which
      /// selects its EmailContainer overloads. DebuggerNonUserCode makes the debugger treat these
      /// methods as non-user code.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override void Accept(Visitor visitor) => visitor.Visit(this);
      [System.Diagnostics.DebuggerNonUserCode]
      protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
      [System.Diagnostics.DebuggerNonUserCode]
      protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
      /// <summary>
      /// This is an iterator, so none of the body runs until the result is enumerated, including
      /// the final check. Type matching uses exact equality, not assignability: a subclass or
      /// interface that is not listed gets no collections, even when its base type is listed. Most
      /// listed types map only to ChildWidgetsCollectionMetadata.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
      {
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.CustomEventHandler))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.CustomProperty))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        // For ExtendedProperty the ExtendedProperties collection is yielded before ChildWidgets. A
        // caller that stops at the first collection therefore looks at the extended properties
        // first.
        if (typeof(Type) == typeof(ServiceStudio.Model.ExtendedProperty))
        {
          yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        // This is the only branch that includes the non-reference widget metadata collection, and
        // it yields all three collections: metadata, then extended properties, then child widgets.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        // Yields the same two collections as the ExtendedProperty branch, but child widgets come
        // first here.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        // Yields child widgets and then extended properties, in the same order as the JavaScript
        // branch above.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        // Yields the same two collections, in the same child-widgets-first order as the two
        // branches above.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        // The model's IWidget interface is matched here by its exact type, separately from the
        // concrete widget classes listed below.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.ReferenceParameterArgument))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgetEvents.OnNotify))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        // The table and record-widget types below all map only to the child widgets collection,
        // like most of the branches above.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSubmitWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Button))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ComboBox))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Container))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.CustomWidget))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.EditRecord))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Image))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InlineExpression))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Input))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InputFilename))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Link))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListBox))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListRecords))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Placeholder))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ShowRecord))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.TableRecords))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.WebBlockInstance))
        {
          yield return AbstractContainer.ChildWidgetsCollectionMetadata;
          yield break;
        }
        // Reached only when no branch matched. The sequence then yields nothing, and the requested
        // type is passed to CheckIfTypeIsInTypesForESpaceElementSelector once enumeration reaches
        // this point.
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
    }
  }
}
