/*
 * Holds the state the game shares as static members: level limits and delay constants, the fixed
 * screen layout split into game, info, radar and joystick viewports, the graphics device and
 * effects, wall textures, cameras and the edit/game switch, and debug slots. The options block
 * persists player settings and two per-level unlock tables. SaveOption writes them as one
 * semicolon-separated line in isolated storage, and LoadOption reads the same fields back by
 * position, so the two must change together. The level tables are indexed [series, level] from
 * zero, while CurrentSeries and CurrentLevel start at 1.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using System.IO.IsolatedStorage;
using System.IO;


namespace ElriRen
{
    /// <summary>
    /// Class global contient des variables globales pour le projet
    /// </summary>
    public static class Global
    {
        #region Game constantes
        /// <summary>
        /// These two sizes define every level table below, 5 series by 5 levels for 25 cells, and
        /// also the length of each unlock string in the options file.
        /// </summary>
        public const int MaxLevelPerSeries = 5;
        public const int MaxSeries = 5;
        public const int PacManLife = 4;
        public const int delayPacmanAttack = 15;
        public const int delayPacmanSpeed = 10;
        public const int delayGhostSlow = 10;
        public const int delayBeforeStart = 4;
        public const int delayAnimation = 3;

        public const float initCameraDistance = 0.2f;

        public enum ModeJeux { MenuGeneral, MenuOption, Run, Stop };
        #endregion

        #region General
        public static string RunTestMaze = null;                                // Maze a executer
        public static ContentManager Content;                                   // Content manager
        public static GraphicsDevice m_Device;                                  // Device
        public static BasicEffect m_gameEffect;                                 // Effect pour dessiner des textures avec lumieres - Game
        public static BasicEffect m_goodiesEffect;                              // Effect pour dessiner des texturse avec lumieres - goodies
        #endregion

        #region Viewports
        /// <summary>
        /// The game viewport takes the left 774 pixels of a 1024 × 800 screen. The info viewport
        /// (200 high) and the radar viewport (600 high) stack in the remaining 250-pixel column,
        /// filling 200 + 600 = 800, and 774 + 250 = 1024.
        /// </summary>
        public const int viewportAll_W = 1024;                                  // W =        1024
        public const int viewportAll_H = 800;                                   // H =        800

        public const int WidthInfo = 250;                                       // W 250
        public const int HeightInfo = 200;                                      // H 200
        public const int HeightRadar = 600;                                     // H 600
        public const int HeightJoy = 200;                                       // H 200
        public const int viewportGame_W = 774;                                  // W =        774
        public const int viewportGame_H = 800;                                  // H =        800
        public const int viewportGame_MiddleH = 400;                            // Raport (ou hauteur du viewport game - 800) / 2
        public const int viewportInfo_X = viewportGame_W;                       // X =        774 = 774 + 0 
        public const int viewportInfo_W = WidthInfo;                            // W =        250
        public const int viewportInfo_Y = 0;                                    // Y =        0
        public const int viewportInfo_H = HeightInfo;                           // H =        200
        public const int viewportRadar_X = viewportGame_W;                      // X =        774 = 774 + 0
        public const int viewportRadar_W = WidthInfo;                           // W =        250
        public const int viewportRadar_Y = HeightInfo;                          // Y =        200 = 200 + 0
        public const int viewportRadar_H = HeightRadar;                         // H =        600
        /// <summary>
        /// The joystick square lies inside the game area at its bottom-right corner, spanning x 574
        /// to 774 and y 600 to 800, so it overlaps the game viewport rather than taking its own
        /// column.
        /// </summary>
        public const int viewportJoy_X = viewportGame_W - HeightJoy;            // X =        574 = 774 - 200
        public const int viewportJoy_W = HeightJoy;                             // W =        200
        public const int viewportJoy_Y = HeightRadar;                           // Y =        600 = 600 + 0
        public const int viewportJoy_H = HeightJoy;                             // H =        200

        public static Viewport gameViewport;                                    // Viewport de travail pour le jeu
        public static Viewport infoViewport;                                    // Viewport de travail pour les Infos
        public static Viewport radarViewport;                                   // Viewport de travail pour le Radar
        public static Viewport joyViewport;                                     // Viewport de travail pour le Joystick
        public static Viewport aboutViewport;                                   // Viewport de travail pour l'About
        public static Viewport allViewport;                                     // Viewport de travail pour tout
        #endregion

        // Options
        #region Options
        public static bool UseAccelerometer = false;                            // True to use accelerometer.
        public static bool UseTiltView = false;                                 // True to use TiltView.
        public static bool UseMusic = true;                                     // True to use Music.
        public static string playerName = "Pacman";                             // Player name

        /// <summary>
        /// The name is relative to the assembly's user isolated store opened in SaveOption and
        /// LoadOption.
        /// </summary>
        private const string fileOptions = "Options.dat";                       // Nom du fichier des options

        public static int CurrentSeries = 1;                                    // Identifiant de la course en cours (1 - 5)
        public static int CurrentLevel = 1;                                     // Identifiant du level en cours (1 - 5)
        /// <summary>
        /// Each table is [series, level] from zero; [0, 0] is the first level of the first series,
        /// which LoadOption always unlocks. The Game tables and the User tables are kept and saved
        /// separately.
        /// </summary>
        public static bool[,] GameLevelExist = new bool[MaxSeries, MaxLevelPerSeries]; // Table des levels existants dans le jeu
        public static bool[,] UserLevelExist = new bool[MaxSeries, MaxLevelPerSeries]; // Table des levels existants dans le user
        public static bool[,] GameLevelUnLock = new bool[MaxSeries, MaxLevelPerSeries]; // Table des levels debloques dans le jeu
        public static bool[,] UserLevelUnLock = new bool[MaxSeries, MaxLevelPerSeries]; // Table des levels debloques dans le user
        public static string[,] GameLevelTitle = new string[MaxSeries, MaxLevelPerSeries]; // Titre des levels dans le jeu
        public static string[,] UserLevelTitle = new string[MaxSeries, MaxLevelPerSeries]; // Titre des levels dans le user
        public static bool UnlockAll = false;
        
        /// <summary>
        /// Replaces the options file with one line of nine semicolon-terminated fields: series,
        /// level and player name; the accelerometer, music, tilt view and unlock-all flags as 1 or
        /// 0; then the game and user unlock tables as 25 characters each. With defaults and only
        /// the first level unlocked, the line is 1;1;Pacman;0;1;0;0; followed by a 1, 24 zeros and
        /// a semicolon, and then the same again. Any exception is swallowed, so a failed save does
        /// not stop the game.
        /// </summary>
        public static void SaveOption()
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (storage.FileExists(fileOptions) == true)
                    {
                        storage.DeleteFile(fileOptions);
                    }
                    using (IsolatedStorageFileStream stream = storage.CreateFile(fileOptions))
                    {
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            string str;
                            str = CurrentSeries.ToString() + ";";
                            str += CurrentLevel.ToString() + ";";
                            str += playerName + ";";
                            str += (UseAccelerometer == true) ? "1;" : "0;";
                            str += (UseMusic == true) ? "1;" : "0;";
                            str += (UseTiltView == true) ? "1;" : "0;";
                            str += (UnlockAll == true) ? "1;" : "0;";

                            string sTable = "";
                            // Row-major flattening puts cell [s, l] at character s *
                            // MaxLevelPerSeries + l, and LoadOption reads it back with the same
                            // formula. For example, series 2, level 3 ([1, 2]) is character 7.
                            for (int s = 0; s < MaxSeries; s++)
                            {
                                for (int l = 0; l < MaxLevelPerSeries; l++)
                                {
                                    sTable += GameLevelUnLock[s, l] ? "1" : "0";
                                }
                            }
                            str += sTable + ";";

                            sTable = "";
                            for (int s = 0; s < MaxSeries; s++)
                            {
                                for (int l = 0; l < MaxLevelPerSeries; l++)
                                {
                                    sTable += UserLevelUnLock[s, l] ? "1" : "0";
                                }
                            }

                            str += sTable + ";";

                            // Write rather than WriteLine puts the whole record on one line with
                            // no line break, which LoadOption reads with a single ReadLine.
                            writer.Write(str);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the line written by SaveOption. Fields missing from the end keep their current
        /// values. Unlock flags are only ever set to true here, never cleared. If the file is
        /// missing, or anything throws, the options fall back to the defaults. In both of those
        /// cases UseTiltView is left as it was, and on an exception the unlock flags already read
        /// stay set.
        /// </summary>
        public static void LoadOption()
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (storage.FileExists(fileOptions) == true)
                    {
                        using (IsolatedStorageFileStream stream = storage.OpenFile(fileOptions, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                // The whole record was written as one line, so one ReadLine
                                // returns every field.
                                string s = reader.ReadLine();
                                string[] splitted = s.Split(';');
                                if (splitted.Length > 0)
                                    CurrentSeries = Convert.ToInt32(splitted[0]);
                                if (splitted.Length > 1)
                                    CurrentLevel = Convert.ToInt32(splitted[1]);
                                if (splitted.Length > 2)
                                    playerName = splitted[2];
                                if (splitted.Length > 3)
                                    UseAccelerometer = (splitted[3] == "1") ? true : false;
                                if (splitted.Length > 4)
                                    UseMusic = (splitted[4] == "1") ? true : false;
                                if (splitted.Length > 5)
                                    UseTiltView = (splitted[5] == "1") ? true : false;
                                if (splitted.Length > 6)
                                    UnlockAll = (splitted[6] == "1") ? true : false;

                                // Table des levels debloques par series
                                string sTable = new string('0', MaxSeries * MaxLevelPerSeries);
                                if (splitted.Length > 7)
                                {
                                    sTable = splitted[7];
                                }
                                for (int i = 0; i < MaxSeries; i++)
                                {
                                    for (int j = 0; j < MaxLevelPerSeries; j++)
                                    {
                                        // Same row-major index as SaveOption: character i * 5 + j
                                        // holds series i, level j.
                                        if (sTable[i*MaxLevelPerSeries + j] == '1')
                                        {
                                            GameLevelUnLock[i, j] = true;
                                        }
                                    }
                                }
                                // The first level is unlocked no matter what the file holds.
                                GameLevelUnLock[0, 0] = true;

                                // Table des levels debloques pour le user
                                sTable = new string('0', MaxSeries * MaxLevelPerSeries);
                                if (splitted.Length > 8)
                                {
                                    sTable = splitted[8];
                                }
                                for (int i = 0; i < MaxSeries; i++)
                                {
                                    for (int j = 0; j < MaxLevelPerSeries; j++)
                                    {
                                        if (sTable[i * MaxLevelPerSeries + j] == '1')
                                        {
                                            UserLevelUnLock[i, j] = true;
                                        }
                                    }
                                }
                                UserLevelUnLock[0, 0] = true;
                            }
                        }
                    }
                    else
                    {
                        // No saved file, so the options take the values the fields are declared
                        // with, plus the first level unlocked in both tables.
                        UserLevelUnLock[0, 0] = true;
                        GameLevelUnLock[0, 0] = true;
                        CurrentSeries = 1;
                        CurrentLevel = 1;
                        playerName = "Pacman";
                        UseAccelerometer = false;
                        UseMusic = true;
                        UnlockAll = false;
                    }
                }
            }
            catch (Exception)
            {
                // Same fallback as a missing file, applied after a read or parse failure.
                UserLevelUnLock[0, 0] = true;
                GameLevelUnLock[0, 0] = true;
                CurrentSeries = 1;
                CurrentLevel = 1;
                playerName = "Pacman";
                UseAccelerometer = false;
                UseMusic = true;
                UnlockAll = false;
            }
        }
        /// <summary>
        /// Turns off the Guide's simulated trial mode.
        /// </summary>
        public static void SetSimulateTrialMode()
        {
            Guide.SimulateTrialMode = false;
        }
        public static bool ModeUser = false;                                    // True if User mode

        #endregion

        #region Wall 
        /// <summary>
        /// One texture per wall texture index. BuildMaze.Draw walks this list and uses the same
        /// index into buildCubes' per-texture vertex buffers and triangle counts, so the two must
        /// have the same length and order.
        /// </summary>
        public static List<Texture2D> wallTexture = null;                       // Texture du labyrinthe
        /// <summary>
        /// Eight colours; any index used to read this array must stay below 8.
        /// </summary>
        public static Color[] colorShorcut =                                    // Couleur des shortcuts
            {
                Color.Red, Color.Blue, Color.Green, Color.Yellow, 
                Color.Turquoise, Color.Violet, Color.LightBlue, Color.LightGreen
            };
        /// <summary>
        /// Unit normals of the six cube faces: +X, +Y, +Z at indices 0 to 2 and -X, -Y, -Z at 3 to
        /// 5, so index n and n + 3 are opposite faces.
        /// </summary>
        public static Vector3[] directionFace =                                 // Direction de la face
            {  
                new Vector3(1, 0, 0), 
                new Vector3(0, 1, 0), 
                new Vector3(0, 0, 1),
                new Vector3(-1, 0, 0),
                new Vector3(0, -1, 0),
                new Vector3(0, 0, -1)
            };
        #endregion

        #region Camera
        public static bool ModeEdit = true;                                     // true -> En mode Edit, view Ortho et clic pour definir une face
                                                                                // false -> En mode Game, 3D Persp et clic pour la depl
        public static CamEdit camEdit = null;                                   // Camera ortho
        public static CamFollow camFollow = null;                               // Camera balade
        #endregion

        /// <summary>
        /// One Random shared by every caller, so all callers draw from the same sequence instead of
        /// each seeding its own.
        /// </summary>
        public static Random Alea = new Random();                               // Nombre aleatoire

        public static Vector3 accelerometerCalibrationData = Vector3.Zero;

        // Debug zone
        public static float m_nearPlane = 0.3f;
        public static float m_farPlane = 20000f;
        /// <summary>
        /// The debug slots start as null, so an unset value can be told apart from zero; the two
        /// counters below start at 0.
        /// </summary>
        public static float? m_fDebug1 = null;
        public static float? m_fDebug2 = null;
        public static float? m_fDebug3 = null;
        public static float? m_fDebug4 = null;
        public static float? m_fDebug5 = null;
        public static float? m_fDebug6 = null;
        public static int? m_iDebug1 = null;
        public static int? m_iDebug2 = null;
        public static int? m_iDebug3 = null;
        public static int? m_iDebug4 = null;
        public static int? m_iDebug5 = null;
        public static int? m_iDebug6 = null;
        public static int? m_iCountDebug1 = 0;
        public static int? m_iCountDebug2 = 0;
        public static string m_sDebug1 = null;
        public static string m_sDebug2 = null;
        public static string m_sDebug3 = null;

        public static string m_ConfigPath = "";


        public static void DebugInput(GestureSample gest)
        {
        }
    }
}
