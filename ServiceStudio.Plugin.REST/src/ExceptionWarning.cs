/*
 * A warning that starts flagged as an error and can carry an exception and named byte attachments.
 */
using OSModel = BridaNia.Model;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.REST
{
    class ExceptionWarning : Warning
    {
        public ExceptionWarning()
        {
            IsError = true;
        }

        public IDictionary<string,byte[]> Attachments { get; set; }
        public Exception Trace { get; set; }
    }
}
