// Small replacement for the Farseer physics library: the global settings the game sets.
namespace FarseerPhysics
{
    public static class Settings
    {
        /// <summary>
        /// True: bodies of the same non-zero CollisionGroup never touch. False: only a shared
        /// negative group keeps them apart.
        /// </summary>
        public static bool UseFPECollisionCategories;

        /// <summary>Moving bullets (Body.IsBullet) make a step cut into short enough sub-steps not to pass through things.</summary>
        public static bool ContinuousPhysics = true;

        /// <summary>Passes over the contacts' bounce and friction per sub-step.</summary>
        public static int VelocityIterations = 8;

        /// <summary>Passes over the joints and contacts' push-apart per sub-step.</summary>
        public static int PositionIterations = 3;

        /// <summary>Accepted; this replacement keeps no timings.</summary>
        public static bool EnableDiagnostics;
    }
}
