/*
 * Records a property descriptor by its name alone, and restores it by searching the owner object's
 * property pairs for the descriptor with that name.
 */
using ObfuscationProperties = BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Linq;

namespace ServiceStudio.Presenter.Recorder
{
    [ObfuscationProperties.DoNotObfuscate]
    class PropertyDescriptorSerializer : AutoRegistryRecordableSerializer<PropertyDescriptorSerializer, PropertyDescriptor>
    {
        protected override string Encode(PropertyDescriptor recordable) =>
            recordable.Name;

        /// <summary>
        /// The predicate accepts every pair, and MergeContext.None is passed rather than the
        /// presenter's context; Single throws when no descriptor, or more than one, has the
        /// recorded name.
        /// </summary>
        protected override PropertyDescriptor Decode(AbstractObject owner, IPresenter forPresenter, string recorded) =>
            owner.GetProperties((ab, pd) => true, MergeContext.None, false).Single(pair=>pair.Second.Name == recorded).Second;
    }
}
