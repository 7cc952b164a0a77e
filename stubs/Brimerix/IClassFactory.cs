// Stand-in for the host's shared library (Brimerix.Factory): the host hands its class factory
// to the plug-in, which resolves the host's objects through it.
namespace Brimerix.Factory
{
    public interface IClassFactory
    {
        T Resolve<T>();
    }
}
