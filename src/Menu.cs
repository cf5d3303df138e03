/*
 * Shows a vertical list of option strings inside a frame, with a title image above it. It can also
 * show a per-option image, a trial notice for options missing from an enabled list, and a preview
 * board built from each option's name. LoadContent must run before Draw, because the frame, title
 * and notice textures are static fields that only LoadContent fills, and every Menu shares them.
 * Update polls four gamepads and the keyboard, moves the highlight through Move, and returns the
 * chosen option, an escape marker or an empty string. A shared tick cooldown limits how fast input
 * repeats.
 */
namespace Dou_Shou_Qi
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Audio;
	class Menu
	{
		private string[] options;
		private string[] graphics;
		private Texture2D[] textures;
		private int currentOption;

		public MenuPosition Position = MenuPosition.Left;
        private static Texture2D Title;
        private static Texture2D MenuFrame;
        private static Texture2D TrialNoticeTexture;
		/// <summary>
		/// Holds one preview board per option, in the same order, so currentOption indexes both
		/// arrays.
		/// </summary>
		private List<Board> BoardPreviews;
		private Player PreviewCPU1 = new Player() { CPU = true },
			PreviewCPU2 = new Player() { CPU = true };

		public enum MenuDirection
        {
			Down,
            Up,
        }
        public enum MenuPosition
        {
            Center,
            Left,
            Right,
		}

		/// <summary>
		/// Each option string is used as a board name to build a preview played by two CPU players;
		/// this also sets the shared static Board.AIDepth to 2.
		/// </summary>
		public Menu(string[] options, bool boardPreview)
		{
			this.options = options;
			if(boardPreview)
			{
				Board.AIDepth = 2;
				BoardPreviews = new List<Board>();
				foreach(string s in options)
					BoardPreviews.Add(new Board(s, PreviewCPU1, PreviewCPU2));
			}
		}
        public Menu(string[] options)
		{
			this.options = options;
		}
		public Menu(string[] options, string[] graphics)
		{
			this.options = options;
			this.graphics = graphics;
		}

        public void Draw(SpriteFont Font, SpriteBatch Batch, Rectangle ScreenRect)
        {
            Draw(Font, Batch, ScreenRect, null);
		}
		public void Draw(SpriteFont Font, SpriteBatch Batch, Rectangle ScreenRect, string[] enabledOptions)
		{
			Point c = ScreenRect.Center;

			Rectangle frame = new Rectangle();
			frame.Width = MenuFrame.Width;
			frame.Height = MenuFrame.Height;

			// Left and Right put a frame edge 375 pixels from the screen centre; for a 1280-wide
			// screen at X 0, Left gives frame.X = 640 - 375 = 265.
			if (Position == MenuPosition.Center)
				frame.X = ScreenRect.Center.X - frame.Width / 2;
			if (Position == MenuPosition.Left)
				frame.X = ScreenRect.X + ScreenRect.Width / 2 - 375;
			if (Position == MenuPosition.Right)
				frame.X = ScreenRect.X + ScreenRect.Width / 2 + 375 - frame.Width;

			frame.Y = 240;

			// Fades the menu during a transition: with transitionTicks at 8, percent is 1 - 8/16 =
			// 0.5, and at 16 or more it reaches 0 or below.
			float percent = 1;
			if (Game1.transitionTicks > 0)
				percent = 1 - (float)((decimal)Game1.transitionTicks / 16);

			if(BoardPreviews != null)
			{
				// The preview sits 15 pixels right of the frame, with its top level with the
				// frame's top.
				Rectangle preview = BoardPreviews[currentOption].GetBoardRect(ScreenRect, 0.4);
				preview.Y = frame.Y;
				preview.X = frame.X + frame.Width + 15;
				BoardPreviews[currentOption].Draw(Batch, preview);
			}

			Batch.Draw(MenuFrame, frame, Color.White * (float)(0.8 * percent));
            // y is raised by 30 before each row, so the first option is drawn at 260 and each
            // later one 30 pixels lower.
            int y = 230;
			
			for (int i = 0; i < options.Length; i++)
			{
				string s = options[i];

				if (currentOption == i)
				{
					// Textures may be shorter than options or absent, and a failed load leaves its
					// slot null.
					if((textures ?? new Texture2D[0]).Length > i && textures[i] != null)
						Batch.Draw(textures[i], new Rectangle(frame.X + frame.Width, frame.Y - 100, textures[i].Width, textures[i].Height), Color.White * percent);
					// The trial notice is drawn at the same spot as the option image, on top of
					// it, when an enabled list is given and lacks the highlighted option.
					if (enabledOptions != null && !enabledOptions.Contains(s))
					{
						Batch.Draw(TrialNoticeTexture, new Rectangle(frame.X + frame.Width, frame.Y - 100, TrialNoticeTexture.Width, TrialNoticeTexture.Height), Color.White * percent);
					}
				}
				Vector2 stringSize = Font.MeasureString(s);

				float x = frame.Center.X - stringSize.X / 2,
					y2 = (y += 30);

				if (currentOption == i)
					Batch.DrawString(Font, s, new Vector2(x, y2), Color.White * percent);
				else
					Batch.DrawString(Font, s, new Vector2(x, y2), Color.White * (0.5f * percent));
			}

            // The title is centred on the screen at y 40 and, unlike the rest, ignores the
            // transition fade.
            Rectangle TitleRect = new Rectangle();
            TitleRect.X = c.X - Title.Width / 2;
            TitleRect.Y = 40;
            TitleRect.Width = Title.Width;
			TitleRect.Height = Title.Height;
			Batch.Draw(Title, TitleRect, Color.White);
		}
		/// <summary>
		/// Any exception from loading one per-option image is swallowed, so the remaining images
		/// still load.
		/// </summary>
		public void LoadContent(ContentManager CMS)
		{
            Title = CMS.Load<Texture2D>("title");
            MenuFrame = CMS.Load<Texture2D>("menuframe");
            TrialNoticeTexture = CMS.Load<Texture2D>(@"menu\trialnotice");

			if(graphics != null)
			{
				textures = new Texture2D[graphics.Length];

				for (int i = 0; i < graphics.Length; i ++ )
				{
					try
					{
						textures[i] = CMS.Load<Texture2D>(@"menu\" + graphics[i]);
					}
					catch (Exception) { }
				}
			}
		}
		/// <summary>
		/// The highlight is clamped to the first and last option.
		/// </summary>
		public void Move(MenuDirection Direction)
		{
			if (Direction == MenuDirection.Down && currentOption < options.Length - 1)
				currentOption++;
			if (Direction == MenuDirection.Up && currentOption > 0)
				currentOption--;
		}

		private bool keyup = false;
		/// <summary>
		/// Cooldown set to 16 after any action and lowered once per Update, so a held input repeats
		/// every 16 updates.
		/// </summary>
		private int ticks = 0;
        public string Update(GameTime GameTime)
        {
            return Update(GameTime, false);
        }
		/// <summary>
		/// Pads 0 to 3 are checked in turn, with the keyboard read on each pass; Escape or B wins
		/// over Enter or A. With withControllerNumber the pad index is prefixed, so pad 2
		/// confirming "Play" returns "2Play".
		/// </summary>
		public string Update(GameTime GameTime, bool withControllerNumber)
		{
			int j = 0;
			if (ticks > 0)
				ticks--;
			string num = "";
			while (j < 4)
			{
				if(withControllerNumber)
					num = j.ToString();
				GamePadState gamePadState = GamePad.GetState((PlayerIndex)j);
				if (keyup || ticks == 0)
				{
					if (gamePadState.Buttons.B == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
					{
						ticks = 16;
						return num + "[ESCAPE]";
					}
					if (gamePadState.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Enter))
					{
						ticks = 16;
                        return num + options[currentOption];
					}
					if (gamePadState.ThumbSticks.Left.Y > 0.2f || Keyboard.GetState().IsKeyDown(Keys.Up))
					{
						Move(MenuDirection.Up);
						ticks = 16;
					}
					if (gamePadState.ThumbSticks.Left.Y < -0.2f || Keyboard.GetState().IsKeyDown(Keys.Down))
					{
						Move(MenuDirection.Down);
						ticks = 16;
					}
				}

				j += 1;
			}
            // An empty string means nothing was chosen this update.
            return "";
		}
	}
}
