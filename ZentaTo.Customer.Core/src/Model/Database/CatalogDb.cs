/*
 * Base lookup entry with an Id and a Name; ToString returns the Name, which is null when unset.
 */
namespace ZentaTo.Customer.Core.Model.Database
{
    public class CatalogDb
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
