/*
 * Records an edited property as the path of the object being edited, a slash, then the property
 * name. Decoding splits that text at its last slash. The part before it resolves the sub-object
 * below the owner, and the part after it is the property name. It then rebuilds presenter-bound
 * Property wrappers for that sub-object and picks the one whose name matches.
 */
using BridaNia.RuntimeCommon;
using ObfuscationProperties = BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using System;
using System.Linq;

namespace ServiceStudio.Presenter.Recorder
{
    [ObfuscationProperties.DoNotObfuscate]
    class PropertySerializer : AutoRegistryRecordableSerializer<PropertySerializer, Property>
    {
        protected override string Encode(Property recordable) =>
            AutoRegistryRecordableSerializer.GetPathWithParent(recordable.ObjectInEdition) + @"/" + recordable.Name;

        protected override Property Decode(AbstractObject owner, IPresenter forPresenter, string recorded)
        {
            // For "A/B/Name" the last slash falls before "Name", so "A/B" resolves the object and
            // "Name" is the property.
            var lastSlash = recorded.LastIndexOf(@"/");
            var subOwner = AutoRegistryRecordableSerializer.GetObject(owner, StringUtils.Left(recorded, lastSlash));
            var propertyId = StringUtils.LeftCut(recorded, lastSlash + 1);
            // Properties are listed with the presenter's merge context; the cast throws if the
            // presenter is not an IPropertiesPresenter, and Single throws on zero or duplicate
            // matches.
            return subOwner.GetProperties((ab, pd) => true, forPresenter.MergeContext, false).Select(_ => new Property((IPropertiesPresenter)forPresenter, _.Second, _.First)).Single(_ => _.Name == propertyId);
        }
    }
}
