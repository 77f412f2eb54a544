/*
 * Adds two partial class pieces to the static Nodes class. AbstractWebInteractiveContentNode
 * builds one property descriptor list under a type lock and shares it across instances, and it
 * exposes preparation and screen actions through explicit interface members. AdvancedQuery maps
 * the ISQLNode and IFlowNode API interfaces onto its own fields. Its SQL and child collection
 * setters record an undo change before each assignment. It also answers type-based questions about
 * which of its child collections may hold a given kind, and merges the order of its parameters and
 * outputs with a matched foreign query.
 */
#nullable disable
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Linq;
using IFlowNode = BridaNia.Model.IFlowNode;
using BridaNia.Model.Concurrency;
using PluginAPI = ServiceStudio.PluginAPI;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using static ServiceStudio.Model.Variables;
namespace ServiceStudio.Model
{
public static partial class Nodes
{
#region Classes
public abstract partial class AbstractWebInteractiveContentNode : AbstractWebContentNode, INodeWithScreenActions, IObjectWithPreparation
{
    /// <summary>
    /// Both static lists are shared by every instance and every subclass, and they are built only
    /// while the lock below is held.
    /// </summary>
    private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
    private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
override protected List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
{
get
{
// Holding one lock while both lists are built stops two threads from each building and publishing
// a different propertyCollection.
lock(typeof(AbstractWebInteractiveContentNode))
{
if(inheritedProperties == null)
inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>() {
AbstractContentNode.NamePropertyDescriptor
};
// Built on the first get only: the inherited descriptors come first, then
// SpecificPropertyCollection, then CustomizePropertiesOrder reorders the list in place. Every
// later get, from any instance, returns this same list object.
if(propertyCollection == null)
{
propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
propertyCollection.AddRange(inheritedProperties);
propertyCollection.AddRange(SpecificPropertyCollection);
CustomizePropertiesOrder(propertyCollection);
}
return propertyCollection;
}
}
}
IPreparationFlow IObjectWithPreparation.Preparation => Preparation;
/// <summary>
/// The created WebPreparation is not stored or returned here; only what its constructor does with
/// this node remains.
/// </summary>
void IObjectWithPreparation.CreatePreparation() => new Flows.WebPreparation(this);
IEnumerable<Flows.AbstractScreenActionFlow> INodeWithScreenActions.ScreenActions => ScreenActions.Cast<Flows.AbstractScreenActionFlow>();
/// <summary>
/// The cast throws InvalidCastException when the given IType is not an AbstractSerializableType.
/// </summary>
public override PluginAPI.Model.IInputParameter CreateInputParameter(string name, PluginAPI.Model.IType type, bool isMandatory)
=> new SerializableInputParameter(this, name) { Type = (AbstractSerializableType)type, IsMandatory = isMandatory};
private IEnumerable<AbstractMetadata> GetMetadata() => Metadata;
/// <summary>
/// MustBeSet runs on the current value before it is nulled, so clearing an unset JavaScript still
/// passes through that check.
/// </summary>
private void ClearJavaScript()
{
DebugExtensions.MustBeSet(JavaScript);
JavaScript = null;
}
private void ClearPreparation()
{
DebugExtensions.MustBeSet(Preparation);
Preparation = null;
}
}
#endregion
#region AdvancedQuery
public sealed partial class AdvancedQuery : AbstractQuery, IActionNode, ISQLNode
{
    /// <summary>
    /// The SQL expression starts null, so ISQLNode.Statement returns null until one is set. The
    /// child collections below start as empty sequences, not null.
    /// </summary>
    private SQLExpressions.AbstractSQLExpression _sql;
    private ISSSequence<AdvancedQueryParameter> _queryParameters = Collections.EmptySequence<AdvancedQueryParameter>();
    private ISSSequence<AdvancedQueryRecord> _outputStructure = Collections.EmptySequence<AdvancedQueryRecord>();
    private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
    /// <summary>
    /// Per-instance cache for Properties, filled on its first read.
    /// </summary>
    private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
#region Properties
/// <summary>
/// The wrapper gets a getter lambda rather than the sequence itself, and the c =&gt; c conversion
/// passes each AbstractMetadata through as IMetadata.
/// </summary>
ISequence<IMetadata> IFlowNode.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
/// <summary>
/// With no TextResources object, callers get an empty sequence instead of null.
/// </summary>
IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
T IFlowNode.CreateMetadata<T>(string name, string managedBy)
=> ModelFactory.Create<T>(this, null, name, managedBy);
void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value)
=> CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior)
=> CreateOrUpdateTranslationBehavior(id, behavior);
IEnumerable<IActionConnector> IActionNode.Connectors => Links.OfV1Type<IActionConnector>();
IEnumerable<IActionConnector> IActionNode.IncomingConnectors => InLinks.OfV1Type<IActionConnector>();
int? ISQLNode.CacheInMinutes { get { return Cache; } set { Cache = value;} }
string ISQLNode.CreatedBy { get { return CreatedBy; } set { CreatedBy = value; } }
string ISQLNode.Description { get { return Description; } set { Description = value; } }
string ISQLNode.LastMergedBy { get { return LastMergedBy; } set { LastMergedBy = value; } }
DateTime ISQLNode.LastMergedDate { get { return LastMergedDate; } set { LastMergedDate = value; } }
string ISQLNode.LastModifiedBy { get { return LastModifiedBy; } set { LastModifiedBy = value; } }
DateTime ISQLNode.LastModifiedDate { get { return LastModifiedDate; } set { LastModifiedDate = value; } }
IExpression ISQLNode.MaxRecords => MaxRecords;
void ISQLNode.SetMaxRecords(string value)
=> SetMaxRecords(value);
/// <summary>
/// Writes go through SetName instead of assigning the name directly.
/// </summary>
string ISQLNode.Name { get { return Name; } set { SetName(value); } }
IActionNode ISQLNode.Target
{
// The cast throws when the current Sequence link target is not an IActionNode.
get => (IActionNode)GetTarget<Links.Sequence>();
// The factory builds a Sequence link from this node to the new target, which must be an
// AbstractNode or the cast throws.
set => SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value));
}
int? ISQLNode.Timeout { get { return Timeout; } set { Timeout = value; } }
IEnumerable<IArgument> ISQLNode.Arguments => Arguments.OfType<IArgument>();
ISequence<ISQLInputParameter> ISQLNode.InputParameters
=> new SequenceOfModelObjects<ISQLInputParameter, AdvancedQueryParameter>(() => QueryParameters, c => c);
ISequence<ISQLOutput> ISQLNode.Outputs
=> new SequenceOfModelObjects<ISQLOutput, AdvancedQueryRecord>(() => OutputStructure, c => c);
ISQLInputParameter ISQLNode.CreateInputParameter(string name, IKey key)
=> new AdvancedQueryParameter(this, ToObjectKey(key), name);
/// <summary>
/// Reading returns null when no SQL expression exists; writing hands the text to the string
/// overload of SetSQL.
/// </summary>
string ISQLNode.Statement { get { return SQL?.GetText(); } set { SetSQL(value); } }
IListType ISQLNode.Type => (IListType)Type;
/// <summary>
/// The record or structure must be an AbstractNamedRecord, or the cast throws.
/// </summary>
ISQLOutput ISQLNode.CreateOutput(IRecordTypeSignature entityOrStructure, string name)
=> new AdvancedQueryRecord(this, name, (AbstractNamedRecord)entityOrStructure);
public sealed override AbstractQueryKind AbstractQueryKind { get { return AbstractQueryKind<Kind>.Instance; } }
/// <summary>
/// Nothing happens when the new value equals the current one by the != operator, so no undo step or
/// update event is produced.
/// </summary>
private void SetSQL(ServiceStudio.SQLExpressions.AbstractSQLExpression value, SetReason reason)
{
if(this._sql != value)
{
EnterWriteLock();
try
{
// The undo change is recorded before the field is overwritten, so the getter still reads the old
// expression at this point.
ServiceStudio.Undo.Operations.CreateChangeField( this, _sqlGetter, _sqlSetter, ServiceStudio.Model.Nodes.AdvancedQuery.SQLPropertyDescriptor.PropertyCSharpType );
this._sql = value;
// Listeners are notified while the write lock is still held. The finally block releases the lock
// even if this notification throws.
OnPropertyUpdate(ServiceStudio.Model.Nodes.AdvancedQuery.SQLPropertyMetadata);
}
finally
{
ExitWriteLock();
}
}
}
#endregion
#region Methods
/// <summary>
/// These three members dispatch to the visitor overloads for AdvancedQuery, so visitors see the
/// concrete type.
/// </summary>
[System.Diagnostics.DebuggerNonUserCode()]
public sealed override void Accept(Visitor visitor)
{
visitor.Visit(this);
}
[System.Diagnostics.DebuggerNonUserCode()]
protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
{
return visitor.OnEnter(this);
}
[System.Diagnostics.DebuggerNonUserCode()]
protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
{
visitor.OnExit(this);
}
#endregion
#region Properties
#region Generated Properties
override public IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
{
get
{
if( this.properties == null )
this.properties = base.Properties.Concat( new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { SQLPropertyDescriptor } ).ToArray();
return this.properties;
}
}
override public ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
{
// Checks the SQL property by name first; every other name goes to the base lookup.
if( name == SQLPropertyDescriptor.Name ) return SQLPropertyDescriptor;
return base.GetPropertyByName(name);
}
#endregion
#region Validation
override protected void ValidateProperties(Action<VerifyMessage> addMessage)
{
// Base property messages are added before the SQL property's own validation messages.
base.ValidateProperties(addMessage);
SQLPropertyDescriptor.Validate(this, addMessage);
}
#endregion
#region Children getters
/// <summary>
/// This is an iterator, so nothing runs until the result is enumerated. Each check compares types
/// exactly, not by assignability, and the first match yields its collections and stops. For
/// example, Type = IObjectWithMetadata yields Links, QueryParameters, OutputStructure and Arguments
/// in that order. A type that matches none yields nothing and is passed to
/// CheckIfTypeIsInTypesForESpaceElementSelector.
/// </summary>
[System.Diagnostics.DebuggerNonUserCode()]
public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
{
if( typeof(Type) == typeof( AbstractQueryRecord ) )
{
yield return OutputStructureCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( AbstractVariable ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( Argument ) )
{
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IInputOrOutputParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IInputParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
// Here the object may sit under links, parameters or outputs as well as directly under Metadata
// and Arguments, so five collections are yielded.
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IIntermediateObject ) )
{
yield return MetadataCollectionMetadata;
yield return ArgumentsCollectionMetadata;
yield return LinksCollectionMetadata;
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithCalculatedName ) )
{
yield return OutputStructureCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithChangeTracking ) )
{
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithMetadata ) )
{
yield return LinksCollectionMetadata;
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName ) )
{
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithTypeConversions ) )
{
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithTypeProperty ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithWritableName ) )
{
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IReferedByName ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IReferenceableElement ) )
{
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IWatchable ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( AbstractQueryParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( AdvancedQueryParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
}
/// <summary>
/// Mirrors the method above branch for branch, except for IIntermediateObject, which yields fewer
/// collections.
/// </summary>
[System.Diagnostics.DebuggerNonUserCode()]
public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
{
if( typeof(Type) == typeof( AbstractQueryRecord ) )
{
yield return OutputStructureCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( AbstractVariable ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( Argument ) )
{
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IInputOrOutputParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IInputParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
// Only Metadata and Arguments hold such objects as direct children, unlike the five collections
// returned by the non-direct version.
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IIntermediateObject ) )
{
yield return MetadataCollectionMetadata;
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithCalculatedName ) )
{
yield return OutputStructureCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithChangeTracking ) )
{
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithMetadata ) )
{
yield return LinksCollectionMetadata;
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName ) )
{
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithTypeConversions ) )
{
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithTypeProperty ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IObjectWithWritableName ) )
{
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IReferedByName ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IReferenceableElement ) )
{
yield return ArgumentsCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( ServiceStudio.Model.Interfaces.IWatchable ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( AbstractQueryParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
if( typeof(Type) == typeof( AdvancedQueryParameter ) )
{
yield return QueryParametersCollectionMetadata;
yield break;
}
CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
}
#endregion
#region Children
/// <summary>
/// The three collection setters are private, compare by reference, and record an undo change before
/// replacing the field, so replacing a collection can be undone.
/// </summary>
public ISSSequence<AdvancedQueryParameter> QueryParameters
{
get
{
return _queryParameters;
}
private set
{
if( this._queryParameters != value )
{
ServiceStudio.Undo.Operations.CreateChangeField(this, _queryParametersGetter, _queryParametersSetter );
this._queryParameters = value;
}
}
}
public ISSSequence<AdvancedQueryRecord> OutputStructure
{
get
{
return _outputStructure;
}
private set
{
if( this._outputStructure != value )
{
ServiceStudio.Undo.Operations.CreateChangeField(this, _outputStructureGetter, _outputStructureSetter );
this._outputStructure = value;
}
}
}
public ISSCollection<Argument> Arguments
{
get
{
return _arguments;
}
private set
{
if( this._arguments != value )
{
ServiceStudio.Undo.Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter );
this._arguments = value;
}
}
}
#endregion
#region Merge
/// <summary>
/// Base sequences are merged first. The cast throws if the matched foreign object is not an
/// AdvancedQuery.
/// </summary>
internal override void MergeSequencesOrder()
{
base.MergeSequencesOrder();
AdvancedQuery foreignAdvancedQuery = (AdvancedQuery) Match.ForeignObject;
// A collection is reordered only when the match does not skip it and it is non-null. A ChildMoved
// update is raised only when MergeOrderWith returns true, meaning the order changed.
if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.QueryParameters) && QueryParameters != null)
{
if (this.QueryParameters.MergeOrderWith(foreignAdvancedQuery.QueryParameters))
OnCollectionUpdate(QueryParametersCollectionMetadata, UpdateReason.ChildMoved);
}
if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.OutputStructure) && OutputStructure != null)
{
if (this.OutputStructure.MergeOrderWith(foreignAdvancedQuery.OutputStructure))
OnCollectionUpdate(OutputStructureCollectionMetadata, UpdateReason.ChildMoved);
}
}
#endregion
/// <summary>
/// Yields eight collections in a fixed order, ending with MaxRecords and SQL, which hold single
/// values rather than lists.
/// </summary>
public sealed override IEnumerable<CollectionMetadata> ChildCollections
{
get
{
yield return TextResourcesCollectionMetadata;
yield return QueryParametersCollectionMetadata;
yield return OutputStructureCollectionMetadata;
yield return ArgumentsCollectionMetadata;
yield return MetadataCollectionMetadata;
yield return LinksCollectionMetadata;
yield return MaxRecordsCollectionMetadata;
yield return SQLCollectionMetadata;
}
}
public override bool AcceptsKindInCollection( BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind )
{
switch( collectionIndex )
{
case BridaNia.Model.Implementation.CollectionIndex.QueryParameters :
// Each list collection accepts exactly one kind, and that kind must also pass IsAllowedIn for this
// node.
return ( childKind == AbstractQueryParameterKind<AdvancedQueryParameter.Kind>.Instance ) && childKind.IsAllowedIn( this );
case BridaNia.Model.Implementation.CollectionIndex.OutputStructure :
return ( childKind == AbstractQueryRecordKind<AdvancedQueryRecord.Kind>.Instance ) && childKind.IsAllowedIn( this );
case BridaNia.Model.Implementation.CollectionIndex.Arguments :
return ( childKind == AbstractObjectKind<ServiceStudio.Model.Argument.Kind>.Instance ) && childKind.IsAllowedIn( this );
}
// The SQL index is compared after the switch. Any AbstractSQLExpressionKind, subclasses included,
// is accepted if IsAllowedIn agrees, and other indexes fall through to the base.
if( collectionIndex == AdvancedQuery.SQLPropertyDescriptor.CollectionIndex ) return ( childKind is ServiceStudio.SQLExpressions.AbstractSQLExpressionKind ) && childKind.IsAllowedIn( this );
return base.AcceptsKindInCollection(collectionIndex, childKind);
}
protected override ISSCollection TryGetChildCollection(
BridaNia.Model.Implementation.CollectionIndex collectionIndex,
bool skipUnloadedObjects
)
{
// The three list collections are returned straight from their fields, so skipUnloadedObjects
// affects only the base lookup.
switch( collectionIndex )
{
case BridaNia.Model.Implementation.CollectionIndex.QueryParameters :
return _queryParameters;
case BridaNia.Model.Implementation.CollectionIndex.OutputStructure :
return _outputStructure;
case BridaNia.Model.Implementation.CollectionIndex.Arguments :
return _arguments;
}
// The single SQL expression is wrapped with ToSSSequence so callers can treat it like the other
// child collections.
if( collectionIndex == AdvancedQuery.SQLPropertyDescriptor.CollectionIndex ) return SQL.ToSSSequence();
return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
}
#endregion
}
#endregion
}
}
