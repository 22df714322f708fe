namespace xnaTemplate.Classes
{
    public class Enums
    {
        /// <summary>
        /// Selects which set of saves and scores a session uses.
        /// </summary>
        public enum VersionOfGame { CLASSIC, MASTER, PHYSICS };
        public enum ModeOfGame { LEVEL, FREE };
    }
}
