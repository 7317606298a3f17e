namespace ToolRegister.Helpers
{
    public class Common
    {
        /// <summary>
        /// The app a request comes from; sent as its number, as in Model.RunningPlatform.
        /// </summary>
        public enum AppNames
        {
            ToolRegister = 4
        }
    }
}
