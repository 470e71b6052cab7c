/*
 * Builds and draws coloured line geometry with the XNA BasicEffect. CoordCross fills a fixed
 * vertex array once, from its constructor: three axes plus arrowhead ticks along each one. Its
 * Draw sends the filled part as line pairs. DrawListSegment keeps a public list of vertex pairs
 * that callers clear and refill, and copies it to an array on each draw.
 * VertexPositionNormalColored is a custom vertex layout with position, colour and normal.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ElriRen
{
     /// <summary>
     /// Three-axis marker whose vertices are fixed at construction, so a different axis length
     /// needs a new instance.
     /// </summary>
     public class CoordCross
    {
        private const int nbrfleche=15; // 15, nivaux de fleches sur chaque axe
        private const float fleche=0.4f; // la longueur des fleches
        private const float distfleche = 0.2f; // 0.2, l'ecart des féleches du milieu de l'axe

        /// <summary>
        /// Written in consecutive pairs, each pair one line segment, with nbrvertice counting the
        /// slots filled so far.
        /// </summary>
        VertexPositionColor[] vertices;
        int nbrvertice;

        GraphicsDevice device;
        BasicEffect basicEffect;

         /// <summary>
         /// On passe l'espace graphique en parametre et la longueur des axes
         /// </summary>
         /// <param name="device"></param>
         /// <param name="lenght"></param>
        public CoordCross(GraphicsDevice device, float lenght)
        {
            this.device = device;
            basicEffect = new BasicEffect(device);
            InitVertices(lenght);
        }

        void InitVertices(float lenght)
        {
            // The loop runs 29 times (30 values of i, minus i == 14) at 24 vertices each, which
            // with the 6 axis vertices fills 702 of the 714 slots.
            vertices = new VertexPositionColor[714];

            // ligne de départ
            vertices[nbrvertice++] = new VertexPositionColor(new Vector3(-lenght, 0f, 0f), Color.Red);
            // Each axis runs from -lenght to +lenght, in red for X, green for Y and blue for Z.
            vertices[nbrvertice++] = new VertexPositionColor(new Vector3( lenght, 0f, 0f), Color.Red);
            vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0f, -lenght, 0f), Color.Green);
            vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0f,  lenght, 0f), Color.Green);
            vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0f, 0f, -lenght), Color.Blue);
            vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0f, 0f,  lenght), Color.Blue);

            // les féléches       
            for (int i = 0; i < 2 * nbrfleche; i++)
            { // on fait -15 a +15 14 étant à l'origine
                float pos;
                if (i != 14)
                { // on éconte l'origine sinon on a un pique
                    // Ticks are spaced lenght/15 apart. With lenght = 15, pos = i - 14, so ticks
                    // run from -14 to +15; i == 14 would give 0 and is skipped.
                    pos = (i + 1) * (lenght / nbrfleche) - lenght;
 
                    // sur X
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(pos, 0, 0), Color.Red);
                    // Each tick is four segments from the axis point, going back 0.4 along the
                    // axis and out 0.2 on either side in the two other directions, so the
                    // arrowhead points toward positive values. These sizes are in world units and
                    // do not scale with lenght.
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(pos - fleche, distfleche, 0f), Color.Red);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(pos, 0, 0), Color.Red);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(pos - fleche, -distfleche, 0f), Color.Red);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(pos, 0, 0), Color.Red);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(pos - fleche, 0f, distfleche), Color.Red);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(pos, 0, 0), Color.Red);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(pos - fleche, 0f, -distfleche), Color.Red);

                    // sur Y
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, pos, 0), Color.Green);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(distfleche, pos - fleche, 0f), Color.Green);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, pos, 0), Color.Green);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(-distfleche, pos - fleche, 0f), Color.Green);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, pos, 0), Color.Green);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, pos - fleche, distfleche), Color.Green);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, pos, 0), Color.Green);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, pos - fleche, -distfleche), Color.Green);

                    // sur Z
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, 0, pos), Color.Blue);
                    // On Z the perpendicular offsets start with -Y and +Y, while X and Y start
                    // with their first perpendicular at +distfleche. The result is still the same
                    // four-sided arrowhead.
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, -distfleche, pos - fleche), Color.Blue);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, 0, pos), Color.Blue);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, distfleche, pos - fleche), Color.Blue);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, 0, pos), Color.Blue);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(-distfleche, 0, pos - fleche), Color.Blue);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(0, 0, pos), Color.Blue);
                    vertices[nbrvertice++] = new VertexPositionColor(new Vector3(distfleche, 0, pos - fleche), Color.Blue);

                }
            }
        }

        public void Draw(Matrix viewMatrix, Matrix projectionMatrix, Matrix world)
        {
            // The matrices are set on every call, so the same instance can be drawn under changing
            // transforms.
            basicEffect.World = world;
            basicEffect.View = viewMatrix;
            basicEffect.Projection = projectionMatrix;
            basicEffect.VertexColorEnabled = true;
            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // The primitive count is nbrvertice / 2 rather than the array length, so only the
                // 351 filled segments are drawn.
                device.DrawUserPrimitives(
                    PrimitiveType.LineList,
                    vertices,
                    0,
                    nbrvertice / 2);
            }
        }
    }

    /// <summary>
    /// Accumulates arbitrary segments between calls to InitVertices and draws them all at once.
    /// </summary>
    public class DrawListSegment
    {
        private BasicEffect basicEffect;
        GraphicsDevice device;

        /// <summary>
        /// Public, so callers may add vertices directly, but Draw reads them as consecutive
        /// start/end pairs.
        /// </summary>
        public List<VertexPositionColor> m_ListVertices = new List<VertexPositionColor>();

        public DrawListSegment( GraphicsDevice device)
        {
            this.device = device;
            basicEffect = new BasicEffect(device);
        }

        /// <summary>
        /// Supprime la liste des segments
        /// </summary>
        public void InitVertices()
        {
            m_ListVertices.Clear();
        }

        /// <summary>
        /// Ajoute un segment a la liste
        /// </summary>
        /// <param name="dep">point de départ</param>
        /// <param name="arr">point d'arrivée</param>
        /// <param name="col">Couleur du segment</param>
        public void AddSegment(Vector3 dep, Vector3 arr, Color col)
        {
            // Both ends share one colour, so the segment is drawn in a flat colour.
            m_ListVertices.Add(new VertexPositionColor(dep, col));
            m_ListVertices.Add(new VertexPositionColor(arr, col));
        }

        /// <summary>
        /// Ajoute un segment a la liste
        /// </summary>
        /// <param name="dep">point de départ</param>
        /// <param name="arr">point d'arrivée</param>
        /// <param name="cold">Couleur du point de départ</param>
        /// <param name="colf">Couleur du point d'arrivée</param>
        public void AddSegment(Vector3 dep, Vector3 arr, Color cold, Color colf)
        {
            // Different end colours are blended along the segment by the vertex colouring.
            m_ListVertices.Add(new VertexPositionColor(dep, cold));
            m_ListVertices.Add(new VertexPositionColor(arr, colf));
        }

        /// <summary>
        /// dessine la liste des segments
        /// </summary>
        public void Draw(Matrix viewMatrix, Matrix projectionMatrix, Matrix world)
        {
            // When the list is empty, nothing is drawn.
            if (m_ListVertices.Count > 0)
            {
                // Copied on every draw because DrawUserPrimitives takes an array.
                VertexPositionColor[] vertices = m_ListVertices.ToArray();
                basicEffect.World = world;
                basicEffect.View = viewMatrix;
                basicEffect.Projection = projectionMatrix;
                // EnableDefaultLighting turns lighting on, so LightingEnabled must be set to false
                // after it. Otherwise the vertex colours would be lit instead of shown as they
                // are.
                basicEffect.EnableDefaultLighting();
                basicEffect.VertexColorEnabled = true;
                basicEffect.LightingEnabled = false;
                foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();

                    // Drawn through Global.m_Device rather than the device passed to the
                    // constructor. Integer division means a trailing unpaired vertex is not drawn.
                    Global.m_Device.DrawUserPrimitives(PrimitiveType.LineList, vertices, 0, m_ListVertices.Count / 2);
                }
            }
        }


    }

    /// <summary>
    /// The VertexDeclaration byte offsets depend on the field order Position, Color, Normal.
    /// Reordering the fields or changing their types requires updating those offsets.
    /// </summary>
    public struct VertexPositionNormalColored : IVertexType
    {
        // A constructor for self-made vertices
        public VertexPositionNormalColored(Vector3 position, Vector3 normal, Color color)
        {
            // The constructor parameter order (position, normal, color) differs from the field
            // order. Only the field order matters to the layout.
            Position = position; // a Vector3 describing the point
            Normal = normal;
            Color = color;
        }
        /// <summary>
        /// Position takes 12 bytes at offset 0, Color 4 bytes at offset 12, and Normal 12 bytes at
        /// offset 16, giving a 28-byte vertex.
        /// </summary>
        public Vector3 Position;
        public Color Color;
        public Vector3 Normal;
        
        // Define the vertex structure
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0)
        );

        // Define how to access the vertex data
        VertexDeclaration IVertexType.VertexDeclaration
        {
            // Every vertex returns the same static declaration, which the graphics device reads to
            // interpret the buffer.
            get { return VertexDeclaration; }
        }

    }

}
