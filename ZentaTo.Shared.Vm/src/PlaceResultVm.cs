/*
 * Models a list of place predictions: a status string plus predictions, each with a description,
 * identifiers and a list of terms made of an offset and a value.
 */
using System.Collections.Generic;


namespace ZentaTo.Shared.Vm
{
    public class PlaceResultVm
    {
        public List<PredictionsModel> Predictions { get; set; }

        public string Status { get; set; }
    }

    public class PredictionsModel
    {
        public string Description { get; set; }

        public string Place_id { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// Terms defaults to null when absent, so callers check it before iterating.
        /// </summary>
        public List<TermsModel> Terms { get; set; }
    }

    public class TermsModel
    {
        public int Offset { get; set; }

        public string Value { get; set; }
    }
}
