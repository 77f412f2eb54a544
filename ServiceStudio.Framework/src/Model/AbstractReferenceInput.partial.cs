/*
 * Adds the HTML tag and the grid-layout behaviour of the input widget. CSS generation,
 * recomputation of the effective width and margin, and reordering or removal in the parent are all
 * forwarded to the widget's GridLayout after the base class has handled them.
 */
using System;
using System.Diagnostics;
using ServiceStudio.Undo;
using ServiceStudio.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{

		#region AbstractReferenceInput

		public abstract partial class AbstractReferenceInput
		{
			#region DebuggerNonUserCode HtmlTag

			[DebuggerNonUserCode]
			public override string HtmlTag
			{
				[DebuggerNonUserCode]
				get { return "input"; }
			}

            #endregion

		    #region GetCssPropertiesFromWidgetProperties   

		    public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
		    {
		        // The base CSS is collected first, then GridLayout adds its layout properties to
		        // the same dictionary.
		        base.GetCssPropertiesFromWidgetProperties(dictionary);
		        GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
		    }

            #endregion

            #region IWidgetWithGridStyles

            public void InvalidateLayoutCacheProperties()
            {
                // Allowed only while the owning eSpace is upgrading or in a merge step. Any other
                // call throws, and the cached values stay unchanged.
                if(!OwnerESpace.IsUpgrading && OwnerESpace.MergeStep == ServiceStudio.Merge.MergeStep.NotMerging)
                {
                    throw new InvalidOperationException();
                }

                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                // The base handling runs first, then GridLayout is told the old and new index.
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

		    #endregion
		}

		#endregion
	}
}
