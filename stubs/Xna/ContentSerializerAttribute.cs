// Stand-in for Microsoft.Xna.Framework.Content ContentSerializerAttribute and ContentSerializerIgnoreAttribute (XNA 4.0), read by the IntermediateSerializer stand-in.
using System;

namespace Microsoft.Xna.Framework.Content
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ContentSerializerAttribute : Attribute
    {
        /// <summary>
        /// The element may be absent from the XML; a null value is then left out.
        /// </summary>
        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ContentSerializerIgnoreAttribute : Attribute
    {
    }
}
