using System;
using NetSuite.WebServiceAdaptor;
using Xunit;

namespace GalveRia.Tests.NetSuite
{
    /// <summary>
    /// The token-based authentication header of the NetSuite web service adaptor. The module
    /// itself can't be initialised under Mono: it takes the interaction dialog service, whose
    /// contract names WPF's dialog actions, and its connections' credentials load WPF.
    /// </summary>
    public sealed class NetSuiteWebServiceAdaptorTests
    {
        [Fact]
        public void Token_requests_are_signed_with_HMAC_SHA1_over_the_normalized_request()
        {
            var signature = new OAuthBase().GenerateSignature(new Uri("http://photos.example.net/photos?size=original&file=vacation.jpg"),
                "dpf43f3p2l4k3l03", "kd94hf93k423kf44", "nnch734d00sl2jdk", "pfkkdhi9sl3r4s00", "GET", "1191242096", "kllo9940pd9333jh",
                out var normalizedUrl, out var normalizedParameters);

            Assert.Equal("http://photos.example.net/photos", normalizedUrl);
            Assert.Equal("file=vacation.jpg&oauth_consumer_key=dpf43f3p2l4k3l03&oauth_nonce=kllo9940pd9333jh&oauth_signature_method=HMAC-SHA1&oauth_timestamp=1191242096&oauth_token=nnch734d00sl2jdk&oauth_version=1.0&size=original", normalizedParameters);
            Assert.Equal("tR3+Ty81lMeYAr/Fid0kMTYa/WM=", signature);
        }
    }
}
