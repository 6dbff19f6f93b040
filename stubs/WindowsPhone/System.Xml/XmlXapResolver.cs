// Stand-in for System.Xml.XmlXapResolver: opens a file of the app's package (a file shipped beside
// the program, or a resource embedded in an app assembly), as Application.GetResourceStream does.
using System;
using System.Windows;

namespace System.Xml
{
    public class XmlXapResolver : XmlResolver
    {
        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            var info = Application.GetResourceStream(absoluteUri);
            if (info == null) throw new System.IO.FileNotFoundException("Not in the app package: " + absoluteUri.OriginalString);
            return info.Stream;
        }
    }
}
