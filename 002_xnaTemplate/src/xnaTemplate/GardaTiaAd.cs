/*
 * Holds an ad's id, its description and two textures used to show it.
 */
using Microsoft.Xna.Framework.Graphics;

namespace xnaTemplate
{
    public class GardaTiaAd
    {
        public string strAdId = "";
        public string strDesc = "";

        public Texture2D imgAdImage;
        public Texture2D imgAdTitle;
    }
}
