using System.Drawing;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Utils
{
    public class GLUtils
    {
        /// <summary>
        /// Sets the front-and-back ambient and diffuse material to the colour; shine gives a white
        /// specular, else black.
        /// </summary>
        public static void SetGLMaterialColor(Color color, bool shine)
        {
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, new Color4(color.R, color.G, color.B, color.A));
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Diffuse, new Color4(color.R, color.G, color.B, color.A));
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, shine ? Color4.White : new Color4(0, 0, 0, 1));
        }
    }
}
