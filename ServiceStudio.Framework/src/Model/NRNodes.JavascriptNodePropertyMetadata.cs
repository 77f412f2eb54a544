/*
 * Defines storage, property and collection metadata and expression-child handling for a flow node
 * that holds JavaScript source, along with helpers that build and find `$parameters` and
 * `$actions` references in that source. Property descriptors pair a static metadata object with
 * getter and setter lambdas over the private fields, and the collection metadata ties the
 * parameter, argument, metadata and source slots to CollectionIndex values. The JsSource
 * lightweight expression is one child kept in a property slot rather than a collection. The
 * IParent implementation routes its add, remove and update events through SetJsSource and
 * OnPropertyUpdate by comparing each child's AssociatedProperty with JsSourcePropertyDescriptor.
 * The three constructors differ only in parent type and all forward to one constructor taking
 * IParent<AbstractNode>.
 */
using static global::ServiceStudio.Model.Variables;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Windows;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Model.Concurrency;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using Variables = ServiceStudio.Model.Variables;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        [user]
        public sealed partial class JavascriptNode : AbstractNode,
            BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject,
            BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IJavaScriptNode,
            IInputParametersProvider, IReferedByName, Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            IReferedInScope, IObjectWithChangeTracking, IObjectThatMayContainJavaScript, IObjectWithSyntaxValidation,
            Interfaces.IBreakpointable, Interfaces.IWatchable, IObjectWithDescription, IObjectWithWritableName, IParent<AbstractLightweightExpression>, IObjectWithLightweightExpressions
        {
            #region storage

            // property storage
            [captured] private ISSSequence<JSInputParameter> _jsInputParameters;
            /// <summary>
            /// The input and output parameter sequences start null, while _arguments and _metadata
            /// below start as empty collections, so readers of these two fields must allow for null
            /// until they are assigned.
            /// </summary>
            [captured] private ISSSequence<JSOutputParameter> _jsOutputParameters;
            /// <summary>
            /// Starts as the empty collection from Collections.EmptyCollection rather than null, so
            /// enumerating it on a new node yields nothing instead of throwing.
            /// </summary>
            [captured] private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
            [captured] private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Holds the JavaScript expression exposed as JavascriptSource; it is separate from
            /// _jsSource, which holds the lightweight expression child.
            /// </summary>
            [captured] private JavascriptExpression _javascriptSource;
            /// <summary>
            /// The single lightweight expression child; AddChild and RemoveChild in the lightweight
            /// expression region set and clear it through SetJsSource.
            /// </summary>
            [captured] private AbstractLightweightExpression _jsSource;
            [captured] private string _name;
            [captured] private string _description;
            [captured] private bool _hasSyntaxErrors;
            [captured] private bool _isAsyncJS;
            [captured] private string _createdBy;
            [captured] private string _lastModifiedBy;
            [captured] private System.DateTime _lastModifiedDate;
            [captured] private string _lastMergedBy;
            [captured] private System.DateTime _lastMergedDate;
            /// <summary>
            /// Backing field for a synthetic property; its getter and setter delegates sit in the
            /// synthetic properties region rather than with the other accessors.
            /// </summary>
            [captured] private bool _isAsyncJSValueIsValid;

            #region metainformation about properties

            /// <summary>
            /// The first argument is the property name; the second matches the element name used
            /// elsewhere, for example "Value" and "Javascript" for the two source properties, which
            /// equal the names in their collection metadata.
            /// </summary>
            [NotPublic] public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            [NotPublic] public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Its second argument "Value" is the same name JavascriptSourceCollectionMetadata
            /// uses, so the property and its collection slot share one name.
            /// </summary>
            [NotPublic] public static readonly PropertyMetadata JavascriptSourcePropertyMetadata = new PropertyMetadata("JavascriptSource", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Its second argument "Javascript" is the same name JsSourceCollectionMetadata uses;
            /// this object is also passed into JsSourcePropertyDescriptor together with
            /// CollectionIndex.JsSource.
            /// </summary>
            [NotPublic] public static readonly PropertyMetadata JsSourcePropertyMetadata = new PropertyMetadata("JsSource", "Javascript", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            /// <summary>
            /// Unlike Name and Description, HasSyntaxErrors and IsAsyncJS pass null as the second
            /// name argument.
            /// </summary>
            [NotPublic] public static readonly PropertyMetadata HasSyntaxErrorsPropertyMetadata = new PropertyMetadata("HasSyntaxErrors", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
            [NotPublic] public static readonly PropertyMetadata IsAsyncJSPropertyMetadata = new PropertyMetadata("IsAsyncJS", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            [NotPublic] public static readonly PropertyMetadata IsAsyncJSWasSkippedPropertyMetadata = new PropertyMetadata("IsAsyncJSWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
            [NotPublic] public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            [NotPublic] public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            [NotPublic] public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            [NotPublic] public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            [NotPublic] public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

            #endregion

            #region internal accessors

            // convenience accessor(s) for internal properties
            [user] private static readonly Func<JavascriptNode, ISSSequence<JSInputParameter>> _jsInputParametersGetter = (obj) => obj._jsInputParameters;
            /// <summary>
            /// Each getter and setter pair reads or writes exactly one private field with no other
            /// logic, so writing through a setter delegate skips anything the public property
            /// setter does.
            /// </summary>
            [user] private static readonly Action<JavascriptNode, ISSSequence<JSInputParameter>> _jsInputParametersSetter = (obj, val) => obj._jsInputParameters = val;
            [user] private static readonly Func<JavascriptNode, ISSSequence<JSOutputParameter>> _jsOutputParametersGetter = (obj) => obj._jsOutputParameters;
            [user] private static readonly Action<JavascriptNode, ISSSequence<JSOutputParameter>> _jsOutputParametersSetter = (obj, val) => obj._jsOutputParameters = val;
            [user] private static readonly Func<JavascriptNode, ISSCollection<Argument>> _argumentsGetter = (obj) => obj._arguments;
            [user] private static readonly Action<JavascriptNode, ISSCollection<Argument>> _argumentsSetter = (obj, val) => obj._arguments = val;
            [user] private static readonly Func<JavascriptNode, ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
            [user] private static readonly Action<JavascriptNode, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
            [user] private static readonly Func<JavascriptNode, JavascriptExpression> _javascriptSourceGetter = (obj) => obj._javascriptSource;
            [user] private static readonly Action<JavascriptNode, JavascriptExpression> _javascriptSourceSetter = (obj, val) => obj._javascriptSource = val;
            [user] private static readonly Func<JavascriptNode, AbstractLightweightExpression> _jsSourceGetter = (obj) => obj._jsSource;
            [user] private static readonly Action<JavascriptNode, AbstractLightweightExpression> _jsSourceSetter = (obj, val) => obj._jsSource = val;
            [user] private static readonly Func<JavascriptNode, string> _nameGetter = (obj) => obj._name;
            [user] private static readonly Action<JavascriptNode, string> _nameSetter = (obj, val) => obj._name = val;
            [user] private static readonly Func<JavascriptNode, string> _descriptionGetter = (obj) => obj._description;
            [user] private static readonly Action<JavascriptNode, string> _descriptionSetter = (obj, val) => obj._description = val;
            [user] private static readonly Func<JavascriptNode, bool> _hasSyntaxErrorsGetter = (obj) => obj._hasSyntaxErrors;
            /// <summary>
            /// Assigns _hasSyntaxErrors directly; HasSyntaxErrorsPropertyDescriptor instead writes
            /// through the HasSyntaxErrors property.
            /// </summary>
            [user] private static readonly Action<JavascriptNode, bool> _hasSyntaxErrorsSetter = (obj, val) => obj._hasSyntaxErrors = val;
            [user] private static readonly Func<JavascriptNode, bool> _isAsyncJSGetter = (obj) => obj._isAsyncJS;
            [user] private static readonly Action<JavascriptNode, bool> _isAsyncJSSetter = (obj, val) => obj._isAsyncJS = val;
            [user] private static readonly Func<JavascriptNode, string> _createdByGetter = (obj) => obj._createdBy;
            [user] private static readonly Action<JavascriptNode, string> _createdBySetter = (obj, val) => obj._createdBy = val;
            [user] private static readonly Func<JavascriptNode, string> _lastModifiedByGetter = (obj) => obj._lastModifiedBy;
            [user] private static readonly Action<JavascriptNode, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            [user] private static readonly Func<JavascriptNode, System.DateTime> _lastModifiedDateGetter = (obj) => obj._lastModifiedDate;
            [user] private static readonly Action<JavascriptNode, System.DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            [user] private static readonly Func<JavascriptNode, string> _lastMergedByGetter = (obj) => obj._lastMergedBy;
            [user] private static readonly Action<JavascriptNode, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            [user] private static readonly Func<JavascriptNode, System.DateTime> _lastMergedDateGetter = (obj) => obj._lastMergedDate;
            [user] private static readonly Action<JavascriptNode, System.DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

            // propertyDescriptors
            [NotPublic] public static readonly NamePropertyDescriptor<JavascriptNode> NamePropertyDescriptor = new NamePropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null), o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
            /// <summary>
            /// Writes through the Description property, whereas the Name descriptor above writes
            /// through SetName, so any Name-specific handling in SetName also applies to edits made
            /// through the descriptor.
            /// </summary>
            [NotPublic] public static readonly DescriptionPropertyDescriptor<JavascriptNode> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null), o => DescriptionPropertyMetadata, obj => obj.Description, (obj, val) => obj.Description = val);

            /// <summary>
            /// Passes null for both arguments after the getter and links the descriptor to
            /// CollectionIndex.JavascriptSource and the same metadata instance, so the property and
            /// JavascriptSourceCollectionMetadata refer to one slot.
            /// </summary>
            [NotPublic] public static readonly JavascriptExpressionPropertyDescriptor JavascriptSourcePropertyDescriptor = new JavascriptExpressionPropertyDescriptor(
                new PropertyDescriptorInfo(PropertyType.JavascriptExpression, "JavascriptSource", "JavaScript", null, null, false, false, false, true, true, false, false, obj => null), o => JavascriptSourcePropertyMetadata, obj => obj.JavascriptSource, null, null, CollectionIndex.JavascriptSource, JavascriptSourcePropertyMetadata);
            /// <summary>
            /// This static instance is the identity that every lightweight expression callback
            /// below compares against; a child whose AssociatedProperty is any other descriptor
            /// object is ignored or rejected.
            /// </summary>
            [NotPublic] public static readonly LightweightExpressionPropertyDescriptor<JavascriptNode> JsSourcePropertyDescriptor = new LightweightExpressionPropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.LightweightExpression, "JsSource", "JavaScript", null, null, false, false, false, false, false, false, false, obj => null), o => JsSourcePropertyMetadata, obj => obj.JsSource, null, null, CollectionIndex.JsSource, JsSourcePropertyMetadata, PropertyType.None);
            /// <summary>
            /// Default value lambda returns false, the same as the field's default, so a new node
            /// reads as having no syntax errors.
            /// </summary>
            [NotPublic] public static readonly BooleanPropertyDescriptor<JavascriptNode> HasSyntaxErrorsPropertyDescriptor = new BooleanPropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "HasSyntaxErrors", "HasSyntaxErrors", null, null, false, false, false, false, false, false, false, obj => false), o => HasSyntaxErrorsPropertyMetadata, obj => obj.HasSyntaxErrors, (obj, val) => obj.HasSyntaxErrors = val);
            /// <summary>
            /// The setter argument is null, unlike HasSyntaxErrorsPropertyDescriptor, so this
            /// descriptor offers only a getter for IsAsyncJS.
            /// </summary>
            [NotPublic] public static readonly BooleanPropertyDescriptor<JavascriptNode> IsAsyncJSPropertyDescriptor = new BooleanPropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "IsAsyncJS", "IsAsyncJS", null, null, true, false, true, false, false, false, false, obj => false), o => IsAsyncJSPropertyMetadata, obj => obj.IsAsyncJS, null);
            /// <summary>
            /// The default lambda returns null rather than an empty string, so a node with no
            /// creator reads as null through this descriptor.
            /// </summary>
            [NotPublic] public static readonly StringPropertyDescriptor<JavascriptNode> CreatedByPropertyDescriptor = new StringPropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null), o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
            [NotPublic] public static readonly StringPropertyDescriptor<JavascriptNode> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null), o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
            /// <summary>
            /// Default is default(DateTime), the same value an unassigned _lastModifiedDate field
            /// holds.
            /// </summary>
            [NotPublic] public static readonly DateTimePropertyDescriptor<JavascriptNode> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(System.DateTime)), o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
            [NotPublic] public static readonly StringPropertyDescriptor<JavascriptNode> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null), o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
            /// <summary>
            /// Same shape as LastModifiedDatePropertyDescriptor, with getter and setter going
            /// through the LastMergedDate property.
            /// </summary>
            [NotPublic] public static readonly DateTimePropertyDescriptor<JavascriptNode> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<JavascriptNode>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(System.DateTime)), o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);


            #endregion

            #region metainformation about collections

            /// <summary>
            /// Input and output parameter collections share the "Parameters" group name and differ
            /// only in their element kind type and a few flags.
            /// </summary>
            [NotPublic] public static readonly CollectionMetadata JSInputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.JSInputParameters, "InputParameters", false, false, true, false, true, true, false, "Parameters", "All", false, typeof(JSInputParameter.Kind), false, false, false, true, false, false, false, false, false, false);
            [NotPublic] public static readonly CollectionMetadata JSOutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.JSOutputParameters, "OutputParameters", false, false, true, false, true, true, false, "Parameters", "All", false, typeof(JSOutputParameter.Kind), true, false, false, true, false, true, false, false, false, false);
            /// <summary>
            /// Arguments have no group name (null) where the parameter collections use
            /// "Parameters".
            /// </summary>
            [NotPublic] public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// The metadata collection is the only one here with a null name; its element kind type
            /// is AbstractMetadataKind.
            /// </summary>
            [NotPublic] public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            /// <summary>
            /// Index and name match JavascriptSourcePropertyDescriptor and
            /// JavascriptSourcePropertyMetadata, tying the JavascriptSource property to this slot.
            /// </summary>
            [NotPublic] public static readonly CollectionMetadata JavascriptSourceCollectionMetadata = new CollectionMetadata(CollectionIndex.JavascriptSource, "Value", false, false, false, true, false, false, false, null, null, false, typeof(JavascriptExpression.Kind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Returned by GetChildCollectionMetadata for the JsSource child, so any code asking
            /// where that expression lives gets this index and the name "Javascript".
            /// </summary>
            [NotPublic] public static readonly CollectionMetadata JsSourceCollectionMetadata = new CollectionMetadata(CollectionIndex.JsSource, "Javascript", false, false, false, true, false, false, false, null, null, false, typeof(LightweightExpression.Kind), false, false, false, false, false, false, false, false, true, false);

            #endregion

            #region synthetic properties

            // special properties, generally producing synthetic events
            [user] private static readonly Func<JavascriptNode, bool> _isAsyncJSValueIsValidGetter = (obj) => obj._isAsyncJSValueIsValid;
            /// <summary>
            /// Assigns _isAsyncJSValueIsValid directly with no other logic, like the accessors
            /// above.
            /// </summary>
            [user] private static readonly Action<JavascriptNode, bool> _isAsyncJSValueIsValidSetter = (obj, val) => obj._isAsyncJSValueIsValid = val;

            #endregion
            #endregion

            #region Constructors

            /// <summary>
            /// The explicit cast compiles for any class type, so a parent that does not implement
            /// IParent&lt;AbstractNode&gt; fails at run time with InvalidCastException; a null
            /// parent passes through as null.
            /// </summary>
            public JavascriptNode(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// Same forwarding as the entity overload, for a flow parent.
            /// </summary>
            public JavascriptNode(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// Same forwarding, for a web interactive content node parent.
            /// </summary>
            public JavascriptNode(AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name)
            {
            }

            #endregion

            #region Lightweight expression children

            /// <summary>
            /// Rebind validity is decided per expression property; only the JsSource expression has
            /// a rule here.
            /// </summary>
            bool IObjectWithLightweightExpressions.IsValidObjectForRebind(PropertyDescriptor associatedProperty, AbstractObject obj)
            {
                if (associatedProperty == JsSourcePropertyDescriptor)
                {
                    // Delegates to the JsSource-specific check, so changing which objects that
                    // expression may bind to is done in that method.
                    return IsValidObjectForRebindInJsSourceLightweightExpression(obj);
                }
                // Any other associated property throws, so adding another lightweight expression
                // property requires adding a branch here.
                throw new InvalidOperationException("Don't know what to do with this expression");
            }

            void IParent<AbstractLightweightExpression>.AddChild(AbstractLightweightExpression child, bool isLazyLoading)
            {
                // Only the JsSource child is handled; a child tied to any other descriptor is
                // silently not attached.
                if (child.AssociatedProperty == JsSourcePropertyDescriptor)
                {
                    // Checks that the slot is still empty, because the node holds at most one
                    // JsSource expression and attaching a second would replace the first.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(JsSource);
                    // The assignment comes before OnAfterChildAdded so that the hook already sees
                    // the child in place.
                    SetJsSource(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
            }

            /// <summary>
            /// Mirrors AddChild: a child for another descriptor is left alone, and the JsSource
            /// child is detached by setting the slot to null.
            /// </summary>
            void IParent<AbstractLightweightExpression>.RemoveChild(AbstractLightweightExpression child)
            {
                if (child.AssociatedProperty == JsSourcePropertyDescriptor)
                {
                    // Checks that an expression is present before clearing it, the reverse of the
                    // check in AddChild.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(JsSource);
                    SetJsSource(null, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Forwards a change made inside the JsSource expression so that it is reported as an
            /// update of this node.
            /// </summary>
            void IParent<AbstractLightweightExpression>.OnChildUpdate(AbstractLightweightExpression child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Checks that the change originated in the child itself, not in an object nested
                // below it.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBe(originalChangeMetadataOwner, child);
                if (child.AssociatedProperty == JsSourcePropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(JsSource);
                    // The cast throws InvalidCastException if the change metadata is a Metadata
                    // subtype other than PropertyMetadata.
                    OnPropertyUpdate((PropertyMetadata)originalChangeMetadata);
                }
            }

            /// <summary>
            /// Gives the collection metadata for the single expression slot even though the
            /// expression lives in a property.
            /// </summary>
            CollectionMetadata IParent<AbstractLightweightExpression>.GetChildCollectionMetadata(AbstractLightweightExpression child)
            {
                if (child.AssociatedProperty == JsSourcePropertyDescriptor)
                {
                    return JsSourceCollectionMetadata;
                }
                // Throws for any child whose AssociatedProperty is not JsSourcePropertyDescriptor,
                // as IsValidObjectForRebind does.
                throw new InvalidOperationException("Couldn't find collection metadata for this expression");
            }

            /// <summary>
            /// The JsSource expression stands in a property, not in a collection (as expressions do in AbstractObject).
            /// </summary>
            ISSCollection<AbstractLightweightExpression> IParent<AbstractLightweightExpression>.GetChildCollection(AbstractLightweightExpression child)
            {
                // Every call throws, so code that handles expression children generically must
                // reach this one through JsSource and GetChildCollectionMetadata, not through a
                // collection.
                throw new InvalidOperationException();
            }

            #endregion

            #region Code for supporting $parameters and $actions in JavaScript

            /// <summary>
            /// Builds the left-hand side of an assignment to an output parameter, for example
            /// DisplayName "Result" gives "$parameters.Result = ".
            /// </summary>
            public static readonly Func<Variables.JSOutputParameter, string> OutputDump = (o) => GetScopeObjectRefNameForParameter(o.DisplayName) + " = ";
            /// <summary>
            /// Builds a read of an input parameter, for example DisplayName "Count" gives
            /// "$parameters.Count".
            /// </summary>
            public static readonly Func<Variables.JSInputParameter, string> InputDump = (i) => GetScopeObjectRefNameForParameter(i.DisplayName);
            /// <summary>
            /// Casts the target to Interfaces.IObject to reach its DisplayName, then appends "()"
            /// to the name from GetScopeObjectRefNameForAction; a target that does not implement
            /// that interface throws InvalidCastException.
            /// </summary>
            public static readonly Func<Model.Interfaces.IExecuteActionClientSideTarget, string> ActionDump = (a) => GetScopeObjectRefNameForAction(((Interfaces.IObject)a).AsAbstractObject.DisplayName) + "()";

            /// <summary>
            /// Input and output parameters share this prefix, so both appear as $parameters.Name in
            /// JavaScript with no direction marker.
            /// </summary>
            internal static string GetScopeObjectRefNameForParameter(string parameterName) => $"$parameters.{parameterName}";

            /// <summary>
            /// Maps element kinds to the scope object they are referenced through: both parameter
            /// kinds use "$parameters" and client screen actions use "$actions".
            /// </summary>
            private static readonly Dictionary<AbstractObjectKind, string> KindsToPrefixes = new Dictionary<AbstractObjectKind, string>()
            {
                { Variables.AbstractInputParameterKind<Variables.JSInputParameter.Kind>.Instance, "$parameters" },
                { Variables.AbstractOutputParameterKind<Variables.JSOutputParameter.Kind>.Instance, "$parameters" },
                { NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance, "$actions" }
            };

            /// <summary>
            /// Named capture group for the parameter name, letting a match show whether the
            /// $parameters alternative matched.
            /// </summary>
            private static readonly string ParameterGroup = "paramelement";
            /// <summary>
            /// Named capture group for the action name, filled only when the $actions alternative
            /// matched.
            /// </summary>
            private static readonly string ActionGroup = "actionelement";

            /// <summary>
            /// Matches a dot followed by one or more ASCII letters, digits or underscores, so a
            /// name with any other character is cut short, for example "$parameters.a-b" captures
            /// "a".
            /// </summary>
            private static readonly string ParameterReferencePart = @"\.(?<" + ParameterGroup + ">[0-9a-zA-Z_]+)";
            private static readonly string ActionReferencePart = @"\.(?<" + ActionGroup + ">[0-9a-zA-Z_]+)";

            /// <summary>
            /// Regex.Escape turns each "$" into a literal, giving two alternatives; in
            /// "$parameters.Count + $actions.Save()" the first match captures paramelement "Count"
            /// and the second captures actionelement "Save". The pattern needs no word boundary, so
            /// "x$parameters.y" also matches.
            /// </summary>
            private static readonly Regex ScopeReferenceRegex = new Regex(Regex.Escape("$parameters") + ParameterReferencePart + "|" + Regex.Escape("$actions") + ActionReferencePart, RegexOptions.Multiline);
            #endregion
        }
    }
}
