/*
 * Describes a named set of user-made levels with its file name, a rating that defaults to -1 and
 * an error-reported flag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;

namespace xnaTemplate
{
    public class CustomLevels
    {
        public string Name = "";

        public string FileName = "";

        public int MyRating = -1;

        public List<Level> Collection = new List<Level>();


        public bool ErrorReported = false;
    }

}
