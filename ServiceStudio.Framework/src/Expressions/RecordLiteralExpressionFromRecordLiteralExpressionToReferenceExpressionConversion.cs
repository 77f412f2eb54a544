/*
 * Declares the converter pairing the RecordLiteralExpression kind as its source with the
 * ReferenceExpression kind as its target. The generic base receives the converter type itself as
 * its argument. The conversion logic lives in that base, while this class only names the two
 * kinds.
 */
#pragma warning disable 1591
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;
using ServiceStudio.CrashAPI;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Expressions
{
	public partial class RecordLiteralExpression
	{
		public sealed partial class FromRecordLiteralExpressionToReferenceExpressionConversion: FromReferenceableElementToReferenceElementConversion<FromRecordLiteralExpressionToReferenceExpressionConversion>
		{
			/// <summary>
			/// Kind of the types this converter converts from.
			/// </summary>
			public override AbstractObjectKind SourceKind
			{
				get
				{
					return AbstractObjectExpressionKind<RecordLiteralExpression.Kind>.Instance;
				}
			}

			/// <summary>
			/// Kind of the types this converter converts to.
			/// </summary>
			public override AbstractObjectKind TargetKind
			{
				get
				{
					return AbstractExpressionKind<ReferenceExpression.Kind>.Instance;
				}
			}
		}
	}
}
