/*
 * Stand-in for Il2CppInterop's runtime and Il2CppSystem: the base of every Il2Cpp object, with its checked
 * cast and runtime class, and Il2CppSystem's List. In the game the real Il2CppInterop assemblies take its place.
 */
namespace Il2CppInterop.Runtime
{
    public class Il2CppObjectBase
    {
        /// <summary>This object as a T, or null when it is no T.</summary>
        public T? TryCast<T>() where T : Il2CppObjectBase => this as T;

        /// <summary>The object's runtime class.</summary>
        public Type GetIl2CppType() => GetType();
    }
}

namespace Il2CppSystem.Collections.Generic
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
