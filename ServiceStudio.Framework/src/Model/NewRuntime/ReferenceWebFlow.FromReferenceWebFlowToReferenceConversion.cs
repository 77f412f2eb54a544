/*
 * Declares how a ReferenceWebFlow converts into a plain Reference. The source is the flow kind and
 * the target is Reference, while the flow kind stays the perceived target.
 */
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NewRuntime
{
	public partial class ReferenceWebFlow
	{

		#region ReferenceWebFlow to Reference conversion

		public sealed class FromReferenceWebFlowToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceWebFlowToReferenceConversion> {
			public override AbstractObjectKind SourceKind { get { return ReferenceWebFlow.Kind.Instance; } }
			public override AbstractObjectKind TargetKind { get { return Reference.Kind.Instance; } }
			/// <summary>
			/// PerceivedTargetKind differs from TargetKind: the actual target is the Reference
			/// kind, but the flow kind is reported.
			/// </summary>
			public override AbstractObjectKind PerceivedTargetKind { get { return ReferenceWebFlow.Kind.Instance; } }
		}
		#endregion
	}
}
