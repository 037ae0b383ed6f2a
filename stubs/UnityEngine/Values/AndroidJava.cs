// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass: a Java class name binds to the C# class of the
// same full name in any loaded assembly (stubs/Android); calls go to its members by name and argument count.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message)
            : base(message)
        {
        }

        public AndroidJavaException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private const BindingFlags StaticMembers = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        // The C# class standing for the Java class, and the instance standing for the Java object (null for a class).
        internal readonly Type boundType;
        internal readonly object instance;

        /// <summary>
        /// The isClass argument is ignored, so an object bound to a class simply has no instance.
        /// </summary>
        internal AndroidJavaObject(Type type, bool isClass)
        {
            boundType = type;
        }

        internal AndroidJavaObject(object wrapped)
        {
            instance = wrapped;
            boundType = wrapped.GetType();
        }

        public void CallStatic(string methodName, params object[] args) => Invoke(null, StaticMembers, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Convert<T>(Invoke(null, StaticMembers, methodName, args));

        /// <summary>
        /// This stub's Dispose does nothing, whereas Unity's Dispose releases the Java reference
        /// that the object holds.
        /// </summary>
        public void Dispose()
        {
        }

        private object Invoke(object target, BindingFlags flags, string methodName, object[] args)
        {
            args = Unwrap(args ?? Array.Empty<object>());
            if (target == null && (flags & BindingFlags.Instance) != 0)
                throw new AndroidJavaException("java.lang.NullPointerException: " + boundType.FullName + "." + methodName + " called without an object");
            // Unity resolves the method by a JNI signature built from the argument types and
            // return type. This stub instead scores the candidates with the same argument count by
            // how many arguments their parameters accept, and it keeps the first best one. So a
            // method whose parameter types fit none of the arguments still runs if it is the only
            // one with that count.
            MethodInfo method = Pick(boundType.GetMethods(flags).Where(m => m.Name == methodName), args);
            if (method == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + methodName + "' and " + args.Length + " arguments in class " + boundType.FullName);
            try
            {
                return method.Invoke(target, ConvertArgs(method.GetParameters(), args));
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.InnerException);
            }
        }

        // Among the members with this many parameters, the one whose parameter types take the arguments best.
        private static T Pick<T>(IEnumerable<T> candidates, object[] args) where T : MethodBase
        {
            T best = null;
            int bestScore = -1;
            foreach (T m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length)
                    continue;
                int score = 0;
                for (int i = 0; i < ps.Length; i++)
                {
                    if (args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]))
                        score++;
                }
                if (score > bestScore)
                {
                    best = m;
                    bestScore = score;
                }
            }
            return best;
        }

        private static object[] Unwrap(object[] args)
        {
            var result = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                result[i] = args[i] is AndroidJavaObject o && o.instance != null ? o.instance : args[i];
            return result;
        }

        private static object[] ConvertArgs(ParameterInfo[] ps, object[] args)
        {
            var result = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                result[i] = ConvertArg(args[i], ps[i].ParameterType);
            return result;
        }

        private static object ConvertArg(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return Enum.ToObject(type, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }

        private static T Convert<T>(object value)
        {
            if (value == null)
                return default;
            if (value is T t)
                return t;
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(value);
            if (typeof(T) == typeof(string))
                return (T)(object)value.ToString();
            return (T)ConvertArg(value, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(ClassBinder.Find(className), true)
        {
        }
    }

    // Finds the C# class whose full name is a Java class name, in the loaded assemblies and then in the
    // assemblies beside the program.
    internal static class ClassBinder
    {
        private static readonly Dictionary<string, Type> s_Found = new Dictionary<string, Type>();
        private static bool s_LoadedNeighbours;

        internal static Type Find(string className)
        {
            if (string.IsNullOrEmpty(className))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: (empty name)");
            string name = className.Replace('/', '.');
            lock (s_Found)
            {
                if (s_Found.TryGetValue(name, out Type cached))
                    return cached;
                Type type = Search(name);
                if (type == null && !s_LoadedNeighbours)
                {
                    s_LoadedNeighbours = true;
                    LoadNeighbours();
                    type = Search(name);
                }
                if (type == null)
                    throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
                s_Found[name] = type;
                return type;
            }
        }

        private static Type Search(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name, false);
                if (type == null && name.Contains('$'))
                    type = assembly.GetType(name.Replace('$', '+'), false);
                if (type != null)
                    return type;
            }
            return null;
        }

        private static void LoadNeighbours()
        {
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (string path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    AssemblyName assemblyName = AssemblyName.GetAssemblyName(path);
                    if (loaded.Contains(assemblyName.Name))
                        continue;
                    Assembly.Load(assemblyName);
                }
                catch (Exception)
                {
                    // Not a managed assembly, or not loadable here: it holds no Java stand-in.
                }
            }
        }
    }
}
