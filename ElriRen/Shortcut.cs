/*
 * Links a cell, by Index and an Axis direction, to a named destination given in Goto. Name and
 * Goto may be missing from content. ToString renders it as "Name Direction --> Goto".
 */
namespace ElriRen
{
    using Microsoft.Xna.Framework.Content;

    public class Shortcut
    {
        public int Index;
        [ContentSerializerAttribute(Optional = true)]
        public string Name;
        [ContentSerializerAttribute(Optional = true)]
        public string Goto;
        public Axis Direction;
        public Shortcut()
        { }
        public Shortcut(int index, Axis axe, string name, string go)
        {
            Index = index;
            Direction = axe;
            Name = name;
            Goto = go;
        }
        public override string ToString()
        {
            return string.Format("{0} {1} --> {2}", Name, Direction, Goto);
        }
    }
}
