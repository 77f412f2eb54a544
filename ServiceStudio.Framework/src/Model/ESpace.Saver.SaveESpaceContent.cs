/*
 * Writes an eSpace's structure into an OML document. InnerSaveToStream calls Save, then fills in
 * the OML header, checks the fragments kept from the save cache and writes the document to a
 * stream. Save runs a fixed sequence of auxiliary eSpace sections, skipped entirely for test-query
 * saves, and then SaveESpaceContent serializes the object tree recursively through
 * InnerSaveObject. The writer-level helpers all target currentWriter, which
 * SaveChildrenInSeparateFragment redirects to another fragment for the duration of one child list.
 * In test-query mode, only objects in objsToSave reach the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.FeatureManagement;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
	partial class ESpace
	{
		// A "saver" object, to write down the structure of an eSpace
		// on an OML document
		private sealed partial class Saver : BaseXmlSerializer
		{
			/// <summary>
			/// Nearest enclosing AbstractObject being written; serializables that are not
			/// AbstractObjects leave it unchanged, and it is restored after each object.
			/// </summary>
			private AbstractObject currentObj;
			/// <summary>
			/// Only when this is true does VerifyReusedSaveCacheFragmentClosure check anything.
			/// </summary>
			private bool missingFragmentGuardEnabled;
			// Names of the fragments that this save kept from the save cache instead of writing them.
			private readonly HashSet<string> reusedSaveCacheFragments = new HashSet<string>();
			/// <summary>
			/// Target of every StartElement, AddAttribute and Add*Element call made by this saver.
			/// </summary>
			private Oml.Writer currentWriter;
			private static readonly Dictionary<int, Pair<object, int>> LockedWriters = new Dictionary<int, Pair<object, int>>();

			/// <summary>
			/// Returns false without touching the stream when Save declines. The header is filled
			/// only after the content has been saved successfully.
			/// </summary>
			private static bool InnerSaveToStream(ESpace eSpace, Saver saver, Stream stream, Oml.FileFilter fileFilter, IQueryInstanceProvider? query, bool skipUpdateSignatures)
			{
				if (!saver.Save(skipUpdateSignatures))
				{
					return false;
				}

				var header = saver.Oml.Header;
				header.LastUpgradeVersion = BridaNia.MetaModel.LastUpgradeVersion.Value;
				header.Version = Common.Versioning.Version;
				header.HashAlgorithmVersion = ModelConstants.HashAlgorithmVersion;
				header.SUVersion = ModelConstants.SUVersion;
				// A save made while feedback is being submitted is marked invalid even if the
				// eSpace itself is valid.
				header.Valid = !Runtime.Instance.SubmittingFeedback && eSpace.IsValid;

				header.Name = eSpace.Name;
				header.Description = eSpace.Description;
				header.ElementsOrderVersion = ModelConstants.CurrentElementsOrderVersion;
				header.CompilationUnitsListVersion = ModelConstants.CurrentCompilationUnitsListVersion;
				// With a query, no hashes are computed and only the modification time is stamped.
				// Otherwise a non-empty objsToSave makes the compilation hash come from this
				// saver's GetHashCode rather than from the eSpace.
				if (query == null)
				{
					header.CompilationHash =
						!saver.objsToSave.IsNullOrEmpty() ? saver.GetHashCode().ToString() : eSpace.GetHash(Hashes.HashType.Compilation).ToString();

					header.GeneralHash = eSpace.GetHash(Hashes.HashType.General);
				}
				else
				{
					header.LastModifiedUTC = DateTime.UtcNow;
				}
				

				header.MetaObjectsVersion = ModelConstants.MetaObjectsVersion;
				header.DefaultThemeIsMobile = (eSpace.DefaultTheme != null) && eSpace.DefaultTheme.Mobile;
				// Feature names are the enum names minus any that also appear in ObsoleteFeatures;
				// upgrader features additionally drop those FlexibleUpgraders reports as disabled.
				header.LuvLyFeatures = new HashSet<string>(Enum.GetNames(typeof(BridaNia.Model.Implementation.Oml.Upgrader.LuvlyFeatures)).Except(Enum.GetNames(typeof(BridaNia.Model.Implementation.Oml.Upgrader.ObsoleteFeatures))));
				header.UpgraderFeatures = new HashSet<string>(Enum.GetNames(typeof(BridaNia.Model.Implementation.Oml.Upgrader.UpgraderFeatures)).Except(Enum.GetNames(typeof(BridaNia.Model.Implementation.Oml.Upgrader.ObsoleteFeatures))).Where(e => !FlexibleUpgraders.IsDisabled(e)));
				header.PluginsVersionHashes = ESpace.ExistingPluginHashes;
				header.PluginsNames = ESpace.BuildPluginsNames(header.PluginsNames);
				header.SystemReferenceDefinitionHash = Signatures.References.SystemReferenceDefinitionHash;
				header.ESpaceType = eSpace.ESpaceType;

				eSpace.ModelFeaturesManager.Store(header);

				// Runs before WriteTo, so a missing fragment throws here and nothing reaches the
				// stream.
				saver.VerifyReusedSaveCacheFragmentClosure();
				saver.Oml.WriteTo(stream, fileFilter);

				return true;
			}

			/// <summary>
			/// Has three early exits: the guard is off or no cache fragment was reused, no fragment
			/// has been deleted since the last verified save, or the closure walk finds nothing
			/// missing.
			/// </summary>
			private void VerifyReusedSaveCacheFragmentClosure()
			{
				if (!missingFragmentGuardEnabled || reusedSaveCacheFragments.Count == 0)
				{
					return;
				}

				// Skip the walk when no fragment has been physically deleted since
				// the last verified save — in that case every reference resolves.
				if (!oml.ClosureMayHaveHoleSinceLastVerifiedSave)
				{
					return;
				}

				var missing = oml.FindMissingFragmentsInClosure(reusedSaveCacheFragments);
				if (missing.Count == 0)
				{
					// Clears the possible-hole state, so later saves skip the walk until a
					// fragment is deleted again.
					oml.MarkClosureVerifiedClean();
					return;
				}

				// The empty action only opens a traced context that carries the missing names and
				// the current stack trace.
				Providers.Instance.GetTracer().DoWithContext(
					"Oml.SaveMissingFragmentGuard",
					() => { },
					extraParameters: new Dictionary<string, object?>
					{
						["fragmentName"] = missing.StrCat(","),
						["stackTrace"] = Environment.StackTrace,
					});

				eSpace.GetGeneralLogger().Log(LogLevel.Critical, $"[SaveMissingFragmentGuard]({eSpace.Key}) Aborting save of '{eSpace.Name}': stubs reference missing fragments: {missing.StrCat(", ")}");

				// Propagates out of InnerSaveToStream, which aborts the save before the document
				// is written.
				throw new Oml.MissingFragmentOnSaveException(missing);
			}

			/// <summary>
			/// The eSpace is the root element; nested objects use this writer unless a child list
			/// is redirected to its own fragment.
			/// </summary>
			public void SaveESpaceContent()
			{
				saverTraceSwitch.StartOperation("Save eSpace content");
				using (currentWriter = oml.GetESpaceXmlWriter())
				{
					InnerSaveObject(eSpace);
				}

				saverTraceSwitch.EndOperation("Save eSpace content");
			}

			// Saving the full ESpace structure
			public bool Save(bool skipUpdateSignatures = false)
			{
				// Test-query saves skip every auxiliary section and write only the content.
				if (!isForTestQuery)
				{
					if (FeaturesProvider.Values.CalculateUnusedDependenciesOnSave)
					{
						saverTraceSwitch.StartOperation("Calculate unused dependencies");
						eSpace.CalculateUnusedDependencies();
						saverTraceSwitch.EndOperation("Calculate unused dependencies");
					}
					saverTraceSwitch.StartOperation("Save referers");
					eSpace.SaveReferers();
					saverTraceSwitch.EndOperation("Save referers");
					saverTraceSwitch.StartOperation("Save verify caches");
					eSpace.SaveVerifyCaches(this);
					saverTraceSwitch.EndOperation("Save verify caches");
					saverTraceSwitch.StartOperation("Save rebind data");
					eSpace.SaveRebindData(this);
					saverTraceSwitch.EndOperation("Save rebind data");
					saverTraceSwitch.StartOperation("Save lost translations");
					eSpace.SaveLostTranslations(this);
					saverTraceSwitch.EndOperation("Save lost translations");
					saverTraceSwitch.StartOperation("Save versions");
					eSpace.SaveVersions(this);
					saverTraceSwitch.EndOperation("Save versions");

					// Sections saved above have already run; returning here skips the signature
					// and every later section, and InnerSaveToStream then writes nothing.
					if (skipUpdateSignatures && eSpace.signatureManager.NeedsSignatureUpdate)
					{
						return false;
					}
					saverTraceSwitch.StartOperation("Save signature");
					eSpace.SaveSignature(skipUpdateSignatures);
					saverTraceSwitch.EndOperation("Save signature");
					saverTraceSwitch.StartOperation("Save compilation units");
					eSpace.SaveCompilationUnits();
					saverTraceSwitch.EndOperation("Save compilation units");
					saverTraceSwitch.StartOperation("Save software units/application objects");
					eSpace.SaveSoftwareUnits();
					saverTraceSwitch.EndOperation("Save software units/application objects");
					saverTraceSwitch.StartOperation("Save licensed features");
					eSpace.SaveLicensedFeatures();
					saverTraceSwitch.EndOperation("Save licensed features");
					// The unused dependencies were computed at the start of Save and are stored
					// here.
					if (FeaturesProvider.Values.CalculateUnusedDependenciesOnSave)
					{
						saverTraceSwitch.StartOperation("Save unused dependencies");
						eSpace.SaveUnusedDependencies();
						saverTraceSwitch.EndOperation("Save unused dependencies");
					}
					saverTraceSwitch.StartOperation("Save model features usages");
					eSpace.ModelFeaturesManager.Save(this);
					saverTraceSwitch.EndOperation("Save model features usages");
				}

				SaveESpaceContent();
				return true;
			}

			protected override void InnerSaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children, int count)
			{
				// In test-query mode, object children are limited to objsToSave and count is
				// recomputed, so the Count attribute matches what is written.
				if (isForTestQuery && typeof(IObject).IsAssignableFrom(typeof(Type)))
				{
					children = children.Where(c => objsToSave.Contains((AbstractObject)(object)c)).ToArray();
					count = children.Count();
				}
				bool emitAggregator = false;

				try
				{
					if (!StringUtils.IsEmpty(aggregatorTagName))
					{
						emitAggregator = true;
						currentWriter.StartElement(aggregatorTagName);
					}

					// Anonymous structures and list types coming from system structures are
					// dropped; for example, 5 children with 2 such items give Count="3".
					if (typeof(Type) == typeof(AnonymousStructure))
					{
						children = children.OfType<AbstractObject>().Where(x => !x.FromSystemStructure).OfType<Type>();
						count = children.Count();
					}

					if (typeof(Type) == typeof(ListType))
					{
						children = children.OfType<AbstractObject>().Where(x => !x.FromSystemStructure).OfType<Type>();
						count = children.Count();
					}

					// With no aggregator tag, Count goes on the element that is already open; a
					// count of zero writes no attribute.
					if (count != 0)
					{
						currentWriter.AddAttribute("Count", count.ToString());
					}

					children.Apply(child => InnerSaveObject(child));
				}
				finally
				{
					// Closing in finally keeps element nesting balanced if a child throws.
					if (emitAggregator)
					{
						currentWriter.EndElement();
					}
				}
			}

			/// <summary>
			/// Overrides the base version of this method to delay writing the items in the <paramref name="children"/>
			/// collection.
			/// </summary>
			/// <typeparam name="Type">The type of the children.</typeparam>
			/// <param name="fragment">
			/// The name of the fragment that stores the objects in the sequence <paramref name="children"/>.
			/// </param>
			/// <param name="children">The objects to save.</param>
			public override void SaveChildrenInSeparateFragment<Type>(string fragment, IEnumerable<Type> children)
			{
				Oml.Writer? writer = null;
				// The previous writer is restored in finally, so the parent's later writes go back
				// to the parent fragment.
				var previousWriter = currentWriter;
				try
				{
					writer = oml.GetFragmentXmlWriter(fragment);
					currentWriter = writer;
					children.Apply(child => InnerSaveObject(child));
				}
				finally
				{
					writer!.Close();
					currentWriter = previousWriter;
				}
			}

			private void InnerSaveObject(IXmlSerializable obj)
			{
				var previousObj = currentObj;
				// Restored on every exit path so that siblings see their parent's object.
				currentObj = obj as AbstractObject ?? currentObj;
				// An excluded object skips its whole subtree, children included.
				if (currentObj != null && isForTestQuery && !objsToSave.Contains(currentObj))
				{
					currentObj = previousObj;
					return;
				}

				try
				{
					// Writes attributes, then property elements, then children, and then closes
					// the element.
					currentWriter.StartElement(obj.TagName);
					obj.SavePropertyAttributes(this);
					obj.SavePropertyElements(this);
					obj.SaveChildren(this);
					currentWriter.EndElement();
				}
				finally
				{
					currentObj = previousObj;
				}
			}

			public override bool ShouldSerializeHash(Hashes.HashType hash, AbstractObject? owner)
			{
				// A hash with no owner is always serialized; an unknown hash type never is.
				if (owner == null)
				{
					return true;
				}
				switch (hash)
				{
					case Hashes.HashType.General:
						return owner.ShouldSaveGeneralHash;

					case Hashes.HashType.Debugger:
						return owner.ShouldSaveDebuggerHash;

					case Hashes.HashType.Compilation:
						return owner.ShouldSaveCompilationHash;

					default:
						return false;
				}
			}

			/// <inheritdoc/>
			public override bool SaveExpressionOrSQLExpressionAsElement(IPropertyMetadata property)
			{
				// In test-query mode, query test values are saved as elements even though they may
				// be user state; otherwise, user-state properties never are.
				if (isForTestQuery)
				{
					if (property == DataSetImplicitParameter.TestValuePropertyMetadata || property == Variables.AbstractQueryParameter.TestValuePropertyMetadata)
					{
						return true;
					}
				}
				return !property.IsUserState;
			}

			/// <inheritdoc/>
			protected override void InnerAddAttribute(IPropertyMetadata property, string value)
			{
				// User-state properties are not written as attributes.
				if (!property.IsUserState)
				{
					currentWriter.AddAttribute(property.Name, value);
				}
			}

			public override void AddElement(IPropertyMetadata property, string value)
			{
				if (!property.IsUserState)
				{
					// An empty string still produces an empty element rather than omitting the
					// property.
					if (StringUtils.IsEmpty(value))
					{
						currentWriter.AddEmptyElement(property.Name);
					}
					else
					{
						currentWriter.AddStringElement(property.Name, value);
					}
				}
			}

			public override void AddValue(string value)
			{
				// Empty text is not written.
				if (!StringUtils.IsEmpty(value))
				{
					currentWriter.AddValue(value);
				}
			}

			public override void AddElement(IPropertyMetadata property, byte[]? value)
			{
				// A null or empty array yields an empty element; otherwise the bytes go to a
				// binary element.
				if (value.IsNullOrEmpty())
				{
					currentWriter.AddEmptyElement(property.Name);
				}
				else
				{
					currentWriter.AddBinaryElement(property.Name, value);
				}
			}
		}
	}
}
