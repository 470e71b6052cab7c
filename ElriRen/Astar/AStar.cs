/*
 * Finds a route through a 3D maze grid from a start cell to an end cell, and can mark that route
 * with marker models. AStar seeds its open list with an ANode for the start cell. Each search pass
 * removes the head of the open list and stops if that node is the end cell; otherwise it moves the
 * node to the closed list and adds the neighbours that ANode.GetPossibleNode builds through open
 * walls. Each ANode links to the ANode that produced it, so the route is read back by following
 * parents. When the end is never reached, the route to the last expanded cell is kept instead.
 */
using System;
using System.Collections.Generic;
using ElriRen;

namespace Astar
{
    /// <summary>
    /// Wraps one maze cell for the search, with a link to the node it was reached from and its
    /// rounded straight-line distance to the end. That distance is computed once at creation and
    /// returned both as F and as the hash code.
    /// </summary>
    public class ANode : INode
    {
        //Parent node
        public ANode m_Parent;
        //Owning search
        public AStar m_AStar;
        //Cost jusqu'ici
        public int m_Cost;
        public int GetHash = 0;
        //Distance restante
        public int DistanceFinal = 0;
        //HashCode
        public override int GetHashCode()
        {
            // Equal distances give equal hash codes, so distinct cells lying the same distance
            // from the end share a hash.
            return F;
        }

        public int F
        {
            get { return DistanceFinal; }
        }

        //Current node
        public Node m_CurrentNode = Node.InvalidPoint;

        public Node GetCurrentNode
        {
            get { return m_CurrentNode; }
        }

        public ANode(AStar pAStar, ANode parent, Node currentPoint)
        {
            m_AStar = pAStar;
            m_CurrentNode = currentPoint;
            // Needs m_AStar and its m_EndNode already set, since DistanceToFinal reads them;
            // m_Parent is not read there, so it can be assigned afterwards.
            DistanceFinal = DistanceToFinal();
            m_Parent = parent;

        }

        public int DistanceToFinal()
        {
            if (m_CurrentNode != null)
            {
                // Euclidean distance over i, j and k, rounded to the nearest integer by
                // Convert.ToInt32 (ties go to even). A cell at (0,0,0) with the end at (1,2,2)
                // gives sqrt(9) = 3, and an offset of (1,1,0) gives sqrt(2) ≈ 1.41, which becomes
                // 1.
                return Convert.ToInt32(Math.Sqrt(Math.Pow(m_CurrentNode.i - m_AStar.m_EndNode.i, 2) + Math.Pow(m_CurrentNode.j - m_AStar.m_EndNode.j, 2) + Math.Pow(m_CurrentNode.k - m_AStar.m_EndNode.k, 2)));
            }

            // A null cell gets the fixed value 9999 in place of a real distance.
            return 9999;
        }

        /// <summary>
        /// Returns one new ANode per open side of this cell, each with this node as its parent, so
        /// every call creates fresh objects even for cells that were seen before.
        /// </summary>
        public List<ANode> GetPossibleNode()
        {
            List<ANode> lstNodes = new List<ANode>();


            // Index i picks a side: 0, 1 and 2 step +i, +j and +k, and 3, 4 and 5 step -i, -j and
            // -k, in the order the Wall array is read here. Every bound is checked against the
            // single maze.Dimension, so all three axes share one size. A side at the grid edge
            // yields no neighbour even when its wall flag is clear.
            for (int i = 0; i < 6; i++)
            {
                if (!m_CurrentNode.Wall[i])
                {
                    Node newNode = null;

                    #region +i
                    if (i == 0 && m_CurrentNode.i < (m_AStar.maze.Dimension - 1))
                    {
                        newNode = m_AStar.maze.Nodes[m_CurrentNode.i + 1, m_CurrentNode.j, m_CurrentNode.k];
                    }
                    #endregion

                    #region +j
                    if (i == 1 && m_CurrentNode.j < (m_AStar.maze.Dimension - 1))
                    {
                        newNode = m_AStar.maze.Nodes[m_CurrentNode.i, m_CurrentNode.j + 1, m_CurrentNode.k];
                    }
                    #endregion

                    #region +k
                    if (i == 2 && m_CurrentNode.k < (m_AStar.maze.Dimension - 1))
                    {
                        newNode = m_AStar.maze.Nodes[m_CurrentNode.i, m_CurrentNode.j, m_CurrentNode.k + 1];
                    }
                    #endregion

                    #region -i
                    if (i == 3 && m_CurrentNode.i > 0)
                    {
                        newNode = m_AStar.maze.Nodes[m_CurrentNode.i - 1, m_CurrentNode.j, m_CurrentNode.k];
                    }
                    #endregion

                    #region -j
                    if (i == 4 && m_CurrentNode.j > 0)
                    {
                        newNode = m_AStar.maze.Nodes[m_CurrentNode.i, m_CurrentNode.j - 1, m_CurrentNode.k];
                    }
                    #endregion

                    #region -k
                    if (i == 5 && m_CurrentNode.k > 0)
                    {
                        newNode = m_AStar.maze.Nodes[m_CurrentNode.i, m_CurrentNode.j, m_CurrentNode.k - 1];
                    }//endif
                    #endregion

                    //Add the Node to the list
                    if (newNode != null)
                    {
                        lstNodes.Add(new ANode(m_AStar, this, newNode));
                    }
                }
            }
            return lstNodes;
        }
    }//endclass

