using System;

namespace JIeEb4un8IMKPGyRAi
{
    /// <summary>
    /// Turns a type's metadata token in this module into its runtime handle, for
    /// ProxyRuntime.DelegateProxyBinder, which finds the module through it.
    /// </summary>
    internal static class M3rVYw9C4dON5ByYfI
    {
        internal static RuntimeTypeHandle Wph9O26Sj9aGr(int token)
        {
            return typeof(M3rVYw9C4dON5ByYfI).Module.ResolveType(token).TypeHandle;
        }
    }
}
