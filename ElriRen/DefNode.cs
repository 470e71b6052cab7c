namespace ElriRen
{
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework;
    /// <summary>
    /// Une cellule du labyrinthe unaire, fille de la grille unaire
    /// </summary>
    public class DefNode
    {
        /// <summary>
        /// Grid indices of the cell; Position is derived from them times the cell size.
        /// </summary>
        public int i;
        public int j;
        public int k;
        
        public typeGoodies Good;

        [ContentSerializerAttribute(Optional=true)]
        public Shortcut shortcut;
        [ContentSerializerAttribute(Optional = true)]
        public float Ratio = 0.4f;
        [ContentSerializerAttribute(Optional = true)]
        public int IndexTexture;
 
        /// <summary>
        /// tableau des murs sur les 6 axes de la cellule
        /// </summary>
        public bool[] Wall;
        public typeFace[] Face;
        /// <summary>
        /// Position en coordonnées 3D
        /// </summary>
        [ContentSerializerIgnore]
        public Vector3 Position;

        public DefNode()
        { }
        /// <summary>
        /// Constructeur, position crée à partir de la valeur de la cellule et dela taille demandée
        /// </summary>
        public DefNode(int pi, int pj, int pk, float psize, typeGoodies type)
        {
            i = pi;
            j = pj;
            k = pk;
            CalcPosition(psize);
            // A new cell starts closed on all six sides.
            Wall = new[] { true, true, true, true, true, true };
            Ratio = 0.4f;
            // Face is filled explicitly because a default typeFace array would hold Full, whose
            // value is 0.
            Face = new typeFace[6] { typeFace.None, typeFace.None, typeFace.None, typeFace.None, typeFace.None, typeFace.None };
            Good = type;
        }
        /// <summary>
        /// Position is not serialized, so it has to be recomputed after loading; e.g. (2,0,3) with
        /// size 1.5 gives (3,0,4.5).
        /// </summary>
        public void CalcPosition(float psize)
        {
            Position = new Vector3(i * psize, j * psize, k * psize);
        }
        /// <summary>
        /// Test si la position correspond à une cellule externe
        /// </summary>
        public bool IsExternNode(int dimension)
        {
            // A cell is external when any index sits on the first or last layer; with dimension 5
            // that is index 0 or 4.
            if (i == 0 || i == dimension - 1 ||
                j == 0 || j == dimension - 1 ||
                k == 0 || k == dimension - 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Test l'égalité en fonction des valeurs i, j, k
        /// </summary>
        public static bool operator ==(DefNode a, DefNode b)
        {
            // If both are null, or both are same instance, return true.
            if (object.ReferenceEquals(a, b))
            {
                // Same reference, including two nulls, is equal; otherwise only i, j, k are
                // compared, so cells with different walls or goodies still match.
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Comparaison sur i, j, k
            return a.i == b.i && a.j == b.j && a.k == b.k;
        }
        public static bool operator !=(DefNode a, DefNode b)
        {
            return !(a==b);
        }

        public static DefNode InvalidPoint
        {
            // InvalidPoint is null, and == handles null operands, so comparing against it is
            // allowed.
            get { return (null); }
        }
    }

}
