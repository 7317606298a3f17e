/*
 * Data holder pairing a user id with the feedback text.
 */
namespace ToolRegister.Model
{
    public class FeedBack
    {
        public int UserID { get; set; }
        public string FeedBackData { get; set; }
    }
}
