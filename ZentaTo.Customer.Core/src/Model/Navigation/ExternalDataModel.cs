/*
 * Holds a parameter string, a parameter name and a package name.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class ExternalDataModel
    {
        public string Parameters { get; set; }
        public string ParameterName { get; set; }
        public string Package { get; set; }
    }
}
