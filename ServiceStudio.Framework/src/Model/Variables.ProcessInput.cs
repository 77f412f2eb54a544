/*
 * Adds hash invalidation, model feature reporting, a creation factory and one verification rule to
 * the process input variable. When this input's compilation interface hash is invalidated, the
 * synthetic input parameters built on it are invalidated as well, and verification flags a
 * mandatory input that is not the event-generated one.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System;
using System.Linq;

#pragma warning disable 1591

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ProcessInput : Variables.AbstractProcessInput
        {
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                // Runs after the base call and touches only synthetic parameters whose concrete
                // parameter is this instance, so their compilation interface hash is recomputed.
                ReferersOfType<Variables.SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
            }
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                // True if any metadata entry's kind has no feature or a feature other than
                // ElementsMetadata. If every entry has ElementsMetadata, or Metadata is empty, no
                // usage is added.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    // Null means no property descriptor is tied to this usage.
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            public static ProcessInput CreateProcessInput(IParent<ProcessInput> parent, LocalKeyValue localKey, string name)
            {
                // The local key becomes an object key without any parent key.
                return new ProcessInput(parent, localKey.ToObjectKey(), name);
            }
            public bool IsEventGenerated
            {
                // True only when this key equals the object key built from local key 364 under the
                // parent's key.
                get { return this.Key == ((LocalKeyValue)364).ToObjectKey(this.Parent.Key); }
            }

            internal override void InnerVerify(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                // All three conditions must hold. Base verification messages are added first.
                if (this.IsMandatory && !this.IsEventGenerated
                    && this.Parent.EventProvider != null) // Doesn't apply for non-eSpaces (test eSpaces) which don't have references to Processes and thus don't know the event provider.
                {
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this, Variables.AbstractInputParameter.IsMandatoryPropertyDescriptor,
                        VerifyMessageId.OnlyImplicitCanBeMandatoryProcess, DisplayName, Parent.DisplayName));
                }
            }
        }
    }
}

#pragma warning restore 1591
