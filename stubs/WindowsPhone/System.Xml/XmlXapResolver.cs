// Stand-in for System.Xml.XmlXapResolver, the phone's resolver of files in the application package:
// a relative address names a file beside the application's program.
using System.IO;
using System.Net;

namespace System.Xml
{
    public class XmlXapResolver : XmlResolver
    {
        public override ICredentials Credentials { set { } }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            string relative = absoluteUri.IsAbsoluteUri ? absoluteUri.AbsolutePath : absoluteUri.OriginalString;
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar)));
        }
    }
}
