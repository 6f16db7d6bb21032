using System;

namespace EvlaViaCore.Attribute
{
    /// <summary>
    /// Two display texts for an enum member; the second may be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptions : System.Attribute
    {
        public string Text1 { get; private set; }
        public string Text2 { get; private set; }

        public EnumDescriptions(string pText1, string pText2)
        {
            Text1 = pText1;
            Text2 = pText2;
        }
    }
}
