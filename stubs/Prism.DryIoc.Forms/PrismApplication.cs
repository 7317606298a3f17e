// Stand-in for Prism.DryIoc's PrismApplication: the application base that uses this assembly's container.
using Prism.Ioc;

namespace Prism.DryIoc
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer platformInitializer = null) : base(platformInitializer)
        {
        }

        protected override IContainerExtension CreateContainerExtension()
        {
            return new DryIocContainerExtension();
        }
    }
}
