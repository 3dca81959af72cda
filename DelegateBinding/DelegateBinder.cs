/*
 * Binds the public fields of a type, chosen by metadata row number, to delegates over methods
 * resolved from the same module; the static constructor caches that module in m_module before
 * BindFields can run.
 */
using System;

namespace DelegateBinding
{
    internal class DelegateBinder
    {
        internal delegate void ObjectHandler(object o);

        internal static System.Reflection.Module m_module;

        internal static void BindFields(int typemdt)
        {
            // Adds the type-definition token prefix to the row number, so typemdt 5 resolves token
            // 0x02000005.
            Type thisType = m_module.ResolveType(0x02000000 + typemdt);
            System.Reflection.FieldInfo[] lstfld = thisType.GetFields();
            for (int i = 0; i < lstfld.Length; i++)
            {
                System.Reflection.FieldInfo fld = lstfld[i];
                // Each field's own metadata token plus 0x06000000 names the method to bind.
                // SetValue with a null target needs every public field to be static and to accept
                // a delegate of type thisType.
                System.Reflection.MethodInfo mthd = (System.Reflection.MethodInfo)m_module.ResolveMethod(fld.MetadataToken + 0x06000000);
                fld.SetValue(null, Delegate.CreateDelegate(thisType, mthd));
            }
        }

        public DelegateBinder()
        {
            ModuleSetup.Initializer.Run();
        }

        static DelegateBinder()
        {
            ModuleSetup.Initializer.Run();
            m_module = (typeof(DelegateBinder).Assembly.ManifestModule);
        }
    }
}
