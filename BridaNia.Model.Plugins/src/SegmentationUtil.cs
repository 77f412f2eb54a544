/*
 * Sorts segmentation kinds into groups: mobile, reactive, web, service, library, and new runtime,
 * which means mobile or reactive. Each check accepts either the enum value or its name as a
 * string. A string is parsed with Enum.TryParse and falls back to Unknown, which none of the
 * groups list, so an unparseable string makes every check return false. Only the mobile and
 * reactive checks are extension methods.
 */
using BridaNia.RuntimeCommon;
using System;

namespace BridaNia.Model.Plugins
{
    public static class SegmentationUtil
    {
        public static bool IsMobile(this SegmentationKind segmentationKind)
        {
            return segmentationKind.IsOneOf(SegmentationKind.Mobile, SegmentationKind.MobileLibrary);
        }

        public static bool IsMobile(string segmentationKind)
        {
            return IsMobile(ParseSegmentationKind(segmentationKind));
        }

        public static bool IsReactive(this SegmentationKind segmentationKind)
        {
            return segmentationKind.IsOneOf(SegmentationKind.CrossDevice, SegmentationKind.ReactiveLibrary);
        }

        public static bool IsReactive(string segmentationKind)
        {
            return IsReactive(ParseSegmentationKind(segmentationKind));
        }

        public static bool IsWeb(SegmentationKind segmentationKind)
        {
            return segmentationKind.IsOneOf(SegmentationKind.WebResponsive, SegmentationKind.WebResponsiveLibrary);
        }

        public static bool IsWeb(string segmentationKind)
        {
            return IsWeb(ParseSegmentationKind(segmentationKind));
        }

        public static bool IsService(SegmentationKind segmentationKind)
        {
            return segmentationKind == SegmentationKind.Service;
        }

        public static bool IsService(string segmentationKind)
        {
            return IsService(ParseSegmentationKind(segmentationKind));
        }

        public static bool IsNewRuntime(SegmentationKind segmentationKind)
        {
            // Example: MobileLibrary passes through IsMobile, so it counts as new runtime, and so
            // do CrossDevice and ReactiveLibrary through IsReactive. WebResponsive does not.
            return IsMobile(segmentationKind) || IsReactive(segmentationKind);
        }

        public static bool IsNewRuntime(string segmentationKind)
        {
            return IsNewRuntime(ParseSegmentationKind(segmentationKind));
        }

        public static bool IsLibrary(SegmentationKind segmentationKind)
        {
            return segmentationKind.IsOneOf(SegmentationKind.MobileLibrary, SegmentationKind.ReactiveLibrary, SegmentationKind.WebResponsiveLibrary);
        }

        public static bool IsLibrary(string segmentationKind)
        {
            return IsLibrary(ParseSegmentationKind(segmentationKind));
        }

        private static SegmentationKind ParseSegmentationKind(string segmentationKindString)
        {
            // This TryParse overload is case-sensitive, so "mobile" becomes Unknown. A numeric
            // string such as "17" parses to Gold, while an undefined number such as "99" parses to
            // an unnamed value.
            if (Enum.TryParse(segmentationKindString, out SegmentationKind segmentationKind))
            {
                return segmentationKind;
            }
            else
            {
                return SegmentationKind.Unknown;
            }
        }
    }
}
