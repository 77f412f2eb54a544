/*
 * Supplies the static delegates that the SMS content node's property and collection code calls to
 * read default values, fetch property metadata and reach backing fields. It also holds the
 * closures that add or remove input parameters and top-level widgets. Default-value getters take
 * the generic IObject and, where they need instance state, cast it to this node type. Metadata
 * getters ignore their argument and return the shared static metadata. Field getters and setters
 * touch the private fields directly, so whatever the public property setters do is skipped through
 * them. The add and remove methods only build actions, and nothing changes until a returned action
 * is invoked.
 */
using System;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Main model entities that describe a service studio model
    /// </summary>
    public static partial class Nodes
    {
        /// <summary>
        /// Base for all AbstractSMSContentNode
        /// </summary>
        public abstract partial class AbstractSMSContentNode :
            AbstractContentNode,
            ITopLevelSMSWidgetParent
        {
            /// <summary>
            /// Ignores the node it receives and returns the static EncodingPropertyMetadata, so
            /// every instance shares one metadata object; the other metadata getters in this file
            /// follow the same pattern.
            /// </summary>
            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> EncodingPropertyMetadataGetter =
                o => EncodingPropertyMetadata;

            /// <summary>
            /// Casts the argument to AbstractSMSContentNode before reading PhoneSlotDefaultValue,
            /// so this default is read from the instance; an object of another type makes the cast
            /// throw InvalidCastException.
            /// </summary>
            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> PhoneSlotDefaultValueGetter =
                obj => ((AbstractSMSContentNode)obj).PhoneSlotDefaultValue;

            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> PhoneSlotPropertyMetadataGetter =
                o => PhoneSlotPropertyMetadata;

            /// <summary>
            /// String properties without an instance-based default report null here, as the
            /// CreatedBy, LastModifiedBy and LastMergedBy default getters below also do.
            /// </summary>
            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> BillingDescriptionDefaultValueGetter =
                obj => null;

            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> BillingDescriptionPropertyMetadataGetter =
                o => BillingDescriptionPropertyMetadata;

            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> BillingCodeDefaultValueGetter =
                obj => null;

            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> BillingCodePropertyMetadataGetter =
                o => BillingCodePropertyMetadata;

            /// <summary>
            /// Like the phone slot default, this one is read from the instance after a cast, so it
            /// must be handed an AbstractSMSContentNode.
            /// </summary>
            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> MaxLengthDefaultValueGetter =
                obj => ((AbstractSMSContentNode)obj).MaxLengthDefaultValue;

            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> MaxLengthPropertyMetadataGetter =
                o => MaxLengthPropertyMetadata;

            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> CreatedByDefaultValueGetter =
                obj => null;

            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> CreatedByPropertyMetadataGetter =
                o => CreatedByPropertyMetadata;

            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> LastModifiedByDefaultValueGetter =
                obj => null;

            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> LastModifiedByPropertyMetadataGetter =
                o => LastModifiedByPropertyMetadata;

            /// <summary>
            /// Date properties default to default(DateTime), which is DateTime.MinValue (year 1,
            /// midnight) rather than null, because DateTime is a value type; callers receive that
            /// value boxed as object.
            /// </summary>
            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> LastModifiedDateDefaultValueGetter =
                obj => default(DateTime);

            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> LastModifiedDatePropertyMetadataGetter =
                o => LastModifiedDatePropertyMetadata;

            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> LastMergedByDefaultValueGetter =
                obj => null;

            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> LastMergedByPropertyMetadataGetter =
                o => LastMergedByPropertyMetadata;

            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> LastMergedDateDefaultValueGetter =
                obj => default(DateTime);

            private static readonly Func<AbstractSMSContentNode, PropertyMetadata> LastMergedDatePropertyMetadataGetter =
                o => LastMergedDatePropertyMetadata;

            /// <summary>
            /// Reads the backing field directly instead of going through the Description property;
            /// the paired setter likewise only assigns the field, with no other work done by this
            /// code.
            /// </summary>
            private static readonly Func<AbstractSMSContentNode, string> DescriptionFieldGetter =
                obj => obj._description;

            private static readonly Action<AbstractSMSContentNode, string> DescriptionFieldSetter =
                (obj, val) => obj._description = val;

            private static readonly Func<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSEncodingWithInheritance> EncodingFieldGetter =
                obj => obj._encoding;

            private static readonly Action<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSEncodingWithInheritance> EncodingFieldSetter =
                (obj, val) => obj._encoding = val;

            private static readonly Func<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSSlotWithInheritance> PhoneSlotFieldGetter =
                obj => obj._phoneSlot;

            private static readonly Action<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSSlotWithInheritance> PhoneSlotFieldSetter =
                (obj, val) => obj._phoneSlot = val;

            private static readonly Func<AbstractSMSContentNode, string> BillingDescriptionFieldGetter =
                obj => obj._billingDescription;

            private static readonly Action<AbstractSMSContentNode, string> BillingDescriptionFieldSetter =
                (obj, val) => obj._billingDescription = val;

            private static readonly Func<AbstractSMSContentNode, string> BillingCodeFieldGetter =
                obj => obj._billingCode;

            private static readonly Action<AbstractSMSContentNode, string> BillingCodeFieldSetter =
                (obj, val) => obj._billingCode = val;

            private static readonly Func<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSMaxLength> MaxLengthFieldGetter =
                obj => obj._maxLength;

            private static readonly Action<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSMaxLength> MaxLengthFieldSetter =
                (obj, val) => obj._maxLength = val;

            private static readonly Func<AbstractSMSContentNode, string> CreatedByFieldGetter =
                obj => obj._createdBy;

            private static readonly Action<AbstractSMSContentNode, string> CreatedByFieldSetter =
                (obj, val) => obj._createdBy = val;

            private static readonly Func<AbstractSMSContentNode, string> LastModifiedByFieldGetter =
                obj => obj._lastModifiedBy;

            private static readonly Action<AbstractSMSContentNode, string> LastModifiedByFieldSetter =
                (obj, val) => obj._lastModifiedBy = val;

            private static readonly Func<AbstractSMSContentNode, DateTime> LastModifiedDateFieldGetter =
                obj => obj._lastModifiedDate;

            private static readonly Action<AbstractSMSContentNode, DateTime> LastModifiedDateFieldSetter =
                (obj, val) => obj._lastModifiedDate = val;

            private static readonly Func<AbstractSMSContentNode, string> LastMergedByFieldGetter =
                obj => obj._lastMergedBy;

            private static readonly Action<AbstractSMSContentNode, string> LastMergedByFieldSetter =
                (obj, val) => obj._lastMergedBy = val;

            private static readonly Func<AbstractSMSContentNode, DateTime> LastMergedDateFieldGetter =
                obj => obj._lastMergedDate;

            private static readonly Action<AbstractSMSContentNode, DateTime> LastMergedDateFieldSetter =
                (obj, val) => obj._lastMergedDate = val;

            /// <summary>
            /// The setter below swaps the whole sequence reference; single items are added and
            /// removed through the actions at the end of the class instead.
            /// </summary>
            private static readonly Func<AbstractSMSContentNode, ISSSequence<Variables.SerializableInputParameter>> InputParametersFieldGetter =
                obj => obj._inputParameters;

            private static readonly Action<AbstractSMSContentNode, ISSSequence<Variables.SerializableInputParameter>> InputParametersFieldSetter =
                (obj, val) => obj._inputParameters = val;

            private static readonly Func<AbstractSMSContentNode, ISSSequence<SMSWidgets.AbstractTopLevelWidget>> WidgetsFieldGetter =
                obj => obj._widgets;

            private static readonly Action<AbstractSMSContentNode, ISSSequence<SMSWidgets.AbstractTopLevelWidget>> WidgetsFieldSetter =
                (obj, val) => obj._widgets = val;

            /// <summary>
            /// Returns null for every tag name, so no additional import data is supplied for any
            /// tag.
            /// </summary>
            private static readonly Func<string, ServiceStudio.Import.IImportAdditionalData> ImportAdditionalDataProvider =
                tagName => null;

            /// <summary>
            /// Calls Rebind(null) on the expression it receives; a null expression passed in causes
            /// a NullReferenceException.
            /// </summary>
            private static readonly Action<ServiceStudio.Expressions.ParsedExpression> ExpressionRebinder =
                expr => expr.Rebind(null);

            /// <summary>
            /// Builds a deferred add: the child is captured now, but the collection is prepared and
            /// the child appended only when the returned action runs.
            /// </summary>
            private Action GetAddInputParameterAction(Variables.SerializableInputParameter child) {
                return () => {
                    // The current collection is passed through Collections.Initialize with this
                    // node and its collection metadata, and the result is assigned back before
                    // Add, so Add always runs on the sequence that call returned.
                    InputParameters = Collections.Initialize<Variables.SerializableInputParameter>(InputParameters, this, InputParametersCollectionMetadata);
                    // The result of Add is handed to DebugExtensions.AndCheckResult instead of
                    // being discarded.
                    DebugExtensions.AndCheckResult(InputParameters.Add(child));
                };
            }

            /// <summary>
            /// The index is captured when the action is built, so it must still point at the
            /// intended child when the action runs; if items were inserted or removed in between,
            /// RemoveAt acts on whatever now sits at that position.
            /// </summary>
            private Action GetRemoveInputParameterAction(int indexInParent) {
                return () => InputParameters.RemoveAt(indexInParent);
            }

            private Action GetAddWidgetAction(SMSWidgets.AbstractTopLevelWidget child) {
                return () => {
                    Widgets = Collections.Initialize<SMSWidgets.AbstractTopLevelWidget>(Widgets, this, WidgetsCollectionMetadata);
                    // Unlike the input-parameter add, this add marks the widgets as loaded, but
                    // only while the SetModelFieldIsLoadedOnAdd feature value is true; with the
                    // feature off, _widgetsIsLoaded keeps whatever value it already had.
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd) {
                        _widgetsIsLoaded = true;
                    }
                    DebugExtensions.AndCheckResult(Widgets.Add(child));
                };
            }

            /// <summary>
            /// Same rule as the input-parameter remove: the captured index must still be valid when
            /// the action runs, and _widgetsIsLoaded is left untouched.
            /// </summary>
            private Action GetRemoveWidgetAction(int indexInParent) {
                return () => Widgets.RemoveAt(indexInParent);
            }
        }
    }
}
