/*
 * Models a place detail response as a nested tree: a status string and a PlaceResult holding the
 * formatted address, name, identifiers, a list of address components, and geometry that wraps a
 * location.
 */
using System.Collections.Generic;

namespace ZentaTo.Shared.Vm
{
    public class PlaceDetailResponseModel
    {
        public PlaceResult Result { get; set; }

        public string Status { get; set; }
    }


    public class PlaceResult
    {
        /// <summary>
        /// The underscored property names are kept as they stand; renaming them changes the keys
        /// that any name-based serializer matches.
        /// </summary>
        public List<AddressComponents> Address_Components { get; set; }

        public string Formatted_Address { get; set; }

        public string Name { get; set; }

        public GeometricModel Geometry { get; set; }

        public string Place_Id { get; set; }

        public string Reference { get; set; }
    }

    public class GeometricModel
    {
        public LocationModel Location { get; set; }
    }

    public class LocationModel
    {
        /// <summary>
        /// Lat and Lng are strings, so callers must parse them before any numeric use.
        /// </summary>
        public string Lat { get; set; }

        public string Lng { get; set; }
    }

    public class AddressComponents
    {
        public string Long_Name { get; set; }

        public string Short_Name { get; set; }

        /// <summary>
        /// Types starts as null when not set, so readers check it before iterating.
        /// </summary>
        public List<string> Types { get; set; }
    }
}
