// Stand-in for FFImageLoading.Maui (not served by the package registry): the cached and SVG image
// views are shown by MAUI's own Image, and UseFFImageLoading registers nothing.
namespace FFImageLoading.Maui
{
    public class CachedImage : Image
    {
    }

    public class SvgCachedImage : CachedImage
    {
    }

    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder) => builder;
    }
}
