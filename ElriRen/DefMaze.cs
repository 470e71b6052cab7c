/*
 * Describes one maze level for content loading: its grid dimension, cell size, a current cell,
 * optional title and track names, flags, the cell list and the actors. The three-dimensional Nodes
 * array is excluded from serialization, so only ListNode carries the cells in content.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;


namespace ElriRen
{
	/// <summary>
	/// Définition de la structure unaire 
	/// </summary>
    public class DefMaze
    {
        public string Name = "";

        [ContentSerializerIgnore]
		public DefNode[,,] Nodes;
        public int Dimension;

		/// <summary>
		/// Cell edge length in world units. DefNode.CalcPosition multiplies grid indices by such a
		/// size, so cell (2,0,3) with size 2 sits at (4,0,6).
		/// </summary>
		public float SizeCell=1;
        [ContentSerializerAttribute(Optional = true)]
        public int CurrentI;
        [ContentSerializerAttribute(Optional = true)]
        public int CurrentJ;
        [ContentSerializerAttribute(Optional = true)]
        public int CurrentK;
        [ContentSerializerAttribute(Optional = true)]
        public string Title;
        [ContentSerializerAttribute(Optional = true)]
        public string skyBoxName;
        [ContentSerializerAttribute(Optional = true)]
        public string mp3TrackName;

        [ContentSerializerAttribute(Optional = true)]
        public bool setActorToStart;
        [ContentSerializerAttribute(Optional = true)]
        public bool restaureGoodies; 

		public List<DefNode> ListNode = new List<DefNode>();
        public List<Acteur> Acteurs;
	}
}
