using System;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;

internal class SegmentationHelper
{
    /// <summary>
    /// The segmentationKind parameter is not used. Read-only applications are always hidden, plugin
    /// keys are hidden only while the HiddenPlugins feature is on, and the remaining keys are
    /// hidden unconditionally.
    /// </summary>
    internal static bool IsHiddenApplication(ObjectKey applicationKey, SegmentationKind? segmentationKind = null)
    {
        if (BridaNia.RuntimeCommon.Constants.IsReadonlyApplication(applicationKey))
            return true;
        if (FeaturesProvider.Values.HiddenPlugins && HiddenPluginKeys.Contains(applicationKey))
            return true;
        return HiddenApplicationKeys.Contains(applicationKey);
    }
    /// <summary>
    /// The keys are parsed from string resources once, when the type is first used; a resource that
    /// fails to parse makes the whole type unusable.
    /// </summary>
    private static readonly HashSet<ObjectKey> HiddenPluginKeys = new HashSet<ObjectKey> {
        ObjectKey.Parse(StringResources.LookupString(41395)),
        ObjectKey.Parse(StringResources.LookupString(41412)),
        ObjectKey.Parse(StringResources.LookupString(41453)),
        ObjectKey.Parse(StringResources.LookupString(41462)),
        ObjectKey.Parse(StringResources.LookupString(40991)),
        ObjectKey.Parse(StringResources.LookupString(40992)),
        ObjectKey.Parse(StringResources.LookupString(41033)),
        ObjectKey.Parse(StringResources.LookupString(41042)),
        ObjectKey.Parse(StringResources.LookupString(41083)),
        ObjectKey.Parse(StringResources.LookupString(41100)),
        ObjectKey.Parse(StringResources.LookupString(41109)),
        ObjectKey.Parse(StringResources.LookupString(41150)),
        ObjectKey.Parse(StringResources.LookupString(41159)),
        ObjectKey.Parse(StringResources.LookupString(41192)),
        ObjectKey.Parse(StringResources.LookupString(41201)),
        ObjectKey.Parse(StringResources.LookupString(41754)),
        ObjectKey.Parse(StringResources.LookupString(41763)),
        ObjectKey.Parse(StringResources.LookupString(41780)),
        ObjectKey.Parse(StringResources.LookupString(41821)),
        ObjectKey.Parse(StringResources.LookupString(41830)),
        ObjectKey.Parse(StringResources.LookupString(41871)),
        ObjectKey.Parse(StringResources.LookupString(41872))
    };
    /// <summary>
    /// Membership in this set hides an application regardless of feature flags.
    /// </summary>
    private static readonly HashSet<ObjectKey> HiddenApplicationKeys = new HashSet<ObjectKey> {
        ObjectKey.Parse(StringResources.LookupString(41913)),
        ObjectKey.Parse(StringResources.LookupString(41948)),
        ObjectKey.Parse(StringResources.LookupString(41975)),
        ObjectKey.Parse(StringResources.LookupString(41496)),
        ObjectKey.Parse(StringResources.LookupString(41505)),
        ObjectKey.Parse(StringResources.LookupString(41540)),
        ObjectKey.Parse(StringResources.LookupString(41599)),
        ObjectKey.Parse(StringResources.LookupString(41618)),
        ObjectKey.Parse(StringResources.LookupString(41653)),
        ObjectKey.Parse(StringResources.LookupString(41704))
    };
}
