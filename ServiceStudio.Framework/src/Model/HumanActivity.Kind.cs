/*
 * Describes the human activity kind of process node, used when a node is created, loaded, merged
 * or imported. Loading and merging both build a HumanActivity from an object key, while creating
 * one in a designer parent uses the parent constructor. Import resolution tries the base class
 * first and then falls back to a top-level reference lookup. The remaining overrides are fixed
 * metadata: tag and display names, runtime and software-unit classification, help and doc
 * identifiers, and tree visibility.
 */
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Processes;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Drawing;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{

		/// <summary>
		/// A process node to have Humans doing things according to tasks in a process
		/// </summary>
		public sealed partial class HumanActivity: AbstractNamedProcessActivity, IHumanActivityNode
		{
			/* Classes ==========================================================================================*/
			/// <summary>
			/// Kind of the human activity
			/// </summary>
			public sealed partial class Kind: AbstractNamedProcessActivityKind<HumanActivity.Kind>
			{
				/// <summary>
				/// Static and read-only, so every HumanActivity shares one value, and the Icon
				/// property returns it as is.
				/// </summary>
				private static readonly Icon _icon;
				/* Properties ===============================================================================*/
				public override string TagName => "ProcessNodes.HumanActivity";

				public override string DisplayName => "Human Activity";

				public override Icon Icon => _icon;

				/* Methods ==================================================================================*/
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					// Keyed creation rebuilds an existing object from stored data, so the key
					// becomes its identity.
					return new HumanActivity(key);
				}

				/// <summary>
				/// Merging uses the same keyed constructor as loading.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new HumanActivity(key);
				}

				public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
				{
					// A brand-new node is attached straight to its parent; the second argument is
					// passed as null.
					return new HumanActivity(parent, null);
				}

				public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
				{
					// If the base lookup returns null, the referer resolves the original
					// identifier through the importer as a top-level reference or reference
					// element.
					return base.CreateReferenceOnImport(args) ??
						args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
				}

				protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
				{
					// Base data is set first, then the object is cast to
					// ITopLevelReferenceableElement to add its own data; the cast throws if self
					// does not implement that interface.
					base.SetAdditionalData(self, additionalDataSetter, forReference);
					((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
				}

				public override bool IsShownInESpaceTree => true;

				public override RuntimeKind RuntimeKind => RuntimeKind.SERVICE_STUDIO_HUMAN_ACTIVITY;

				public override int HelpId => 17015;

				public override bool IsSoftwareUnit => true;

				public override string DocName => "HumanActivity";

				public override bool DocSummary => true;

				/// <summary>
				/// The default property and the navigation property are the same activity screen
				/// descriptor, and both are sealed so subclasses cannot change them.
				/// </summary>
				public sealed override PropertyDescriptor DefaultPropertyForKind => HumanActivity.ActivityScreenPropertyDescriptor;

				public sealed override PropertyDescriptor NavigationProperty => HumanActivity.ActivityScreenPropertyDescriptor;

				public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.HUMAN_TASK;
			}
		}
	}
}
