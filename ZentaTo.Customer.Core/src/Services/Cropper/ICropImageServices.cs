/*
 * Image byte operations: crop a file into bytes asynchronously, resize bytes to a width and
 * height, and turn bytes into a string.
 */
using System.Threading.Tasks;

namespace ZentaTo.Customer.Core.Services.Cropper
{
    public interface ICropImageServices
    {
        Task<byte[]> CropImageFromOriginalToBytes(string filePath, bool isRegistar);
        string ImageFromBytes(byte[] bytes, double width, double height);
        byte[] ResizeImage(byte[] bytes, double width, double height);
    }
}
