using System;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;

internal class SegmentationHelper
{
    // The classifications below read the platform's key lists (BridaNia.RuntimeCommon.Constants); like
    // IsHiddenApplication, they take the segmentation kind for callers that have it and do not use it.

    internal static bool IsReadOnlyApplication(ObjectKey applicationKey, SegmentationKind? segmentationKind = null)
    {
        return BridaNia.RuntimeCommon.Constants.IsReadonlyApplication(applicationKey);
    }

    internal static bool IsSystemApplication(ObjectKey applicationKey, SegmentationKind? segmentationKind = null)
    {
        return BridaNia.RuntimeCommon.Constants.IsSystemApplication(applicationKey);
    }

    /// <summary>An application the user cannot take modules into: a system or a read-only one.</summary>
    internal static bool IsReservedApplication(ObjectKey applicationKey, SegmentationKind? segmentationKind = null)
    {
        return IsSystemApplication(applicationKey) || IsReadOnlyApplication(applicationKey);
    }

    /// <summary>A module key of one of the platform's own extensions.</summary>
    internal static bool IsExtension(ObjectKey moduleKey, SegmentationKind? segmentationKind = null)
    {
        return BridaNia.RuntimeCommon.Constants.IsProtectedExtension(moduleKey);
    }

    /// <summary>A module key of one of the modules the platform ships.</summary>
    internal static bool IsPlatformBuiltInESpace(ObjectKey moduleKey, SegmentationKind? segmentationKind = null)
    {
        return BridaNia.RuntimeCommon.Constants.IsProtectedESpace(moduleKey);
    }

    /// <summary>A system application, whose modules only open when the user allows protected modules.</summary>
    internal static bool IsProtected(ObjectKey applicationKey, SegmentationKind? segmentationKind = null)
    {
        return BridaNia.RuntimeCommon.Constants.IsProtectedApplication(applicationKey);
    }

    /// <summary>The "others" bucket or a system application.</summary>
    internal static bool IsSpecialApplication(ObjectKey applicationKey, SegmentationKind? segmentationKind = null)
    {
        return applicationKey == BridaNia.RuntimeCommon.Constants.OthersApplicationKey || IsSystemApplication(applicationKey);
    }

    /// <summary>Any application but a system one, or a system one when the user allows protected modules.</summary>
    internal static bool CanOpenSystemApplication(ObjectKey applicationKey, SegmentationKind? segmentationKind = null)
    {
        return !IsSystemApplication(applicationKey) || ServiceStudio.UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(applicationKey);
    }

    /// <summary>The segmentation the application is deployed with, as text; null when it is not known.</summary>
    internal static string GetDeployedSegmentation(ObjectKey applicationKey, SegmentationKind? segmentationKind = null)
    {
        return applicationKey == null ? null : segmentationKind?.ToString();
    }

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
