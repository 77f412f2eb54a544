/*
 * Runs the JavaScript text checks used during verification on an object with a property that may
 * hold JavaScript. The internal method skips objects whose owner eSpace is protected or read-only.
 * It then runs the jQuery finder, followed by the JavaScript finder with the positions the first
 * search returned passed as skipPositions. The private overloads forward the object, its property
 * and optional skip positions to a given finder.
 */
using System.Collections.Generic;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.Interfaces
{
    internal static class ObjectThatMayContainJavaScriptExtensions
    {
        static HashSet<int> VerifyJavaScript(this IObjectThatMayContainJavaScript obj, FindSpecificTextDuringVerify findSpecificTextInVerify, System.Action<VerifyMessage> addMessage, HashSet<int> skipPositions)
        {
            return findSpecificTextInVerify.FindSpecificTextAndAddMessages(((IObject)obj).AsAbstractObject, addMessage, obj.PropertyThatMayContainJavaScript, skipPositions);
        }

        static HashSet<int> VerifyJavaScript(this IObjectThatMayContainJavaScript obj, FindSpecificTextDuringVerify findSpecificTextInVerify, System.Action<VerifyMessage> addMessage)
        {
            return findSpecificTextInVerify.FindSpecificTextAndAddMessages(((IObject)obj).AsAbstractObject, addMessage, obj.PropertyThatMayContainJavaScript);
        }

        internal static void VerifyJavaScript(this IObjectThatMayContainJavaScript obj, System.Action<VerifyMessage> addMessage)
        {
            BridaNia.ObjectKeys.ObjectKey eSpaceKeyOfObjBeingVerified = ((IObject)obj).AsAbstractObject.OwnerESpace.Key;
            if (BridaNia.RuntimeCommon.Constants.IsProtectedESpace(eSpaceKeyOfObjBeingVerified) || BridaNia.RuntimeCommon.Constants.IsReadonlyESpace(eSpaceKeyOfObjBeingVerified))
                return;
            // The jQuery search must run first so that its returned positions can be excluded from
            // the second search.
            HashSet<int> skipPositions = ModelFrameworkConstants.JavaScriptSpecificTextToFindDuringVerify.BridaNiaJQuery.FindSpecificTextAndAddMessages(obj, addMessage);
            ModelFrameworkConstants.JavaScriptSpecificTextToFindDuringVerify.BridaNiaJavascript.FindSpecificTextAndAddMessages(obj, addMessage, skipPositions);
        }
    }
}
