/*
 * Holds raw image bytes alongside an image string for the user.
 */
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class PhotoModel
    {
        public byte[] ImageFile { get; set; }
        public string ImageUser { get; set; }
    }
}
