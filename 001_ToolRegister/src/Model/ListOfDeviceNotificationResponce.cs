namespace ToolRegister.Model
{
    /// <summary>
    /// Body of the delete-message request; the message id travels in the address.
    /// </summary>
    public class ListOfDeviceNotificationResponce
    {
    }
}
