/*
 * Classes that match the JSON shape of a Google geocoding response. Property names keep the API's
 * snake_case so a default deserializer maps them with no attributes. Each result has address
 * components, a formatted address and a geometry, whose location, bounds and viewport are built
 * from latitude and longitude pairs.
 */
using System.Collections.Generic;

namespace CalvaZo
{       
    public class GoogleAPIRootObject
    {   
        public List<GoogleAPIResult> results { get; set; }
        public string status { get; set; }
    }


    public class GoogleAPIResult
    {
        public List<AddressComponent> address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
        public bool partial_match { get; set; }
        public List<string> types { get; set; }
    }

    public class Geometry
    {
        public Bounds bounds { get; set; }
        public CurrentLocation location { get; set; }
        public string location_type { get; set; }
        public Bounds viewport { get; set; }
    }  

    public class AddressComponent
    {    
        public string long_name { get; set; }
        public string short_name { get; set; }
        public List<string> types { get; set; }
    }

    public class Bounds
    {
        public CurrentLocation northeast { get; set; }
        public CurrentLocation southwest { get; set; }
    }

    public class CurrentLocation
    {
        /// <summary>
        /// Latitude and longitude in degrees, as doubles.
        /// </summary>
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
