// Stand-in for StrangeIoC (strange.extensions.injector.impl): bindings from a type (and name) to
// a value, a singleton or a new instance per request, and the filling of [Inject] members.
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class InjectionBinding : IInjectionBinding
    {
        public InjectionBinding(Type key)
        {
            Key = key;
            Concrete = key;
        }

        public Type Key { get; private set; }

        public object Name { get; private set; }

        public Type Concrete { get; private set; }

        public bool IsSingleton { get; private set; }

        public bool HasValue { get; private set; }

        public object Value { get; set; }

        /// <summary>
        /// Whether the value's own [Inject] members have been filled.
        /// </summary>
        public bool ValueInjected { get; set; }

        public IInjectionBinding To<T>()
        {
            Concrete = typeof(T);
            return this;
        }

        public IInjectionBinding ToValue(object o)
        {
            Value = o;
            HasValue = true;
            return this;
        }

        public IInjectionBinding SetValue(object o)
        {
            return ToValue(o);
        }

        public IInjectionBinding ToSingleton()
        {
            IsSingleton = true;
            return this;
        }

        public IInjectionBinding ToName(object name)
        {
            Name = name;
            return this;
        }
    }

    public class InjectionBinder : IInjectionBinder
    {
        private readonly List<InjectionBinding> m_bindings = new List<InjectionBinding>();

        public IInjectionBinding Bind<T>()
        {
            InjectionBinding binding = new InjectionBinding(typeof(T));
            m_bindings.Add(binding);
            return binding;
        }

        public object GetInstance(Type type, object name)
        {
            InjectionBinding binding = Find(type, name);
            if (binding == null)
            {
                // A missing binding throws InvalidOperationException in this stub, unlike
                // StrangeIoC, which throws its own InjectionException.
                throw new InvalidOperationException("StrangeIoC: no binding for " + type.FullName + (name == null ? "" : " named " + name));
            }
            if (binding.HasValue)
            {
                if (!binding.ValueInjected)
                {
                    binding.ValueInjected = true;
                    Inject(binding.Value);
                }
                return binding.Value;
            }
            object instance = Activator.CreateInstance(binding.Concrete);
            if (binding.IsSingleton)
            {
                // Kept before injecting, so instances that inject each other find it.
                binding.ToValue(instance);
                binding.ValueInjected = true;
            }
            // No [PostConstruct] method is called after the members are filled, unlike StrangeIoC,
            // which calls such methods after injection.
            Inject(instance);
            return instance;
        }

        public void Inject(object target)
        {
            Inject(target, null, null);
        }

        /// <summary>
        /// Fills the [Inject] members of target; an unnamed member of one of the given types
        /// (or else one they derive from) gets that value, the others come from the bindings.
        /// </summary>
        public void Inject(object target, Type[] types, object[] values)
        {
            if (target == null)
            {
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Non-public [Inject] members are filled here too, where StrangeIoC reports a
            // non-public injection setter as an error.
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (PropertyInfo property in t.GetProperties(flags | BindingFlags.DeclaredOnly))
                {
                    global::Inject attribute = property.GetCustomAttribute<global::Inject>();
                    if (attribute != null)
                    {
                        property.SetValue(target, Resolve(property.PropertyType, attribute.Name, types, values));
                    }
                }
                foreach (FieldInfo field in t.GetFields(flags | BindingFlags.DeclaredOnly))
                {
                    global::Inject attribute = field.GetCustomAttribute<global::Inject>();
                    if (attribute != null)
                    {
                        field.SetValue(target, Resolve(field.FieldType, attribute.Name, types, values));
                    }
                }
            }
        }

        private object Resolve(Type type, object name, Type[] types, object[] values)
        {
            if (name == null && types != null)
            {
                // When two signal arguments share a type, the first one is taken here, where
                // StrangeIoC's signal command binder throws.
                int index = Array.IndexOf(types, type);
                if (index < 0)
                {
                    index = Array.FindIndex(types, t => type.IsAssignableFrom(t));
                }
                if (index >= 0)
                {
                    return values[index];
                }
            }
            return GetInstance(type, name);
        }

        private InjectionBinding Find(Type type, object name)
        {
            for (int i = m_bindings.Count - 1; i >= 0; i--)
            {
                InjectionBinding binding = m_bindings[i];
                if (binding.Key == type && Equals(binding.Name, name))
                {
                    return binding;
                }
            }
            return null;
        }
    }
}
