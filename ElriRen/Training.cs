using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace ElriRen
{
    /// <summary>
    /// A step of the training maze: while Active, the hero pauses on the cell i, j, k held in
    /// Position, the Message shows, and only Gesture steers the hero until the next step.
    /// </summary>
    public class Training
    {
        public string Id;
        public Vector3 Position;
        public bool Active;
        public GestureType Gesture;
        public string Message;

        public Training(string id, int i, int j, int k, bool active, GestureType gesture, string message)
        {
            Id = id;
            Position = new Vector3(i, j, k);
            Active = active;
            Gesture = gesture;
            Message = message;
        }

        public static void Activate(List<Training> list, string id)
        {
            list.Find(t => t.Id == id).Active = true;
        }

        /// <summary>
        /// The steps along the route of the training maze S1L1: A, B and C are open from the
        /// start, GameplayScreen.TrainingNextStep opens the others.
        /// </summary>
        public static List<Training> Steps()
        {
            return new List<Training>
            {
                new Training("A", 3, 0, 0, true, GestureType.Flick, "Turn:\nflick left or right\nto take the next corridor."),
                new Training("B", 3, 0, 3, true, GestureType.Flick, "Climb:\nflick up or down\nto take the shaft."),
                new Training("C", 3, 3, 3, true, GestureType.Tap, "Reverse:\ndead end! Tap the screen\nto turn back."),
                new Training("D", 3, 2, 3, false, GestureType.Flick, "Eat:\nflick now toward the side corridor\nand eat the red ball: for a while\nyou can eat the ghost."),
                new Training("E", 3, 1, 3, false, GestureType.Flick, "Eat:\neat every yellow dot to win.\nThe blue ball gives a life."),
                new Training("F", 3, 2, 1, false, GestureType.Flick, "Shortcut:\nthe coloured cube ahead\ntakes you to its twin."),
                new Training("G", 0, 0, 1, false, GestureType.Flick, "Eat:\neat the last yellow dots\nto win the level."),
            };
        }
    }
}
