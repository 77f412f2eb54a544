/*
 * Records an entry eSpace as its object key text, then a separator, then its name, and rebuilds it
 * on playback from those two parts.
 */
using System;
using ServiceStudio.Framework.Recorder;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Presenter.Recorder
{
    [DoNotObfuscate]
    class EntryESpaceSerializer : AutoRegistryRecordableSerializer<EntryESpaceSerializer, View.EntryESpace>
    {
        protected override string Encode(View.EntryESpace recordable)
        {
            return ((object)recordable.Key).ToString() + global::StringResources.LookupString(179986) + recordable.Name;
        }

        protected override View.EntryESpace Decode(ServiceStudio.Model.AbstractObject owner, IPresenter forPresenter, string recorded)
        {
            // Splits at the last occurrence of the separator. Everything before it is parsed with
            // ObjectKey.Parse as the key, and the rest becomes the name.
            int rightIndex = recorded.LastIndexOf(global::StringResources.LookupString(179984));

            string keyText = recorded.Left(rightIndex);

            string name = recorded.Substring(rightIndex + global::StringResources.LookupString(179984).Length);

            return new ServiceStudio.View.EntryESpace(ObjectKey.Parse(keyText), name);
        }
    }
}
