// The Android head's ILocation: asks the phone to switch location on through MainActivity.
[assembly: Xamarin.Forms.Dependency(typeof(ToolRegister.Droid.LocationService))]
namespace ToolRegister.Droid {
    public class LocationService : IService.ILocation {
        public void LocationPopup() {
            MainActivity.Instance.DisplayLocationSettingsRequest();
        }
    }
}
