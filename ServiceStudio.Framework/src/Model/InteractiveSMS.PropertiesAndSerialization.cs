using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using C5;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Properties;
using ServiceStudio.ServerCommunications.API;
using NRNodes = global::ServiceStudio.Model.NRNodes;
namespace ServiceStudio.Model {
    public static partial class Nodes {
        /// <summary>
        /// Represents an Interactive SMS in the look and fell system
        ///           Options pane consists of:
        /// - Entry
        ///           - Title
        ///           - Caption
        ///           - Screen Action pane
        ///           - Options that abstract on a destination 
        ///           Entry and title should not appear on: InteractiveWebBlock
        ///           Caption should not appear on: InteractiveWebBlock, PushNotification
        ///           Screen Actions should not appear on: PushNotification
        /// </summary>
        /// <remarks>
        /// See: <seealso cref="ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode"/>
        /// </remarks>
        public sealed partial class InteractiveSMS : AbstractNonQueueSMSContentNode, ServiceStudio.Model.Interfaces.ISMSDestination, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IServerScreenFlowNodeWithLabeledNavigationLinks, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNodeWithLabeledNavigationLinks, ServiceStudio.Model.Interfaces.IScreenFlowNodeWithNavigationLinks, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
        {
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly < Type >()
            {
                // Maps a requested child type to the collections that can hold such children
                // directly. A type may map to several collections, and each branch ends the
                // sequence right after its own list.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Actions can live in either the preparation collection or the screen actions
                // collection, so both are returned.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Intermediate objects come from the metadata collection and from the SMS patterns
                // collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield break;
                }
                // Almost every collection can hold objects with metadata. Text resources are not
                // included.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISMSDestination))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Navigation links are only found in the links collection.
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.SMSPattern))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // No need to check dynamic children as no descendant class provides dynamic children.
                    yield return ServiceStudio.Model.Nodes.AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield break;
                }
                // Types not listed above fall through to this check, and the sequence ends empty.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// The child collections of InteractiveSMS.
            /// </summary>
            /// <see cref="ChildCollectionMetadata"/>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Lists every child collection of this node, starting with text resources and
                    // ending with links. Collections inherited from base types are listed
                    // alongside this type's own.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
            }

            public Priority PriorityDefaultValue
            {
                get
                {
                    // New nodes start at normal priority.
                    return Priority.Normal;
                }
            }

            public SMSDeliveryReportWithInheritance DeliveryReportDefaultValue
            {
                get
                {
                    // The delivery report default is the enum's Default member, which leaves the
                    // setting to be inherited.
                    return SMSDeliveryReportWithInheritance.Default;
                }
            }

            /// <summary>
            /// A function to get the value of <see cref="Priority"/>. Use this when performing getter operations through visitors.
            /// </summary>
            /// <remarks>
            /// The getter is as follows:
            /// <code>
            /// <![CDATA[
            /// obj => obj._priority;
            /// ]]>
            /// </code>
            /// </remarks>
            private static readonly Func<Nodes.InteractiveSMS, Priority> _priorityGetter = obj => obj._priority;

            /// <summary>
            /// An action to set the value of <see cref="Priority"/>. Use this when performing setter operations through visitors.
            /// </summary>
            /// <remarks>
            /// The setter is as follows:
            /// <code>
            /// <![CDATA[
            /// (obj, val) => obj._priority = val;
            /// ]]>
            /// </code>
            /// </remarks>
            private static readonly Action<Nodes.InteractiveSMS, Priority> _prioritySetter = (obj, val) => obj._priority = val;

            /// <summary>
            /// A function to get the value of <see cref="DeliveryReport"/>. Use this when performing getter operations through visitors.
            /// </summary>
            /// <remarks>
            /// The getter is as follows:
            /// <code>
            /// <![CDATA[
            /// obj => obj._deliveryReport;
            /// ]]>
            /// </code>
            /// </remarks>
            private static readonly Func<Nodes.InteractiveSMS, SMSDeliveryReportWithInheritance> _deliveryReportGetter = obj => obj._deliveryReport;

            /// <summary>
            /// An action to set the value of <see cref="DeliveryReport"/>. Use this when performing setter operations through visitors.
            /// </summary>
            /// <remarks>
            /// The setter is as follows:
            /// <code>
            /// <![CDATA[
            /// (obj, val) => obj._deliveryReport = val;
            /// ]]>
            /// </code>
            /// </remarks>
            private static readonly Action<Nodes.InteractiveSMS, SMSDeliveryReportWithInheritance> _deliveryReportSetter = (obj, val) => obj._deliveryReport = val;

            /// <summary>
            /// A function to get the value of <see cref="LargeAccount"/>. Use this when performing getter operations through visitors.
            /// </summary>
            /// <remarks>
            /// The getter is as follows:
            /// <code>
            /// <![CDATA[
            /// obj => obj._largeAccount;
            /// ]]>
            /// </code>
            /// </remarks>
            private static readonly Func<Nodes.InteractiveSMS, Nodes.ApplicationPhone> _largeAccountGetter = obj => obj._largeAccount;

            /// <summary>
            /// An action to set the value of <see cref="LargeAccount"/>. Use this when performing setter operations through visitors.
            /// </summary>
            /// <remarks>
            /// The setter is as follows:
            /// <code>
            /// <![CDATA[
            /// (obj, val) => obj._largeAccount = val;
            /// ]]>
            /// </code>
            /// </remarks>
            private static readonly Action<Nodes.InteractiveSMS, Nodes.ApplicationPhone> _largeAccountSetter = (obj, val) => obj._largeAccount = val;

            /// <summary>
            /// A function to get the value of <see cref="PreviousLargeAccountValue"/>. Use this when performing getter operations through visitors.
            /// </summary>
            /// <remarks>
            /// The getter is as follows:
            /// <code>
            /// <![CDATA[
            /// obj => obj._previousLargeAccountValue;
            /// ]]>
            /// </code>
            /// </remarks>
            private static readonly Func<Nodes.InteractiveSMS, PreviousValue> _previousLargeAccountValueGetter = obj => obj._previousLargeAccountValue;

            /// <summary>
            /// An action to set the value of <see cref="PreviousLargeAccountValue"/>. Use this when performing setter operations through visitors.
            /// </summary>
            /// <remarks>
            /// The setter is as follows:
            /// <code>
            /// <![CDATA[
            /// (obj, val) => obj._previousLargeAccountValue = val;
            /// ]]>
            /// </code>
            /// </remarks>
            private static readonly Action<Nodes.InteractiveSMS, PreviousValue> _previousLargeAccountValueSetter = (obj, val) => obj._previousLargeAccountValue = val;

            /// <summary>
            /// The property descriptor for the <see cref="InteractiveSMS.Priority"/> property.
            /// </summary>
            /// <seealso cref="InteractiveSMS.PriorityPropertyMetadata"/>
            /// <seealso cref="InteractiveSMS.Priority"/>
            public static readonly new EnumPropertyDescriptor<Nodes.InteractiveSMS, Priority> PriorityPropertyDescriptor = new EnumPropertyDescriptor<Nodes.InteractiveSMS, Priority>(new PropertyDescriptorInfo(PropertyType.Choice, "Priority", "Priority", null, null, false, false, false, true, true, false, false, obj => ((Nodes.InteractiveSMS)obj).PriorityDefaultValue, null), o => PriorityPropertyMetadata, obj => obj.Priority, (obj, val) => obj.Priority = val);
            /// <summary>
            /// The property descriptor for the <see cref="InteractiveSMS.DeliveryReport"/> property.
            /// </summary>
            /// <seealso cref="InteractiveSMS.DeliveryReportPropertyMetadata"/>
            /// <seealso cref="InteractiveSMS.DeliveryReport"/>
            public static readonly new EnumPropertyDescriptor<Nodes.InteractiveSMS, SMSDeliveryReportWithInheritance> DeliveryReportPropertyDescriptor = new EnumPropertyDescriptor<Nodes.InteractiveSMS, SMSDeliveryReportWithInheritance>(new PropertyDescriptorInfo(PropertyType.Choice, "DeliveryReport", "Delivery Report", null, null, false, false, false, true, true, false, false, obj => ((Nodes.InteractiveSMS)obj).DeliveryReportDefaultValue, null), o => DeliveryReportPropertyMetadata, obj => obj.DeliveryReport, (obj, val) => obj.DeliveryReport = val);
            /// <summary>
            /// The property descriptor for the <see cref="InteractiveSMS.LargeAccount"/> property.
            /// </summary>
            /// <seealso cref="InteractiveSMS.LargeAccountPropertyMetadata"/>
            /// <seealso cref="InteractiveSMS.LargeAccount"/>
            public static readonly new ReferedByNamePropertyDescriptor<Nodes.InteractiveSMS, Nodes.ApplicationPhone> LargeAccountPropertyDescriptor = new ReferedByNamePropertyDescriptor<Nodes.InteractiveSMS, Nodes.ApplicationPhone>(new PropertyDescriptorInfo(PropertyType.RefInternal, "LargeAccount", "Large Account", "ServiceStudio.Framework/Images/Entry.ico", null, false, false, false, true, true, false, false, obj => null, null), o => LargeAccountPropertyMetadata, obj => obj.LargeAccount, (obj, val) => obj.LargeAccount = val, obj => obj.PreviousLargeAccountValue, (obj, val) => obj.PreviousLargeAccountValue = val);
            /// <summary>
            /// The property descriptor for the <see cref="InteractiveSMS.PreviousLargeAccountValue"/> property.
            /// </summary>
            /// <seealso cref="InteractiveSMS.PreviousLargeAccountValuePropertyMetadata"/>
            /// <seealso cref="InteractiveSMS.PreviousLargeAccountValue"/>
            public static readonly new PreviousValuePropertyDescriptor<ServiceStudio.Model.Nodes.InteractiveSMS> PreviousLargeAccountValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Nodes.InteractiveSMS>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousLargeAccountValue", "PreviousLargeAccountValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousLargeAccountValuePropertyMetadata, obj => obj.PreviousLargeAccountValue, LargeAccountPropertyDescriptor);

            private void InitializeDefaultValues()
            {
                // Only an unset priority, meaning the enum's zero value, is replaced. A priority
                // already assigned by the base constructor is kept.
                if (Priority == default(Priority))
                {
                    Priority = PriorityDefaultValue;
                }

                // Applies the delivery report default only while the value is still Default.
                if (DeliveryReport == SMSDeliveryReportWithInheritance.Default)
                {
                    DeliveryReport = DeliveryReportDefaultValue;
                }
            }

            /// <summary>
            /// Initializes a new instance of <see cref="InteractiveSMS"/>.
            /// </summary>
            /// <param name="parent">Required parent of instance.</param>
            /// <param name="name">Required name of instance. Must not be null always.</param>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public InteractiveSMS(AbstractEntity parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// Initializes a new instance of <see cref="InteractiveSMS"/>.
            /// </summary>
            /// <param name="parent">Required parent of instance.</param>
            /// <param name="name">Required name of instance. Must not be null always.</param>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public InteractiveSMS(AbstractFlow parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// Initializes a new instance of <see cref="InteractiveSMS"/>.
            /// </summary>
            /// <param name="parent">Required parent of instance.</param>
            /// <param name="name">Required name of instance. Must not be null always.</param>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public InteractiveSMS(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public InteractiveSMS(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name) : base(parent, name)
            {
                // Defaults and OnAfterInit run under the write lock so no reader sees a
                // half-initialized node. The finally block releases the lock even if
                // initialization throws.
                EnterWriteLock();

                try
                {
                    // Defaults must be in place before OnAfterInit so that code sees the final
                    // values.
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Used to deserialize an <see cref="Nodes.InteractiveSMS"/> instance from another when cloning.
            /// </summary>
            /// <param name="key">Required new object key.</param>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            private InteractiveSMS(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Creates an instance with all parameters that matches the model attributes.
            /// Used internally by serializations.
            /// </summary>
            /// <param name="parent">The parent of the instance.</param>
            /// <param name="key">The object key of the instance.</param>
            /// <param name="name">The name of the instance.</param>
            [ModelAPIConstructor]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            internal InteractiveSMS(Interfaces.IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key, name)
            {
                // Same locked initialization as the public constructor, used when the key is
                // supplied by serialization.
                EnterWriteLock();

                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Used to deserialize an <see cref="Nodes.InteractiveSMS"/> instance from an <see cref="IUndoDeserializer"/> reader.
            /// </summary>
            /// <param name="reader">The reader to deserialize the instance from.</param>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public InteractiveSMS(IUndoDeserializer reader) : base(reader)
            {
                // Fields are read in the same order Serialize writes them after the base part:
                // priority, delivery report, large account, previous value. Reordering either side
                // shifts every later field.
                reader.Read(out this._priority);
                reader.Read(out this._deliveryReport);
                // The account comes back as the stored reference; no rebind or validity check runs
                // during undo restore.
                reader.Read(out this._largeAccount);
                reader.Read(out this._previousLargeAccountValue);
            }

            #region Serializers

            /// <summary>
            /// Serializes this instance.
            /// </summary>
            /// <param name="writer">The writer to serialize with.</param>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public override void Serialize(IBinarySerializer writer)
            {
                // WARNING: Don't change the write order of the root class properties: Priority, DeliveryReport, LargeAccount, and PreviousLargeAccountValue!
                base.Serialize(writer);

                // Each property is written only when the writer asks for it, so a writer that
                // skips some metadata produces a shorter stream; the readers must apply the same
                // selection.
                if (writer.ShouldSerialize(PriorityPropertyMetadata))
                {
                    writer.Write(_priority);
                }

                if (writer.ShouldSerialize(DeliveryReportPropertyMetadata))
                {
                    writer.Write(_deliveryReport);
                }

                if (writer.ShouldSerialize(LargeAccountPropertyMetadata))
                {
                    writer.Write(_largeAccount);
                }

                if (writer.ShouldSerialize(PreviousLargeAccountValuePropertyMetadata))
                {
                    writer.Write(_previousLargeAccountValue);
                }
            }

            /// <summary>
            /// Reads property attributes from an <see cref="IObjectAttributeReader"/> loader.
            /// </summary>
            /// <param name="loader">The loader to read the properties from.</param>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // WARNING: Don't change the load property order of the root class properties: Priority, DeliveryReport, LargeAccount, and PreviousLargeAccountValue!
                base.LoadPropertyAttributes(loader);

                // Loading assigns the fields directly and bypasses the property setters.
                this._priority = loader.GetEnum<Priority>(PriorityPropertyMetadata);
                this._deliveryReport = loader.GetEnum<SMSDeliveryReportWithInheritance>(DeliveryReportPropertyMetadata);
                // The reference is resolved through the loader with this node as the referer, so
                // it may come back null when the account cannot be found.
                this._largeAccount = loader.LoadReference<Nodes.ApplicationPhone>(this, LargeAccountPropertyMetadata);
                // The previous value is what lets an unresolved account name be rebound later
                // through Rebind.
                this._previousLargeAccountValue = loader.GetPreviousValue(PreviousLargeAccountValuePropertyMetadata);
            }

            /// <summary>
            /// Saves all the properties.
            /// </summary>
            /// <param name="saver">The saver to save the properties to.</param>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, PriorityPropertyMetadata))
                {
                    saver.AddAttribute(PriorityPropertyMetadata, _priority);
                }

                if (saver.ShouldSave(this, DeliveryReportPropertyMetadata))
                {
                    saver.AddAttribute(DeliveryReportPropertyMetadata, _deliveryReport);
                }

                if (saver.ShouldSave(this, LargeAccountPropertyMetadata))
                {
                    // The previous-value metadata is passed along with the reference.
                    saver.SaveReference(this, LargeAccountPropertyMetadata, PreviousLargeAccountValuePropertyMetadata, _largeAccount);
                }

                if (saver.ShouldSave(this, PreviousLargeAccountValuePropertyMetadata))
                {
                    // The previous value is written only while the account is unresolved. Once
                    // LargeAccount is set, the stale name is dropped from the file, even if the
                    // field still holds one.
                    if (_previousLargeAccountValue != null && _largeAccount == null)
                    {
                        saver.AddAttribute(PreviousLargeAccountValuePropertyMetadata, _previousLargeAccountValue);
                    }
                }
            }

            #endregion

            #region References

            /// <summary>
            /// Replaces any reference it has to previousObject, with the newObject
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "<Pending>")]
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                // WARNING: Don't change the order of the root class calls: ReplaceReferences.
                base.ReplaceReferences(previousObject, newObject);

                // Comparison is by reference identity, not by name. Only the exact instance being
                // replaced triggers a change.
                if (_largeAccount != null && ReferenceEquals(previousObject, _largeAccount))
                {
                    // If the replacement is not an ApplicationPhone, the cast yields null and the
                    // account is cleared.
                    var castedNewObj = newObject as Nodes.ApplicationPhone;
                    // The setter is used here, unlike in CleanupReferences, so the
                    // ReferenceReplaced reason reaches the set logic.
                    this.SetLargeAccount(castedNewObj, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Remove all references to this object
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "<Pending>")]
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                // Cleanup must run with change tracking off. The field is cleared directly, so no
                // undo record or change notification is produced.
                OwnerESpace.TrackChanges.MustBeFalse();

                if (_largeAccount != null && ReferenceEquals(previousObject, _largeAccount))
                {
                    // Only the reference is cleared; any previous-value record is left as it is.
                    _largeAccount = default(Nodes.ApplicationPhone);
                }
            }

            /// <summary>
            /// Returns an <see cref="System.Collections.IEnumerable"/> of this object's reference objects.
            /// </summary>
            /// <returns>An <see cref="System.Collections.Generic.IEnumerable{T}"/> of <see cref="ServiceStudio.Model.AbstractObject"/></returns>
            public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    // Base references come first, then this node's own account, so callers walking
                    // the list see inherited references first.
                    foreach (AbstractObject o in base.ReferedObjects)
                    {
                        yield return o;
                    }

                    // A null account contributes nothing, so an unresolved account never appears
                    // among the referred objects.
                    if (_largeAccount != null)
                    {
                        yield return _largeAccount;
                    }
                }
            }

            #endregion

            #region ReferedByName

            /// <summary>
            /// Tries to rebind the account after an object is renamed. It returns false only when
            /// the renamed object matches the remembered name but cannot be bound. Renames that
            /// don't match return true and leave everything unchanged.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
            {
                var result = true;

                var renamedObjectUsedName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                var renamedObjectName = renamedObj.AsAbstractObject.Name;

                // Names are compared case-insensitively against the name remembered when the
                // reference was lost.
                if (PreviousLargeAccountValue != null && renamedObjectName.EqualsIgnoreCase(PreviousLargeAccountValue.PreviousName))
                {
                    // A match by name alone is not enough; the renamed object must also be an
                    // ApplicationPhone.
                    var castedRenamedObj = renamedObj as Nodes.ApplicationPhone;
                    if (castedRenamedObj == null)
                    {
                        result = false;
                    }
                    else if (renamedObjectUsedName.EqualsIgnoreCase(PreviousLargeAccountValue.PreviousNameUsedInReference) && LargeAccountPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(LargeAccountPropertyDescriptor, renamedObj))
                    {
                        // The account is set before the previous value is cleared, so the name
                        // record is dropped only after a successful bind.
                        LargeAccount = castedRenamedObj;
                        PreviousLargeAccountValue = null;
                    }
                    else
                    {
                        result = false;
                    }
                }

                return result;
            }

            IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    // At most one unbound name is reported: the remembered account name, while no
                    // account is bound.
                    if (PreviousLargeAccountValue != null)
                    {
                        yield return PreviousLargeAccountValue.PreviousName;
                    }
                }
            }

            #endregion

            #region Recursivity

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region Merge

            /// <summary>
            /// After a merge, a property update is raised only for the properties the merge
            /// actually set, and base properties are handled first.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(PriorityPropertyMetadata))
                {
                    // Each set property raises its own update, so listeners watching one property
                    // are not disturbed by merges of another.
                    OnPropertyUpdate(PriorityPropertyMetadata);
                }

                if (wasSet(DeliveryReportPropertyMetadata))
                {
                    OnPropertyUpdate(DeliveryReportPropertyMetadata);
                }

                if (wasSet(LargeAccountPropertyMetadata))
                {
                    OnPropertyUpdate(LargeAccountPropertyMetadata);
                }

                // The previous-value record gets its own update so name-based rebinding sees
                // merged changes.
                if (wasSet(PreviousLargeAccountValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousLargeAccountValuePropertyMetadata);
                }
            }

            #endregion
        }
    }
}
