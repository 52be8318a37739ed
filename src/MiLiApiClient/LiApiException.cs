/*
 * Wraps a failed API call. The constructors read the HTTP status and a parsed JSON error list from
 * the response, taken directly or from an inner WebException, and record the WebException status.
 * Message appends the formatted error list, or, when nothing parsed, a timeout or
 * connection-failure text. Custom serialization writes and restores these fields. The nested
 * LiApiErrors and LiApiError types form the error-body contract.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Permissions;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Properties;

namespace TeltaTro.MiPro.MiLiApiClient
{
    [Serializable]
    public class LiApiException : Exception
    {
        public LiApiException(Exception innerException)
            : this(innerException?.Message, innerException)
        {
        }

        /// <summary>
        /// Takes the response from an inner WebException. A null inner, a different exception type
        /// or a non-HTTP response gives a null response, so StatusCode stays null.
        /// </summary>
        public LiApiException(string message, Exception innerException = null)
            : this(message, innerException, (innerException as WebException)?.Response as HttpWebResponse)
        {
        }
        
        /// <summary>
        /// For a response read without an exception; InnerException is null here, so the timeout
        /// and connection texts never apply.
        /// </summary>
        public LiApiException(string message, HttpWebResponse response)
            : this(message, null, response)
        {
        }
        
        protected LiApiException(string message, Exception innerException, HttpWebResponse response)
            : base(message, innerException)
        {
            StatusCode = response?.StatusCode;
            Errors = GetErrorContent(response);
            // Null unless the inner exception is a WebException; it is used only to tell timeouts
            // apart from other connection failures.
            _webExceptionStatus = (innerException as WebException)?.Status;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The keys must match those written in GetObjectData.
            Errors = info.GetValue("Errors", typeof(LiApiErrors)) as LiApiErrors;
            StatusCode = info.GetValue("StatusCode", typeof(HttpStatusCode?)) as HttpStatusCode?;
            _webExceptionStatus = info.GetValue("_webExceptionStatus", typeof(WebExceptionStatus)) as WebExceptionStatus?;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            
            info.AddValue("Errors", Errors);
            info.AddValue("StatusCode", StatusCode);
            info.AddValue("_webExceptionStatus", _webExceptionStatus);
            
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Example: base "Call failed" with extra "[E1] Bad key" gives "Call failed", a newline,
        /// then "[E1] Bad key"; with no extra text, the trailing newline is trimmed and only "Call
        /// failed" remains.
        /// </summary>
        public override string Message => $"{base.Message}{Environment.NewLine}{_additionalMessage}"
            .TrimEnd(Environment.NewLine.ToCharArray());

        public LiApiErrors Errors { get; }
        public HttpStatusCode? StatusCode { get; }

        private WebExceptionStatus? _webExceptionStatus { get; }

        /// <summary>
        /// True for a client-side timeout or a 408 or 504 status; any other failure under a
        /// WebException counts as a connection failure.
        /// </summary>
        private bool _isTimeout => WebExceptionStatus.Timeout == _webExceptionStatus ||
                                   HttpStatusCode.RequestTimeout == StatusCode ||
                                   HttpStatusCode.GatewayTimeout == StatusCode;

        /// <summary>
        /// A parsed error list wins, even one that formats to an empty string. Only when nothing
        /// parsed and the inner exception is a WebException is the timeout or connection text used;
        /// otherwise the result is empty.
        /// </summary>
        protected string _additionalMessage
        {
            get
            {
                var errors = Errors?.ToString();

                if (null == errors)
                {
                    if (!(InnerException is WebException)) return string.Empty;
                    errors = _isTimeout ? Resources.LiApiException_Timeout_Message : Resources.LiApiException_Connection_Failed_Message;
                }

                return errors;
            }
        }

        /// <summary>
        /// Compares each parsed code exactly and case-sensitively; returns false when no error body
        /// parsed or it had no errors array.
        /// </summary>
        public bool ContainsErrorCode(string errorCode)
        {
            return Errors?.errors?.Any(error => errorCode == error.errorCode) == true;
        }

        /// <summary>
        /// Any exception while reading or parsing the body is swallowed and gives null, so building
        /// the exception itself does not fail on a bad or missing body.
        /// </summary>
        private static LiApiErrors GetErrorContent(WebResponse response)
        {
            LiApiErrors errorResult = null;
            try
            {
                errorResult = JsonRequestFactory.GetJsonResponse<LiApiErrors>(response, null);
            }
            catch (Exception)
            {
            }

            return errorResult;
        }

        [Serializable, DataContract]
        public class LiApiErrors
        {
            [DataMember]
            public LiApiError[] errors;

            /// <summary>
            /// Example: entries E1 "Bad key" and E2 "Expired" give "[E1] Bad key", a newline, then
            /// "[E2] Expired". Null entries are skipped, and a null array gives an empty string.
            /// </summary>
            public override string ToString()
            {
                return errors?
                           .Where(error => null != error)
                           .Aggregate(string.Empty,
                               (current, error) => current + $"[{error.errorCode}] {error.errorDescription}{Environment.NewLine}")
                           .TrimEnd(Environment.NewLine.ToCharArray()) ?? string.Empty;
            }

            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) throw new ArgumentNullException(nameof(info));

                info.AddValue("errors", errors);
            }

            /// <summary>
            /// Reads back the array under the same "errors" key that GetObjectData writes.
            /// </summary>
            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            protected LiApiErrors(SerializationInfo info, StreamingContext context)
            {
                errors = info.GetValue("errors", typeof(LiApiError[])) as LiApiError[];
            }
        }

        [Serializable, DataContract(Name = "errors")]
        public class LiApiError
        {
            [DataMember] public string errorCode;
            [DataMember] public string errorDescription;

            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) throw new ArgumentNullException(nameof(info));

                info.AddValue("errorCode", errorCode);
                info.AddValue("errorDescription", errorDescription);
            }

            [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
            protected LiApiError(SerializationInfo info, StreamingContext context)
            {
                errorCode = info.GetValue("errorCode", typeof(string)) as string;
                errorDescription = info.GetValue("errorDescription", typeof(string)) as string;
            }
        }

    }
}
