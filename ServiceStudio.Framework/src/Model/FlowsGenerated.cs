/*
 * Defines one part of the SMSScreenAction class nested in Flows: its extra attribute identifiers,
 * its constructors, its XML loading and saving, and a table that maps a model type to the
 * collections that can hold it. While loading, GetRelatedPropertyReadingAction picks a reading
 * delegate for each property signature, and those delegates write straight into the object's
 * fields. Two of the delegates also keep a raw copy of the default value expression elements.
 * BeforeToXml later either reuses those copies or rebuilds the elements from the parsed
 * expressions, depending on whether a resolved expression with a key exists.
 * CollectionsMetadataOfType is a lazy iterator that answers, per requested type, which collection
 * metadata to search and in what order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Model;
namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class SMSScreenAction
        {
            /// <summary>
            /// Set only by the constructor that loads from a source file, before Init runs; the
            /// clone and parameterless constructors leave it unassigned.
            /// </summary>
            private Version classVersion;
            /// <summary>
            /// Backing field handed out by the static Attributes property.
            /// </summary>
            private static AttributeIdentifiers _attributes;
            /// <summary>
            /// Extends the inherited identifier set with four static identifiers, each created
            /// once, when the type is initialized, from its attribute name string.
            /// </summary>
            public class AttributeIdentifiers: SMSScreenAction.AttributeIdentifiers
            {
                /// <summary>
                /// Matches the "DefaultValue" attribute name that BeforeToXml writes through
                /// TypesConverter.FromStringDictionary.
                /// </summary>
                public  static readonly Identifier DefaultValue = CreateNewStaticIdentifier("DefaultValue");
                /// <summary>
                /// Written by BeforeToXml as a boolean attribute of the same name.
                /// </summary>
                public  static readonly Identifier ConsumerExpressionInBrackets = CreateNewStaticIdentifier("ConsumerExpressionInBrackets");
                /// <summary>
                /// Same name as the child element that ReadDefaultValueExpression consumes and
                /// BeforeToXml re-emits.
                /// </summary>
                public  static readonly Identifier DefaultValueExpression = CreateNewStaticIdentifier("DefaultValueExpression");
                /// <summary>
                /// Same name as the child element handled by ReadResolvedDefaultValueExpression and
                /// the second element branch in BeforeToXml.
                /// </summary>
                public  static readonly Identifier ResolvedDefaultValueExpression = CreateNewStaticIdentifier("ResolvedDefaultValueExpression");
            }
            /// <summary>
            /// Returns null for every attribute name, so this class supplies no overridden default
            /// values of its own.
            /// </summary>
            protected override System.Collections.IDictionary OverridenDefaultPropertyValue(Identifier attributeName)
            {
                {
                }
                return null;
            }
            /// <summary>
            /// Every public constructor chains here, so Init(null) always runs before the
            /// clone-specific or file-specific Init overload.
            /// </summary>
            SMSScreenAction()
            {
                Init(null);
            }
            /// <summary>
            /// Runs Init(null) through the chained constructor, then initializes this instance as a
            /// clone of original under cloneName for the given version.
            /// </summary>
            public SMSScreenAction(string cloneName, SMSScreenAction original, Version version): this()
            {
                Init(cloneName, original, version);
            }
            /// <summary>
            /// Stores the version in classVersion before calling the loading Init, so the field
            /// already holds it while Init runs.
            /// </summary>
            public SMSScreenAction(string sourceFileName, Version version): this()
            {
                classVersion = version;
                Init(sourceFileName, version);
            }
            /// <summary>
            /// Hides the inherited static Attributes property. Code that goes through
            /// SMSScreenAction therefore receives the extended identifier set that includes the
            /// four entries above.
            /// </summary>
            public new static AttributeIdentifiers Attributes
            {
                get
                {
                    {
                    }
                    return _attributes;
                }
            }
            /// <summary>
            /// Every attribute name lands in the default case, so the notification is passed
            /// unchanged to the base implementation.
            /// </summary>
            public void NotifyChanged(Identifier attributeName)
            {
                {
                }
                switch (attributeName.ToString())
                {
                    default:
                        break;
                }
                base.NotifyChanged(attributeName);
            }
            /// <summary>
            /// Same pattern as NotifyChanged: the switch handles no names of its own, and the base
            /// override always runs.
            /// </summary>
            protected override void NotifyChangedInDerived(Identifier attributeName)
            {
                {
                }
                switch (attributeName.ToString())
                {
                    default:
                        break;
                }
                base.NotifyChangedInDerived(attributeName);
            }
            /// <summary>
            /// Resolves which delegate reads a property while loading. The dictionaries of the
            /// listed types are checked in the order shown, and the first one that contains the
            /// signature wins. An entry there therefore takes priority over the name checks further
            /// down. When nothing matches, the method returns null.
            /// </summary>
            XmlReadingAction GetRelatedPropertyReadingAction(RelatedPropertyValueSignature signature)
            {
                {
                }
                #region AbstractScreenActionFlow
                // Each dictionary check builds the dictionary once for ContainsKey and again for
                // the indexer, so the same signature is looked up in two separately built
                // dictionaries.
                if (AbstractScreenActionFlow.BuildXmlReadingDictionary().ContainsKey(signature))
                {
                    return AbstractScreenActionFlow.BuildXmlReadingDictionary()[signature];
                }
                #endregion
                #region AbstractScreenFlow
                if (AbstractScreenFlow.BuildXmlReadingDictionary().ContainsKey(signature))
                {
                    return AbstractScreenFlow.BuildXmlReadingDictionary()[signature];
                }
                #endregion
                #region AbstractPreparationFlow
                if (AbstractPreparationFlow.BuildXmlReadingDictionary().ContainsKey(signature))
                {
                    return AbstractPreparationFlow.BuildXmlReadingDictionary()[signature];
                }
                #endregion
                #region AbstractFlow
                if (AbstractFlow.BuildXmlReadingDictionary().ContainsKey(signature))
                {
                    return AbstractFlow.BuildXmlReadingDictionary()[signature];
                }
                #endregion
                #region AbstractDevice
                if (AbstractDevice.BuildXmlReadingDictionary().ContainsKey(signature))
                {
                    return AbstractDevice.BuildXmlReadingDictionary()[signature];
                }
                #endregion
                // These fallbacks compare only PropertyName, as exact case-sensitive strings. For
                // example, a signature named "Kind" that none of the five dictionaries contains
                // returns ReadKind, whereas a name such as "kind" falls through to null.
                if (signature.PropertyName == ("DefaultValue"))
                {
                    return ReadDefaultValue;
                }
                if (signature.PropertyName == ("Label"))
                {
                    return ReadLabel;
                }
                if (signature.PropertyName == ("Kind"))
                {
                    return ReadKind;
                }
                if (signature.PropertyName == ("Type"))
                {
                    return ReadType;
                }
                if (signature.PropertyName == ("DefaultValueExpression"))
                {
                    return ReadDefaultValueExpression;
                }
                if (signature.PropertyName == ("ResolvedDefaultValueExpression"))
                {
                    return ReadResolvedDefaultValueExpression;
                }
                if (signature.PropertyName == ("Description"))
                {
                    return ReadDescription;
                }
                return null;
            }
            #region Loading Related Properties
            /// <summary>
            /// Advances the reader past the element and assigns nothing to self, so the value of
            /// this element is not kept on the object.
            /// </summary>
            static XmlReadingAction ReadDefaultValue = delegate(SMSScreenAction self, XmlPackageReader reader, string value)
            {
                {
                }
                reader.Skip();
            }
            ;
            /// <summary>
            /// Resolves the raw value to a key through
            /// AbstractFlow.ObtainOrCreateSMSConsumerParameterKey and assigns it to the backing
            /// field directly, not through a property.
            /// </summary>
            static XmlReadingAction ReadLabel = delegate(SMSScreenAction self, XmlPackageReader reader, string value)
            {
                {
                }
                self._SyraRoWeb_Label = AbstractFlow.ObtainOrCreateSMSConsumerParameterKey(reader, value);
            }
            ;
            /// <summary>
            /// Stores the raw attribute string as is, with no conversion or validation.
            /// </summary>
            static XmlReadingAction ReadKind = delegate(SMSScreenAction self, XmlPackageReader reader, string value)
            {
                {
                }
                self.kind = value;
            }
            ;
            /// <summary>
            /// Resolved the same way as the label: the key comes from
            /// AbstractFlow.ObtainOrCreateSMSConsumerParameterKey and is assigned to the backing
            /// field.
            /// </summary>
            static XmlReadingAction ReadType = delegate(SMSScreenAction self, XmlPackageReader reader, string value)
            {
                {
                }
                self._SyraRoWeb_Type = AbstractFlow.ObtainOrCreateSMSConsumerParameterKey(reader, value);
            }
            ;
            /// <summary>
            /// Keeps two things: the expression text, through
            /// SetDefaultValueExpressionReadingFromPackage, and a raw copy of the element. The copy
            /// must be taken before Skip, because Skip moves the reader past the current element.
            /// </summary>
            static XmlReadingAction ReadDefaultValueExpression = delegate(SMSScreenAction self, XmlPackageReader reader, string value)
            {
                {
                }
                // Clears any previously parsed expression first. BeforeToXml tests this field and
                // its Key to decide whether to rebuild the element.
                self.defaultValueExpression = null;
                self.SetDefaultValueExpressionReadingFromPackage(value);
                // This copy is what BeforeToXml writes back unchanged while no resolved expression
                // with a key exists.
                self.XmlElementForDefaultValueExpression = reader.CreateCopyOfCurrentElement();
                reader.Skip();
            }
            ;
            /// <summary>
            /// Mirrors ReadDefaultValueExpression for the resolved expression: clear the field,
            /// record the text, copy the element, then skip.
            /// </summary>
            static XmlReadingAction ReadResolvedDefaultValueExpression = delegate(SMSScreenAction self, XmlPackageReader reader, string value)
            {
                {
                }
                self.resolvedDefaultValueExpression = null;
                self.SetResolvedDefaultValueExpressionReadingFromPackage(value);
                // BeforeToXml reuses this copy under the same condition it uses for the unresolved
                // copy: the resolved expression is null or has a null Key.
                self.XmlElementForResolvedDefaultValueExpression = reader.CreateCopyOfCurrentElement();
                reader.Skip();
            }
            ;
            /// <summary>
            /// The only reader here that sets isBeingLoaded. It sets the flag before assigning the
            /// raw value to the description field.
            /// </summary>
            static XmlReadingAction ReadDescription = delegate(SMSScreenAction self, XmlPackageReader reader, string value)
            {
                {
                }
                self.isBeingLoaded = true;
                self.description = value;
            }
            ;
            #endregion
            #region Saving Related Properties (ToXml)
            /// <summary>
            /// Runs the base serialization first, then writes this class's attributes and child
            /// elements onto Xml.
            /// </summary>
            protected override void BeforeToXml()
            {
                {
                }
                base.BeforeToXml();
                #region Setting the xml properties from object properties
                // The second argument names the property being converted; the dictionary value
                // itself is turned into a string by TypesConverter.
                Xml.SetAttribute("DefaultValue",TypesConverter.FromStringDictionary((DefaultValue), "SMSScreenAction.DefaultValue"));
                Xml.SetAttribute("ConsumerExpressionInBrackets",TypesConverter.FromBool((ConsumerExpressionInBrackets), "SMSScreenAction.ConsumerExpressionInBrackets"));
                // Example: after loading a file with a DefaultValueExpression element and no
                // resolved expression, the raw copy is written back. Once a resolved expression
                // with a key is present, the else branch runs instead. There the element is
                // rebuilt only if defaultValueExpression has a key; otherwise nothing is written.
                if (!object.ReferenceEquals(XmlElementForDefaultValueExpression, null) && (resolvedDefaultValueExpression == null || resolvedDefaultValueExpression.Key == null))
                {
                    Xml.GetOrCreateElement("DefaultValueExpression").TakeNodesFrom(XmlElementForDefaultValueExpression);
                }
                else
                {
                    if (defaultValueExpression != null && defaultValueExpression.Key != null)
                    {
                        // Passes the resolved expression and the stored hash along with the
                        // unresolved expression, so the rebuilt element is built from both.
                        Construct.CreateDefaultValueExpressionElement(Xml, defaultValueExpression, DefaultValueExpressionHashValue, resolvedDefaultValueExpression);
                    }
                }
                // This condition matches the one above. The raw copy of the resolved expression
                // is reused only while there is no resolved expression with a key. Otherwise the
                // element is rebuilt from the object.
                if (!object.ReferenceEquals(XmlElementForResolvedDefaultValueExpression, null) && (resolvedDefaultValueExpression == null || resolvedDefaultValueExpression.Key == null))
                {
                    // Writes the stored raw element back under the ResolvedDefaultValueExpression
                    // element name.
                    Xml.GetOrCreateElement("ResolvedDefaultValueExpression").TakeNodesFrom(XmlElementForResolvedDefaultValueExpression);
                }
                else
                {
                    // This is exactly the negation of the second half of the outer condition.
                    // Example: with no raw copy and no resolved expression, the outer test fails
                    // and this test also fails, so no ResolvedDefaultValueExpression element is
                    // written.
                    if (!(resolvedDefaultValueExpression == null || resolvedDefaultValueExpression.Key == null))
                    {
                        // Rebuilds the element from the resolved expression and
                        // ResolvedDefaultValueExpressionHashValue.
                        Construct.CreateResolvedDefaultValueExpressionElement(Xml, resolvedDefaultValueExpression, ResolvedDefaultValueExpressionHashValue);
                    }
                }
                #endregion
            }
            #endregion
            #region Reference Methods
            /// <summary>
            /// Adds no testables of its own: the result is whatever the base returns for the same
            /// skipTarget.
            /// </summary>
            protected override List<global::ServiceStudio.Model.Interfaces.ITestableObject> InternalReferencedTestables(ModelBase skipTarget)
            {
                {
                }
                List<global::ServiceStudio.Model.Interfaces.ITestableObject> result = new List<global::ServiceStudio.Model.Interfaces.ITestableObject>(0);
                result = base.InternalReferencedTestables(skipTarget);
                return (result);
            }
            /// <summary>
            /// Returns a new list holding the base's child intermediate objects, with nothing added
            /// at this level.
            /// </summary>
            protected override List<ModelBase> ChildIntermediateObjects()
            {
                List<ModelBase> list = new List<ModelBase>();

                list.AddRange(base.ChildIntermediateObjects());
                return (list);
            }
            /// <summary>
            /// Delegates reassembly of the child entirely to the base.
            /// </summary>
            protected override void ReAssemble(ModelBase child)
            {
                {
                }
                // No work is done before or after this call.
                base.ReAssemble(child);
            }
            /// <summary>
            /// Delegates iterative reassembly entirely to the base.
            /// </summary>
            protected override void ReAssembleIter()
            {
                {
                }
                base.ReAssembleIter();
            }
            #endregion
            #region Collections Metadata
            /// <summary>
            /// Maps the type argument to the collection metadata to search for it, in order.
            /// Because this is an iterator, none of the code runs until the result is first
            /// enumerated, and that includes the fallback check for unknown types.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> CollectionsMetadataOfType<Type>()
            {
                // These four locals name the metadata used by most branches.
                // AbstractFlow.MetadataCollectionMetadata is read directly in the single branch
                // that needs it.
                CollectionMetadata shown = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                CollectionMetadata notShown = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                CollectionMetadata localVariables = AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                CollectionMetadata inputParameters = SMSScreenAction.InputParametersCollectionMetadata;
                CollectionMetadata[] collections;
                // Matching uses exact type equality, not assignability. A type that derives from a
                // listed class but is not listed itself falls through to the fallback. For
                // example, AbstractVariable yields localVariables, inputParameters, shown,
                // notShown; SMSDestination yields only notShown; AbstractWidget yields only shown.
                if (typeof(Type) == typeof(AbstractNode))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(AbstractVariable))
                    collections = new[] { localVariables, inputParameters, shown, notShown };
                else if (typeof(Type) == typeof(AbstractWidget))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(Argument))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(Assignment))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(AttributeReference))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(AttributeSort))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(DataSource))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(Filter))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(AbstractPreparationFlow))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                    collections = new[] { inputParameters, shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                    collections = new[] { inputParameters, shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                    collections = new[] { AbstractFlow.MetadataCollectionMetadata, localVariables, inputParameters, shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                    collections = new[] { shown, notShown, localVariables, inputParameters };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                    collections = new[] { localVariables, inputParameters, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                    collections = new[] { shown, notShown, localVariables, inputParameters };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                    collections = new[] { shown, notShown, localVariables, inputParameters };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                    collections = new[] { notShown, localVariables, inputParameters, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                    collections = new[] { shown, notShown, localVariables, inputParameters };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                    collections = new[] { inputParameters, shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                    collections = new[] { shown, notShown, localVariables, inputParameters };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                    collections = new[] { shown, notShown, localVariables, inputParameters };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                    collections = new[] { shown, notShown, localVariables, inputParameters };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(JoinCondition))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery))
                    collections = new[] { shown, notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS))
                    collections = new[] { shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SMSDestination))
                    collections = new[] { notShown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
                    collections = new[] { inputParameters, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter))
                    collections = new[] { notShown, shown };
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
                    collections = new[] { notShown, shown };
                else
                {
                    // Reached only for unlisted types. After the check, yield break ends the
                    // sequence, so the caller receives no collections at all.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    yield break;
                }
                // Yields the chosen metadata in exactly the array order of the matching branch,
                // one element at a time.
                foreach (CollectionMetadata collection in collections)
                {
                    yield return collection;
                }
            }
            #endregion
        }
    }
}
