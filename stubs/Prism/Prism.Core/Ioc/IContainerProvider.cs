// Stand-in for Prism (Prism.Core, Prism.Ioc): not the real library; the container abstraction, here so that the namespace the files import exists.
using System;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }
}
