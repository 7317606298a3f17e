/*
 * Partial nested Style resource class whose static constructor refreshes Android resource ids
 * before first use.
 */
namespace ToolRegister.Droid
{
    public partial class Resource
    {
       
        public partial class Style
        {
            static Style()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            /// <summary>
            /// Private constructor keeps Style from being instantiated outside itself.
            /// </summary>
            private Style()
            {
            }
        }
    }
}
