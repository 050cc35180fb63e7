/*
 * Holds triangle-mesh models in STL form: it reads them from binary or ASCII bytes or files, keeps
 * their faces and an axis-aligned bounding box, moves them, writes them back as binary STL, and
 * draws them with OpenGL buffer objects through OpenTK. STLTriangle stores three vertices, a
 * normal and that normal's angle to Z, and can cut itself with a horizontal plane into a Segment
 * of two XY points. StlObject owns the face list: LoadBytes and LoadFile call Release first, then
 * fill Faces and the bounds, and a successful load sets IsUpdateVBOs. The next Draw then rebuilds
 * the vertex, normal and index buffers before drawing. Shift and ShiftCenter move the vertices in
 * place and recompute the bounds.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Utils
{
    /// <summary>
    /// One mesh face. As an IComparer it orders faces by their lowest vertex Z, so an instance can
    /// be passed to List.Sort to sort faces bottom-up.
    /// </summary>
    [Serializable]
    public class STLTriangle : IComparer<STLTriangle>
    {
        /// <summary>
        /// The three-point constructor sets this to the raw cross product, whose length is twice
        /// the face area. LoadBytes and LoadModel store it normalized, LoadFile stores it as read,
        /// and Clone leaves it zero.
        /// </summary>
        public Vector3 normal;

        /// <summary>
        /// The vertex order p1, p2, p3 sets the direction of the normal that Normal computes.
        /// </summary>
        public Vector3 p1;
        public Vector3 p2;
        public Vector3 p3;
        /// <summary>
        /// 单位法向量和Z轴的弧度角
        /// </summary>
        public float z_angle;

        /// <summary>
        /// Leaves every field zero; the loaders and Clone fill the fields directly.
        /// </summary>
        public STLTriangle()
        {
        }

        /// <summary>
        /// The normal comes from Normal and is not normalized here.
        /// </summary>
        public STLTriangle(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            normal = Normal(p1, p2, p3);
            z_angle = Coord3D.AngleBetween(Vector3.UnitZ, normal);
        }

        /// <summary>
        /// Takes the given normal as it is, without checking it against the vertices.
        /// </summary>
        public STLTriangle(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 normal)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.normal = normal;
            z_angle = Coord3D.AngleBetween(Vector3.UnitZ, normal);
        }

        /// <summary>
        /// Cross product (v1 - v0) x (v2 - v0), not normalized. Example: v0 (0,0,0), v1 (1,0,0), v2
        /// (0,1,0) gives edges (1,0,0) and (0,1,0) and the result (0,0,1). Vertices that run
        /// counter-clockwise seen from +Z give +Z.
        /// </summary>
        public Vector3 Normal(Vector3 v0, Vector3 v1, Vector3 v2)
        {
            Vector3 vector;
            Vector3 vector2;
            Vector3 vector3;
            vector.X = v1.X - v0.X;
            vector.Y = v1.Y - v0.Y;
            vector.Z = v1.Z - v0.Z;
            vector2.X = v2.X - v0.X;
            vector2.Y = v2.Y - v0.Y;
            vector2.Z = v2.Z - v0.Z;
            vector3.X = (vector.Y * vector2.Z) - (vector.Z * vector2.Y);
            vector3.Y = (vector.Z * vector2.X) - (vector.X * vector2.Z);
            vector3.Z = (vector.X * vector2.Y) - (vector.Y * vector2.X);
            return vector3;
        }

        /// <summary>
        /// Lowest of the three vertex Z values, the same minimum that Compare uses.
        /// </summary>
        public float zmin()
        {
            float v = p1.Z;
            if (v > p2.Z) v = p2.Z;
            if (v > p3.Z) v = p3.Z;
            return v;
        }

        public float zmax()
        {
            float v = p1.Z;
            if (v < p2.Z) v = p2.Z;
            if (v < p3.Z) v = p3.Z;
            return v;
        }

        /// <summary>
        /// Cuts the face with the plane Z = z. A vertex counts as below when Z &lt;= z and as above
        /// when Z &gt; z. A crossing needs at least one vertex on each side. The two crossing
        /// points are interpolated in XY on the two edges that join the sides. On true, s holds
        /// them.
        /// </summary>
        public bool IntersectHorizontalPlane(float z, ref Segment s)
        {
            Vector3[] v = new Vector3[3];
            v[0] = p1;
            v[1] = p2;
            v[2] = p3;
            int k = 0;
            while (k < 3 && v[k].Z > z)//第一个在平面之下的点
            {
                k++;
            }
            // All three vertices are above the plane.
            if (k == 3) return false;
            int j = 0;
            while (j < 3 && v[j].Z <= z)//第一个在平面上侧的点
            {
                j++;
            }
            // No vertex is above, including a face lying in the plane.
            if (j == 3) return false;
            s = new Segment();
            // Since v[j].Z > z >= v[k].Z, the divisor is always positive. Example: v[k].Z 0,
            // v[j].Z 2, z 1 gives t = 0.5, the midpoint of that edge.
            s.p[0].X = v[k].X + (v[j].X - v[k].X) * (z - v[k].Z) / (v[j].Z - v[k].Z);
            s.p[0].Y = v[k].Y + (v[j].Y - v[k].Y) * (z - v[k].Z) / (v[j].Z - v[k].Z);
            // With k != j, this stops at the one remaining index.
            int i = 0;
            while (i == k || i == j)
            {
                i++;
            }
            // The third vertex takes the place of whichever end is on its own side, so the second
            // edge also runs from below to above.
            if (v[i].Z <= z) k = i; else j = i;
            s.p[1].X = v[k].X + (v[j].X - v[k].X) * (z - v[k].Z) / (v[j].Z - v[k].Z);
            s.p[1].Y = v[k].Y + (v[j].Y - v[k].Y) * (z - v[k].Z) / (v[j].Z - v[k].Z);
            // The two points coincide, for example, when the face only touches the plane at one
            // vertex (Z 0, 1, 2 at z 0 gives v0 twice). s has already been replaced at this point.
            if (s.p[0] == s.p[1]) return false;
            return true;
        }

        //按最低z坐标升序比较两个三角面
        public int Compare(STLTriangle x, STLTriangle y)
        {
            // A null sorts before any triangle, and two nulls are equal.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    float z1 = Math.Min(x.p1.Z, Math.Min(x.p2.Z, x.p3.Z));
                    float z2 = Math.Min(y.p1.Z, Math.Min(y.p2.Z, y.p3.Z));
                    // Equal lowest Z values compare as 0, so their relative order after a sort is
                    // not fixed.
                    return z1 < z2 ? -1 : z1 > z2 ? 1 : 0;
                }
            }
        }
    }

    /// <summary>
    /// A loaded mesh with its bounds and its GPU buffers. The face data lives in Faces, and
    /// bufs/indices are its drawn copy, rebuilt from Faces by updateVBOs.
    /// </summary>
    public class StlObject
    {
        public List<STLTriangle> Faces = new List<STLTriangle>();
        /// <summary>
        /// Rebuilt by updateVBOs with one entry per vertex (3 × face count). Draw takes its length
        /// as the element count.
        /// </summary>
        public int[] indices = null;
        /// <summary>
        /// Three GL buffer names: [0] positions, [1] normals, [2] element indices. When it is null,
        /// no buffers are allocated.
        /// </summary>
        public int[] bufs = null;

        /// <summary>
        /// Loaders and Shift reset the bounds to inverted extremes (max = float.MinValue, min =
        /// float.MaxValue) and widen them per vertex. With no faces they keep those values.
        /// </summary>
        public float maxX;
        public float minX;

        public float maxY;
        public float minY;

        public float maxZ;
        public float minZ;

        /// <summary>
        /// Extent along X. Length is along Y and Height along Z. After a load with no faces, the
        /// sentinels make these negative infinity.
        /// </summary>
        public float Width
        {
            get { return maxX - minX; }
        }

        public float Length
        {
            get { return maxY - minY; }
        }

        public float Height
        {
            get { return maxZ - minZ; }
        }

        /// <summary>
        /// Set after a load. Draw checks it and calls updateVBOs, which clears it.
        /// </summary>
        public bool IsUpdateVBOs = false;

        public Vector3 ptCenter = new Vector3();
        public Color color = Color.Gray;
        public String fileName = "";

        public StlObject()
        {
        }

        public bool IsEmpty()
        {
            return Faces.Count == 0;
        }

        /// <summary>
        /// 释放实例占用的图元
        /// </summary>
        public void Release()
        {
            // GL.DeleteBuffers acts on the current OpenGL context. indices and the bounds are left
            // as they were.
            if (bufs != null)
            {
                GL.DeleteBuffers(3, bufs);
                bufs = null;
            }
            fileName = "";
            Faces.Clear();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public override string ToString()
        {
            return "STL:" + fileName;
        }

        /// <summary>
        /// 从字节流读取模型
        /// </summary>
        public bool LoadBytes(byte[] bytes)
        {
            // Starts from an empty mesh, so nothing from an earlier load remains.
            Release();
            maxX = maxY = maxZ = float.MinValue;
            minX = minY = minZ = float.MaxValue;
            int n = bytes.Length;
            // The binary count sits right after the 80-byte header, so the input needs at least 84
            // bytes for this read.
            int tri_num = BitConverter.ToInt32(bytes, 80);
            // A binary file is exactly 84 + 50 × count bytes. For example, 2 faces give 184 bytes.
            // Any other size is treated as ASCII STL.
            if (n != 84 + tri_num * 50)
            {
                string s = System.Text.Encoding.ASCII.GetString(bytes);
                LoadModel(s);
            }
            else
            {
                // Each 50-byte record holds a normal and three vertices as 12 floats (48 bytes),
                // then 2 attribute bytes.
                int m = 84;
                for (int i = 0; i < tri_num; i++)
                {
                    STLTriangle tri = new STLTriangle();

                    tri.normal = new Vector3(BitConverter.ToSingle(bytes, m), BitConverter.ToSingle(bytes, m + 4), BitConverter.ToSingle(bytes, m + 8));
                    m += 12;
                    tri.p1 = new Vector3(BitConverter.ToSingle(bytes, m), BitConverter.ToSingle(bytes, m + 4), BitConverter.ToSingle(bytes, m + 8));
                    m += 12;
                    tri.p2 = new Vector3(BitConverter.ToSingle(bytes, m), BitConverter.ToSingle(bytes, m + 4), BitConverter.ToSingle(bytes, m + 8));
                    m += 12;
                    tri.p3 = new Vector3(BitConverter.ToSingle(bytes, m), BitConverter.ToSingle(bytes, m + 4), BitConverter.ToSingle(bytes, m + 8));
                    m += 12;
                    // The stored normal is normalized before its Z angle is taken.
                    tri.normal = Vector3.Normalize(tri.normal);
                    tri.z_angle = Coord3D.AngleBetween(Vector3.UnitZ, tri.normal);
                    Faces.Add(tri);

                    // Steps past the 2-byte attribute field.
                    m += 2;

                    // Each vertex widens the bounds on all three axes.
                    maxX = tri.p1.X > maxX ? tri.p1.X : maxX;
                    maxX = tri.p2.X > maxX ? tri.p2.X : maxX;
                    maxX = tri.p3.X > maxX ? tri.p3.X : maxX;
                    maxY = tri.p1.Y > maxY ? tri.p1.Y : maxY;
                    maxY = tri.p2.Y > maxY ? tri.p2.Y : maxY;
                    maxY = tri.p3.Y > maxY ? tri.p3.Y : maxY;
                    maxZ = tri.p1.Z > maxZ ? tri.p1.Z : maxZ;
                    maxZ = tri.p2.Z > maxZ ? tri.p2.Z : maxZ;
                    maxZ = tri.p3.Z > maxZ ? tri.p3.Z : maxZ;

                    minX = tri.p1.X < minX ? tri.p1.X : minX;
                    minX = tri.p2.X < minX ? tri.p2.X : minX;
                    minX = tri.p3.X < minX ? tri.p3.X : minX;
                    minY = tri.p1.Y < minY ? tri.p1.Y : minY;
                    minY = tri.p2.Y < minY ? tri.p2.Y : minY;
                    minY = tri.p3.Y < minY ? tri.p3.Y : minY;
                    minZ = tri.p1.Z < minZ ? tri.p1.Z : minZ;
                    minZ = tri.p2.Z < minZ ? tri.p2.Z : minZ;
                    minZ = tri.p3.Z < minZ ? tri.p3.Z : minZ;
                }
            }
            // Both paths reach this point and return true. fileName stays empty because Release
            // cleared it.
            IsUpdateVBOs = true;
            return true;
        }

        /// <summary>
        /// 从stl文件中载入模型
        /// </summary>
        public bool LoadFile(string fileName)
        {
            // Release runs before the checks, so a rejected name still leaves the object empty.
            Release();
            // The check is case-insensitive on the last three characters only.
            if (!fileName.ToUpper().EndsWith("STL")) return false;
            if (!File.Exists(fileName)) return false;
            this.fileName = fileName;
            FileStream fs = null;
            try
            {
                fs = File.OpenRead(fileName);
                byte[] bytes = new byte[80];
                // The 80-byte header is read and discarded.
                ReadArray(fs, bytes);
                BinaryReader r = new BinaryReader(fs);
                // BinaryReader reads little-endian, as in binary STL.
                Int32 tri_num = r.ReadInt32();
                // The same size rule as LoadBytes decides between the binary and the text parse.
                if (fs.Length != 84 + tri_num * 50)
                {
                    // The stream is closed before File.ReadAllText reopens the file as text.
                    fs.Close();
                    LoadModel(File.ReadAllText(fileName));
                }
                else
                {
                    maxX = maxY = maxZ = float.MinValue;
                    minX = minY = minZ = float.MaxValue;
                    for (int i = 0; i < tri_num; i++)
                    {
                        STLTriangle tri = new STLTriangle();

                        tri.normal = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                        tri.p1 = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                        tri.p2 = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                        tri.p3 = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                        // Unlike LoadBytes, the normal is kept as read, not normalized.
                        tri.z_angle = Coord3D.AngleBetween(Vector3.UnitZ, tri.normal);
                        Faces.Add(tri);

                        // Skips the 2-byte attribute field.
                        r.ReadUInt16();

                        maxX = tri.p1.X > maxX ? tri.p1.X : maxX;
                        maxX = tri.p2.X > maxX ? tri.p2.X : maxX;
                        maxX = tri.p3.X > maxX ? tri.p3.X : maxX;
                        maxY = tri.p1.Y > maxY ? tri.p1.Y : maxY;
                        maxY = tri.p2.Y > maxY ? tri.p2.Y : maxY;
                        maxY = tri.p3.Y > maxY ? tri.p3.Y : maxY;
                        maxZ = tri.p1.Z > maxZ ? tri.p1.Z : maxZ;
                        maxZ = tri.p2.Z > maxZ ? tri.p2.Z : maxZ;
                        maxZ = tri.p3.Z > maxZ ? tri.p3.Z : maxZ;

                        minX = tri.p1.X < minX ? tri.p1.X : minX;
                        minX = tri.p2.X < minX ? tri.p2.X : minX;
                        minX = tri.p3.X < minX ? tri.p3.X : minX;
                        minY = tri.p1.Y < minY ? tri.p1.Y : minY;
                        minY = tri.p2.Y < minY ? tri.p2.Y : minY;
                        minY = tri.p3.Y < minY ? tri.p3.Y : minY;
                        minZ = tri.p1.Z < minZ ? tri.p1.Z : minZ;
                        minZ = tri.p2.Z < minZ ? tri.p2.Z : minZ;
                        minZ = tri.p3.Z < minZ ? tri.p3.Z : minZ;
                    }
                    r.Close();
                    fs.Close();
                }
                IsUpdateVBOs = true;
            }
            catch (Exception)
            {
                // Any read or parse error ends here with false, after Release has run and fileName
                // has been set. The file is closed first.
                if (fs != null) fs.Close();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills data completely. An empty array returns at once.
        /// </summary>
        public void ReadArray(Stream stream, byte[] data)
        {
            int offset = 0;
            int remaining = data.Length;
            while (remaining > 0)
            {
                // Stream.Read may return fewer bytes than asked, so the loop continues at the new
                // offset. A return of 0 means the stream ended, and that throws.
                int read = stream.Read(data, offset, remaining);
                if (read <= 0)
                    throw new EndOfStreamException
                        (String.Format("End of stream reached with {0} bytes left to read", remaining));
                remaining -= read;
                offset += read;
            }
        }

        /// <summary>
        /// 保存成模型文件
        /// </summary>
        public void SaveModel(string filename, Matrix4 transmat)
        {
            // Binary layout as LoadBytes reads it; each vertex is transformed, and the normal is
            // that of the transformed face.
            using (BinaryWriter w = new BinaryWriter(File.Create(filename)))
            {
                // An 80-byte header of zeros.
                w.Write(new byte[80]);
                // BinaryWriter writes the count as a 4-byte little-endian Int32, so the file size
                // matches the 84 + 50 × count rule that the loaders test.
                w.Write(Faces.Count);
                foreach (STLTriangle tri in Faces)
                {
                    Vector3 p1 = Vector3.TransformPosition(tri.p1, transmat);
                    Vector3 p2 = Vector3.TransformPosition(tri.p2, transmat);
                    Vector3 p3 = Vector3.TransformPosition(tri.p3, transmat);
                    // The normal, then p1, p2 and p3 give 12 floats (48 bytes), and the UInt16
                    // that follows makes 50. Faces and the bounds in memory are not transformed.
                    foreach (Vector3 v in new[] { Vector3.Normalize(tri.Normal(p1, p2, p3)), p1, p2, p3 })
                    {
                        w.Write(v.X);
                        w.Write(v.Y);
                        w.Write(v.Z);
                    }
                    w.Write((UInt16)0);
                }
            }
        }

        /// <summary>
        /// 从文本载入模型
        /// </summary>
        public void LoadModel(string text)
        {
            // Faces is not cleared here. LoadBytes and LoadFile call Release first, and other
            // callers append to the existing faces.
            maxX = maxY = maxZ = float.MinValue;
            minX = minY = minZ = float.MaxValue;
            int from = 0;
            int n;
            // Each pass finds the next "facet" keyword from position from. The loop ends when none
            // is left (a match at index 0 also ends it).
            while ((n = text.IndexOf("facet", from)) > 0)
            {
                // The search starts after "facet" so that the end of this same facet is found.
                int end = text.IndexOf("endfacet", n + 5);

                // Skips the 6 letters of "normal". The normal text runs up to "outer loop".
                int begin = text.IndexOf("normal", n) + 6;
                int end1 = text.IndexOf("outer loop", begin);
                STLTriangle tri = new STLTriangle();
                tri.normal = extractVector(text.Substring(begin, end1 - begin));
                tri.normal = Vector3.Normalize(tri.normal);
                // Skips the 10 characters of "outer loop".
                end1 += 10;
                // p1 lies between the first "vertex" keyword (6 letters skipped) and the second.
                begin = text.IndexOf("vertex", end1) + 6;
                int end2 = text.IndexOf("vertex", begin);
                tri.p1 = extractVector(text.Substring(begin, end2 - begin));
                // Skips "vertex" and one more character. p2 runs from there to the third "vertex".
                end2 += 7;
                begin = text.IndexOf("vertex", end2);
                tri.p2 = extractVector(text.Substring(end2, begin - end2));
                begin += 7;
                // p3 runs from past the third "vertex" to "endloop".
                end2 = text.IndexOf("endloop", begin);
                tri.p3 = extractVector(text.Substring(begin, end2 - begin));
                // Skips the 8 letters of "endfacet" so that its "facet" part is not matched again.
                from = end + 8;
                tri.z_angle = Coord3D.AngleBetween(Vector3.UnitZ, tri.normal);
                Faces.Add(tri);

                maxX = tri.p1.X > maxX ? tri.p1.X : maxX;
                maxX = tri.p2.X > maxX ? tri.p2.X : maxX;
                maxX = tri.p3.X > maxX ? tri.p3.X : maxX;
                maxY = tri.p1.Y > maxY ? tri.p1.Y : maxY;
                maxY = tri.p2.Y > maxY ? tri.p2.Y : maxY;
                maxY = tri.p3.Y > maxY ? tri.p3.Y : maxY;
                maxZ = tri.p1.Z > maxZ ? tri.p1.Z : maxZ;
                maxZ = tri.p2.Z > maxZ ? tri.p2.Z : maxZ;
                maxZ = tri.p3.Z > maxZ ? tri.p3.Z : maxZ;

                minX = tri.p1.X < minX ? tri.p1.X : minX;
                minX = tri.p2.X < minX ? tri.p2.X : minX;
                minX = tri.p3.X < minX ? tri.p3.X : minX;
                minY = tri.p1.Y < minY ? tri.p1.Y : minY;
                minY = tri.p2.Y < minY ? tri.p2.Y : minY;
                minY = tri.p3.Y < minY ? tri.p3.Y : minY;
                minZ = tri.p1.Z < minZ ? tri.p1.Z : minZ;
                minZ = tri.p2.Z < minZ ? tri.p2.Z : minZ;
                minZ = tri.p3.Z < minZ ? tri.p3.Z : minZ;
            }
            IsUpdateVBOs = true;
        }

        //从字符串中提取坐标
        private Vector3 extractVector(string s)
        {
            // Reads three numbers separated by spaces. Example: " 1.5  -2 3e1 " gives (1.5, -2,
            // 30). Only spaces split the numbers, and leading and trailing whitespace is trimmed.
            Vector3 v;
            s = s.Trim();
            int p = s.IndexOf(' ');
            // Fewer than three tokens throws here. Inside LoadFile this makes the load return
            // false.
            if (p < 0) throw new Exception("Format error");
            // A token that fails to parse leaves its component 0, because TryParse sets the out
            // value to 0 on failure.
            float.TryParse(s.Substring(0, p), System.Globalization.NumberStyles.Float, GCode.format, out v.X);
            s = s.Substring(p).Trim();
            p = s.IndexOf(' ');
            if (p < 0) throw new Exception("Format error");
            float.TryParse(s.Substring(0, p), System.Globalization.NumberStyles.Float, GCode.format, out v.Y);
            s = s.Substring(p).Trim();
            float.TryParse(s, System.Globalization.NumberStyles.Float, GCode.format, out v.Z);
            return v;
        }

        /// <summary>
        /// Draws with the face transform set up in this order: translate to ptc, rotate rotate
        /// degrees about Z, then scale uniformly. In fixed-function GL the vertices are therefore
        /// scaled first and moved last.
        /// </summary>
        public void Draw(Color color, Vector3 ptc, float scale, float rotate, bool shine = false)
        {
            GL.PushMatrix();
            GL.Translate(ptc.X, ptc.Y, ptc.Z);
            GL.Rotate(rotate, Vector3.UnitZ);
            GL.Scale(scale, scale, scale);
            // Rebuilds the buffers before the null check, so a freshly loaded mesh is drawn on its
            // first call.
            if (IsUpdateVBOs) updateVBOs();
            // The matrix is already pushed here, so it is popped before the early return.
            if (bufs == null)
            {
                GL.PopMatrix();
                return;
            }

            // Ambient and diffuse both take the given color.
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, new Color4(color.R, color.G, color.B, color.A));
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Diffuse, new Color4(color.R, color.G, color.B, color.A));

            GL.EnableClientState(ArrayCap.VertexArray);     //允许使用顶点数组
            GL.EnableClientState(ArrayCap.NormalArray);     //允许使用法向量数组
            // Buffers 0 and 1 feed the vertex and normal pointers, and buffer 2 supplies the
            // indices for DrawElements.
            GL.BindBuffer(BufferTarget.ArrayBuffer, bufs[0]);
            GL.VertexPointer(3, VertexPointerType.Float, 0, 0);
            GL.BindBuffer(BufferTarget.ArrayBuffer, bufs[1]);
            GL.NormalPointer(NormalPointerType.Float, 0, 0);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, bufs[2]);
            GL.DrawElements(BeginMode.Triangles, indices.Length, DrawElementsType.UnsignedInt, 0);
            GL.DisableClientState(ArrayCap.NormalArray);
            GL.DisableClientState(ArrayCap.VertexArray);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);

            // Leaves GL_NORMALIZE disabled and the specular material black for whatever is drawn
            // next.
            GL.Disable(EnableCap.Normalize);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, new Color4(0, 0, 0, 1));
            GL.Disable(EnableCap.Normalize);

            GL.PopMatrix();
        }

        /// <summary>
        /// Translation only. The buffer check comes before PushMatrix, so the early return needs no
        /// pop.
        /// </summary>
        public void Draw(Color color, Vector3 ptc)
        {
            if (IsUpdateVBOs) updateVBOs();
            if (bufs == null) return;
            GL.PushMatrix();
            GL.Translate(ptc);
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, new Color4(color.R, color.G, color.B, color.A));
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Diffuse, new Color4(color.R, color.G, color.B, color.A));

            GL.EnableClientState(ArrayCap.VertexArray);     //允许使用顶点数组
            GL.EnableClientState(ArrayCap.NormalArray);     //允许使用法向量数组
            GL.BindBuffer(BufferTarget.ArrayBuffer, bufs[0]);
            GL.VertexPointer(3, VertexPointerType.Float, 0, 0);
            GL.BindBuffer(BufferTarget.ArrayBuffer, bufs[1]);
            GL.NormalPointer(NormalPointerType.Float, 0, 0);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, bufs[2]);
            GL.DrawElements(BeginMode.Triangles, indices.Length, DrawElementsType.UnsignedInt, 0);
            GL.DisableClientState(ArrayCap.NormalArray);
            GL.DisableClientState(ArrayCap.VertexArray);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);

            GL.Disable(EnableCap.Normalize);
            GL.PopMatrix();
        }

        /// <summary>
        /// The vertices are scaled, then rotated about Z, then Y, then X, then moved to ptc,
        /// because each GL call here multiplies onto the current matrix. A zero angle skips its
        /// rotation.
        /// </summary>
        public void Draw(Color color, Vector3 ptc, Vector3 rotation, Vector3 scale)
        {
            if (IsUpdateVBOs) updateVBOs();
            if (bufs == null) return;
            GL.PushMatrix();
            GL.Translate(ptc);
            if (rotation.X != 0) GL.Rotate(rotation.X, 1f, 0f, 0f);
            if (rotation.Y != 0) GL.Rotate(rotation.Y, 0f, 1f, 0f);
            if (rotation.Z != 0) GL.Rotate(rotation.Z, 0f, 0f, 1f);
            GL.Scale(scale);
            GLUtils.SetGLMaterialColor(color, false);

            GL.EnableClientState(ArrayCap.VertexArray);     //允许使用顶点数组
            GL.EnableClientState(ArrayCap.NormalArray);     //允许使用法向量数组
            GL.BindBuffer(BufferTarget.ArrayBuffer, bufs[0]);
            GL.VertexPointer(3, VertexPointerType.Float, 0, 0);
            GL.BindBuffer(BufferTarget.ArrayBuffer, bufs[1]);
            GL.NormalPointer(NormalPointerType.Float, 0, 0);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, bufs[2]);
            GL.DrawElements(BeginMode.Triangles, indices.Length, DrawElementsType.UnsignedInt, 0);
            GL.DisableClientState(ArrayCap.NormalArray);
            GL.DisableClientState(ArrayCap.VertexArray);

            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GL.PopMatrix();
        }

        /// <summary>
        /// Copies only the vertex coordinates. The normals and z_angle stay zero, and the bounds,
        /// fileName and buffers are not copied. IsUpdateVBOs stays false and bufs null, so Draw
        /// returns without drawing until updateVBOs runs on the copy.
        /// </summary>
        public StlObject Clone()
        {
            StlObject obj = new StlObject();
            foreach (STLTriangle f in Faces)
            {
                STLTriangle new_f = new STLTriangle();
                new_f.p1.X = f.p1.X;
                new_f.p2.X = f.p2.X;
                new_f.p3.X = f.p3.X;
                new_f.p1.Y = f.p1.Y;
                new_f.p2.Y = f.p2.Y;
                new_f.p3.Y = f.p3.Y;
                new_f.p1.Z = f.p1.Z;
                new_f.p2.Z = f.p2.Z;
                new_f.p3.Z = f.p3.Z;
                obj.Faces.Add(new_f);
            }
            return obj;
        }

        /// <summary>
        /// Flattens Faces into three GL buffers with no shared vertices. Each face gets its own
        /// three positions and three copies of its normal, which gives flat shading. Runs on the
        /// current OpenGL context.
        /// </summary>
        public void updateVBOs()
        {
            int n = Faces.Count;
            float[] verts = new float[n * 3 * 3];        //点
            if (indices != null) indices = null;
            indices = new int[n * 3];        //索引，必需
            float[] normals = new float[n * 3 * 3];      //法向量

            int j = 0;
            int k = 0;
            // Any earlier buffers are deleted so that their GL names are not leaked when new ones
            // are generated.
            if (bufs != null)
            {
                GL.DeleteBuffers(3, bufs);
                bufs = null;
            }
            if (bufs == null)
            {
                bufs = new int[3];
                GL.GenBuffers(3, bufs);// 开启3个缓冲对象
                for (int i = 0; i < Faces.Count; i++)
                {
                    verts[j] = Faces[i].p1.X;
                    verts[j + 1] = Faces[i].p1.Y;
                    verts[j + 2] = Faces[i].p1.Z;
                    verts[j + 3] = Faces[i].p2.X;
                    verts[j + 4] = Faces[i].p2.Y;
                    verts[j + 5] = Faces[i].p2.Z;
                    verts[j + 6] = Faces[i].p3.X;
                    verts[j + 7] = Faces[i].p3.Y;
                    verts[j + 8] = Faces[i].p3.Z;
                    // The face normal is repeated for each of the three vertices.
                    normals[k] = Faces[i].normal.X;
                    normals[k + 1] = Faces[i].normal.Y;
                    normals[k + 2] = Faces[i].normal.Z;
                    normals[k + 3] = Faces[i].normal.X;
                    normals[k + 4] = Faces[i].normal.Y;
                    normals[k + 5] = Faces[i].normal.Z;
                    normals[k + 6] = Faces[i].normal.X;
                    normals[k + 7] = Faces[i].normal.Y;
                    normals[k + 8] = Faces[i].normal.Z;
                    // One index per vertex: face i's vertices are 3i to 3i+2.
                    indices[i * 3] = i * 3;
                    indices[i * 3 + 1] = i * 3 + 1;
                    indices[i * 3 + 2] = i * 3 + 2;
                    k += 9;
                    j += 9;
                }
                GL.BindBuffer(BufferTarget.ArrayBuffer, bufs[0]);
                // Sizes are in bytes at 4 per float or int. For example, 2 faces give 18 floats
                // (72 bytes) and 6 indices (24 bytes). With no faces the buffers are empty and
                // Draw draws nothing.
                GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(verts.Length * 4), verts, BufferUsageHint.StaticDraw);
                GL.BindBuffer(BufferTarget.ArrayBuffer, bufs[1]);
                GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(normals.Length * 4), normals, BufferUsageHint.StaticDraw);
                GL.BindBuffer(BufferTarget.ElementArrayBuffer, bufs[2]);
                GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(indices.Length * 4), indices, BufferUsageHint.StaticDraw);
                IsUpdateVBOs = false;
            }
        }

        /// <summary>
        /// Moves every vertex by (ox, oy, oz) and recomputes the bounds from scratch. Normals stay
        /// valid under a translation. IsUpdateVBOs is not set, so buffers built earlier keep the
        /// old positions until updateVBOs runs again.
        /// </summary>
        public void Shift(float ox, float oy, float oz)
        {
            minX = minY = minZ = float.MaxValue;
            maxX = maxY = maxZ = float.MinValue;
            foreach (STLTriangle tri in Faces)
            {
                // STLTriangle is a class, so these assignments change the stored faces even inside
                // foreach.
                tri.p1.X += ox; tri.p2.X += ox; tri.p3.X += ox;
                tri.p1.Y += oy; tri.p2.Y += oy; tri.p3.Y += oy;
                tri.p1.Z += oz; tri.p2.Z += oz; tri.p3.Z += oz;
                if (minX > tri.p1.X) minX = tri.p1.X;
                if (minX > tri.p2.X) minX = tri.p2.X;
                if (minX > tri.p3.X) minX = tri.p3.X;
                if (maxX < tri.p1.X) maxX = tri.p1.X;
                if (maxX < tri.p2.X) maxX = tri.p2.X;
                if (maxX < tri.p3.X) maxX = tri.p3.X;
                if (minY > tri.p1.Y) minY = tri.p1.Y;
                if (minY > tri.p2.Y) minY = tri.p2.Y;
                if (minY > tri.p3.Y) minY = tri.p3.Y;
                if (maxY < tri.p1.Y) maxY = tri.p1.Y;
                if (maxY < tri.p2.Y) maxY = tri.p2.Y;
                if (maxY < tri.p3.Y) maxY = tri.p3.Y;
                if (minZ > tri.p1.Z) minZ = tri.p1.Z;
                if (minZ > tri.p2.Z) minZ = tri.p2.Z;
                if (minZ > tri.p3.Z) minZ = tri.p3.Z;
                if (maxZ < tri.p1.Z) maxZ = tri.p1.Z;
                if (maxZ < tri.p2.Z) maxZ = tri.p2.Z;
                if (maxZ < tri.p3.Z) maxZ = tri.p3.Z;
            }
        }

        /// <summary>
        /// Centers X and Y on 0 and puts the lowest Z at 0, using the current bounds. Example: X
        /// 10..30, Y -4..6, Z 5..20 give a shift of (-20, -1, -5), which leaves X -10..10, Y -5..5,
        /// Z 0..15.
        /// </summary>
        public void ShiftCenter()
        {
            Shift(-(minX + maxX) / 2, -(minY + maxY) / 2, -minZ);
        }
    }

    /// <summary>
    /// Two XY points, such as those IntersectHorizontalPlane fills.
    /// </summary>
    public class Segment
    {
        public PointF[] p;

        public Segment()
        {
            // Both points start at (0, 0).
            p = new PointF[2];
        }
        public Segment(PointF v1, PointF v2)
        {
            p = new PointF[] { v1, v2 };
        }
    }
}
