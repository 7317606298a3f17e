// Stand-in for the Android head's location prompt (ILocation): until a position is fed, the phone is asked to switch location on.
using Xamarin.Essentials;

namespace ToolRegister.Host
{
    public class LocationService : IService.ILocation
    {
        public void LocationPopup()
        {
            if (Geolocation.GetLocationAsync().Result == null)
                HeadlessPlatform.RecordPhoneRequest("switch location on (location settings dialog)");
        }
    }
}
