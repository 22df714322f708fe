// A plain stand-in for Farseer's debug renderer (DebugViewXNA): it draws nothing. The game keeps
// it switched off (Gameplay's renderDebugging is false).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.DebugViews
{
    public class DebugViewXNA
    {
        public DebugViewXNA(World world)
        {
        }

        public void LoadContent(GraphicsDevice device, ContentManager content)
        {
        }

        public void RenderDebugData(ref Matrix projection, ref Matrix view)
        {
        }
    }
}
