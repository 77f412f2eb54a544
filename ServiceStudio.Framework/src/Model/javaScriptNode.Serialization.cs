/*
 * Builds, persists and merges a JavaScript node. Every constructor first seeds the four child
 * collections with empty sequences, and the name-taking constructors then set the name and run
 * OnAfterInit under the write lock. Binary persistence writes fields in Serialize and reads them
 * back in the reader constructor in matching order. XML persistence splits work between attribute
 * methods and child methods, and stores the two source expressions either as attributes or as
 * child elements depending on the saver and loader. The node is both provider and consumer of its
 * own JS input parameters for argument synchronization, and the merge methods copy foreign values
 * unless the match skips them.
 */
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Expressions;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
  
namespace ServiceStudio.Model {
    public static partial class NRNodes {
  
        public partial class JavascriptNode : IInputParametersConsumer {

            #region Constructors
            /// <summary>
            /// Creates a new node under a parent. SetName and OnAfterInit run while the write lock
            /// is held, and the finally block releases the lock even if either of them throws.
            /// </summary>
            public JavascriptNode(IParent<AbstractNode> parent, string name) : base(parent)
            {
                // The collections are seeded before the lock is taken, so OnAfterInit and anything
                // it triggers find empty sequences rather than null fields.
                _jsInputParameters = Collections.EmptySequence<Variables.JSInputParameter>();
                _jsOutputParameters = Collections.EmptySequence<Variables.JSOutputParameter>();
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    this.SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Runs at the end of the name-taking constructors. Invalidating all cache properties
            /// includes InvalidateIsAsyncJS, so a fresh node starts with IsAsyncJS marked stale and
            /// its owning espace is notified.
            /// </summary>
            public override void OnAfterInit() {
                base.OnAfterInit();
                InvalidateAllCacheProperties();
            }

            /// <summary>
            /// Key-only constructor: it seeds empty collections but sets no name, takes no lock and
            /// does not call OnAfterInit, so the cache flag keeps its field default.
            /// </summary>
            private JavascriptNode(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                _jsInputParameters = Collections.EmptySequence<Variables.JSInputParameter>();
                _jsOutputParameters = Collections.EmptySequence<Variables.JSOutputParameter>();
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
  
            /// <summary>
            /// Same steps as the public constructor, except that an explicit object key is passed
            /// to the base.
            /// </summary>
            [ModelAPIConstructor]
            internal JavascriptNode(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key)
            {
                _jsInputParameters = Collections.EmptySequence<Variables.JSInputParameter>();
                _jsOutputParameters = Collections.EmptySequence<Variables.JSOutputParameter>();
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    this.SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            #endregion
            #region Serialization

            /// <summary>
            /// Used to deserialize elements of this class.
            /// </summary>
            public JavascriptNode(IUndoDeserializer reader) : base(reader)
            {
                // Collections are seeded first so that the later null checks always leave a usable
                // sequence. The reads that follow mirror the order in which Serialize writes the
                // fields.
                _jsInputParameters = Collections.EmptySequence<Variables.JSInputParameter>();
                _jsOutputParameters = Collections.EmptySequence<Variables.JSOutputParameter>();
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _javascriptSource);
                reader.Read(out _jsSource);
                reader.Read(out _hasSyntaxErrors);
                reader.Read(out _isAsyncJS);
                // This read pairs with the write Serialize makes right after IsAsyncJS when the
                // writer is in undo mode.
                reader.Read(out _isAsyncJSValueIsValid);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _jsInputParameters);
                // A null collection from the stream is replaced by an empty one, so after this
                // constructor none of the four collection fields is null.
                if (_jsInputParameters == null){
                    _jsInputParameters = Collections.EmptySequence<Variables.JSInputParameter>();
                }
                reader.Read(out _jsOutputParameters);
                if (_jsOutputParameters == null){
                    _jsOutputParameters = Collections.EmptySequence<Variables.JSOutputParameter>();
                }
                reader.Read(out _arguments);
                if (_arguments == null){
                    _arguments = Collections.EmptyCollection<Argument>();
                }
                reader.Read(out _metadata);
                if (_metadata == null){
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            /// <summary>
            /// After the base data, each field is written only if the writer asks for its property
            /// metadata. The collections are written through their public properties rather than
            /// the backing fields.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))                {
                    writer.Write(_name);
                 }
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))                {
                    writer.Write(_description);
                 }
                if (writer.ShouldSerialize(JavascriptSourcePropertyMetadata))                {
                    writer.Write(_javascriptSource);
                 }
                if (writer.ShouldSerialize(JsSourcePropertyMetadata))                {
                    writer.Write(_jsSource);
                 }
                if (writer.ShouldSerialize(HasSyntaxErrorsPropertyMetadata))                {
                    writer.Write(_hasSyntaxErrors);
                 }
                if (writer.ShouldSerialize(IsAsyncJSPropertyMetadata))                {
                    writer.Write(_isAsyncJS);
                    // The validity flag is written only in undo streams and only together with
                    // IsAsyncJS. If IsAsyncJS is not serialized, the flag is not serialized
                    // either.
                    if (writer.ForUndo) {
                        writer.Write(_isAsyncJSValueIsValid);
                    }
                 }
                if (writer.ShouldSerialize(CreatedByPropertyMetadata))                {
                    writer.Write(_createdBy);
                 }
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))                {
                    writer.Write(_lastModifiedBy);
                 }
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))                {
                    writer.Write(_lastModifiedDate);
                 }
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata))                {
                    writer.Write(_lastMergedBy);
                 }
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))                {
                    writer.Write(_lastMergedDate);
                 }
                if (writer.ShouldSerialize(JSInputParametersCollectionMetadata)) {
                    writer.Write(JSInputParameters);
                }
                if (writer.ShouldSerialize(JSOutputParametersCollectionMetadata)) {
                    writer.Write(JSOutputParameters);
                }
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) {
                    writer.Write(Arguments);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                    writer.Write(Metadata);
                }
            }

            /// <summary>
            /// Scalar attributes are read straight into the backing fields, bypassing the Set
            /// methods that merge and the other paths use.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _hasSyntaxErrors = loader.GetBoolean(HasSyntaxErrorsPropertyMetadata);
                _isAsyncJS = loader.GetBoolean(IsAsyncJSPropertyMetadata);
                // The flag is true unless the saved skip marker is true. SavePropertyAttributes
                // writes that marker whenever it leaves IsAsyncJS out, so a file saved without
                // IsAsyncJS loads with the flag false.
                _isAsyncJSValueIsValid = !loader.GetBoolean(IsAsyncJSWasSkippedPropertyMetadata);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
                // When the source expression is not stored as an element, its text comes from the
                // attribute string. The assignment is wrapped in ExecuteDuringLoadOrImport instead
                // of being made immediately.
                if(!
                    loader.LoadExpressionOrSQLExpressionAsElement(JavascriptSourcePropertyMetadata)
                    )
                {
                    
                    ExecuteDuringLoadOrImport(() =>
                    {
                        this.SetJavascriptSource(loader.GetString(JavascriptSourcePropertyMetadata));
                    });
                }
                // Same attribute fallback as above, for the lightweight JsSource expression.
                if(!
                    loader.LoadExpressionOrSQLExpressionAsElement(JsSourcePropertyMetadata)
                    )
                {
                    
                    ExecuteDuringLoadOrImport(() =>
                    {
                        this.SetJsSource(loader.GetString(JsSourcePropertyMetadata));
                    });
                }
            }

            /// <summary>
            /// Each attribute is added only when the saver accepts that property for this node.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                } 
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                } 
                if (saver.ShouldSave(this, HasSyntaxErrorsPropertyMetadata))
                {
                    saver.AddAttribute(HasSyntaxErrorsPropertyMetadata, _hasSyntaxErrors);
                } 
                // IsAsyncJS is the only attribute here with an else branch. When it is not saved,
                // a skip marker set to true is saved in its place, which LoadPropertyAttributes
                // turns back into a false validity flag.
                if (saver.ShouldSave(this, IsAsyncJSPropertyMetadata))
                {
                    saver.AddAttribute(IsAsyncJSPropertyMetadata, _isAsyncJS);
                } 
                else
                { 
                    saver.AddAttribute(IsAsyncJSWasSkippedPropertyMetadata, true);
                } 
                if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                {
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                } 
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                } 
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                } 
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                {
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                } 
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
                } 
                // A source expression becomes an attribute only when the saver does not write
                // expressions as elements and also accepts the property. In element mode,
                // SaveChildren writes it instead.
                if(!
                    saver.SaveExpressionOrSQLExpressionAsElement( JavascriptSourcePropertyMetadata)
                     && saver.ShouldSave(this, JavascriptSourcePropertyMetadata)
                    )
                {
                    saver.AddAttribute( JavascriptSourcePropertyMetadata, _javascriptSource);
                } 
                if(!
                    saver.SaveExpressionOrSQLExpressionAsElement( JsSourcePropertyMetadata)
                     && saver.ShouldSave(this, JsSourcePropertyMetadata)
                    )
                {
                    saver.AddAttribute( JsSourcePropertyMetadata, _jsSource);
                } 
            }

            /// <summary>
            /// Mirrors SaveChildren. Source expressions are loaded as child elements only in
            /// element mode, each into its descriptor's collection index; in attribute mode,
            /// LoadPropertyAttributes reads them instead.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(JavascriptSourcePropertyMetadata))
                {
                    loader.LoadChildren(this, JavascriptSourcePropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(JsSourcePropertyMetadata))
                {
                    loader.LoadChildren(this, JsSourcePropertyDescriptor.CollectionIndex);
                }
                // Each collection is loaded only when the loader asks for it, and into the
                // collection index that matches it.
                if (loader.ShouldLoad(JSInputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.JSInputParameters);
                }
                if (loader.ShouldLoad(JSOutputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.JSOutputParameters);
                }
                if (loader.ShouldLoad(ArgumentsCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Arguments);
                }
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
                }
            }

            /// <summary>
            /// After the base children, the source expressions are saved as elements only in
            /// element mode and only when the saver accepts them. Each collection is then saved
            /// with its count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(JavascriptSourcePropertyMetadata) && saver.ShouldSave(this, JavascriptSourcePropertyMetadata))
                {
                    saver.SaveChild(JavascriptSourcePropertyMetadata, JavascriptSourcePropertyDescriptor.CollectionIndex, JavascriptSource);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(JsSourcePropertyMetadata) && saver.ShouldSave(this, JsSourcePropertyMetadata))
                {
                    saver.SaveChild(JsSourcePropertyMetadata, JsSourcePropertyDescriptor.CollectionIndex, JsSource);
                }
                if(saver.ShouldSave(this, JSInputParametersCollectionMetadata)) {
                    saver.SaveChildren(this, JSInputParametersCollectionMetadata, JSInputParameters, JSInputParameters.Count);
                }
                if(saver.ShouldSave(this, JSOutputParametersCollectionMetadata)) {
                    saver.SaveChildren(this, JSOutputParametersCollectionMetadata, JSOutputParameters, JSOutputParameters.Count);
                }
                if(saver.ShouldSave(this, ArgumentsCollectionMetadata)) {
                    // Arguments are saved sorted by key, so their order in the output does not
                    // depend on the order of the collection. The other three collections are saved
                    // in their stored order.
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
                }
                if(saver.ShouldSave(this, MetadataCollectionMetadata)) {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }
            #endregion

            #region ArgumentsConsumerImpl
            /// <summary>
            /// No state is carried across argument synchronization: null is returned here, and the
            /// matching after-hook ignores what it receives.
            /// </summary>
            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()  {
                return null;
            }
            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {
            }
            /// <summary>
            /// Exposes the node's Argument collection to the synchronizer through the generic
            /// argument interface.
            /// </summary>
            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments => Arguments.Cast<IArgument<IInputParameter>>();
            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider => this;
            /// <summary>
            /// The JavaScript source descriptor is reported as the property that supplies the
            /// parameters. Because PreviousParametersProviderValue is null, no earlier provider is
            /// offered for comparison.
            /// </summary>
            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor => JavascriptSourcePropertyDescriptor;
            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue => null;
            /// <summary>
            /// New arguments are created with this node as their owner.
            /// </summary>
            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument() {
                return new Argument(this);
            }
            #endregion

            #region IInputOrReferenceParametersProvider members
            /// <summary>
            /// The node is its own parameter provider, so its arguments are synchronized against
            /// its own JS input parameters.
            /// </summary>
            IInputParametersProvider IInputParametersConsumer.ParametersProvider => this; 
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters => JSInputParameters.Cast<IInputParameter>();

            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
            {
                get
                {
                    // A read-only node never accepts new parameters, whatever the kind rules would
                    // allow.
                    if (IsReadOnly) {
                        return false; // if the JS is readonly, we don't allow the user to add new input parameters
                    }

                    // Otherwise, AbstractObjectKind.AllowImportOf decides for the JS input
                    // parameter kind, using a tag lookup that always returns null.
                    return AbstractObjectKind.AllowImportOf(this, Variables.AbstractInputParameterKind<Variables.JSInputParameter.Kind>.Instance, tagName => null);
                }
            }

            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind => Variables.AbstractInputParameterKind<Variables.JSInputParameter.Kind>.Instance;

            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                // The cast is needed because MayAddNewParameter is an explicit interface member. A
                // refused check throws InvalidOperationException, so no parameter is created.
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                }

                // The parameter is built with this node as its parent, and its type is set by the
                // object initializer after construction.
                return new Variables.JSInputParameter(this, name) { Type = type };
            }

            #endregion

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // When a JS input parameter moves within its collection, every ParsedExpression
                // that refers to this node is rebound with null. Other reasons and other
                // collections get only the base handling.
                if (reason == UpdateReason.ChildMoved && collection == JSInputParametersCollectionMetadata)
                {
                    this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
                }
            }

            /// <summary>
            /// After the base class has raised its events, this raises OnPropertyUpdate once for
            /// each property of this node that wasSet reports, checking every property in a fixed
            /// order.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(DescriptionPropertyMetadata))
                {
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                if (wasSet(JavascriptSourcePropertyMetadata))
                {
                    OnPropertyUpdate(JavascriptSourcePropertyMetadata);
                }
                if (wasSet(JsSourcePropertyMetadata))
                {
                    OnPropertyUpdate(JsSourcePropertyMetadata);
                }
                if (wasSet(HasSyntaxErrorsPropertyMetadata))
                {
                    OnPropertyUpdate(HasSyntaxErrorsPropertyMetadata);
                }
                if (wasSet(IsAsyncJSPropertyMetadata))
                {
                    OnPropertyUpdate(IsAsyncJSPropertyMetadata);
                }
                if (wasSet(CreatedByPropertyMetadata))
                {
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                if (wasSet(LastModifiedByPropertyMetadata))
                {
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                if (wasSet(LastModifiedDatePropertyMetadata))
                {
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                if (wasSet(LastMergedByPropertyMetadata))
                {
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                if (wasSet(LastMergedDatePropertyMetadata))
                {
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
            }

            #region Merge
            /// <summary>
            /// Copies each plain property from the matched foreign node using SetReason.Merge, or
            /// adds it to skippedProperties when the match skips it. The two source expressions are
            /// merged in MergeExpressionsAndSQLExpressions.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                // The cast requires the match to pair this node with another JavascriptNode; any
                // other foreign type throws InvalidCastException.
                JavascriptNode foreignObject = (JavascriptNode)this.Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata)) { 
                    skippedProperties.Add(NamePropertyMetadata);
                } else {
                    SetName(foreignObject.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(DescriptionPropertyMetadata)) { 
                    skippedProperties.Add(DescriptionPropertyMetadata);
                } else {
                    SetDescription(foreignObject.Description, SetReason.Merge);
                }
                if (Match.SkipProperty(HasSyntaxErrorsPropertyMetadata)) { 
                    skippedProperties.Add(HasSyntaxErrorsPropertyMetadata);
                } else {
                    SetHasSyntaxErrors(foreignObject.HasSyntaxErrors, SetReason.Merge);
                }
                if (Match.SkipProperty(IsAsyncJSPropertyMetadata)) { 
                    skippedProperties.Add(IsAsyncJSPropertyMetadata);
                } else {
                    SetIsAsyncJS(foreignObject.IsAsyncJS, SetReason.Merge);
                }
                if (Match.SkipProperty(CreatedByPropertyMetadata)) { 
                    skippedProperties.Add(CreatedByPropertyMetadata);
                } else {
                    SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedByPropertyMetadata)) { 
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                } else {
                    SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) { 
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                } else {
                    SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedByPropertyMetadata)) { 
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                } else {
                    SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedDatePropertyMetadata)) { 
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                } else {
                    SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
                }
            }
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                JavascriptNode foreignObject = (JavascriptNode)this.Match.ForeignObject;
                if (Match.SkipProperty(JavascriptSourcePropertyMetadata)) { 
                    skippedProperties.Add(JavascriptSourcePropertyMetadata);
                } else {
                    // Copies the foreign JavaScript expression onto this node, using MatchTree to
                    // map each foreign object it refers to onto its local counterpart.
                    JavascriptExpression.SetJavascriptExpression(this, JavascriptSourcePropertyDescriptor, foreignObject.JavascriptSource, obj => MatchTree.ForeignToLocal(obj));
                    // Only a non-null foreign source has a match to reuse. When the foreign source
                    // is null, the set call still runs, but no match is moved.
                    if (foreignObject.JavascriptSource != null)
                    {
                        JavascriptSource.Match = foreignObject.JavascriptSource.Match;
                        // The reused match is redirected so that its local side is the expression
                        // now held by this node rather than the foreign one.
                        JavascriptSource.Match.LocalObject = JavascriptSource;
                    }
                }
                if (Match.SkipProperty(JsSourcePropertyMetadata)) { 
                    skippedProperties.Add(JsSourcePropertyMetadata);
                } else {
                    // Same steps for the lightweight JsSource expression: copy it with
                    // foreign-to-local mapping, then share the foreign match and point it at the
                    // local expression.
                    AbstractLightweightExpression.SetLightweightExpression(this, JsSourcePropertyDescriptor, foreignObject.JsSource, obj => MatchTree.ForeignToLocal(obj));
                    if (foreignObject.JsSource != null)
                    {
                        JsSource.Match = foreignObject.JsSource.Match;
                        JsSource.Match.LocalObject = JsSource;
                    }
                }
            }
            #endregion Merge            
        }
    }
}
