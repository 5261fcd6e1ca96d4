using System;
using System.Linq;
using System.Reflection;

namespace FenteDex.EFLibrary.BaseObjects
{
    public static class GenericHelper
    {
        /// <summary>
        /// Chama o método genérico de instância methodname com os tipos e argumentos informados.
        /// </summary>
        public static T InvokeGenericMethod<T>(object instance, string methodname, Type[] typearguments, object[] parameters)
        {
            // Overloads are matched only by name, generic arity and parameter count; the first
            // match wins, and when none is found InvalidOperationException is thrown.
            var method = instance.GetType()
                                 .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                 .First(m => m.Name == methodname
                                          && m.IsGenericMethodDefinition
                                          && m.GetGenericArguments().Length == typearguments.Length
                                          && m.GetParameters().Length == parameters.Length);

            // Invoke wraps exceptions from the method in TargetInvocationException.
            return (T)method.MakeGenericMethod(typearguments).Invoke(instance, parameters);
        }
    }
}
