/*
 * Declares the static metadata that describes QueueInteractiveSMS to the serialization and
 * property framework: its child collections and its properties. Each property entry pairs a
 * feature set and a key string with getter and setter lambdas and is marked Memory.Serializable.
 * Generic code can therefore read and write the node through these lambdas without knowing its
 * members.
 */
namespace ServiceStudio.Model
{
    using C5;
    using System;
    using System.Collections.Generic;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Internal;
    using BridaNia.Model;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;

    public static partial class Nodes
    {
        public sealed partial class QueueInteractiveSMS : ServiceStudio.Model.AbstractNode
        {
            /// <summary>
            /// The Links, Arguments and Metadata collection metadata are passed to ExtendChildren;
            /// the Arguments and Metadata entries are the same objects the ADD helpers use to
            /// initialize those collections.
            /// </summary>
            private static readonly IEnumerable<CollectionMetadata> children = ExtendChildren<Type>(
                new[] {
                LinksCollectionMetadata,
                ArgumentsCollectionMetadata,
                MetadataCollectionMetadata,
                });

            /// <summary>
            /// Name is written through SetFunction calling SetName and is marked as the identifier.
            /// MSISDN has a Getter but no Setter; the class sets it from a loader through
            /// LoaderPostProcessMSISDN and SetMSISDN. MSISDN and InteractiveSMS are mandatory with
            /// a null default. PreviousInteractiveSMSValue is read-only and hidden from tabs.
            /// CustomNameIsSuffix gets its default of false from a getter.
            /// </summary>
            private static readonly IEnumerable<PropertyMetadata> propertyMetadata = ExtendProperties(new List<PropertyMetadata>() {
                new StringMetadata(ModelFeatures.ModelFeatures.RequiredFeatures, "ServiceStudio.Model.QueueInteractiveSMS.Name", IsIdentifier: true) {Memory = Memory.Serializable, SetFunction = (obj, val) => obj.SetName(val), Getter = (obj) => obj.Name},
                new ExpressionMetadata<Nodes.QueueInteractiveSMS, ServiceStudio.Expressions.AbstractExpression>(ModelFeatures.ModelFeatures.RequiredFeatures, "ServiceStudio.Model.QueueInteractiveSMS.MSISDN", ViewModelAction.IntegerSelector) {Memory = Memory.Serializable, Getter = (obj) => obj.MSISDN, IsMandatory = true, DefaultValue = null},
                new ObjectMetadata<Nodes.QueueInteractiveSMS, Nodes.InteractiveSMS>(ModelFeatures.ModelFeatures.RequiredFeatures, "ServiceStudio.Model.QueueInteractiveSMS.InteractiveSMS", ViewModelAction.InteractiveSMSSelector) {Memory = Memory.Serializable, Getter = (obj) => obj.InteractiveSMS, Setter = (obj, val) => obj.InteractiveSMS = val, IsMandatory = true, DefaultValue = null},
                new ObjectMetadata<Nodes.QueueInteractiveSMS, global::ServiceStudio.Model.PreviousValue>(ModelFeatures.ModelFeatures.RequiredFeatures, "ServiceStudio.Model.QueueInteractiveSMS.PreviousInteractiveSMSValue", 0, ViewModelAction.NotInTab) {Memory = Memory.Serializable, Getter = (obj) => obj.PreviousInteractiveSMSValue, Setter = (obj, val) => obj.PreviousInteractiveSMSValue = val, IsReadOnly = true},
                new StringMetadata(ModelFeatures.ModelFeatures.RequiredFeatures, "ServiceStudio.Model.QueueInteractiveSMS.CustomName", ViewModelAction.Custom) {Memory = Memory.Serializable, Getter = obj => obj.CustomName, Setter = (obj,val) => obj.CustomName=val, DefaultValue = null},
                new BoolMetadata(ModelFeatures.ModelFeatures.RequiredFeatures, "ServiceStudio.Model.QueueInteractiveSMS.CustomNameIsSuffix", ViewModelAction.NotInTab, DefaultValueGetter: obj => false) {Memory = Memory.Serializable, Getter = obj => obj.CustomNameIsSuffix, Setter=(obj, val) => obj.CustomNameIsSuffix=val},
                });
        }
    }
}
