// Stands in for FFImageLoading's CachedImage and BlurredTransformation: a plain Forms image holding its transformations.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Transformations
{
    public class BlurredTransformation : ITransformation
    {
        public double Radius { get; set; }
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public List<ITransformation> Transformations { get; } = new List<ITransformation>();
    }
}
