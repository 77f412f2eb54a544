#region Usings

using ServiceStudio.Model.Interfaces;

#endregion

namespace ServiceStudio.Model
{
    public static class Flows
    {
        #region ServerExceptionHandlingFlow

        /// <summary>
        /// Sealed, so no further subclasses; all behaviour comes from
        /// AbstractServerExceptionHandlingFlow.
        /// </summary>
        public sealed class ServerFlowExceptionHandlingFlow : AbstractServerExceptionHandlingFlow
        {
        }
        #endregion



    }
}
