using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Melradex.Services
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServiceFacadeMethodAttribute : Attribute
    {
        public ServiceFacadeMethodAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The argument slots of a facade call; the facade reads its inputs from them and writes its ref arrays back.
    /// </summary>
    public class ServiceEventArgs : EventArgs
    {
        private readonly List<object> _slots = new List<object>();

        public int Count => _slots.Count;

        public object this[int index]
        {
            get => index < _slots.Count ? _slots[index] : null;
            set
            {
                while (_slots.Count <= index)
                {
                    _slots.Add(null);
                }
                _slots[index] = value;
            }
        }
    }

    /// <summary>
    /// Base of the service facades: calls the static method that carries a [ServiceFacadeMethod] name.
    /// </summary>
    public abstract class ServiceFacadeBase
    {
        public object Invoke(string methodName, ServiceEventArgs args)
        {
            MethodInfo method = GetType().GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m =>
                m.GetCustomAttribute<ServiceFacadeMethodAttribute>()?.Name == methodName);
            if (method == null)
            {
                throw new MissingMethodException($"No service facade method named '{methodName}'");
            }
            try
            {
                return method.Invoke(null, new object[] { args });
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
