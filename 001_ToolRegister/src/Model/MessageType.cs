namespace ToolRegister.Model
{
	//Mark the entire message nature
	public enum MessageType
	{
		/// <summary>
		/// No explicit values: INBOX is 0, the default, and SENT 1.
		/// </summary>
		INBOX,
        SENT
	}
}