    /// <summary>
    /// Holds the search state for one start and end pair: the open and closed lists, the resulting
    /// path in m_ListNodes, and m_Finish, which is false only from construction until a search pass
    /// ends.
    /// </summary>
    public class AStar
    {
        //Il va nous falloir 2 listes...//Open et Close.
        public SortedNodeList<ANode> m_OpenList = new SortedNodeList<ANode>();
        public SortedNodeList<ANode> m_CloseList = new SortedNodeList<ANode>();

        //Variable pour contenir la fin.
        public Node m_EndNode = Node.InvalidPoint;
        public Node m_StartNode = Node.InvalidPoint;
        public ANode m_StartANode;
        public List<Node> m_ListNodes;
        public List<Node> m_ResultPath;

        public bool m_Finish = true;

        public Maze maze = null;
        public Microsoft.Xna.Framework.Game game = null;

        public AStar(Maze maze, Node pStart, Node pEnd)
        {
            this.maze = maze;
            m_EndNode = pEnd;
            m_StartNode = pStart;
            // m_EndNode must be assigned before the start ANode is built, because the ANode
            // constructor computes its distance to that end.
            m_StartANode = new ANode(this, null, pStart);
            m_Finish = false;
            m_OpenList.Add(m_StartANode);
        }

        public void CalculateBestPath()
        {
            //  Répéter ces étapes tant que la liste ouverte n'est pas vide et qu'on n'a pas trouvé l'arrivée
            //    pour le noeud n le plus proche de l'arrivée:
            //    Retirer n de la liste ouverte et l'ajouter à la liste fermée
            //    Si c'est l'arrivée alors rechercher les parents, construire un chemin et ne pas chercher plus loin
            //    Pour chacun des noeuds adjacents m accessibles:
            //        si m est déjà dans la liste ouverte ou fermée
            //            ne rien faire
            //        sinon
            //            l'ajouter à la liste ouverte
            //    si la liste ouverte est vide et qu'on n'a pas trouvé l'arrivée, alors on garde le chemin vers le dernier noeud traité

            ANode lastAnode = null;

            // Each pass takes the head of the open list. The loop ends when the end cell is taken
            // or when nothing is left to expand.
            while (m_OpenList.Count > 0)
            {
                ANode Evaluatenode = m_OpenList.RemoveFirst();

                // Compared with == against the Node given to the constructor, so a match depends
                // on how Node defines equality.
                if (Evaluatenode.GetCurrentNode == m_EndNode)
                {
                    m_ListNodes = GetSolution(Evaluatenode);
                    m_Finish = true;
                    return;
                }
                else
                {
                    lastAnode = Evaluatenode;
                    // The expanded node goes into the closed list before its neighbours are
                    // offered, so AddToOpen can reject a neighbour that matches it.
                    m_CloseList.AddDichotomic(lastAnode);
                    this.AddToOpen(Evaluatenode.GetPossibleNode());
                }
            }

            // The open list ran dry without reaching the end, so the path to the last expanded
            // cell is kept. A non-empty closed list means at least one node was expanded, so
            // lastAnode has been set.
            if (m_CloseList.Count > 0)
            {
                m_ListNodes = GetSolution(lastAnode);
            }
            else
            {
                m_ListNodes = null;
            }

            m_Finish = true;
        }

