/*
 * Retargets resolved calls named "Encrypt" in every expression of an eSpace to a
 * GenerateSaltedMD5Hash function of the PlatformPasswordUtils extension, and renames their "t"
 * argument to "PlainTextPassword". Upgrade skips Service Center eSpaces. InnerUpgrade walks all
 * objects, and for each matched call GetOrCreateReferenceToRuntimePlatformUtilsMD5Hash finds or
 * builds the extension reference and action, using three keys parsed once in the static
 * constructor. Only when some expression changed does the eSpace refresh its caches, signatures
 * and referers and then re-verify.
 */
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Expressions.ExpressionElements;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using StringExpression = ServiceStudio.Expressions.ExpressionElements.TextLiteral;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using System.Linq;
using ServiceStudio.Model.Signatures;
using static ServiceStudio.Model.Variables;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;
using FixedKeys = BridaNia.Model.Implementation.FixedKeys;
using OS_DefaultDateTimeFormat = ServiceStudio.Expressions.ExpressionElements.TextLiteral;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace
	{

		private static partial class Upgrader
		{
			private static partial class SecureInfo
			{
				/// <summary>
				/// Keys of the action and its input and output parameters; the action lookup
				/// compares OriginalKey with actionKey before creating anything.
				/// </summary>
				private static readonly ObjectKey actionKey;
				private static readonly ObjectKey inputKey;
				private static readonly ObjectKey outputKey;

				public static void Upgrade(ESpace eSpace)
				{
					if (eSpace.IsServiceCenter)
						return;

					InnerUpgrade(eSpace);
				}

				static SecureInfo()
				{
					actionKey = ObjectKey.Parse("hs7saEV86E6KiujfLecxZA");
					inputKey = ObjectKey.Parse("NjB7DgverkypFyXWuC3BVQ");
					outputKey = ObjectKey.Parse("kQwPTm1g6E6N6o2HZ+0m8Q");
				}

				private static void InnerUpgrade(ESpace eSpace)
				{
					// true only when at least one expression change occurs during migration,
					// that means at least one indicator for the cache data update
					bool changedExpressions = false;

					eSpace.DoForSelfAndAllChildren(delegate(AbstractObject theChild)
					{
						ParsedExpression exp = theChild as ParsedExpression;
						if (exp == null)
							return;

						// Calls whose reference type is still Unknown are left alone, so only
						// bound calls displayed as "Encrypt" are rewritten.
						IEnumerable<CallFunction> secureInfoActionCalls =
							exp.ExpressionElements.OfType<CallFunction>()
							.Where(x => ((x.Reference.Type != ExpressionElementReferenceType.Unknown)
							&& x.Reference.DisplayValue == "Encrypt"));

						bool wasChanged = false;
						foreach (CallFunction secureInfoCall in secureInfoActionCalls)
						{
							wasChanged = true;
							// The action is looked up or created once per matched call, not once
							// per upgrade.
							ReferenceAction encryptWithLtBoundActionMD5 = GetOrCreateReferenceToRuntimePlatformUtilsMD5Hash(eSpace);
							secureInfoCall.Reference = new ObjectElementReference(encryptWithLtBoundActionMD5, false);
							secureInfoCall.Arguments.Where(x => (x.Reference.DisplayValue == "t"))
								.Apply(x => x.Reference = new ExpressionElementReferenceByName("PlainTextPassword"));
						}

						if (wasChanged)
						{
							// Rebinding after every call in the expression is rewritten lets the
							// renamed argument resolve against the new action; the flag then
							// triggers the eSpace-wide refresh below.
							exp.Rebind();
							changedExpressions = true;
						}
					});
					// RefreshAllOutdatedCacheProperties() is required by Verify()
					// Note: This also calculates signature for parameters inside expressions
					//			(because RegenerateSignatureHash() recursively calls RefreshAllOutdatedCacheProperties)

					// RegenerateAllSignatures() is required because of new ObjectElementReferences
					// Note: This also calculates signatures of parameters outside expressions
					if (changedExpressions)
					{
						eSpace.RefreshAllOutdatedCacheProperties();
						eSpace.RegenerateAllReferenceElementsSignatureHashes();
						eSpace.RegenerateAllSignatures();
						eSpace.RebuildReferers();
						eSpace.Verify();
					}
				}

				private static ReferenceAction GetOrCreateReferenceToRuntimePlatformUtilsMD5Hash(ESpace eSpace)
				{
					// Add reference to PlatformPasswordUtils extension if it doesn't exist
					Reference platformPasswordUtilsExtensionReference = eSpace.References
						.SingleOrDefault(x => x.ReferenceKey == BridaNia.RuntimeCommon.Constants.PlatformPasswordUtilsExtensionKey);

					// A missing extension reference is created with the same key the lookup above
					// searches for.
					if (platformPasswordUtilsExtensionReference == null)
					{
						platformPasswordUtilsExtensionReference =
							new Reference(eSpace, "PlatformPasswordUtils") {
								ReferenceKey = BridaNia.RuntimeCommon.Constants.PlatformPasswordUtilsExtensionKey,
								ReferenceKind = ReferenceKind.Extension,
								Description = "Provides actions for validating and securely storing passwords in the database, compliant with established cryptographic practices",
								EspaceType = SegmentationKind.BridaNia,
								ReferenceType = SegmentationKind.BridaNia
							};
					}

					// SingleOrDefault gives null when no action has actionKey and throws if more
					// than one does.
					ReferenceAction generateSaltedMD5HashAction = platformPasswordUtilsExtensionReference.ReferenceActions
						.SingleOrDefault(a => a.OriginalKey == actionKey);

					if (generateSaltedMD5HashAction == null)
					{
						generateSaltedMD5HashAction = new ReferenceAction(platformPasswordUtilsExtensionReference,
							"GenerateSaltedMD5Hash", actionKey)
						{
							Description = "Salts the password with a fixed number and hashes it using the MD5 hash algorithm. ",
							OriginalName = "GenerateSaltedMD5Hash",
							IsFunction = true,
						};

						// The input is a mandatory Text at index 0 and the output a Text at index
						// 1, both with an empty default; the argument renamed to
						// "PlainTextPassword" binds to this input by name.
						ReferenceGenericInputParameter plainTextPasswordInput =
							new ReferenceGenericInputParameter(generateSaltedMD5HashAction, "PlainTextPassword", inputKey)
							{
								IsMandatory = true,
								Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace),
								Description = "The password to salt and hash. ",
								Index = 0
							};

						ReferenceGenericOutputParameter saltedMD5HashResult =
							new ReferenceGenericOutputParameter(generateSaltedMD5HashAction, "SaltedMD5HashPassword", outputKey)
							{
								Description = "The password salted and hashed with MD5. ",
								Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace),
								Index = 1
							};

						// Set default value for "PlainTextPassword" and "SaltedMD5HashPassword" input/output parameters
						plainTextPasswordInput.SetDefaultValue("");
						saltedMD5HashResult.SetDefaultValue("");
					}

					return generateSaltedMD5HashAction;
				}
			}
		}
	}
}
