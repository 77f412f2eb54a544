/*
 * Pairs the session variable kind with the client variable kind through the two kind properties,
 * and its Convert step adds nothing beyond the base call.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// Converts a session variable into a client variable; all property mapping happens in the base
    /// conversion.
    /// </summary>
    internal sealed class ConvertSessionVariable : CustomAutoRegistryKindConversion<ConvertSessionVariable>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractGlobalVariableKind<SessionVariable.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractGlobalClientVariableKind<ClientVariable.Kind>.Instance; }
        }

        /// <summary>
        /// Because only the base runs, every value on the client variable is whatever the base
        /// conversion sets; nothing is forced to a default or set afterwards here.
        /// </summary>
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
        }
    }
}