        /// <summary>
        /// Runs the same search as CalculateBestPath, adding timing and markers. Each taken cell
        /// loses its goodie. On success, blue markers go on the path, a green one on the start and
        /// a red one on the end, all built with the game field, which stays null unless a caller
        /// assigns it.
        /// </summary>
        public void CalculateBestPathDebug()
        {
            ANode lastAnode = null;
            // Ticks from the high-resolution counter; the difference is reported through DebugDiff
            // only when the end is reached.
            long beginBestPath =  ElriRen.ClsHighCounter.Get();
            while (m_OpenList.Count > 0)
            {
                ANode Evaluatenode = m_OpenList.RemoveFirst();
                Evaluatenode.m_CurrentNode.Good = typeGoodies.None;
                Evaluatenode.m_CurrentNode.modelGoodies = null;
                if (Evaluatenode.GetCurrentNode == m_EndNode)
                {
                    m_ListNodes = GetSolution(Evaluatenode);
                    ClsHighCounter.DebugDiff("CalculateBestPathDebug", beginBestPath);
                    // m_ListNodes leaves out the start cell, which gets its own larger green
                    // marker below.
                    foreach (Node n in m_ListNodes)
                    {
                        n.modelGoodies = new Goodies(game, 0.2f, "Pacman", "MarbleRed", n.Position, 2.75f, Microsoft.Xna.Framework.Color.Blue);
                        n.modelGoodies.Initialize();
                        n.modelGoodies.Update(new Microsoft.Xna.Framework.GameTime());
                    }
                    m_StartNode.modelGoodies = new Goodies(game, 0.2f, "Pacman", "MarbleRed", m_StartNode.Position, 3.75f, Microsoft.Xna.Framework.Color.Green);
                    m_StartNode.modelGoodies.Initialize();
                    m_StartNode.modelGoodies.Update(new Microsoft.Xna.Framework.GameTime());

                    m_EndNode.modelGoodies = new Goodies(game, 0.2f, "Pacman", "MarbleRed", m_EndNode.Position, 3.75f, Microsoft.Xna.Framework.Color.Red);
                    m_EndNode.modelGoodies.Initialize();
                    m_EndNode.modelGoodies.Update(new Microsoft.Xna.Framework.GameTime());

                    m_Finish = true;
                    return;
                }
                else
                {
                    lastAnode = Evaluatenode;
                    m_CloseList.AddDichotomic(lastAnode);
                    AddToOpen(Evaluatenode.GetPossibleNode());
                }
            }

            if (m_CloseList.Count > 0)
            {
                m_ListNodes = GetSolution(lastAnode);
            }
            else
            {
                m_ListNodes = null;
            }

            m_Finish = true;
        }

        /// <summary>
        /// Among the start cell's open neighbours, returns the one farthest from the end by
        /// DistanceFinal. Because the test is a strict &gt;, the first of several equal distances
        /// wins. If there are no neighbours, or all of them have distance 0, the result is null.
        /// </summary>
        public Node CalculateWorstNode()
        {
            ANode worstNode = null;
            float worstDistance = 0;

            List<ANode> possibleNodes = m_StartANode.GetPossibleNode();
            foreach (var node in possibleNodes)
            {
                if (node.DistanceFinal > worstDistance)
                {
                    worstNode = node;
                    worstDistance = node.DistanceFinal;
                }
            }
            return (null != worstNode) ? worstNode.GetCurrentNode : null;
        }

        #region Private method
        /// <summary>
        /// Permet d'ajouter des noeuds si les noeuds
        /// ne sont pas présent dans la liste Open ou Close.
        /// </summary>
        /// <param name="nodes"></param>
        private void AddToOpen(IEnumerable<ANode> nodes)
        {
            //Ajout des noeuds si il n'existe pas déjà.
            foreach (ANode noeud in nodes)
            {
                // Both lists are checked with ContainsDichotomic, so whether a freshly built ANode
                // counts as already present depends on how SortedNodeList compares its entries.
                if (!m_OpenList.ContainsDichotomic(noeud) && !m_CloseList.ContainsDichotomic(noeud))
                {
                    m_OpenList.AddDichotomic(noeud);
                }
            }
        }

        /// <summary>
        /// Méthode GetSolution permettant de rechercher le meilleur chemin dans la liste
        /// des nodes.
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns>Node contenant le node.</returns>
        private static List<Node> GetSolution(ANode pNode)
        {
            List<Node> lstNodes = new List<Node>();
            // Walks parents back from pNode. The start node, whose parent is null, is never added,
            // so the list runs from pNode's cell back to the start's neighbour. For a route S to A
            // to B it returns [B, A], and if pNode is the start itself the list is empty.
            while (pNode.m_Parent != null)
            {
                lstNodes.Add(pNode.GetCurrentNode);
                pNode = pNode.m_Parent;
            }

            return lstNodes;
        }
        #endregion
    }
}
