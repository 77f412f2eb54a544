#region Usings

using ServiceStudio.Model.Interfaces;

#endregion

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        #region ServerExceptionHandlingFlow

        /// <summary>
        /// Sealed, so no further subclasses; all behaviour comes from
        /// AbstractServerExceptionHandlingFlow.
        /// </summary>
        public sealed partial class ServerFlowExceptionHandlingFlow : AbstractServerExceptionHandlingFlow
        {
        }
        #endregion



    }
}
