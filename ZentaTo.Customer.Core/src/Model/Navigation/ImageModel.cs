/*
 * Named item with an image string. Each instance starts with a downsample width of 150 and a
 * single rounded-corner transformation of radius 24. Subclasses can override both.
 */
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using System.Collections.Generic;
namespace ZentaTo.Customer.Core.Model.Navigation
{
    public class ImageModel : ItemModel
    {
        public ImageModel()
        {
            Transformations = new List<ITransformation> { new RoundedTransformation(24) };
        }

        public string Image { get; set; }

        public virtual int DownsampleWidth => 150;

        public virtual List<ITransformation> Transformations { get; set; }
    }
}
