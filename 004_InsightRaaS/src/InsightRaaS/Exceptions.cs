/*
 * Defines a small success-or-error result value and three exception types for authentication,
 * upload and quota failures. A Result can only be created through its static factories, which fix
 * Error and Message for good. Each exception forwards its message and inner exception to Exception
 * and keeps a serialization constructor.
 */
using System;

using System.Runtime.Serialization;

namespace InsightRaaS
{
    public class Result
    {
        public bool Error { get; private set; }
        public string Message { get; private set; }

        /// <summary>
        /// Private so callers must use MakeError or MakeSuccess; the setters are private too, so a
        /// Result cannot change after it is made.
        /// </summary>
        private Result(bool error, string message)
        {
            Error = error;
            Message = message;
        }
        public static Result MakeError(string message)
        {
            return new Result(true, message);
        }
        /// <summary>
        /// With no argument the message is the fixed text "Success"; the other factories pass their
        /// message through unchanged, null included.
        /// </summary>
        public static Result MakeSuccess()
        {
            return new Result(false, "Success");
        }
        public static Result MakeSuccess(string message)
        {
            return new Result(false, message);
        }
        /// <summary>
        /// Converts to the Error flag, not to success, so `if (result)` runs its body when the
        /// operation failed: MakeError("x") gives true and MakeSuccess() gives false. A null Result
        /// throws NullReferenceException here.
        /// </summary>
        public static implicit operator bool(Result result)
        {
            return result.Error;
        }

    }

    [Serializable]
    public class AuthenticationException : Exception
    {
        public AuthenticationException() { }
        public AuthenticationException(string errMsg) : base(errMsg) { }
        public AuthenticationException(string errMsg, Exception innerException) : base(errMsg, innerException) { }
        /// <summary>
        /// This constructor exists only for legacy binary-formatter deserialization. The Obsolete
        /// attribute names SYSLIB0051, the diagnostic of the base constructor it calls.
        /// </summary>
        [Obsolete("SYSLIB0051")]
        protected AuthenticationException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Same constructor set as AuthenticationException; only the type differs, so a catch block can
    /// tell upload failures apart.
    /// </summary>
    [Serializable]
    public class UploadException : Exception
    {
        public UploadException() { }
        public UploadException(string errMsg) : base(errMsg) { }
        public UploadException(string errMsg, Exception innerException) : base(errMsg, innerException) { }
        [Obsolete("SYSLIB0051")]
        protected UploadException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Separate type so a caller can catch a missing quota apart from authentication or upload
    /// failures.
    /// </summary>
    [Serializable]
    public class QuotaUnavailableException : Exception
    {
        public QuotaUnavailableException() { }
        public QuotaUnavailableException(string errMsg) : base(errMsg) { }
        public QuotaUnavailableException(string errMsg, Exception innerException) : base(errMsg, innerException) { }
        [Obsolete("SYSLIB0051")]
        protected QuotaUnavailableException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }

}
