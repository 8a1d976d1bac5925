/*
 * Device position parsed from the native location JSON: latitude and longitude in degrees, plus
 * altitude.
 */
namespace RENNOTIA.Town.Services
{
    public class NativeLocation
    {
        public double Latitude;
        public double Longitude;
        public double Altitude;
    }
}
