using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;

namespace TeltaTro.MiPro.micm
{
    /// <summary>
    /// A POST of one object as JSON, signed by the handler given; also reads JSON responses.
    /// </summary>
    public class JsonRequestFactory : GenericRequestFactory
    {
        private readonly object _jsonObj;
        private readonly int _requestTimeout;
        private readonly int _readTimeout;

        /// <summary>
        /// Uses HttpWebRequest's own default timeouts.
        /// </summary>
        public JsonRequestFactory(Uri requestUri, object jsonObj, IAuthenticationHandler authenticationHandler)
            : this(requestUri, jsonObj, 100000, 300000, authenticationHandler)
        {
        }

        /// <param name="requestTimeout">Milliseconds to wait for the response.</param>
        /// <param name="readTimeout">Milliseconds to wait on each read or write of the streams.</param>
        public JsonRequestFactory(Uri requestUri, object jsonObj, int requestTimeout, int readTimeout, IAuthenticationHandler authenticationHandler)
            : base(requestUri, authenticationHandler)
        {
            _jsonObj = jsonObj;
            _requestTimeout = requestTimeout;
            _readTimeout = readTimeout;
        }

        public override Stream PostStream
        {
            get
            {
                var memoryStream = new MemoryStream();
                new DataContractJsonSerializer(_jsonObj.GetType()).WriteObject(memoryStream, _jsonObj);
                memoryStream.Position = 0;
                return memoryStream;
            }
        }

        public override HttpWebRequest CreateHttpWebRequest()
        {
            var request = base.CreateHttpWebRequest();
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Timeout = _requestTimeout;
            request.ReadWriteTimeout = _readTimeout;
            return request;
        }

        /// <summary>
        /// Reads the response body as JSON into T.
        /// </summary>
        public static T GetJsonResponse<T>(WebResponse response, IEnumerable<Type> knownTypes = null)
        {
            using (var stream = response.GetResponseStream())
            {
                return (T)new DataContractJsonSerializer(typeof(T), knownTypes).ReadObject(stream);
            }
        }
    }

    public static class WebResponseExtensions
    {
        public static T GetJsonResponse<T>(this WebResponse response)
        {
            return JsonRequestFactory.GetJsonResponse<T>(response);
        }
    }
}
