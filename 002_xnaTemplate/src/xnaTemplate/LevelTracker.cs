/*
 * Holds one throw count per level; -1 marks a level not completed.
 */
using System.Collections.Generic;

namespace xnaTemplate
{
    public class LevelTracker
    {
        public List<int> Throws = new List<int>();
    }
}
