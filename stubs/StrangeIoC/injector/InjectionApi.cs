// Stand-in for StrangeIoC (strange.extensions.injector.api): the injection binder's interfaces.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        IInjectionBinding Bind<T>();

        /// <summary>
        /// The instance bound to type under name (null for the unnamed binding).
        /// </summary>
        object GetInstance(Type type, object name);
    }

    public interface IInjectionBinding
    {
        IInjectionBinding To<T>();

        IInjectionBinding ToValue(object o);

        IInjectionBinding SetValue(object o);

        IInjectionBinding ToSingleton();

        IInjectionBinding ToName(object name);
    }
}
