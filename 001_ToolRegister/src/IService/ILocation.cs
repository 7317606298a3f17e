/*
 * Declares a single operation, LocationPopup, that takes no input and returns nothing.
 */
namespace ToolRegister.IService
{
    public interface ILocation
    {
        void LocationPopup();
    }
}
