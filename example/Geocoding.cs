using System.Runtime.Serialization;

namespace TeltaTro.MiPro.Example
{
    /// <summary>
    /// The body of a geocode request: the addresses to look up.
    /// </summary>
    [DataContract]
    public class GeocodeRequest
    {
        [DataMember(Name = "addresses")]
        public GeocodeAddress[] Addresses;
    }

    [DataContract]
    public class GeocodeAddress
    {
        [DataMember(Name = "mainAddressLine")]
        public string MainAddressLine;
    }

    /// <summary>
    /// The answer to a geocode request: one response for each address, in order.
    /// </summary>
    [DataContract]
    public class GeocodeResponse
    {
        [DataMember(Name = "responses")]
        public GeocodeAnswer[] Responses;
    }

    [DataContract]
    public class GeocodeAnswer
    {
        [DataMember(Name = "totalMatches")]
        public int TotalMatches;

        [DataMember(Name = "candidates")]
        public GeocodeCandidate[] Candidates;
    }

    [DataContract]
    public class GeocodeCandidate
    {
        [DataMember(Name = "formattedAddress")]
        public string FormattedAddress;

        [DataMember(Name = "geometry")]
        public GeocodeGeometry Geometry;
    }

    /// <summary>
    /// A point, as longitude then latitude.
    /// </summary>
    [DataContract]
    public class GeocodeGeometry
    {
        [DataMember(Name = "coordinates")]
        public double[] Coordinates;
    }
}
