// Stand-in for Ninja Database's markers (KellermanSoftware.NinjaDatabasePro,
// KellermanSoftware.WindowsPhoneDatabase.Linq). Nothing uses Ninja Database at run time.
using System;

namespace KellermanSoftware.NinjaDatabasePro
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class IgnoreColumnAttribute : Attribute
    {
    }
}

namespace KellermanSoftware.WindowsPhoneDatabase.Linq
{
    internal static class Namespace
    {
    }
}
