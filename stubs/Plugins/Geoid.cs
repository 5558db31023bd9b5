// Stand-in of GeoidHeightsDotNet: no geoid grid can be had here, so the geoid is taken to lie on the
// WGS84 ellipsoid (an undulation of zero everywhere).
namespace GeoidHeightsDotNet
{
    public static class GeoidHeights
    {
        public static double undulation(double lat, double lon) => 0;
    }
}
