/*
 * Tests how LiApiException and LiApiForbiddenException build their text from the inner exception.
 * A WebException with no response adds a line for a timeout or a failed connection and leaves
 * StatusCode and Errors null. A non-web inner exception supplies the message as it stands and
 * carries no error code.
 */
using System;
using System.Net;
using TeltaTro.MiPro.MiLiApiClient.Properties;
using Xunit;

namespace TeltaTro.MiPro.MiLiApiClient.Tests
{
    public class LiApiExceptionTests
    {
        [Fact]
        public void WebFailureWithoutBodyAddsTheTimeoutOrConnectionText()
        {
            var timeout = new LiApiException("Failed", new WebException("late", WebExceptionStatus.Timeout));
            var refused = new LiApiException("Failed", new WebException("refused", WebExceptionStatus.ConnectFailure));

            // The added text follows the given message on a new line.
            Assert.Equal("Failed" + Environment.NewLine + Resources.LiApiException_Timeout_Message, timeout.Message);
            Assert.Equal("Failed" + Environment.NewLine + Resources.LiApiException_Connection_Failed_Message, refused.Message);
            Assert.Null(timeout.StatusCode);
            Assert.Null(timeout.Errors);
        }

        [Fact]
        public void OtherFailureKeepsItsOwnMessageAndHasNoErrorCode()
        {
            var e = new LiApiForbiddenException(new InvalidOperationException("Broken"));

            Assert.Equal("Broken", e.Message);
            Assert.False(e.OutOfCredits);
            Assert.False(e.ContainsErrorCode(LiApiErrorCodes.OutOfCreditsErrorCode));
        }
    }
}
