/*
 * Wraps a single string value in an object.
 */
namespace ZentaTo.Customer.Core.Models
{
    public class StringModel
    {
        public string StringValue { get; set; }
    }
}
