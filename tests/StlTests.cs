/*
 * Exercises StlObject and STLTriangle from Utils. Models are built in memory as binary STL or
 * ASCII text, loaded through LoadBytes or LoadFile, and checked by face vertices, normals and
 * bounding-box sizes. SaveModel output is read back through LoadFile, and shifts and centring are
 * checked against the box fields. Each Draw overload is rendered into a small OpenGL window and
 * sampled pixel by pixel. The triangle tests cover slicing at a Z height and ordering by the
 * lowest vertex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Utils;
using Xunit;

namespace Tests
{
    public class StlTests
    {
        // Each face: normal, then three vertices.
        static readonly float[][] TwoFaces =
        {
            new float[] { 0, 0, 1, 0, 0, 0, 10, 0, 0, 0, 20, 0 },
            new float[] { 0, -1, 0, 0, 0, 0, 10, 0, 0, 0, 0, 5.5f },
        };

        /// <summary>
        /// The same two faces as TwoFaces in ASCII form, so the binary and text readers must give
        /// identical models.
        /// </summary>
        const string AsciiTwoFaces =
            "solid two\n" +
            " facet normal 0 0 1\n  outer loop\n   vertex 0 0 0\n   vertex 10 0 0\n   vertex 0 20 0\n  endloop\n endfacet\n" +
            " facet normal 0 -1 0\n  outer loop\n   vertex 0 0 0\n   vertex 10 0 0\n   vertex 0 0 5.5\n  endloop\n endfacet\n" +
            "endsolid two\n";

        /// <summary>
        /// Builds a binary STL: an 80-byte zero header, a 32-bit face count, then for each face
        /// twelve 4-byte floats and a 2-byte attribute, 50 bytes in all; two faces give 84 + 100 =
        /// 184 bytes.
        /// </summary>
        static byte[] BinaryStl(params float[][] faces)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(new byte[80]);
            writer.Write(faces.Length);
            foreach (float[] face in faces)
            {
                foreach (float value in face) writer.Write(value);
                writer.Write((ushort)0);
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Width, Length and Height are the X, Y and Z extents of both faces: 0 to 10, 0 to 20 and
        /// 0 to 5.5. Checking p3 of the first face shows that vertex order survives loading.
        /// </summary>
        static void AssertTwoFaces(StlObject model)
        {
            Assert.Equal(2, model.Faces.Count);
            Assert.Equal(new Vector3(0, 20, 0), model.Faces[0].p3);
            Assert.Equal(10, model.Width);
            Assert.Equal(20, model.Length);
            Assert.Equal(5.5f, model.Height);
        }

        /// <summary>
        /// The upper-case .STL extension must still load. Valid STL text under a .obj name, and a
        /// path that does not exist, both give false rather than an exception.
        /// </summary>
        [Fact]
        public void LoadFile_ReadsBinaryAndAsciiStl_AndRefusesOtherNamesAndMissingFiles()
        {
            using (TempDir dir = new TempDir())
            {
                string binary = Path.Combine(dir.Path, "binary.stl");
                File.WriteAllBytes(binary, BinaryStl(TwoFaces));
                foreach (string file in new[] { binary, dir.File("ascii.STL", AsciiTwoFaces) })
                {
                    StlObject model = new StlObject();
                    Assert.True(model.LoadFile(file));
                    AssertTwoFaces(model);
                    Assert.Equal(file, model.fileName);
                }
                Assert.False(new StlObject().LoadFile(dir.File("model.obj", AsciiTwoFaces)));
                Assert.False(new StlObject().LoadFile(Path.Combine(dir.Path, "missing.stl")));
            }
        }

        [Fact]
        public void LoadBytes_ReadsBinary_AndFallsBackToAscii()
        {
            foreach (byte[] bytes in new[] { BinaryStl(TwoFaces), System.Text.Encoding.ASCII.GetBytes(AsciiTwoFaces) })
            {
                StlObject model = new StlObject();
                Assert.True(model.LoadBytes(bytes));
                AssertTwoFaces(model);
                // The second face's normal is read as stored, (0, -1, 0), from both encodings.
                Assert.Equal(new Vector3(0, -1, 0), model.Faces[1].normal);
            }
        }

        [Fact]
        public void SaveModel_WritesTransformedBinaryStl_ThatLoadFileReadsBack()
        {
            using (TempDir dir = new TempDir())
            {
                StlObject model = new StlObject();
                model.LoadBytes(BinaryStl(TwoFaces));
                string file = Path.Combine(dir.Path, "saved.stl");
                // With OpenTK's row-vector order the scale applies before the translation: vertex
                // (10, 0, 0) becomes (20, 0, 0) and then (21, 2, 3). The Z extent 0 to 5.5 becomes
                // 3 to 14, a height of 11.
                model.SaveModel(file, Matrix4.CreateScale(2) * Matrix4.CreateTranslation(1, 2, 3));

                Assert.Equal(84 + 2 * 50, new FileInfo(file).Length);
                StlObject saved = new StlObject();
                Assert.True(saved.LoadFile(file));
                Assert.Equal(new Vector3(1, 2, 3), saved.Faces[0].p1);
                Assert.Equal(new Vector3(21, 2, 3), saved.Faces[0].p2);
                Assert.Equal(new Vector3(1, 42, 3), saved.Faces[0].p3);
                // The first normal comes back exactly (0, 0, 1) after the scale, while the second
                // is compared only to five decimal places.
                Assert.Equal(new Vector3(0, 0, 1), saved.Faces[0].normal);
                Assert.Equal(-1, saved.Faces[1].normal.Y, 5);
                Assert.Equal(11, saved.Height);
            }
        }

        [Fact]
        public void ShiftAndShiftCenter_MoveFacesAndBounds_CloneCopiesVertices()
        {
            StlObject model = new StlObject();
            model.LoadBytes(BinaryStl(TwoFaces));
            // Shifting by (1, 2, 3) moves every vertex and the box with it: X 0..10 becomes 1..11,
            // Y tops out at 22, and Z tops out at 8.5.
            model.Shift(1, 2, 3);
            Assert.Equal(new Vector3(11, 2, 3), model.Faces[0].p2);
            Assert.Equal(1, model.minX);
            Assert.Equal(22, model.maxY);
            Assert.Equal(8.5f, model.maxZ);

            // ShiftCenter centres X and Y on zero and puts the lowest Z at zero. The box 1..11,
            // 2..22, 3..8.5 moves by (-6, -12, -3), so p3 (1, 22, 3) lands at (-5, 10, 0).
            model.ShiftCenter();
            Assert.Equal(-5, model.minX);
            Assert.Equal(5, model.maxX);
            Assert.Equal(-10, model.minY);
            Assert.Equal(0, model.minZ);
            Assert.Equal(new Vector3(-5, 10, 0), model.Faces[0].p3);

            // Shifting the clone leaves the original's first vertex at X = -5, so the copy's
            // vertices are separate from its source's.
            StlObject copy = model.Clone();
            Assert.Equal(model.Faces[1].p3, copy.Faces[1].p3);
            copy.Shift(1, 0, 0);
            Assert.Equal(-5, model.Faces[0].p1.X);
        }

        [Fact]
        public void EachDrawOverload_PaintsTheModelColourWhereTheModelIs()
        {
            // A unit square in the XY plane, drawn at x = 1 in a view of -2 to 2.
            StlObject model = new StlObject();
            model.LoadBytes(BinaryStl(
                new float[] { 0, 0, 1, -0.5f, -0.5f, 0, 0.5f, -0.5f, 0, 0.5f, 0.5f, 0 },
                new float[] { 0, 0, 1, -0.5f, -0.5f, 0, 0.5f, 0.5f, 0, -0.5f, 0.5f, 0 }));
            // With 64 pixels over 4 units, 16 pixels per unit, the square drawn at x = 1 covers
            // pixel columns 40 to 56. Column 48 is its centre (x = 1) and column 16 is x = -1, off
            // the model.
            Vector3 at = new Vector3(1, 0, 0);
            List<Action> draws = new List<Action>
            {
                () => model.Draw(Color.Red, at, 1, 0),
                () => model.Draw(Color.Red, at),
                () => model.Draw(Color.Red, at, Vector3.Zero, Vector3.One),
            };
            using (GameWindow window = new GameWindow(64, 64))
            {
                window.MakeCurrent();
                GL.Viewport(0, 0, 64, 64);
                GL.MatrixMode(MatrixMode.Projection);
                GL.Ortho(-2, 2, -2, 2, -10, 10);
                GL.MatrixMode(MatrixMode.Modelview);
                // Only the material's ambient colour, lit fully, reaches the pixels.
                GL.Enable(EnableCap.Lighting);
                GL.LightModel(LightModelParameter.LightModelAmbient, new float[] { 1, 1, 1, 1 });
                foreach (Action draw in draws)
                {
                    GL.ClearColor(Color.Black);
                    GL.Clear(ClearBufferMask.ColorBufferBit);
                    // Setting IsUpdateVBOs before each draw makes every overload rebuild its
                    // buffers. Afterwards the flag must be cleared, bufs set, and indices 0 to 5
                    // must cover the two triangles' six vertices.
                    model.IsUpdateVBOs = true;
                    draw();
                    Assert.False(model.IsUpdateVBOs);
                    Assert.NotNull(model.bufs);
                    Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, model.indices);
                    Assert.Equal(new byte[] { 255, 0, 0 }, Pixel(48, 32));
                    Assert.Equal(new byte[] { 0, 0, 0 }, Pixel(16, 32));
                }
            }
        }

        static byte[] Pixel(int x, int y)
        {
            byte[] rgb = new byte[3];
            // Packing alignment 1 keeps the three-byte RGB row unpadded, so it fits the three-byte
            // buffer.
            GL.PixelStore(PixelStoreParameter.PackAlignment, 1);
            GL.ReadPixels(x, y, 1, 1, PixelFormat.Rgb, PixelType.UnsignedByte, rgb);
            return rgb;
        }

        [Fact]
        public void IntersectHorizontalPlane_GivesTheCrossingSegment_AndCompareOrdersByLowestZ()
        {
            // The edges from (0,0,0) reach z = 5 halfway: towards (10,0,10) at (5,0) and towards
            // (0,10,10) at (0,5), in that order. Heights below 0 or above 10 miss the triangle.
            STLTriangle low = new STLTriangle(new Vector3(0, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 10, 10));
            Segment s = null;
            Assert.True(low.IntersectHorizontalPlane(5, ref s));
            Assert.Equal(new PointF(5, 0), s.p[0]);
            Assert.Equal(new PointF(0, 5), s.p[1]);
            Assert.False(low.IntersectHorizontalPlane(-1, ref s));
            Assert.False(low.IntersectHorizontalPlane(20, ref s));

            STLTriangle high = new STLTriangle(new Vector3(0, 0, 3), new Vector3(10, 0, 10), new Vector3(0, 10, 10));
            List<STLTriangle> faces = new List<STLTriangle> { high, low };
            // A parameterless STLTriangle serves as the comparer. Low's lowest Z is 0 and high's
            // is 3, so low sorts first. A triangle whose other vertices differ but whose lowest Z
            // is also 0 compares equal.
            faces.Sort(new STLTriangle());
            Assert.Same(low, faces[0]);
            Assert.Equal(0, low.Compare(low, new STLTriangle(new Vector3(5, 5, 0), new Vector3(1, 0, 9), new Vector3(0, 1, 9))));
        }
    }
}
