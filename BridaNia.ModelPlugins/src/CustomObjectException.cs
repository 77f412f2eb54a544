/*
 * An exception type that only passes a message, an inner exception or serialization data to
 * System.Exception, with no state of its own.
 */
using BridaNia.RuntimeCommon;
using System;
namespace BridaNia.ModelPlugins {     [BridaNia.RuntimeCommon.STAttribute(Extends = "java.lang.RuntimeException")]
    public  class CustomObjectException :  System.Exception
    {

        /// <summary>
        /// Rebuilds the exception from serialized data through the base constructor.
        /// </summary>
        [BridaNia.RuntimeCommon.STAttribute(Translate=false)]
        protected CustomObjectException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
        public CustomObjectException(string message) : base(message)
        {
        }
        /// <summary>
        /// Keeps innerEx as InnerException, so the underlying failure stays reachable.
        /// </summary>
        public CustomObjectException(string message, System.Exception innerEx) : base(message, innerEx)
        {
        }
    }
}
