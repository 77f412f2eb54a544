/*
 * Extension methods that classify an exception by searching it and every exception nested inside
 * it. GetAllExceptions yields the exception itself, then GetInnerExceptions walks the
 * InnerException chain and also descends into the children of any AggregateException met on the
 * way. The type tests and the status-code lookup are all built on that sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace BridaNia.Communication.Rest.Exceptions
{
  public static class ExceptionExtensions
  {
    private const string StatusCodeKeyName = "StatusCode";

    public static bool IsHttpRequestException(this Exception e) =>
      e != null && (e is HttpRequestException ||
                    e is BaseHttpException ||
                    e.ContainsExceptionOfType<HttpRequestException>(out _) ||
                    e.ContainsExceptionOfType<BaseHttpException>(out _));

    /// <summary>
    /// Both conditions are needed: the outer message must equal the enum name "Timeout", and a
    /// TimeoutException or TaskCanceledException must appear somewhere in the chain.
    /// </summary>
    public static bool IsClientTimeoutException(this Exception e) => 
      e != null && e.Message == WebExceptionStatus.Timeout.ToString() &&
      (e.ContainsExceptionOfType<System.TimeoutException>(out _) || e.ContainsExceptionOfType<TaskCanceledException>(out _));
    
    public static HttpStatusCode? TryExtractStatusCode(this Exception e)
    {
      if (!e.IsHttpRequestException()) return default;
      // The first HttpRequestException in the chain takes precedence over any BaseHttpException,
      // so its Data decides the result even when a BaseHttpException is also present.
      if (e.ContainsExceptionOfType<HttpRequestException>(out var innerHttpException))
        e = innerHttpException;

      switch (e)
      {
        case HttpRequestException exception:
          // Binds to the private HttpRequestException overload below, not back to this method,
          // because its receiver type matches exactly.
          return exception.TryExtractStatusCode();
        case BaseHttpException baseException:
          return baseException.StatusCode;
        default:
          return default;
      }
    }
    
    public static bool ContainsExceptionOfType<T>(this Exception e, out T targetException)
    {
      targetException = e.GetFirstExceptionOfType<T>();
      return targetException is not null;
    }
    public static T GetFirstExceptionOfType<T>(this Exception e) => e.GetAllExceptions().OfType<T>().FirstOrDefault();
    public static bool ContainsExceptionOfType<T>(this Exception e) => e.ContainsExceptionOfType<T>(out _);

    public static IEnumerable<Exception> GetAllExceptions(this Exception e)
    {
      if (e == null) yield break;
      yield return e;
      foreach (Exception inner in e.GetInnerExceptions())
      {
        yield return inner;
      }
    }

    /// <summary>
    /// Expects a non-null exception. For an AggregateException with inners A and B, it yields the
    /// aggregate, then B and B's chain, then A as the loop moves down InnerException; A is skipped
    /// inside because InnerException already points at it.
    /// </summary>
    public static IEnumerable<Exception> GetInnerExceptions(this Exception e)
    {
      while (e.InnerException != null)
      {
        e = e.InnerException;
        yield return e;

        if (e is AggregateException aggregateException)
        {
          aggregateException = aggregateException.Flatten();

          foreach (var aggregateInnerException in aggregateException.InnerExceptions)
          {
            if (aggregateInnerException != e.InnerException)
            {
              yield return aggregateInnerException;
              
              foreach (Exception inner in aggregateInnerException.GetInnerExceptions())
              {
                yield return inner;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// A missing "StatusCode" key in Data, or a value of another type, gives null.
    /// </summary>
    private static HttpStatusCode? TryExtractStatusCode(this HttpRequestException e) =>
      e.Data[StatusCodeKeyName] as HttpStatusCode?;
  }
}
