/*
 * Registers the built-in session variables MobilePhone, TerminalType and Username on the given
 * eSpace, and adds ExceptionMessage only for eSpace versions older than 10.0.1.0. Each variable is
 * constructed against the eSpace under a fixed key, then given a resolved type and a description.
 */
using System;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.Signatures
{
    /// <summary>
    /// Built-in Session variables used in this eSpace
    /// </summary>
    public static class SessionVariables
    {
        /// <summary>
        /// Creates all Session variables
        /// </summary>
        public static void Create(ESpace eSpace, System.Version eSpaceVersion = null)
        {
            // Each type comes from ConstantTypeSignature.Resolve for a TypeKind in this eSpace and
            // is cast to AbstractSerializableType. No variable is returned, so any link to the
            // eSpace is made by the SessionVariable constructor.
            global::ServiceStudio.Model.Variables.SessionVariable mobilePhoneVariable = new global::ServiceStudio.Model.Variables.SessionVariable(eSpace, FixedKeys.Session_MobilePhone, "MobilePhone", true);
            mobilePhoneVariable.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.PhoneNumber, eSpace);
            mobilePhoneVariable.Description = "The phone number to be used in SMS flows.";

            global::ServiceStudio.Model.Variables.SessionVariable terminalType = new global::ServiceStudio.Model.Variables.SessionVariable(eSpace, FixedKeys.Session_TerminalType, "TerminalType", true);
            terminalType.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, eSpace);
            terminalType.Description = "Type of terminal that is being used: 'SMS' or 'WEB'.";

            global::ServiceStudio.Model.Variables.SessionVariable username = new global::ServiceStudio.Model.Variables.SessionVariable(eSpace, FixedKeys.Session_Username, "Username", true);
            username.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, eSpace);
            username.Description = "If the user is logged in the application, it contains the User Username, otherwise, contains empty text.";

            if(eSpaceVersion != null && eSpaceVersion.CompareTo(new Version(10, 0, 1, 0)) < 0)
            {
                global::ServiceStudio.Model.Variables.SessionVariable exceptionMessage = new global::ServiceStudio.Model.Variables.SessionVariable(eSpace, FixedKeys.Session_ExceptionMessage, "ExceptionMessage", true);
                exceptionMessage.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, eSpace);
                exceptionMessage.Description = "Text explaining the reason for the last raised error.";
            }
        }
    }
}
