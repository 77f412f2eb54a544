/*
 * Declares a conversion from the Web Text widget kind to the Inline Expression widget kind on top
 * of the text-to-expression conversion base, supplying that base with the two kinds and an
 * ordering value.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.AI;

namespace ServiceStudio.Conversions
{
	public sealed class ConversionFromWebWidgets_TextToWebWidgets_InlineExpression : ConversionFromTextWidgetToExpressionWidget<ConversionFromWebWidgets_TextToWebWidgets_InlineExpression>
	{
		public override AbstractObjectKind SourceKind
		{
			get
			{
				return ServiceStudio.Model.WebWidgets.Text.Kind.Instance;
			}
		}

		public override AbstractObjectKind TargetKind
		{
			get
			{
				return InlineExpression.Kind.Instance;
			}
		}

		public override int Order
		{
			get
			{
				return 824;
			}
		}
	}
}
