using System;
using System.Windows.Forms;

namespace ElriRen
  {
  static class Program
    {
    /// <summary>
    /// Point d'entrée principal de l'application.
    /// </summary>
    [STAThread]
    static void Main()
      {
      // Both settings must precede the first form; MazeEdit then runs the message loop.
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MazeEdit());
      }
    }
  }
