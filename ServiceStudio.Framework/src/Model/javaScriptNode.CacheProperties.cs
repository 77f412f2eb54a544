/*
 * Keeps the cached IsAsyncJS value of a JavaScript node valid through a flag. Invalidation clears
 * the flag and reports the node to its owning espace, RefreshCacheProperties recomputes the value
 * only while the flag is clear, and OnAfterLoad marks it valid directly.
 */
using ServiceStudio.Model.Interfaces;
using SkiaSharp;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Properties;
using ServiceStudio.LightweightExpressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class JavascriptNode : AbstractNode, IActionNode, IJavaScriptNode, IInputParametersProvider
        {
            internal override void InvalidateAllCacheProperties()
            {
                base.InvalidateAllCacheProperties();
                InvalidateIsAsyncJS();
            }

            /// <summary>
            /// True while the base caches or the IsAsyncJS value still need refreshing.
            /// </summary>
            internal override bool HasInvalidCacheProperties => base.HasInvalidCacheProperties || !IsAsyncJSValueIsValid;

            internal override void RefreshCacheProperties()
            {
                base.RefreshCacheProperties();
                // Recomputes only while stale, and the flag is set back to true before
                // CalculateIsAsyncJS runs.
                if (!IsAsyncJSValueIsValid)
                {
                    IsAsyncJSValueIsValid = true;
                    this.IsAsyncJS = CalculateIsAsyncJS();
                }
            }

            internal void InvalidateIsAsyncJS()
            {
                IsAsyncJSValueIsValid = false;
            }

            private bool IsAsyncJSValueIsValid
            {
                get
                {
                    return _isAsyncJSValueIsValid;
                }
                set
                {
                    // Every false assignment notifies the owning espace, even when the flag was
                    // already false.
                    if (!value)
                    {
                        OwnerESpace.OnCachePropertyInvalidation(this);
                    }

                    // CreateChangeField runs only on a real change, and before the field is
                    // overwritten.
                    if (value != _isAsyncJSValueIsValid)
                    {
                        Operations.CreateChangeField(this, _isAsyncJSValueIsValidGetter, _isAsyncJSValueIsValidSetter, typeof(bool));
                        _isAsyncJSValueIsValid = value;
                    }
                }
            }

            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                // Writes the field directly, so loading neither notifies the espace nor records a
                // change.
                _isAsyncJSValueIsValid = true;
            }
        }
    }
}
