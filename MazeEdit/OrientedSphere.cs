/*
 * Builds sphere markers as subdivided icosahedra and draws them through the shared effect and
 * device in Global. Construction runs in a fixed order: the sphere mesh is generated and refined,
 * face normals are computed and their windings fixed, vertex normals are averaged from the faces,
 * and only then are vertex colours chosen and the vertex and index buffers filled.
 * ListOrientedSphere holds the markers, sets up the effect once per frame and has each marker draw
 * itself, composing its own spin, offset and orbit with the caller's world matrix. A marker
 * flagged m_ToDelete is disposed and removed at the next Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Content;
namespace ElriRen
  {
  /// <summary>
  /// Owns the marker spheres and draws them with the shared Global.m_gameEffect; entries flagged
  /// m_ToDelete are dropped, with their buffers, during Draw.
  /// </summary>
  public class ListOrientedSphere
    {
    /// <summary>
    /// Markers in draw order; entries leave either all at once through funClear or one by one
    /// during Draw when flagged.
    /// </summary>
    private List<OrientedSphere> m_List;

    public ListOrientedSphere()
      {
      m_List = new List<OrientedSphere>();
      }
    /// <summary>
    /// Creates a marker at a fixed position with spin and orbit both 0, which funUpdateAndDraw
    /// treats as off, keeps it for drawing and returns it so the caller can later set m_ToDelete or
    /// change its motion with funSetCinetique.
    /// </summary>
    public OrientedSphere funAdd(int detail, float radius, Color couleur, Vector3 position,Axis direction)
      {

      OrientedSphere marque = new OrientedSphere(detail, radius, couleur, direction);
      marque.funSetCinetique(0f, position, 0f);

      m_List.Add(marque);
      return marque;
      }

    /// <summary>
    /// Releases every marker's GPU buffers before emptying the list, so no marker obtained from
    /// funAdd may be drawn afterwards.
    /// </summary>
    public void funClear()
      {
      foreach (OrientedSphere marque in m_List)
        marque.funDispose();
      m_List.Clear();
      }

    public void Draw(Matrix viewMatrix, Matrix projectionMatrix,Matrix world, GameTime gameTime)
      {
      // The effect is shared with other drawing code, so it is set here for vertex-coloured,
      // untextured geometry with default lighting minus the second light and half-intensity
      // ambient.
      BasicEffect effect = Global.m_gameEffect;
      effect.EnableDefaultLighting();
      effect.TextureEnabled = false;
      effect.DirectionalLight1.Enabled = false;
      effect.VertexColorEnabled = true;

      effect.View = viewMatrix;
      effect.Projection = projectionMatrix;
      effect.AmbientLightColor = new Vector3(.5f, .5f, .5f);

      // The index advances only when the current entry is kept, because RemoveAt shifts the next
      // entry into slot i; with entries A, B (flagged), C, B is removed at i = 1 and C is then
      // drawn at i = 1.
      for (int i = 0; i < m_List.Count; )
        {
        OrientedSphere marque = m_List[i];
        if (marque.m_ToDelete)
          {
          marque.funDispose();
          m_List.RemoveAt(i);
          continue;
          }
        marque.funUpdateAndDraw(world,gameTime);
        i++;
        }
    
      // Turns lighting and vertex colour off on the shared effect so later users of
      // Global.m_gameEffect do not inherit this setup.
      effect.DirectionalLight0.Enabled = false;
      effect.DirectionalLight1.Enabled = false;
      effect.VertexColorEnabled = false;
      effect.LightingEnabled = false;
      }

    }
  /// <summary>
  /// One marker sphere of radius m_Radius centred on its local origin, coloured m_Color except for
  /// a red cap on the side given by its Axis; its buffers are built once in the constructor and
  /// live until funDispose.
  /// </summary>
  public class OrientedSphere
    {
    public float m_Radius;
    public bool m_ToDelete;

    VertexBuffer sphereColVertexBuffer;
    IndexBuffer sphereColIndexBuffer;
    /// <summary>
    /// Maps an edge, keyed by its two vertex indices, to the midpoint vertex already created for
    /// it, so faces sharing an edge share one midpoint.
    /// </summary>
    Dictionary<long, int> m_MiddlePointIndexCache;

    // List of vertices

    private List<MarqueSphereFace> m_ListFaces;
    private List<MarqueSphereVert> m_ListVertices;

    VertexPositionNormalColored[] m_VerticesColBuffer;
    /// <summary>
    /// Number of subdivision passes; after n passes the mesh has 10*4^n+2 vertices and 20*4^n
    /// faces, e.g. 42 and 80 for n = 1.
    /// </summary>
    public int m_LevelDetail;
    public Color m_Color;

    private Matrix m_World;
    private Matrix m_InvWorld;
    private Vector3 m_Position = Vector3.Zero;
    private float m_Rotation = 0;
    private float m_Orbit = 0;
 

    private Axis m_Direction;
    /// <summary>
    /// Unit directions indexed by the integer value of m_Direction, in the order +X, +Y, +Z, -X,
    /// -Y, -Z, so that value must lie in 0..5.
    /// </summary>
    private Vector3[] Orientation = new Vector3[] {
      new Vector3(1, 0, 0),
      new Vector3(0, 1, 0),
      new Vector3(0, 0, 1),
      new Vector3(-1, 0, 0),
      new Vector3(0, -1, 0),
      new Vector3(0, 0, -1)};
    public OrientedSphere(int detail, float radius, Color couleur, Axis direction)
      {
      m_Direction = direction;
      m_LevelDetail = detail;
      m_Radius = radius;
      m_Color = couleur;
      m_World = Matrix.Identity;
      m_InvWorld = Matrix.Identity;



      // These calls must keep this order: face normals need the finished mesh, vertex normals need
      // the face normals, and the buffers need both the vertex normals for colouring and the final
      // face windings.
      funCreateIsoSphere(m_LevelDetail);
      funCalculNormalFaceFromVertices(m_ListVertices, m_ListFaces);
      funCalculNormalVerticesFromFace(m_ListVertices, m_ListFaces);

      funCopyToTerrainBuffers();

      }

    /// <summary>
    /// Disposes both GPU buffers, after which the marker cannot be drawn.
    /// </summary>
    public void funDispose()
      {
      sphereColVertexBuffer.Dispose();
      sphereColIndexBuffer.Dispose();
      }

    /// <summary>
    /// pRotation and pOrbit are milliseconds per radian for the spin and the orbit about Y, with 0
    /// meaning none; pPosition is the offset applied between them in funUpdateAndDraw.
    /// </summary>
    public void funSetCinetique(float pRotation,Vector3 pPosition,float pOrbit)
      {
      m_Rotation = pRotation;
      m_Position = pPosition;
      m_Orbit = pOrbit;
      }
    public void funCreateIsoSphere(int detail)
      {
      // Intitialisation

      m_MiddlePointIndexCache = new Dictionary<long, int>();

      // List of vertices

      m_ListVertices = new List<MarqueSphereVert>();

      // List of triangles

      m_ListFaces = new List<MarqueSphereFace>();
      // t is the golden ratio; the twelve points (±1, ±t, 0), (0, ±1, ±t) and (±t, 0, ±1) are the
      // corners of a regular icosahedron, each pushed out to m_Radius by funAddVertexSphere.
      float t = (float)((1.0 + Math.Sqrt(5.0)) / 2.0);

      funAddVertexSphere(m_ListVertices, new Vector3(-1, t, 0));
      funAddVertexSphere(m_ListVertices, new Vector3(1, t, 0));
      funAddVertexSphere(m_ListVertices, new Vector3(-1, -t, 0));
      funAddVertexSphere(m_ListVertices, new Vector3(1, -t, 0));

      // Dividing by divis, here 1, leaves these four points unscaled.
      float divis = 1;
      funAddVertexSphere(m_ListVertices, new Vector3(0, -1 / divis, t / divis));
      funAddVertexSphere(m_ListVertices, new Vector3(0, 1 / divis, t / divis));
      funAddVertexSphere(m_ListVertices, new Vector3(0, -1 / divis, -t / divis));
      funAddVertexSphere(m_ListVertices, new Vector3(0, 1 / divis, -t / divis));

      funAddVertexSphere(m_ListVertices, new Vector3(t, 0, -1));
      funAddVertexSphere(m_ListVertices, new Vector3(t, 0, 1));
      funAddVertexSphere(m_ListVertices, new Vector3(-t, 0, -1));
      funAddVertexSphere(m_ListVertices, new Vector3(-t, 0, 1));


      // 5 faces autour du point 0
      m_ListFaces.Add(new MarqueSphereFace(0, 11, 5));
      // The twenty faces refer to the vertices by the order they were added above, 0 to 11.
      m_ListFaces.Add(new MarqueSphereFace(0, 5, 1));
      m_ListFaces.Add(new MarqueSphereFace(0, 1, 7));
      m_ListFaces.Add(new MarqueSphereFace(0, 7, 10));
      m_ListFaces.Add(new MarqueSphereFace(0, 10, 11));

      // 5 faces adjacentes

      m_ListFaces.Add(new MarqueSphereFace(1, 5, 9));
      m_ListFaces.Add(new MarqueSphereFace(5, 11, 4));
      m_ListFaces.Add(new MarqueSphereFace(11, 10, 2));
      m_ListFaces.Add(new MarqueSphereFace(10, 7, 6));
      m_ListFaces.Add(new MarqueSphereFace(7, 1, 8));

      // 5 faces autour du point 3
      m_ListFaces.Add(new MarqueSphereFace(3, 9, 4));
      m_ListFaces.Add(new MarqueSphereFace(3, 4, 2));
      m_ListFaces.Add(new MarqueSphereFace(3, 2, 6));
      m_ListFaces.Add(new MarqueSphereFace(3, 6, 8));
      m_ListFaces.Add(new MarqueSphereFace(3, 8, 9));

      // 5 faces adjacentes

      m_ListFaces.Add(new MarqueSphereFace(4, 9, 5));
      m_ListFaces.Add(new MarqueSphereFace(2, 4, 11));
      m_ListFaces.Add(new MarqueSphereFace(6, 2, 10));
      m_ListFaces.Add(new MarqueSphereFace(8, 6, 7));
      m_ListFaces.Add(new MarqueSphereFace(9, 8, 1));

      // refine triangles
      funRefineFaces(detail, ref m_ListVertices, ref m_ListFaces);

    
      }

    /// <summary>
    /// Each pass splits every triangle into four using its edge midpoints projected onto the sphere
    /// and replaces the face list; since listF is passed by ref, m_ListFaces ends up holding the
    /// final faces. Clearing the cache once rather than per pass is enough because vertex indices
    /// are never reused.
    /// </summary>
    private List<MarqueSphereFace> funRefineFaces(int detail, ref List<MarqueSphereVert> listV, ref List<MarqueSphereFace> listF)
      {
      int i = 0;
      m_MiddlePointIndexCache.Clear();
      for (i = 0; i < detail; i++)
        {
        List<MarqueSphereFace> faces2 = new List<MarqueSphereFace>();

        int a, b, c;
        foreach (MarqueSphereFace tri in listF)
          {
          // replace triangle by 4 triangles
          a = funGetMiddlePoint(listV, tri.Vert1, tri.Vert2);
          b = funGetMiddlePoint(listV, tri.Vert2, tri.Vert3);
          c = funGetMiddlePoint(listV, tri.Vert3, tri.Vert1);

          // The three corner triangles keep the parent's winding and the fourth joins the
          // midpoints, e.g. face (0, 11, 5) becomes (0, a, c), (11, b, a), (5, c, b) and (a, b,
          // c).
          faces2.Add(new MarqueSphereFace(tri.Vert1, a, c));
          faces2.Add(new MarqueSphereFace(tri.Vert2, b, a));
          faces2.Add(new MarqueSphereFace(tri.Vert3, c, b));
          faces2.Add(new MarqueSphereFace(a, b, c));

          }
        listF = faces2;
        }
      return listF;
      }
    // normalized Vector
    private int funAddVertexSphere(List<MarqueSphereVert> list, Vector3 p)
      {
      // length is the point's distance from the origin divided by the radius, so dividing each
      // coordinate by it gives a point at distance m_Radius in the same direction; (-1, t, 0) has
      // distance about 1.902, which with radius 2 gives length about 0.951 and a result of length
      // 2.
      float length = (float)Math.Sqrt(p.X * p.X + p.Y * p.Y + p.Z * p.Z) / m_Radius;

      MarqueSphereVert v = new MarqueSphereVert(p.X / length, p.Y / length, p.Z / length);


      list.Add(v);

      // The new vertex's index is its position in the list, which is how faces refer to it.
      return list.Count - 1;
      }
    // absolute Position
    private int funAddVertex(List<MarqueSphereVert> list, Vector3 p)
      {


      MarqueSphereVert v = new MarqueSphereVert(p.X, p.Y, p.Z);


      list.Add(v);

      return list.Count - 1;
      }
    /// <summary>
    /// Returns the index of the vertex halfway along edge p1-p2 on the sphere, creating it only the
    /// first time the edge is seen.
    /// </summary>
    private int funGetMiddlePoint(List<MarqueSphereVert> list, int p1, int p2)
      {
      //// We check if we have already cut this edge first

      // put the smaller index first.

      bool firstIsSmaller = p1 < p2;
      long smallerIndex = firstIsSmaller ? p1 : p2;
      long greaterIndex = firstIsSmaller ? p2 : p1;
      //Projected_spherical_triangulation
      long key = ((smallerIndex << 32) + greaterIndex);

      int ret;

      // if in cache
      if (m_MiddlePointIndexCache.TryGetValue(key, out ret))
        {
        return ret;
        }
      // not in cache

      // make the vertex
      MarqueSphereVert point1 = list[p1];
      MarqueSphereVert point2 = list[p2];




      // The plain midpoint lies inside the sphere; funAddVertexSphere pushes it out to m_Radius.
      Vector3 middle = new Vector3((point1.InitPos.X + point2.InitPos.X) / 2f, (point1.InitPos.Y + point2.InitPos.Y) / 2f, (point1.InitPos.Z + point2.InitPos.Z) / 2f);
      int i = funAddVertexSphere(list, middle);

      // store it, return index
      m_MiddlePointIndexCache.Add(key, i);
      return i;
      }

    /// <summary>
    /// Sums the normals of every face touching each vertex and normalises the sum; it relies on
    /// each Normal starting at zero and on the face normals already being computed.
    /// </summary>
    private void funCalculNormalVerticesFromFace(List<MarqueSphereVert> listV, List<MarqueSphereFace> listF)
      {
      foreach (MarqueSphereFace face in listF)
        {
        listV[face.Vert1].Normal += face.Normale;
        listV[face.Vert2].Normal += face.Normale;
        listV[face.Vert3].Normal += face.Normale;
        }
      foreach (MarqueSphereVert vert in listV)
        {
        vert.Normal.Normalize();
        }
      }
    private void funCalculNormalFaceFromVertices(List<MarqueSphereVert> listV, List<MarqueSphereFace> listF)
      {
      foreach (MarqueSphereFace face in listF)
        {
        funCalculNormalFace(listV, listF, face);
        }
      }
    /// <summary>
    /// If the normal points the same way as the centroid, that is away from the sphere's centre,
    /// Vert1 and Vert3 are swapped and both recomputed, so each face ends with a normal pointing
    /// toward the centre.
    /// </summary>
    private void funCalculNormalFace(List<MarqueSphereVert> listV, List<MarqueSphereFace> listF,MarqueSphereFace tri)
      {
      funCalculBaryCentreNormale(listV, listF, tri);
      // si le centre de gravité est dans le même sens que la normale
      if (Vector3.Dot(tri.Normale, tri.BaryCentre) > 0)
        {
        // on inverse les points du triangles
        int temp = tri.Vert1;
        tri.Vert1 = tri.Vert3;
        tri.Vert3 = temp;
        // on recalcule la normale
        funCalculBaryCentreNormale(listV, listF, tri);
        }
      }

    private static void funCalculBaryCentreNormale(List<MarqueSphereVert> listV, List<MarqueSphereFace> listF, MarqueSphereFace tri)
      {
      Vector3 v1 = listV[tri.Vert1].InitPos;
      Vector3 v2 = listV[tri.Vert2].InitPos;
      Vector3 v3 = listV[tri.Vert3].InitPos;
      // The normal is the cross product of edges v3 to v2 and v3 to v1 and is not normalised; its
      // length is twice the triangle's area, so vertex sums weight larger faces more.
      Vector3 u = v2 - v3;
      Vector3 v = v1 - v3;

      tri.Normale = Vector3.Cross(u, v);

      // Centre de gravité
      Vector3 m = new Vector3((v1.X + v2.X) / 2, (v1.Y + v2.Y) / 2, (v1.Z + v2.Z) / 2);
      // Two thirds of the way from v3 to the midpoint of v1 and v2 is the triangle's centroid.
      tri.BaryCentre = v3 + (m - v3) * 2 / 3;

      }

    //----------------------
    void funCopyToTerrainBuffers()
      {
      // vertexbuffer normals
      this.m_VerticesColBuffer = new VertexPositionNormalColored[m_ListVertices.Count];

      int i = 0;
      short[] mazeliftIndexBuffer;

      // Vertex normals point toward the centre, so a dot product below -0.8 selects vertices lying
      // within about 37 degrees of Direction; these form the red cap.
      Vector3 Direction = Orientation[(int)m_Direction];

      foreach (MarqueSphereVert v in m_ListVertices)
        {
        if (Vector3.Dot(v.Normal, Direction) < -.8)
          this.m_VerticesColBuffer[i].Color = Color.Red;
        else
          this.m_VerticesColBuffer[i].Color = m_Color;
        this.m_VerticesColBuffer[i].Position = v.InitPos;
        this.m_VerticesColBuffer[i].Normal = v.Normal;
        i++;
        }

      // Indices are 16-bit values, three per face.
      mazeliftIndexBuffer = new short[m_ListFaces.Count * 3];

      i = 0;
      int v1, v2, v3;
      foreach (MarqueSphereFace t in m_ListFaces)
        {
        v1 = t.Vert1;
        v2 = t.Vert2;
        v3 = t.Vert3;

        // Each face is written as v2, v1, v3, which reverses the winding left by
        // funCalculNormalFace.
        mazeliftIndexBuffer[i] = (short)v2;
        mazeliftIndexBuffer[i + 1] = (short)v1;
        mazeliftIndexBuffer[i + 2] = (short)v3;
        i += 3;

        }


      // Both buffers are WriteOnly, filled once here and kept by this marker until funDispose.
      sphereColVertexBuffer = new VertexBuffer(Global.m_Device, VertexPositionNormalColored.VertexDeclaration,
                                  m_VerticesColBuffer.Length, BufferUsage.WriteOnly);

      sphereColVertexBuffer.SetData(m_VerticesColBuffer);
      sphereColIndexBuffer = new IndexBuffer(Global.m_Device, typeof(short), mazeliftIndexBuffer.Length, BufferUsage.WriteOnly);

      sphereColIndexBuffer.SetData(mazeliftIndexBuffer);

      }
    /// <summary>
    /// Builds the marker's world as spin about Y, then translation by m_Position, then rotation
    /// about Y again, so a non-zero orbit turns the translated marker round the parent origin; each
    /// step is skipped when its value is zero, which also avoids dividing by zero. m_Orbit = 1000
    /// gives one radian per second of game time.
    /// </summary>
    public void funUpdateAndDraw(Matrix world, GameTime gameTime)
      {
      float gameTimeMilliSecond = (float)gameTime.TotalGameTime.TotalMilliseconds;
      Matrix mat = Matrix.Identity;
      if (m_Rotation != 0)
        mat = Matrix.CreateRotationY(gameTimeMilliSecond / m_Rotation);
      if (m_Position.X != 0 || m_Position.Y != 0 || m_Position.Z != 0)
        mat = mat * Matrix.CreateTranslation(m_Position);
      if (m_Orbit != 0)
        mat = mat * Matrix.CreateRotationY(gameTimeMilliSecond / m_Orbit);

      m_World = mat;
      Matrix.Invert(ref mat, out m_InvWorld);

      // on positionne l'effet à l'origine
      Global.m_gameEffect.World = m_World * world;
      // The marker's own matrix is applied before the caller's world; each pass binds this
      // marker's buffers and draws all its faces as IndexCount / 3 triangles.
      foreach (EffectPass pass in Global.m_gameEffect.CurrentTechnique.Passes)
        {

        pass.Apply();
        Global.m_Device.SetVertexBuffer(sphereColVertexBuffer);
        Global.m_Device.Indices = sphereColIndexBuffer;
        Global.m_Device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, sphereColVertexBuffer.VertexCount, 0, sphereColIndexBuffer.IndexCount / 3);


        }
      }
    /// <summary>
    /// A triangle as three indices into the vertex list, with normal and centroid filled by
    /// funCalculBaryCentreNormale; being a class, the winding swap changes the instance held in the
    /// face list.
    /// </summary>
    private class MarqueSphereFace
      {
      public int Vert1;
      public int Vert2;
      public int Vert3;
      public Vector3 Normale;
      public Vector3 BaryCentre;

      public MarqueSphereFace(int v1, int v2, int v3)
        {
        Vert1 = v1;
        Vert2 = v2;
        Vert3 = v3;
        }
      }
    /// <summary>
    /// A sphere vertex; Normal starts at zero and accumulates face normals before being normalised.
    /// </summary>
    private class MarqueSphereVert
      {

      public Vector3 InitPos;
      public Vector3 Normal;

      public MarqueSphereVert(float X, float Y, float Z)
        {
        this.InitPos = new Vector3(X, Y, Z);
        this.Normal = Vector3.Zero;


        }


      }

    }
  }
