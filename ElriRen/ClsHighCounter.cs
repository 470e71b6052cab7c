/*
 * Measures elapsed time in milliseconds from Stopwatch ticks, both per instance and through static
 * helpers. An instance stores a start tick with Debut. Each Fin adds the time since that start to
 * a running sum and increments a count, so Valeur returns the mean. Fin does not restart the
 * clock, so Debut must be called before each measurement. Get returns a raw tick that can later be
 * passed to Diff.
 */
using System;
using System.Runtime.InteropServices;

namespace ElriRen {
    public class ClsHighCounter {
        private long m_debut;
        private int m_nbr;
        private double m_cumul;

        /// <summary>
        /// Both wrappers always return 1, so every later ok != 0 check passes.
        /// </summary>
        private static short QueryPerformanceCounter(ref long x) { x = System.Diagnostics.Stopwatch.GetTimestamp(); return 1; }
        private static short QueryPerformanceFrequency(ref long x) { x = System.Diagnostics.Stopwatch.Frequency; return 1; }

        public ClsHighCounter() {
            Reset();
        }
        public void Reset() {
            Debut();
            m_nbr = 0;
            m_cumul = 0.0;
        }
        public void Debut() {
            short ok;
            ok = QueryPerformanceCounter(ref m_debut);
        }
        public double Delta() {
            long fin = 0;
            long freq = 0;
            short ok;
            double retour;
            ok = QueryPerformanceCounter(ref fin);
            if (ok != 0) {
                ok = QueryPerformanceFrequency(ref freq);
                if (freq != 0) {
                    // Dividing ticks by frequency gives seconds, and multiplying by 1000 gives
                    // milliseconds. For example, 5000 ticks at 10,000,000 per second gives 0.5 ms.
                    retour = ((double)(fin - m_debut)) / freq * 1000.0;
                    return retour;
                }
            }
            return 0.0;
        }

        public double Valeur {
            get {
                // With no completed Fin, this returns 0 rather than dividing by zero.
                if (m_nbr <= 0) return 0.0;
                return (m_cumul / m_nbr);
            }
        }

        public void Fin() {
            try {
                m_cumul += Delta();
                m_nbr++;
            } catch (Exception) {
                m_cumul = 0.0;
                m_nbr = 0;
            }

        }
        public static long Get() {
            long fin = 0;
            short ok;
            ok = QueryPerformanceCounter(ref fin);
            if (ok != 0) return fin;
            return 0;
        }
        public static double Diff(long p_ctr) {
            long fin = 0;
            long freq = 0;
            short ok;
            ok = QueryPerformanceCounter(ref fin);
            if (ok != 0) {
                ok = QueryPerformanceFrequency(ref freq);
                return ((double)(fin - p_ctr)) / freq * 1000;
            }
            return 0.0;
        }
        public static void DebugDiff(string info, long p_ctr) {
            long fin = 0;
            long freq = 0;
            short ok;
            ok = QueryPerformanceCounter(ref fin);
            double diff;
            if (ok != 0) {
                ok = QueryPerformanceFrequency(ref freq);
                diff = ((double)(fin - p_ctr)) / freq * 1000;
            }
        }
    }
}
