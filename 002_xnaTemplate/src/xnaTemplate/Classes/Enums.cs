/*
 * Declares global aliases so other files can use the version, mode and target-type enums by their
 * short names, and defines the game version, mode, wall and power-up enums.
 */
global using VersionOfGame = xnaTemplate.Classes.Enums.VersionOfGame;
global using ModeOfGame = xnaTemplate.Classes.Enums.ModeOfGame;
global using TypeOfTarget = xnaTemplate.Designer.DesignTarget.TypeOfTarget;

namespace xnaTemplate.Classes
{
    public class Enums
    {
        public enum VersionOfGame { CLASSIC, MASTER, PHYSICS };
        public enum ModeOfGame { LEVEL, FREE };
    }
}

namespace xnaTemplate
{
    public enum TypeOfWall { WOOD, METAL };
    public enum PowerUp { NONE, FAST, SPREAD };
}
