/*
 * Loads an assembly by name, finds the class by its namespace and class name, then calls the named
 * public method with the given arguments and returns its result.
 */
using System;
using System.Reflection;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Gọi một phương thức theo tên: nạp assembly theo tên, tìm lớp namespace.className, gọi methodName với args.
    /// </summary>
    public static class HTKKInvokeMethod
    {
        public static object InvokeStringMethod(string assemblyName, string namespaceName, string className, string methodName, object[] args)
        {
            Assembly assembly = Assembly.Load(assemblyName);
            Type type = assembly.GetType(namespaceName + "." + className, true);
            // A null argument counts as object, so the exact-signature search can still run; null
            // args means no parameters.
            Type[] argTypes = args == null ? Type.EmptyTypes : Array.ConvertAll(args, a => a == null ? typeof(object) : a.GetType());
            // If the argument types match no overload, the search falls back to the name alone.
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance, null, argTypes, null)
                                ?? type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
            if (method == null) throw new MissingMethodException(type.FullName, methodName);
            // Instance methods get a new object for each call.
            object instance = method.IsStatic ? null : Activator.CreateInstance(type);
            return method.Invoke(instance, args);
        }
    }
}
