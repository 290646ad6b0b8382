using System.Reflection;

namespace TorraNia
{
    /// <summary>
    /// Reads the product, version and description that the build writes into this assembly.
    /// </summary>
    static class AssemblyAttributesAccessor
    {
        private static readonly Assembly assembly = typeof(AssemblyAttributesAccessor).Assembly;

        public static string AssemblyProduct
        {
            get { return assembly.GetCustomAttribute<AssemblyProductAttribute>().Product; }
        }

        public static string AssemblyVersion
        {
            get { return assembly.GetName().Version.ToString(); }
        }

        public static string AssemblyDescription
        {
            get { return assembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description; }
        }
    }
}
