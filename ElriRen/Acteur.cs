/*
 * Holds an actor's start point, travel axis, speed, size, type and timing as public fields that
 * the XNA content serializer reads and writes. Delay and SearchDelay may be missing from content,
 * and Model and Tex are never serialized. The four-argument constructor sets speed to 1 and sets
 * Index, Delay and SearchDelay to zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ElriRen
{
    public class Acteur
    {
        public Vector3 Start;
        public Axis Direction;
        public float Vitesse;
        public int Index;  // index node ou l'acteur est
        public float Size;
        public int Type;
        [ContentSerializerAttribute(Optional = true)]
        public float Delay;
        [ContentSerializerAttribute(Optional = true)]
        public float SearchDelay;

        [ContentSerializerIgnoreAttribute]
        public string Model;
        [ContentSerializerIgnoreAttribute]
        public string Tex;

        public Acteur()
        { }

        public Acteur(Vector3 start, Axis axe, int type, float size)
        {
            Start = start;
            Direction = axe;
            Type = type;
            Vitesse = 1;
            Size = size;
            Index = 0;
            Delay = 0;
            SearchDelay = 0;
        }
        public override string ToString()
        {
            // Start coordinates are rounded to whole numbers by Convert.ToInt32, with halves going
            // to the even value, so 2.5 becomes 2. Speed and delays show one decimal.
            return string.Format("{0}{1} {2} {3}/{4}/{5} Speed:{6,2:F1} Delay:{7,2:F1} Search:{8,2:F1}", "Type:", Type.ToString(), this.Direction.ToString(), Convert.ToInt32(Start.X), Convert.ToInt32(Start.Y), Convert.ToInt32(Start.Z), this.Vitesse, Delay, SearchDelay);
        }
    }
}
