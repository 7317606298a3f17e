using ToolRegister.Model;

namespace ToolRegister.Helpers
{
    public class Enums
    {
        /// <summary>
        /// Message kinds as DeviceNotificationRequest.type carries them.
        /// </summary>
        public static class MessageTypeEnum
        {
            public const MessageType Inbox = MessageType.INBOX;
        }
    }
}
