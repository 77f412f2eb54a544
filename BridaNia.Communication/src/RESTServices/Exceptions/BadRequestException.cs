/*
 * Serializable exception for bad-request failures, with the three standard constructors and no
 * members of its own.
 */
namespace BridaNia.Communication.RESTServices.Exceptions
{
    [System.Serializable]
    public class BadRequestException : System.Exception
    {
        public BadRequestException() { }
        public BadRequestException(string message) : base(message) { }
        public BadRequestException(string message, System.Exception innerException) : base(message, innerException) { }

    }
}
