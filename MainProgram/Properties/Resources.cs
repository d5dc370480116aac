/*
 * Reads the two close-button bitmaps from resources embedded in this assembly, creating a new
 * Bitmap on every property read.
 */
using System.Drawing;

namespace MainProgram.Properties
{
    internal static class Resources     //嵌入的关闭按键图片
    {
        internal static Bitmap 关闭按键1 { get { return Load("关闭按键1.png"); } }
        internal static Bitmap 关闭按键2 { get { return Load("关闭按键2.png"); } }

        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(name));
        }
    }
}
