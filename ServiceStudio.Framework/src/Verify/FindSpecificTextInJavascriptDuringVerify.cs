/*
 * Verify helper that looks for the text given to the constructor in the JavaScript-capable
 * property of an object and reports each hit through addMessage. Both overloads unwrap the object
 * into its AbstractObject and that property, then hand both to the inherited search; one of them
 * also passes a set of positions to skip. Each returns the HashSet of integers produced by that
 * base search.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;

using System;
using System.Collections.Generic;

namespace ServiceStudio.Verify
{
    public class FindSpecificTextInJavascriptDuringVerify : FindSpecificTextDuringVerify
    {
        public FindSpecificTextInJavascriptDuringVerify(string specificTextToFind, VerifyMessageId verifyMessage) : base(specificTextToFind, verifyMessage) { }

        public HashSet<Int32> FindSpecificTextAndAddMessages(IObjectThatMayContainJavaScript objThatMayContainJavaScript, Action<VerifyMessage> addMessage, HashSet<Int32> skipPositions)
        {
            // This class has no four-argument overload, so the call resolves to the inherited
            // search that accepts skipPositions.
            return FindSpecificTextAndAddMessages(objThatMayContainJavaScript.AsAbstractObject, addMessage, objThatMayContainJavaScript.PropertyThatMayContainJavaScript, skipPositions);
        }

        /// <summary>
        /// Add messages for all the situations where the given abstract object references the specific string passed in the constructor.
        /// </summary>
        public HashSet<Int32> FindSpecificTextAndAddMessages(IObjectThatMayContainJavaScript objThatMayContainJavaScript, Action<VerifyMessage> addMessage)
        {
            // Same unwrapping, without skip positions; base. makes the inherited three-argument
            // search the target.
            return base.FindSpecificTextAndAddMessages(objThatMayContainJavaScript.AsAbstractObject, addMessage, objThatMayContainJavaScript.PropertyThatMayContainJavaScript);
        }
    }
}
