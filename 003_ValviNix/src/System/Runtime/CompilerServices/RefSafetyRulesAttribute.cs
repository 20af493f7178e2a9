/*
 * A module-level attribute, allowed once per module and not inherited, holding one integer Version
 * set by its constructor.
 */
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    sealed partial class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int p)
        {
            Version = p;
        }
    }
}
