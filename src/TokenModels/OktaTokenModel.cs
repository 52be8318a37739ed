/*
 * Data-contract shape of a token response. Each field binds to the snake_case JSON key given in
 * its DataMember name rather than to the C# field name.
 */
using System.Runtime.Serialization;

namespace TeltaTro.MiPro.TokenModels
{
    [DataContract]
    public class OktaTokenModel
    {
        [DataMember(Name = "access_token")]
        public string AccessToken;

        [DataMember(Name = "token_type")]
        public string TokenType;

        /// <summary>
        /// The JSON key expires_in fills ExpirationTime, despite the different field name.
        /// </summary>
        [DataMember(Name = "expires_in")]
        public int ExpirationTime;

        [DataMember(Name = "scope")]
        public string Scope;

        [DataMember(Name = "refresh_token")]
        public string RefreshToken;

        [DataMember(Name = "id_token")]
        public string IdToken;
    }
}
