/*
 * Finds an embedded resource in TSource's assembly by a case-insensitive match on the end of its
 * manifest name. It returns an open stream that the caller must dispose.
 */
using System.IO;
using System.Linq;
using System.Reflection;

namespace IXRITRA.Funktionen
{
    // https://codereview.stackexchange.com/questions/94778/finding-the-resource-manifest-in-a-portable-class-library-netcore50-platform/190223#190223

    public class Resource
    {
        public static Stream ReadManifestData<TSource>(string embeddedFileName) where TSource : class
        {
            var assembly = typeof(TSource).GetTypeInfo().Assembly;
            // First throws InvalidOperationException when no name matches. With several matches,
            // the first listed wins, since "Landesvorwahlen.csv" matches under any namespace
            // prefix.
            var resourceName = assembly.GetManifestResourceNames().First(s => s.EndsWith(embeddedFileName, System.StringComparison.CurrentCultureIgnoreCase));
            var resourceStream = assembly.GetManifestResourceStream(resourceName);
            if (resourceStream == null)
                throw new System.InvalidOperationException("Could not load manifest resource stream.");

            return resourceStream;
        }
    }
}
