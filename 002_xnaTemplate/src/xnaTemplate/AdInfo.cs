namespace xnaTemplate
{
    public class AdInfo
    {
        /// <summary>
        /// Kept as a string so it serializes to XML.
        /// </summary>
        public string LastApp = "";   //Date time stored as string for easy XML.
    }
}
