/*
 * Declares a conversion from the Web Block Instance widget kind to the Email Web Block Instance
 * widget kind. It derives from the auto-registry conversion base, and its three overrides give the
 * source kind, the target kind and an ordering value. Nothing else is declared.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Conversions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
	public sealed class ConversionFromWebWidgets_WebBlockInstanceToWebWidgets_EmailWebBlockInstance : AutoRegistryKindConversion<ConversionFromWebWidgets_WebBlockInstanceToWebWidgets_EmailWebBlockInstance>
	{
		public override AbstractObjectKind SourceKind
		{
			get
			{
				return ServiceStudio.Model.WebWidgets.WebBlockInstance.Kind.Instance;
			}
		}

		public override AbstractObjectKind TargetKind
		{
			get
			{
				return ServiceStudio.Model.WebWidgets.EmailWebBlockInstance.Kind.Instance;
			}
		}

		public override int Order
		{
			get
			{
				return 809;
			}
		}
	}
}
