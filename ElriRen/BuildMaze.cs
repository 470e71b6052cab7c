/*
 * Turns a maze definition into drawable geometry. The constructor indexes the definition's node
 * list into its three-dimensional Nodes grid. BuildWalls then opens or closes each face of each
 * non-null node by looking up its neighbours in that grid, and hands the node to two cube
 * builders: one for the textured walls and one for the coloured path lines. Draw reads those
 * builders' buffers and picks edit, radar or game rendering from Global.ModeEdit and its own
 * modeRadar flag. The vertex struct at the end defines a position, colour, normal and texture
 * coordinate layout.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Input.Touch;


namespace ElriRen
{
    /// <summary>
    /// Class BuildMaze construit le labyrinthe avec des cubes
    /// </summary>
    public class BuildMaze
    {
        BuildCubes buildCubes;                                                  // Construit un ensemble de cubes
        BuildPath  buildPath;                                                   // Construit un ensemble de cubes pour le path edition
        public Vector3 End;

        public Vector3 Position = new Vector3(0, 0, 0);                         // Position du Maze
        public Vector3 Rotation = new Vector3(0, 0, 0);                         // Rotation du Maze
        public Vector3 Velocity = new Vector3(0, 0, 0);                         // Velocity du Maze
        /// <summary>
        /// World matrix for game and game-radar drawing; edit-mode drawing ignores it and uses the
        /// world passed to Draw instead.
        /// </summary>
        public Matrix  MazeWorldTransforms = Matrix.Identity;
        public Matrix  OriginalWorldTransforms = Matrix.Identity;

        /// <summary>
        /// Clears the whole Dimension × Dimension × Dimension grid so no cell keeps a node that is
        /// not in the current list, then stores each non-null node at its own i, j, k. Each node's
        /// indices must lie in 0 to Dimension - 1 or the array access throws, and two nodes sharing
        /// the same indices leave only the later one in the cell.
        /// </summary>
        public BuildMaze(DefMaze pDefMaze)
        {
            buildCubes = new BuildCubes();
            buildPath = new BuildPath();

            for (int i = 0; i < pDefMaze.Dimension; i++)
            {
                for (int j = 0; j < pDefMaze.Dimension; j++)
                {
                    for (int k = 0; k < pDefMaze.Dimension; k++)
                    {
                        pDefMaze.Nodes[i, j, k] = null;
                    }
                }
            }

            // The grid must be complete before BuildWalls runs, because BuildWall finds neighbours
            // only through Nodes and never through ListNode.
            foreach (DefNode curNode in pDefMaze.ListNode)
            {
                if (curNode != null)
                {
                    pDefMaze.Nodes[curNode.i, curNode.j, curNode.k] = curNode;
                }
            }
        }

        /// <summary>
        /// Relies on the constructor having filled Nodes for this same definition. A null ListNode
        /// builds nothing.
        /// </summary>
        public void BuildWalls(DefMaze pDefMaze)
        {
            if (pDefMaze.ListNode != null)
            {
                foreach (DefNode curNode in pDefMaze.ListNode)
                {
                    if (curNode != null)
                    {
                        // Position comes from the cell size before the node is given to the cube
                        // builders, which receive the same SizeCell.
                        curNode.CalcPosition(pDefMaze.SizeCell);

                        // The three axis passes settle all six faces of this node, so its walls
                        // are final before the AddCube calls below. A node processed later can
                        // only write false again to a face that is already open, so the order of
                        // the list does not change the result.
                        BuildWall(Axis.pX, curNode, pDefMaze);
                        BuildWall(Axis.pY, curNode, pDefMaze);
                        BuildWall(Axis.pZ, curNode, pDefMaze);

                        buildCubes.AddCube(curNode, pDefMaze.SizeCell, Color.White);
                        buildPath.AddCube(curNode, pDefMaze.SizeCell, Color.Yellow);
                    }
                }
            }
        }

        /// <summary>
        /// Looks at the two grid neighbours of pNode along one axis; da is the face on the minus
        /// side and ds the face on the plus side. A present neighbour opens the shared face on both
        /// nodes, so the result does not depend on which of the two is handled first. A missing
        /// neighbour, whether past the grid edge or an empty cell inside it, closes the face.
        /// Example with Dimension 3, axis X and a node at i = 2: nodeBefore is Nodes[1, j, k], and
        /// nodeAfter stays null because 2 is not below 2, so Wall[pX] is closed as an outer border.
        /// </summary>
        private void BuildWall(Axis pAxe, DefNode pNode, DefMaze pDefMaze)
        {
            int idx = 0;
            
            // Calculate 3 indeces
            Axis da = Axis.pX;
            Axis ds = Axis.pX;
            DefNode nodeAfter = null;
            DefNode nodeBefore = null;
            
            // Affect values according to da direction
            switch (pAxe)
            {
                case Axis.pX:
                    idx = pNode.i;
                    da = Axis.mX;
                    ds = Axis.pX;
                    // The bounds checks keep the lookup inside the grid. At index 0 or Dimension -
                    // 1 the neighbour stays null and that side becomes a border; the Y and Z cases
                    // below repeat this on j and k.
                    if (idx > 0)
                    {
                        nodeBefore = pDefMaze.Nodes[idx - 1, pNode.j, pNode.k];
                    }
                    if (idx < pDefMaze.Dimension - 1)
                    {
                        nodeAfter = pDefMaze.Nodes[idx + 1, pNode.j, pNode.k];
                    }
                    break;
                case Axis.pY:
                    idx = pNode.j;
                    da = Axis.mY;
                    ds = Axis.pY;
                    if (idx > 0)
                    {
                        nodeBefore = pDefMaze.Nodes[pNode.i, idx - 1, pNode.k];
                    }
                    if (idx < pDefMaze.Dimension - 1)
                    {
                        nodeAfter = pDefMaze.Nodes[pNode.i, idx + 1, pNode.k];
                    }
                    break;
                case Axis.pZ:
                    idx = pNode.k;
                    da = Axis.mZ;
                    ds = Axis.pZ;
                    if (idx > 0)
                    {
                        nodeBefore = pDefMaze.Nodes[pNode.i, pNode.j, idx - 1];
                    }
                    if (idx < pDefMaze.Dimension - 1)
                    {
                        nodeAfter = pDefMaze.Nodes[pNode.i, pNode.j, idx + 1];
                    }
                    break;
            }
            
            // Calculate wall
            if (nodeBefore != null)
            {
                // The neighbour's plus face and this node's minus face are the same wall, so both
                // are opened together to keep the two cubes consistent.
                nodeBefore.Wall[(int)ds] = false;
                pNode.Wall[(int)da] = false;
            }
            else
            {
                // Exterior border
                pNode.Wall[(int)da] = true;
            }
            if (nodeAfter != null)
            {
                // Mirror of the case above: the next node's minus face and this node's plus face
                // are the same wall.
                nodeAfter.Wall[(int)da] = false;
                pNode.Wall[(int)ds] = false;
            }
            else
            {
                // Exterior border
                pNode.Wall[(int)ds] = true;
            }
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        public void LoadContent()
        {
        }

        /// <summary>
        /// Draw reads buildPath.vertexBuffer and buildCubes' vertexBuffer and countTriangles from
        /// the builders prepared here.
        /// </summary>
        public void Initialize()
        {
            buildCubes.InitializePrimitive();
            buildPath.InitializePrimitive();
        }

        /// <summary>
        /// With modeRadar set, only the path lines are drawn; otherwise the textured walls are
        /// drawn, one call per wall texture. Edit mode uses the caller's world matrix and the edit
        /// camera. Game mode uses MazeWorldTransforms with the follow camera's radar or normal
        /// matrices. Each branch configures the shared Global.m_gameEffect itself before drawing.
        /// </summary>
        public void Draw(Matrix world, bool modeRadar)
        {
            if (modeRadar == true)
            {
                // Mode debug, == radar
                if (Global.ModeEdit == true)
                {
                    // Nothing is drawn in edit mode until the path builder has a vertex array.
                    if (buildPath.vertexBuffer != null)
                    {
                        // Init effect
                        BasicEffect effect = Global.m_gameEffect;
                        effect.World = world;
                        effect.View = Global.camEdit.m_viewMatrix;
                        effect.Projection = Global.camEdit.m_projMatrix;
                        // Texture and lighting are off so each line shows its plain vertex colour.
                        effect.TextureEnabled = false;
                        effect.LightingEnabled = false;
                        effect.VertexColorEnabled = true;

                        // Draw the path lines
                        foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                        {
                            pass.Apply();

                            // A LineList takes two vertices per line, so the primitive count is
                            // half the array length; for example, 24 vertices give 12 lines.
                            Global.m_Device.DrawUserPrimitives(PrimitiveType.LineList, buildPath.vertexBuffer, 0, buildPath.vertexBuffer.Length / 2);
                        }
                    }
                }
                else
                {
                    // Init effect
                    BasicEffect effect = Global.m_gameEffect;
                    effect.World = MazeWorldTransforms;
                    effect.View = Global.camFollow.m_viewRadarMatrix;
                    effect.Projection = Global.camFollow.m_projRadarMatrix;
                    effect.TextureEnabled = false;
                    effect.LightingEnabled = false;
                    effect.VertexColorEnabled = true;

                    // Draw the path lines
                    foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                    {
                        pass.Apply();

                        Global.m_Device.DrawUserPrimitives(PrimitiveType.LineList, buildPath.vertexBuffer, 0, buildPath.vertexBuffer.Length / 2);
                    }
                }
            }
            else
            {
                // Parcours les textures des murs
                for (int i = 0; i < Global.wallTexture.Count; i++)
                {
                    // buildCubes keeps one vertex buffer and one triangle count per wall texture
                    // index, matching Global.wallTexture. A texture with no triangles is skipped,
                    // so no empty draw call is issued.
                    if (buildCubes.countTriangles[i] > 0)
                    {
                        if (Global.ModeEdit == true)
                        {
                            // Init effect
                            BasicEffect effect = Global.m_gameEffect;
                            effect.World = world;
                            effect.View = Global.camEdit.m_viewMatrix;
                            effect.Projection = Global.camEdit.m_projMatrix;

                            // Init device
                            GraphicsDevice device = effect.GraphicsDevice;
                            device.DepthStencilState = DepthStencilState.Default;
                            // Culling is off so wall faces are drawn from either side, whichever
                            // way their triangles wind.
                            RasterizerState rs = new RasterizerState();
                            rs.CullMode = CullMode.None;
                            rs.FillMode = FillMode.Solid;
                            device.RasterizerState = rs;

                            device.BlendState = BlendState.Opaque;

                            effect.EnableDefaultLighting();
                            effect.VertexColorEnabled = true;
                            effect.PreferPerPixelLighting = false;
                            effect.DirectionalLight0.Enabled = true;
                            effect.DirectionalLight0.DiffuseColor = Vector3.One;
                            effect.DirectionalLight0.Direction = Vector3.Normalize(new Vector3(0, 1, 0));
                            effect.DirectionalLight0.SpecularColor = Vector3.One;
                            effect.DiffuseColor = Color.White.ToVector3();   // Color for shading
                            effect.AmbientLightColor = Color.Gray.ToVector3();
                            effect.SpecularPower = 25;
                            effect.SpecularColor = Color.White.ToVector3();

                            // Init texture
                            effect.TextureEnabled = true;
                            effect.Texture = Global.wallTexture[i];

                            // The bound buffer is drawn from vertex 0 for countTriangles[i]
                            // triangles, which is three vertices each.
                            Global.m_Device.SetVertexBuffer(buildCubes.vertexBuffer[i]);

                            // Draw a triangle with wall color
                            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                            {
                                pass.Apply();

                                Global.m_Device.DrawPrimitives(PrimitiveType.TriangleList, 0, buildCubes.countTriangles[i]);
                            }

                            // Init device
                            rs = new RasterizerState();
                            // Sets the rasterizer back to counter-clockwise culling with solid
                            // fill, so later drawing does not inherit the no-cull state set above.
                            rs.CullMode = CullMode.CullCounterClockwiseFace;
                            rs.FillMode = FillMode.Solid;
                            device.RasterizerState = rs;
                        }
                        else
                        {
                            // Init effect
                            BasicEffect effect = Global.m_gameEffect;
                            effect.World = MazeWorldTransforms;
                            if (modeRadar == true)
                            {
                                effect.View = Global.camFollow.m_viewRadarMatrix;
                                effect.Projection = Global.camFollow.m_projRadarMatrix;
                            }
                            else
                            {
                                effect.View = Global.camFollow.m_viewMatrix;
                                effect.Projection = Global.camFollow.m_projMatrix;
                            }

                            // Init device
                            GraphicsDevice device = effect.GraphicsDevice;
                            // The default depth test lets nearer walls hide farther ones
                            // regardless of draw order.
                            device.DepthStencilState = DepthStencilState.Default;
                            RasterizerState rs = new RasterizerState();
                            rs.CullMode = CullMode.None;
                            if (modeRadar == true)
                            {
                                rs.FillMode = FillMode.WireFrame;
                            }
                            else
                            {
                                rs.FillMode = FillMode.Solid;
                            }
                            device.RasterizerState = rs;
                            // Unlike the opaque blending used in edit mode, alpha blending lets
                            // transparent texels of a wall texture show what lies behind.
                            device.BlendState = BlendState.AlphaBlend;

                            effect.EnableDefaultLighting();
                            effect.VertexColorEnabled = false;              // !!!!!!!! Si vrai, Vertex color priment sur texture pour float
                            effect.PreferPerPixelLighting = false;
                            effect.DirectionalLight0.Enabled = true;
                            // A dim directional light with low ambient keeps game walls darker
                            // than in edit mode, where the diffuse light is full white.
                            effect.DirectionalLight0.DiffuseColor = new Vector3(0.1f, 0.1f, 0.1f);
                            effect.DirectionalLight0.Direction = Vector3.Normalize(new Vector3(1, 1, 1));
                            effect.AmbientLightColor = new Vector3(0.2f, 0.2f, 0.2f);

                            // Init texture
                            effect.TextureEnabled = true;
                            effect.Texture = Global.wallTexture[i];

                            Global.m_Device.SetVertexBuffer(buildCubes.vertexBuffer[i]);

                            // Draw a triangle with wall color
                            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                            {
                                pass.Apply();

                                Global.m_Device.DrawPrimitives(PrimitiveType.TriangleList, 0, buildCubes.countTriangles[i]);
                            }

                            // Init device
                            rs = new RasterizerState();
                            // Same restore as in the edit branch, so both branches leave the
                            // device in the same rasterizer state.
                            rs.CullMode = CullMode.CullCounterClockwiseFace;
                            rs.FillMode = FillMode.Solid;
                            device.RasterizerState = rs;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Field order matches the declaration's byte offsets: 12 bytes of position at 0, a 4-byte
    /// packed colour at 12, 12 bytes of normal at 16 and 8 bytes of texture coordinate at 28, for
    /// 36 bytes per vertex. Changing field order or types requires the offsets to change too.
    /// </summary>
    public struct VertexTexture : IVertexType
    {
        public Vector3 Position;
        public Color Color;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
			new VertexElement(28, VertexElementFormat.Vector2,  VertexElementUsage.TextureCoordinate, 0)
        });

        /// <summary>
        /// Takes the normal before the colour, unlike the field order. It stores the normal scaled
        /// to unit length, so lighting gets a unit normal whatever length is passed.
        /// </summary>
        public VertexTexture(Vector3 position, Vector3 normal, Color color, Vector2 TexCoord)
        {
            this.Position = position;
            Vector3.Normalize(ref normal, out this.Normal);
            this.Color = color;
            this.TextureCoordinate = TexCoord;
        }

        /// <summary>
        /// The explicit interface member lets the graphics device get the layout from a
        /// VertexTexture array through IVertexType.
        /// </summary>
        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }
    }
}
