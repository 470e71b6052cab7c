/*
 * Deserializes a maze definition from an XML file, then indexes each non-null listed node into a
 * cube array by its i, j, k after computing its position from the cell size.
 */
using System.Xml;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Intermediate;

namespace ElriRen
{
    public static class ReadXmlMaze
    {
        public static DefMaze Read(string filename)
        {
            DefMaze defMaze = null;
            
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            using (XmlReader xmlReader = XmlReader.Create(filename, xmlReaderSettings))
            {
                defMaze = IntermediateSerializer.Deserialize<DefMaze>(xmlReader, null);
                // Indices must lie in 0 to Dimension-1 or the store throws; duplicate coordinates
                // keep the later node.
                defMaze.Nodes = new DefNode[defMaze.Dimension, defMaze.Dimension, defMaze.Dimension];
                foreach (DefNode node in defMaze.ListNode)
                {
                    // Null entries are skipped.
                    if (node != null)
                    {
                        node.CalcPosition(defMaze.SizeCell);
                        defMaze.Nodes[node.i, node.j, node.k] = node;
                    }
                }


            }

            return defMaze;
            
        }

    }
}
