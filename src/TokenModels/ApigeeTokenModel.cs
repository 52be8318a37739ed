/*
 * Data-contract shape of a token response. The DataMember names, mixing snake_case access_token
 * with camelCase keys, bind the JSON, so renaming a C# field does not change the wire name.
 */
using System.Runtime.Serialization;

namespace TeltaTro.MiPro.TokenModels
{
    [DataContract]
    public class ApigeeTokenModel
    {
        [DataMember(Name = "access_token")]
        public string AccessToken;

        [DataMember(Name = "tokenType")]
        public string TokenType;

        [DataMember(Name = "issuedAt")]
        public string IssuedAt;

        /// <summary>
        /// An int, so an absent value deserializes as 0.
        /// </summary>
        [DataMember(Name = "expiresIn")]
        public int ExpiresIn;

        [DataMember(Name = "clientID")]
        public string ClientId;

        [DataMember(Name = "org")]
        public string Org;
    }
}
