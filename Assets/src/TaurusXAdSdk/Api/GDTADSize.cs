/*
 * Holds two negative size values, FULL_WIDTH (-1) and AUTO_HEIGHT (-2), as public static int
 * fields.
 */
namespace TaurusXAdSdk.Api
{
    public static class GDTADSize
    {
        public static int FULL_WIDTH = -1;
        public static int AUTO_HEIGHT = -2;
    }
}
