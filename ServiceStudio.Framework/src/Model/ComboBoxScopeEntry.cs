/*
 * Gives combo boxes their own scope entry, whose enumeration yields a single Text runtime property
 * named SpecialListValue, built from this entry and its context, with false passed as the flag.
 */
using ServiceStudio.Scope;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ComboBox
        {
            private partial class ComboBoxScopeEntry : AbstractTopLevelWidgetWithParentEditRecordAndValidation.AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry
            {
                public override IEnumerable<ScopeEntry> GetEnumerator()
                {
                    yield return new RuntimeProperty(this, context, "SpecialListValue", false, TypeKind.Text);
                }
            }
        }
    }
}
