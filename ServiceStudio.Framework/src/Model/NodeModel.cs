/*
 * Defines EmailScreen's state, constructors, serialization and parameter-provider behaviour. The
 * node holds a description string, an optional Subject expression and a sequence of input
 * parameters; the sequence starts empty and is kept non-null after undo deserialization. Binary
 * undo serialization reads and writes these three in the same order. XML loading and saving store
 * the Subject either as an attribute or as a child element, depending on what the loader or saver
 * reports for expression properties. Static helpers gate certain plugin widgets on the reactive
 * emails V2 feature, and static property-descriptor lists are built on first use and shared by
 * every instance.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using ServiceStudio.Common.FeatureManagement;
using static ServiceStudio.Model.NRWebWidgets;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using PropertyKind = BridaNia.MetaModel.Enumerations.PropertyType;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.DragDrop;
using IPluginModelNode = ServiceStudio.PluginAPI.Model.UI.IContentNode;


namespace ServiceStudio.Model
{
    using Expressions;
    using BridaNia.ObjectKeys;
    /// <summary>
    /// The Email Screen Node 
    /// </summary>
    public static partial class NRNodes
    {
        /// <summary>
        /// A Web content node
        /// </summary>
        /// <qualifier>visible</qualifier>
        public sealed partial class EmailScreen : AbstractWebContentNode, IInputParametersProvider, IParent<Variables.SerializableInputParameter>, IObjectWithDescription
        {
            /// <summary>
            /// These static caches stay null until the first request and are then shared by all
            /// EmailScreen instances.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region UI_Maps
            /// <summary>
            /// The V2 plugin widgets that are only allowed when reactive emails V2 are available.
            /// </summary>
            private readonly static Type[] V2PluginWidgetAllowedTypes = { typeof(PluginAPI.Descriptors.Builtin.ITableRecordsWidgetDescriptor), typeof(PluginAPI.Descriptors.Builtin.IListWidgetDescriptor) };
            /// <summary>
            /// Core widget kinds, If and its branches, listed beside the V2 plugin widget types.
            /// </summary>
            private readonly static Type[] V2CoreWidgetAllowedTypes = { typeof(If.Kind), typeof(IfBranch.Kind) };
            private static bool ReactiveEmailsV2AreAvailable(ESpace ownerESpace)
            {
                // Asks the feature check whether ReactiveEmailV2 can be used in the given eSpace.
                return ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.ReactiveEmailV2, ownerESpace);
            }

            /// <summary>
            /// Whether the widget is blocked in reactive emails
            /// </summary>
            public static bool WidgetIsBlockedInReactiveEmails(PluginAPI.Descriptors.CustomObjectDescriptor customObj, ESpace ownerESpace)
            {
                // A widget is blocked only when it is an instance of one of the V2 plugin types
                // and V2 is unavailable. For example, a list widget is blocked in an eSpace
                // without V2, while any other widget returns false whatever the feature state.
                return
                V2PluginWidgetAllowedTypes.Any(type => type.IsInstanceOfType(customObj))
                && !ReactiveEmailsV2AreAvailable(ownerESpace);
            }

            #endregion

            private string _description;

            /// <summary>
            /// Starts as an empty sequence; a writable one is created on load or when the first
            /// parameter is added.
            /// </summary>
            private ISSSequence<Variables.SerializableInputParameter> _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();

            private Expressions.AbstractExpression _subject;

            #region Constructors

            /// <summary>
            /// Each typed parent overload casts to IParent&lt;AbstractNode&gt; and funnels into the
            /// main constructor, so initialization happens in one place.
            /// </summary>
            public EmailScreen(AbstractEntity parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            public EmailScreen(AbstractFlow parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            public EmailScreen(AbstractWebInteractiveContentNode parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }

            public EmailScreen(IParent<AbstractNode> parent, string name)
                : base(parent, name)
            {
                // OnAfterInit runs under the write lock, and the finally block releases the lock
                // even if initialization throws.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// A key-only constructor, with no parent and no OnAfterInit call.
            /// </summary>
            private EmailScreen(ObjectKey key)
                : base(key)
            {
            }

            [ModelAPIConstructor]
            internal EmailScreen(IParent<AbstractNode> parent, ObjectKey key, string name)
                : base(parent, key, name)
            {
                // This model-API constructor sets an explicit object key and otherwise follows the
                // same locked initialization.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion Constructors

            #region Serialization
            /// <summary>
            /// Deserialization constructor
            /// </summary>
            /// <param name="reader">Reader to use to read the object</param>
            /// <precondition>reader != null</precondition>
            public EmailScreen(IUndoDeserializer reader)
                : base(reader) 
            {
                // The read order of description, subject, then input parameters matches the write
                // order in Serialize.
                reader.Read(out _description);
                reader.Read(out _subject);
                reader.Read(out _inputParameters);
                // A null sequence is restored to an empty one so later code can call IsEmpty and
                // Count without null checks.
                if (_inputParameters == null)
               {
                    this._inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
                }
            }

            public override void Serialize(IBinarySerializer writer)
            {
                // The base state is written first, then each of the three values only when the
                // writer asks for that property.
                base.Serialize(writer);

                //Writes the description value
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                {
                    writer.Write(_description);
                }

                //Writes the subject value
                if (writer.ShouldSerialize(SubjectPropertyMetadata))
                {
                    writer.Write(_subject);
                }
                //Writes the input parameters
                if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                {
                    writer.Write(InputParameters);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                //Reads the description value
                _description = loader.GetString(DescriptionPropertyMetadata);

                // For backwards compatibility, we retain the old behavior where the subject attribute is used if no expression or SqlExpression is specified.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(SubjectPropertyMetadata))
                {
                    // The text is parsed into an expression through SetSubject, inside
                    // ExecuteDuringLoadOrImport.
                    this.ExecuteDuringLoadOrImport(() => SetSubject(loader.GetString(SubjectPropertyMetadata)));
                }
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
      
                //Writes the description value
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }

                // For backwards compatibility, we retain the old behavior where the subject attribute is used if no expression or SqlExpression is specified.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(SubjectPropertyMetadata) && saver.ShouldSave(this, SubjectPropertyMetadata))
                {
                    saver.AddAttribute(SubjectPropertyMetadata, _subject);
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader); //Loads the base class properties
          
                // For backwards compatibility, we check if Expression or SqlExpression exist as an element
                if (loader.LoadExpressionOrSQLExpressionAsElement(SubjectPropertyMetadata))
                {
                    // The element form of the Subject is loaded as a child under the Subject's
                    // collection index.
                    loader.LoadChildren(this, SubjectPropertyDescriptor.CollectionIndex);
                }
                //Loads the input parameters
                if (loader.ShouldLoad(InputParametersCollectionMetadata))
                {
                    // Input parameters load under the same index the child-collection overrides
                    // handle.
                    loader.LoadChildren(this, CollectionIndex.InputParameters);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                // For backwards compatibility, we check if Expression or SqlExpression exist as an element
                if (saver.SaveExpressionOrSQLExpressionAsElement(SubjectPropertyMetadata) && saver.ShouldSave(this, SubjectPropertyMetadata))
                {
                    saver.SaveChild(SubjectPropertyMetadata, SubjectPropertyDescriptor.CollectionIndex, Subject);
                }
                if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
                }
            }
            #endregion Serialization

            #region Argument Parameters

            /// <returns>The collection of InputParameters for this NRNode</returns>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
            {
                // Each stored parameter is exposed through the IInputParameter interface.
                get { return InputParameters.Cast<IInputParameter>(); }
            }

            /// <returns>True if and only if the object is not readOnly and is allowed to have input parameters</returns>
            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
            {
                get
                {
                    // New parameters are possible only when the node is writable and its kind
                    // allows importing a SerializableInputParameter; the tag callback always
                    // returns null.
                    return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance, tagName => null);
                }
            }

            /// <returns>The kind that is used to create a new parameter</returns>
            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
            {
                get { return Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance; }
            }


            /// <inheritdoc/>
            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                // The check goes through the interface cast because MayAddNewParameter is an
                // explicit implementation and is not reachable as a plain member.
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                }
                // The parameter is created with this node as parent, and its Type is null when the
                // given type is not an AbstractSerializableType.
                return new Variables.SerializableInputParameter(this, name) { Type = type as AbstractSerializableType };
            }
            #endregion Argument Parameters

            #region Visiting
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // Visitors get the EmailScreen-specific OnEnter and OnExit overloads.
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion Visiting

            #region Internals
            /// <summary>
            /// React to collections updates inside EmailScreen
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only a reorder of input parameters triggers this, and then every
                // ParsedExpression referring to this node is rebound against the new order.
                if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
                {
                    foreach (ParsedExpression expr in this.ReferersOfType<ParsedExpression>())
                    {
                        expr.Rebind();
                    }
                }
            }
            #endregion

            #region Events
            /// <summary>
            /// Calls the OnPropertyUpdate for the properties present in the
            /// wasSet parameter. 
            /// </summary>
            /// <param name="wasSet">
            /// Accepts a method that indicates which properties
            /// changed and need to be updated. Must accept a single
            /// parameter of type <see cref="PropertyMetadata"/>.
            /// </param>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // After a merge, update events are raised only for the properties that wasSet
                // reports as changed, after the base class handles its own.
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(SubjectPropertyMetadata)) OnPropertyUpdate(SubjectPropertyMetadata);
            }
            #endregion Events

            #region Description

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;

            /// <summary>
            /// The complete description is just the Description value.
            /// </summary>
            string IObjectWithDescription.CompleteDescription => Description;

            #endregion Description

            #region I18n_Logging

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first access with Description, Subject and a wrapper for the
                    // InputParameters children, in that order.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            DescriptionPropertyDescriptor,
                            SubjectPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object guards the one-time building of the shared lists.
                    // The combined list starts as Name, Description, Subject, InputParameters, and
                    // CustomizePropertiesOrder may then reorder it.
                    lock (typeof(EmailScreen))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                NamePropertyDescriptor
                            };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion
        }
    }
}

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        /// <summary>
        /// A Web content node
        /// </summary>
        /// <qualifier>visible</qualifier>
        public sealed partial class EmailScreen
        {
            #region CSS_Manipulation

            private static int MaxCssThreshold = 14164;
            /// <summary>
            /// Text form of the CSS threshold for messages, kept beside MaxCssThreshold.
            /// </summary>
            internal static string MaxCssThresholdForMessage = "14KB";
            
        
            #endregion
        }
    }
}
