/*
 * Binds static delegate fields to methods at runtime. Bind turns a type-definition index into a
 * type token, so index 5 becomes 0x02000005. For each public field it resolves a method from the
 * field's token plus 0x06000000, then stores a delegate of that type in the field with a null
 * target.
 */
using System;
using System.Reflection;
using JIeEb4un8IMKPGyRAi;

namespace ProxyRuntime
{
    internal class DelegateProxyBinder
    {
        internal delegate void ProxyCallback(object o);

        internal static Module module;

        static DelegateProxyBinder()
        {
            module=Type.GetTypeFromHandle(M3rVYw9C4dON5ByYfI.Wph9O26Sj9aGr(0x020005BA)).Assembly.ManifestModule;
        }

        internal static void Bind(int typemdt)
        {
            Type delegateType;
            FieldInfo[] fields;
            MethodInfo target;

            delegateType=module.ResolveType(0x02000000+typemdt);

            fields=delegateType.GetFields();
            foreach (FieldInfo field in fields)
            {
                target=(MethodInfo)module
                    .ResolveMethod(field.MetadataToken+0x06000000);
                field.SetValue(default(object),
                        Delegate.CreateDelegate(
                            delegateType,
                            target));
            }
        }
    }
}
