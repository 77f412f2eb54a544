/*
 * Classifies SegmentationKind values into groups: mobile, reactive, web, service, library, new
 * runtime and end-user. Every group predicate has a string overload that parses through
 * ParseSegmentationKind, which passes Unknown to TryParseEnum as its fallback. A kind that
 * resolves to Unknown is end-user but belongs to no other group. The legacy-compatibility helpers
 * treat a missing kind as matching the older default kinds.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.FrameworkExtensions;
using JetBrains.Annotations;

namespace BridaNia.MetaModel.Enumerations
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

        public static bool IsWeb(this SegmentationKind segmentationKind)
        {
            return segmentationKind.IsOneOf(SegmentationKind.WebResponsive, SegmentationKind.WebResponsiveLibrary);
        }

        public static bool IsWeb(string segmentationKind)
        {
            return IsWeb(ParseSegmentationKind(segmentationKind));
        }

        public static bool IsService(this SegmentationKind segmentationKind)
        {
            return segmentationKind == SegmentationKind.Service;
        }

        public static bool IsService(string segmentationKind)
        {
            return IsService(ParseSegmentationKind(segmentationKind));
        }

        public static bool IsNewRuntime(this SegmentationKind segmentationKind)
        {
            // Covers four kinds in all: Mobile and MobileLibrary, plus CrossDevice and
            // ReactiveLibrary.
            return IsMobile(segmentationKind) || IsReactive(segmentationKind);
        }

        public static bool IsNewRuntime(string segmentationKind)
        {
            return IsNewRuntime(ParseSegmentationKind(segmentationKind));
        }

        public static bool IsLibrary(this SegmentationKind segmentationKind)
        {
            return segmentationKind.IsOneOf(SegmentationKind.MobileLibrary, SegmentationKind.ReactiveLibrary, SegmentationKind.WebResponsiveLibrary);
        }

        public static bool IsLibrary(string segmentationKind)
        {
            return IsLibrary(ParseSegmentationKind(segmentationKind));
        }

        public static bool IsEndUser(this SegmentationKind segmentationKind)
        {
            // Defined by exclusion, so Unknown and any kind not listed in a group count as
            // end-user.
            return !IsService(segmentationKind) && !IsLibrary(segmentationKind);
        }

        public static bool IsEndUser(string segmentationKind)
        {
            return IsEndUser(ParseSegmentationKind(segmentationKind));
        }

        public static SegmentationKind ParseSegmentationKind(string segmentationKindString)
        {
            return segmentationKindString.TryParseEnum(SegmentationKind.Unknown);
        }

        public static SegmentationKind? TryParseSegmentationKind(string segmentationKindString)
        {
            // Null or empty input gives null here, rather than going through the Unknown fallback.
            if (segmentationKindString.IsNullOrEmpty())
            {
                return null;
            }

            return ParseSegmentationKind(segmentationKindString);
        }

        public static SegmentationKind GetEspaceTypeFromReferenceType(this SegmentationKind referenceType)
        {
            // Every new-runtime kind and every library kind maps to Mobile, except
            // WebResponsiveLibrary, which maps to WebResponsive. For example, ReactiveLibrary and
            // CrossDevice both give Mobile, while WebResponsive and Service are returned
            // unchanged.
            if (IsNewRuntime(referenceType) || IsLibrary(referenceType))
            {
                return referenceType == SegmentationKind.WebResponsiveLibrary ? SegmentationKind.WebResponsive : SegmentationKind.Mobile;
            }

            return referenceType;
        }

        public static bool EqualsWithLegacyCompatibility(this SegmentationKind? firstEspaceType, SegmentationKind? secondEspaceType)
        {
            // When both kinds are set, only an exact match counts.
            if (firstEspaceType != null && secondEspaceType != null)
            {
                return firstEspaceType == secondEspaceType;
            }

            SegmentationKind? definedEspaceType = firstEspaceType ?? secondEspaceType;
            if (definedEspaceType == null)
            {
                // Two missing kinds are treated as equal.
                return true;
            }

            // With exactly one kind missing, the pair matches only if the other kind is
            // WebResponsive, Mobile or Service. For example, (null, Mobile) gives true, while
            // (null, CrossDevice) gives false.
            return definedEspaceType.Value.IsOneOf(SegmentationKind.WebResponsive, SegmentationKind.Mobile, SegmentationKind.Service);
        }

        public static SegmentationKind ParseSegmentationKindWithLegacyCompatibility([CanBeNull] string value)
        {
            SegmentationKind? segmentationKind = TryParseSegmentationKind(value);
            // Null or empty input gives the enum's zero value, default(SegmentationKind), not the
            // Unknown fallback that ParseSegmentationKind would use.
            return segmentationKind == null ? default(SegmentationKind) : segmentationKind.Value;
        }
    }
}
