/*
 * Gathers the tag and attribute names of element signatures, the kinds of compound type a
 * signature can refer to, and an extension that builds an anonymous type's text key from its kind
 * and guid. The key comes only from the pair it is given, with no shared state.
 */
using System.Collections.Generic;
using System.Xml;

using BridaNia.ObjectKeys;

#region Signature

namespace BridaNia.Model.Implementation.Signatures {
	public static class SignatureTagNames {
		public const string ElementSignatures = "ElementSignatures";
		public const string ElementSignature = "ElementSignature";
		public const string Signature = "Signature";
		/// <summary>
		/// The member name and the value differ: the tag is written as "AnonymousTypesNames", so
		/// look it up through this constant, not by the member name.
		/// </summary>
		public const string CompoundTypesNames = "AnonymousTypesNames";
		public const string ServiceStudioData = "ServiceStudioData";
	}

	public static class SignatureAttributeNames {
		public const string OriginalKey = "OriginalKey";
		public const string IsMandatory = "IsMandatory";
		public const string FullSignatureHash = "FullSignatureHash";
		public const string CompatibilitySignatureHash = "CompatibilitySignatureHash";
		public const string ExternalDependencies = "ExternalDependencies";
		public const string Hidden = "Hidden";
		public const string ParentOriginalKey = "ParentOriginalKey";
		public const string Identifier = "Identifier";
		public const string Type = "Type";
		public const string Name = "Name";
		public const string OriginalName = "OriginalName";
		public const string IsNotAjaxSelfRefreshable = "IsNotAjaxSelfRefreshable";
		public const string HasOptimizerData = "HasOptimizerData";
		public const string PlaceholdersThatAreAjaxRefreshed = "PlaceholdersThatAreAjaxRefreshed";
		public const string NeedsExtraLinkToPreparation = "NeedsExtraLinkToPreparation";
		public const string ESpaceType = "ESpaceType";
		public const string CreatedByTool = "CreatedByTool";
		
		public static class CompoundTypeNames {
			public const string UniqueId = "UniqueId";
			public const string TypeName = "TypeName";
		}

		public static class TypeQualifierNames {
			public const string EntityIdentifierType = "EntityIdentifierType";
		}
	}
}
#endregion

namespace BridaNia.Model.Implementation.Signatures
{
    /// <summary>
    /// Structure to Entity take the implicit values 0 to 3 and the explicit members go on from 4,
    /// so no two share a number; the next free value is 7.
    /// </summary>
    [System.Serializable]
    public enum CompoundTypeKind
    {
        Structure,
        List,
        NamedStructure,
        Entity,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        AnonymousStructure = 4,
        RecordList = 5,
        ListTypeCompound = 6,
    }

    public static class CompoundTypeKindExtensions
    {
        /// <summary>
        /// The text an anonymous type referred to by a signature is saved as: its kind, ':' and
        /// its unique id in base64 (the form the signatures' loader splits at the colon).
        /// </summary>
        public static string BuildAnonymousTypeKey(this BridaNia.RuntimeCommon.Pair<CompoundTypeKind, System.Guid> anonymousType)
        {
            // Adding the enum to a string calls its ToString, so the key holds the member name,
            // not its number: a List kind gives "List:" followed by the encoded guid. Renaming a
            // member changes every key built from it, and a value outside the enum is written as
            // its digits.
            return anonymousType.First + ":" + BridaNia.RuntimeCommon.Base64.ToBase64(anonymousType.Second);
        }
    }
}
