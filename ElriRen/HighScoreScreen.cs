/*
 * Shows the top scores recorded for one series and level, and lets the player browse through the
 * levels. ShowLevel fetches and sorts the scores for a series and level pair. StepLevel walks a
 * flattened series-by-level index through Global.GameLevelExist to find the next level that
 * exists. HandleInput drives both from keys and flicks. Draw only reads serie, level and scores,
 * so a step shows on the next frame, and leaving replaces every screen with the main menu.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using GameManagement;
#endregion

namespace ElriRen
{
    /// <summary>
    /// Lists the best scores of one series and level; Left and Right (or a flick, as in play) step
    /// to the previous and next level of the game, Escape, Enter or a tap returns to the main menu.
    /// </summary>
    class HighScoreScreen : BaseScreen
    {
        /// <summary>
        /// Series and level are 1-based, matching the numbers in the title.
        /// </summary>
        internal int serie;
        internal int level;
        /// <summary>
        /// Sorted best first and cut to HighScore.MAX_ENTRIES; null when no scores are loaded.
        /// </summary>
        internal List<HighScore> scores;

        public HighScoreScreen(int serie, int level)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            EnabledGestures = GestureType.Tap | GestureType.Flick;
            ShowLevel(serie, level);
        }

        void ShowLevel(int serie, int level)
        {
            this.serie = serie;
            this.level = level;
            // SearchScores keeps list order and is null when the scores were never loaded.
            scores = HighScore.SearchScores(serie, level);
            if (scores != null)
            {
                // OrderByDescending is stable, so equal scores keep their list order.
                scores = scores.OrderByDescending(e => e.Score).Take(HighScore.MAX_ENTRIES).ToList();
            }
        }

        /// <summary>
        /// Shows the previous (step -1) or next (step 1) level that exists in the game, series
        /// after series; at either end the level stays.
        /// </summary>
        void StepLevel(int step)
        {
            // Flattens the 1-based pair to a 0-based index and moves one step. With
            // MaxLevelPerSeries 10, series 2 level 3 gives 10 + 2 = 12, so a step of 1 starts
            // looking at 13, which is series 2, level 4.
            int index = (serie - 1) * Global.MaxLevelPerSeries + level - 1 + step;
            // Steps past levels that do not exist. Leaving the grid ends the loop without a
            // ShowLevel call, so the shown level is kept.
            for (; index >= 0 && index < Global.MaxSeries * Global.MaxLevelPerSeries; index += step)
            {
                if (Global.GameLevelExist[index / Global.MaxLevelPerSeries, index % Global.MaxLevelPerSeries])
                {
                    // Converts the index back to 1-based series and level: 13 becomes 13 / 10 + 1
                    // = 2 and 13 % 10 + 1 = 4.
                    ShowLevel(index / Global.MaxLevelPerSeries + 1, index % Global.MaxLevelPerSeries + 1);
                    return;
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // A flick counts as Left or Right only when it is more horizontal than vertical; the
            // sign of Delta.X picks the direction.
            bool isFlick = input.Gestures.Count > 0 && input.Gestures[0].GestureType == GestureType.Flick
                && Math.Abs(input.Gestures[0].Delta.X) > Math.Abs(input.Gestures[0].Delta.Y);
            // Left and Right are tested before the leave inputs, so a frame holding both only
            // steps.
            if (input.IsNewKeyPress(Keys.Left, ControllingPlayer, out playerIndex) || (isFlick && input.Gestures[0].Delta.X < 0))
            {
                StepLevel(-1);
            }
            else if (input.IsNewKeyPress(Keys.Right, ControllingPlayer, out playerIndex) || (isFlick && input.Gestures[0].Delta.X > 0))
            {
                StepLevel(1);
            }
            else if (input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out playerIndex) ||
                input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex) ||
                (input.Gestures.Count > 0 && input.Gestures[0].GestureType == GestureType.Tap))
            {
                // Every screen, this one included, exits before a new background and main menu are
                // pushed.
                foreach (BaseScreen screen in ScreenManager.GetScreens())
                {
                    screen.ExitScreen();
                }
                ScreenManager.AddScreen(new BackgroundScreen(), null);
                ScreenManager.AddScreen(new MainMenuScreen(), null);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Color color = Color.White * TransitionAlpha;

            spriteBatch.Begin();

            string title = string.Format("High Score {0} - {1}", serie, level);
            spriteBatch.DrawString(font, title, ScreenCenterXY(font, title, null, 80), color);

            if (scores == null || scores.Count == 0)
            {
                spriteBatch.DrawString(font, "No score yet", ScreenCenterXY(font, "No score yet", null, 200), color);
            }
            else
            {
                for (int i = 0; i < scores.Count; i++)
                {
                    HighScore hs = scores[i];
                    // Rows start at y 200 and go one font line apart, with no check against the
                    // screen height, so MAX_ENTRIES bounds how far down the list reaches.
                    float y = 200 + i * font.LineSpacing;
                    spriteBatch.DrawString(font, (i + 1).ToString(), new Vector2(120, y), color);
                    spriteBatch.DrawString(font, hs.Name, new Vector2(200, y), color);
                    spriteBatch.DrawString(font, hs.Score.ToString(), new Vector2(620, y), color);
                    // Shows only the minutes and seconds components, two digits each, so hours
                    // drop out: 1:05:07 shows as 05:07.
                    spriteBatch.DrawString(font, string.Format("{0:00}:{1:00}", hs.gameTime.Minutes, hs.gameTime.Seconds),
                        new Vector2(800, y), color);
                }
            }

            spriteBatch.End();
        }
    }
}
