/*
 * Lists the running platforms, each with an explicit numeric value starting at one.
 */
namespace ToolRegister.Model
{
    public enum RunningPlatform
    {
        uWatchApp = 1,
		BeeWatchApp = 2,
        Web = 3,
        ToolRegister = 4
    }
}
