/*
 * Base for named items, made of an integer Id and a Name.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class ItemModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
