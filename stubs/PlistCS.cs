// PlistCS replacement: hands a property list on to plist-cil, which parses it.
using System.Text;
using Claunia.PropertyList;

namespace PlistCS
{
    public static class Plist
    {
        /// <summary>The property list as plain objects: a dict comes back as Dictionary&lt;string, object&gt;.</summary>
        public static object readPlistSource(string source) => PropertyListParser.Parse(Encoding.UTF8.GetBytes(source)).ToObject();
    }
}
