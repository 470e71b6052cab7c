/*
 * Keeps a running average of percentages as an entry count and a sum, which Valeur divides and
 * Reset clears. The timing members Debut, Delta, Fin, Get, Diff and DebugDiff have empty bodies or
 * return 0, so the class does no timing of its own.
 */
namespace ElriRen 
{       
        public class ClsHighCounter
        {
            private long m_debut;   // valeur du compteur au moment du départ
              
            private int m_nbr;   // nombre d'occurrences comptabilisées
            private double m_cumul;   // somme des pourcentages d'occurrences
        #region constructor
            //-----------------------------------------------------------------------------
            public ClsHighCounter ()
            {
                // Going through Reset leaves the count and sum at zero, so Valeur reads 0 until
                // entries are added.
                Reset ();
            }

            //-----------------------------------------------------------------------------
            public void Reset () 
            {
                // Debut does nothing in the editor, so a reset only clears the totals.
                Debut ();
                // Clearing the count sends Valeur down its zero branch.
                m_nbr = 0;
                m_cumul = 0;
            }
        #endregion
            //-----------------------------------------------------------------------------
            public void Debut ()
            {
            }

            //-----------------------------------------------------------------------------
            public double Delta () 
            {
                  // Returns 0 without reading m_debut or any clock.
                  return 0;
            }  // Delta

            //-----------------------------------------------------------------------------
            // retourne le % cumulé depuis l'appel de Reset
            public double Valeur  
            {
                // The check on m_nbr <= 0 avoids a division by zero, which for doubles would give
                // NaN. For example, a sum of 150 over 3 entries yields 50.
                get  { if (m_nbr <= 0)  return 0;  else  return m_cumul / m_nbr; }
            }

            //-----------------------------------------------------------------------------
            public void Fin () 
            {
            }  // Fin

            //-----------------------------------------------------------------------------
            public static long Get ()
            { 
                // Returns 0 instead of a counter reading, so a later Diff has nothing to compare.
                return 0;
            }
            //-----------------------------------------------------------------------------
            public static double Diff (long p_ctr)
            {
                // Ignores p_ctr and returns 0.
                return 0;
            }
            //-----------------------------------------------------------------------------
            public static void DebugDiff (string info, long p_ctr )
            {
                
            }
            //-----------------------------------------------------------------------------
        } // ClsHighCounter
 
}      // ElriRen
