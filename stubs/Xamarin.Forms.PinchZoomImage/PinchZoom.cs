// Stand-in for Xamarin.Forms.PinchZoomImage's PinchZoom: a container that shows its one child (no gestures in the host).
namespace Xamarin.Forms.PinchZoomImage
{
    public class PinchZoom : ContentView
    {
    }
}
