/*
 * Extension helpers that attach and read diagnostic key/value data on exceptions, and classify
 * exceptions by error code or HTTP status. AddExtraInfo stores values in Exception.Data, and
 * GetExtraInfo flattens that data from the whole chain of exceptions into newline-separated text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Observability;


namespace ServiceStudio.Common {
    public static class ExceptionExtensions {
        public static string GetExtraInfo(this Exception exception) {
            // Each exception adds one "key = value" line per Data entry, in the reverse of the
            // order GetInnerExceptions yields them. Exceptions without entries add nothing.
            return exception.GetInnerExceptions().Reverse().SelectMany(InnerGetExtraInfo).StrCat(Environment.NewLine);
        }

        private static IEnumerable<string> InnerGetExtraInfo(Exception e) {
            foreach (DictionaryEntry entry in e.Data) {
                yield return $"{entry.Key} = {entry.Value}";
            }
        }

        public static T AddExtraInfo<T>(this T exception, string id, object value) where T : Exception {
            // The indexer overwrites an earlier value under the same id instead of throwing. The
            // same instance is returned typed as T, so the call can be chained where the exception
            // is thrown.
            exception.Data[id] = value.ToLogInfo();
            return exception;
        }

        public static int GetErrorCode(this Exception e) {
            return Marshal.GetHRForException(e);
        }

        public static bool IsFileLockedException(this Exception e) {
            int error = e.GetErrorCode();
            // The OS check decides which code is compared. On any platform other than Windows or
            // macOS, both checks fail and the result is false.
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? error == -2147024864 : // 0x80070020 (or 0x00000020) 
                RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? error == 35 : false; //EAGAIN - try again
        }

        public static bool IsNotEnoughQuota(this Exception e) {
            int error = e.GetErrorCode();

            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? error == 1816 : // ERROR_NOT_ENOUGH_QUOTA
                RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? error == -620 : false;
        }

        public static bool IsNotFoundWebExceptionError(this Exception exception) {
            // GetBaseException unwraps to the innermost exception, so a wrapped WebException still
            // counts. Only a protocol error whose HTTP response is 404 returns true.
            if (exception.GetBaseException() is WebException webEx && webEx.Status == WebExceptionStatus.ProtocolError) {
                if (webEx.Response is HttpWebResponse response) {
                    return response.StatusCode == HttpStatusCode.NotFound;
                }
            }

            return false;
        }
    }
}
