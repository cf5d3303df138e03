using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace Dou_Shou_Qi
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        public enum GameState
        {
            InitClient,
            MainMenu,
            SetupGame,
            AIMenu,
            Game,
            PauseMenu,
            GameOver,
            Tutorial,
            VariantsMenu,
            About,
            TrialExit
        }
        GameState State;

        SpriteFont MenuFont;

        public enum Error
        {
            None,
            CantBuy
        }

        Texture2D BackgroundTexture;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        int PlayerOneIndex = -1;
        int PlayerTwoIndex = -1;

        Board Board;


        Player CurrentPlayer;
        Player PlayerOne;
        Player PlayerTwo;

        Menu VariantsMenu;
        Menu MainMenu;
        Menu PauseMenu;
        Menu TutorialMenu;
        Menu GameOverMenu;
        Menu SetupMenu;
        Menu AIMenu;
        Menu AboutMenu;

        static Texture2D MarketplaceError;
        static Texture2D ExitTexture;


        static List<Texture2D> IntroTextures;
        static List<Song> Soundtrack;
        static DateTime LastMusicCheck = DateTime.Now - new TimeSpan(0, 0, 3);

        string variant;

        Error CurrentError;

        GameTime LastGameTime;

        public static int transitionTicks = 0;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            IsFixedTimeStep = true;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            GamerServicesComponent gamerServicesComponent = new GamerServicesComponent(this);
            Components.Add(gamerServicesComponent);
            gamerServicesComponent.Initialize();
        }

        public static bool CanPurchaseContent(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            return gamer != null && gamer.Privileges.AllowPurchaseContent;
        }

        public void Reset()
        {
            Reset("classic");
        }
        public void Reset(string boardName)
        {
            Reset(boardName, true);
        }
        public void Reset(string boardName, bool stopMusic)
        {
            bool cpu = PlayerTwo.CPU;
            PlayerTwo = new Player();
            PlayerTwo.CPU = cpu;
            PlayerOne = new Player();
            variant = boardName;
            Board = new Board(boardName,PlayerOne,PlayerTwo);
            NextPlayer();
            if (stopMusic) MediaPlayer.Stop();
        }

        public void NextPlayer()
        {
            if (CurrentPlayer == PlayerOne)
                CurrentPlayer = PlayerTwo;
            else
                CurrentPlayer = PlayerOne;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            Board.LoadContent(Content);
            Pawn.LoadContent(Content);
            Player.LoadContent(Content);

            IntroTextures = new List<Texture2D>();
            IntroTextures.Add(Content.Load<Texture2D>(@"menu\extendedtrialnotice"));
            IntroTextures.Add(Content.Load<Texture2D>(@"menu\soundtrack"));
            IntroTextures.Add(Content.Load<Texture2D>(@"menu\opensource"));
            IntroTextures.Add(Content.Load<Texture2D>(@"menu\titlepage"));
            IntroTextures.Add(Content.Load<Texture2D>(@"menu\bitswitchlogo"));

            ExitTexture = Content.Load<Texture2D>(@"menu\exittrial");

            transitionTicks = IntroTextures.Count * 200;
            MarketplaceError = Content.Load<Texture2D>("marketplaceerror");

            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            MenuFont = Content.Load<SpriteFont>("MenuFont");


            MainMenu = new Menu(new string[] { "new game", "tutorial", "about", "return to dashboard" });
            MainMenu.Position = Menu.MenuPosition.Center;
            
            PauseMenu = new Menu(new string[] { "continue", "restart", "exit" });
            PauseMenu.Position = Menu.MenuPosition.Center;
            
            GameOverMenu = new Menu(new string[] { "continue" });
            GameOverMenu.Position = Menu.MenuPosition.Center;

            SetupMenu = new Menu(new string[] { "single player (classic)","challenges", "local multiplayer" });
            SetupMenu.Position = Menu.MenuPosition.Left;

            VariantsMenu = new Menu(new string[] {"classic","animal checkers","fathom","minimal","lions and tigers","step lightly","traitorous"},true);
            VariantsMenu.Position = Menu.MenuPosition.Left;

            AboutMenu = new Menu(new string[] { "bit|switch", "art", "music", "sound", "continue" },new string[] {"about_ralnoza","about_art","about_music","about_sound","about_thanks"});
            AboutMenu.Position = Menu.MenuPosition.Left;

            AIMenu = new Menu(new string[] { "multiplayer","AI rat","AI dog","AI tiger"},new string[] {"human","ai_rat","ai_dog","ai_tiger"});
            AIMenu.Position = Menu.MenuPosition.Left;

            TutorialMenu = new Menu(new string[] {"the goal","capturing","lion and tiger","the rat","traps","continue"},new string[] {"den","circleoflife","rivercrossing","tutorial_rat","traps","traps"});
            TutorialMenu.LoadContent(Content);
            TutorialMenu.Position = Menu.MenuPosition.Left;

            MainMenu.LoadContent(Content);
            AIMenu.LoadContent(Content);
            AboutMenu.LoadContent(Content);

            BackgroundTexture = Content.Load<Texture2D>("background");

            Soundtrack = new List<Song>();
            Soundtrack.Add(Content.Load<Song>(@"music\composer a - antartica"));
            Soundtrack.Add(Content.Load<Song>(@"music\composer b - Sea song"));
            Soundtrack.Add(Content.Load<Song>(@"music\composer c - an hour in"));
            Soundtrack.Add(Content.Load<Song>(@"music\composer c - were all boned"));
            
            PlayerOne = new Player();
            PlayerTwo = new Player();

            Reset();

            //Set the resolution
            #if XBOX
            #else

            try{
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.ApplyChanges();
            }catch (Exception) {
              try{
                graphics.PreferredBackBufferWidth = 1024;
            graphics.PreferredBackBufferHeight = 768;
            graphics.ApplyChanges();
            }catch (Exception) {
                graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            graphics.ApplyChanges();
            }
            }

            #endif
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        private void CheckForPlayers()
        {
            int i = 0;

            if (PlayerOneIndex == -1 || PlayerTwoIndex == -1 || PlayerTwoIndex == PlayerOneIndex)
            while (i < 4)
            {
                if (GamePad.GetState((PlayerIndex)i).IsConnected)
                    if (PlayerOneIndex == -1)
                        PlayerOneIndex = i;
                    else if (PlayerTwoIndex == -1 || (PlayerTwoIndex == PlayerOneIndex && i!=PlayerOneIndex))
                        PlayerTwoIndex = i;
                i++;
            }
        }

        private void CheckForPurchaseRequest()
        {

            int i = 0;
            if (Guide.IsTrialMode)
            while (i < 4)
            {
                if ((Keyboard.GetState().IsKeyDown(Keys.F1) && i == 0) || (GamePad.GetState((PlayerIndex)i).IsConnected && GamePad.GetState((PlayerIndex)i).Buttons.X == ButtonState.Pressed))
                    if (CanPurchaseContent((PlayerIndex)i))
                    {
                        if (!Guide.IsVisible)
                        {
                            try
                            {
                                Guide.ShowMarketplace((PlayerIndex)i);
                                transitionTicks = 60;
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    else
                    {
                        CurrentError = Error.CantBuy;
                        transitionTicks = 80;
                    }
                i++;
            }
        }


        public bool ControllersAssigned
        {
            get
            {
                return PlayerOneIndex != -1 && PlayerTwoIndex != -1;
            }
        }
        public int CurrentPlayerController
        {
            get 
            {
                int val = -1;
                if (CurrentPlayer == PlayerOne)
                    val = PlayerOneIndex;
                else
                    val = PlayerTwoIndex;
                return val;
            }
        }
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            if (!IsActive)
            {
                base.Update(gameTime);
                return;
            }
            // Handle the progression of the menu transition
            if (transitionTicks > 0)
            {
                transitionTicks--;
                if (transitionTicks == 0 && CurrentError == Error.CantBuy)
                {
                    CurrentError = Error.None;
                }

                if (transitionTicks == 0 && State == GameState.InitClient)
                {
                    State = GameState.MainMenu;
                    transitionTicks = 16;
                }
            }

            if (transitionTicks == 0)
                if (State == GameState.TrialExit)
                {
                    if (!Guide.IsTrialMode)
                    {
                        transitionTicks = 60;
                        SetState(GameState.MainMenu);
                    }
                    else
                    {
                        int i = 0;
                        while (i < 4)
                        {
                            if ((Keyboard.GetState().IsKeyDown(Keys.Escape) && i == 0) || (GamePad.GetState((PlayerIndex)i).IsConnected && GamePad.GetState((PlayerIndex)i).Buttons.B == ButtonState.Pressed))
                            {
                                transitionTicks = 60;
                                Exit();
                            }
                            i++;
                        }
                    }
                }
            // Update the menus
            string Signal;
          
            if (transitionTicks == 0)
            if (State == GameState.MainMenu)
            {
                Signal = MainMenu.Update(gameTime);
                if (Signal == "new game")
                    SetState(GameState.VariantsMenu);
                if (Signal == "tutorial")
                    SetState(GameState.Tutorial);
                if (Signal == "about")
                    SetState(GameState.About);
                if (Signal == "return to dashboard")
                    if (Guide.IsTrialMode)
                        SetState(GameState.TrialExit);
                    else
                        Exit();
            }

            if (!ControllersAssigned || PlayerOneIndex == PlayerTwoIndex)
                CheckForPlayers();

            bool isAI = true;

            Player Winner = null;

            if (CurrentPlayerController > -1 || isAI)
            {
                
                    if (transitionTicks == 0)
                        CheckForPurchaseRequest();
                    if (transitionTicks == 0)
                        if (State == GameState.SetupGame)
                        {

                            State = GameState.VariantsMenu;


                        }
                    if (transitionTicks == 0)
                        if (State == GameState.VariantsMenu)
                        {
                            Signal = VariantsMenu.Update(gameTime);
                            if (Signal != "" && Signal!="[ESCAPE]")
                            {
                                if (Signal == "classic" || Guide.IsTrialMode == false)
                                {
                                    Reset(Signal,false);
                                    SetState(GameState.AIMenu);
                                }
                            }
                            if (Signal == "[ESCAPE]")
                            {
                                SetState(GameState.MainMenu);
                            }
                            
                        }
                    if (transitionTicks == 0)
                    if (State == GameState.About)
                    {
                        Signal = AboutMenu.Update(gameTime);
                        if (Signal == "[ESCAPE]" || Signal=="continue")
                        {
                            SetState(GameState.MainMenu);
                        }
                    }
                    if (transitionTicks == 0)
                        if (State == GameState.AIMenu)
                        {
                            Signal = AIMenu.Update(gameTime,true);

                            int i = -1;

                            if (Signal.Length > 0)
                            {
                                i = Convert.ToInt16(Signal[0].ToString());
                                Signal = Signal.Substring(1);
                            }

                            if (Signal != "" && Signal != "[ESCAPE]")
                            {
                                PlayerOneIndex = i;
                                Board.AIDepth = 2;
                                if (Signal == "multiplayer")
                                {
                                    PlayerTwo.CPU = false;
                                }
                                else
                                {
                                    if (Signal == "AI tiger")
                                    {
                                        Board.AIDepth = 2;
                                        PlayerTwo.CPU = true;
                                    }
                                    if (Signal == "AI dog")
                                    {
                                        Board.AIDepth = 2;
                                        PlayerTwo.CPU = true;

                                    }
                                    if (Signal == "AI rat")
                                    {
                                        Board.AIDepth = 1;
                                        PlayerTwo.CPU = true;

                                    }
                                }
                                SetState(GameState.Game);
                                
                            }

                            if (Signal == "[ESCAPE]")
                                SetState(GameState.VariantsMenu);
                        }
                    if (transitionTicks == 0)
                        if (State == GameState.Game)
                        {

                            int i = 0;
                            while (i < 4 && State == GameState.Game)
                            {
                                if (GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                                    SetState(GameState.PauseMenu);
                                i++;
                            }
                        }
                    if (transitionTicks == 0)
                        if (State == GameState.Game)
                        {
                            GamePadState State = GamePad.GetState(PlayerIndex.One);
                            if (CurrentPlayerController != -1)
                                State = GamePad.GetState((PlayerIndex)CurrentPlayerController);
                            if (CurrentPlayer.Update(gameTime, State, Board))
                            //Pass a move along
                            {
                                if (Board.MoveEffects.Count > 0)
                                {
                                    Random rnd = new Random();
                                    Board.MoveEffects[rnd.Next(0, Board.MoveEffects.Count)].Play(0.4f, 0.0f, 0.0f);
                                }
                                NextPlayer();
                                if (Board.GetWinner(PlayerOne, PlayerTwo) != null)
                                {
                                    Winner = Board.GetWinner(PlayerOne, PlayerTwo);
                                    SetState(GameState.GameOver);
                                    transitionTicks = 30;
                                }
                                if (CurrentPlayer == PlayerOne)
                                    Board.moveNumber++;
                            }
                        }
                }
            

            if (transitionTicks == 0)
                if (State == GameState.PauseMenu)
                {
                    Signal = PauseMenu.Update(gameTime);
                    if (Signal == "continue")
                        SetState(GameState.Game);
                    if (Signal == "restart")
                    {
                        Reset(variant ?? "classic");
                        SetState(GameState.Game);
                    }
                    if (Signal == "exit")
                    {
                        Reset();
                        SetState(GameState.MainMenu);
                    }
                }
            if (transitionTicks == 0)
                if (State == GameState.GameOver)
                {
                    Signal = GameOverMenu.Update(gameTime);
                    if (Signal == "continue" || Signal == "[ESCAPE]")
                    {
                        Reset();
                        SetState(GameState.MainMenu);
                    }
                }

            if (transitionTicks == 0)
                if (State == GameState.Tutorial)
                {
                    Signal = TutorialMenu.Update(gameTime);
                    if (Signal == "continue")
                    {
                        SetState(GameState.MainMenu);
                    }
                    if (Signal == "[ESCAPE]")
                    {
                        SetState(GameState.MainMenu);
                    }
                }
    

            // Update the soundtrack
            Song song = null;
            if (MediaPlayer.State == MediaState.Stopped && DateTime.Now.Subtract(LastMusicCheck) > new TimeSpan(0, 0, 3))
            {
                // Make sure the game isn't being played
                if (State != GameState.Game && State != GameState.PauseMenu)
                {
                    // Play the main menu music
                    song = Soundtrack[0];
                }else
                {
                    // Pick a random in-game tune
                    song = Soundtrack[new Random().Next(1, Soundtrack.Count)];
                }
                MediaPlayer.Play(song);
                LastMusicCheck = DateTime.Now;
            }

            base.Update(gameTime);
        }

        protected void SetState(GameState NewState)
        {
            Random rnd = new Random();
            Board.MoveEffects[rnd.Next(0, Board.MoveEffects.Count)].Play();

            if (State != GameState.PauseMenu && NewState == GameState.Game)
            MediaPlayer.Stop();

            if (State == GameState.PauseMenu && NewState == GameState.Game)
                transitionTicks = 15;
            else
                transitionTicks = 30;
            State = NewState;
        }

        public  Rectangle GetUnsafeRect()
        {
           
        int Width = graphics.GraphicsDevice.Viewport.Width;
        int Height = graphics.GraphicsDevice.Viewport.Height;
           
        return new Rectangle(0,0,Width, Height);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();
            // Draw the background over the whole viewport
            Rectangle unsafeRect = GetUnsafeRect();


            spriteBatch.Draw(BackgroundTexture, unsafeRect, Color.White);

            if (State == GameState.TrialExit)
            {
                Rectangle xRect = new Rectangle();
                xRect.X = unsafeRect.Center.X - ExitTexture.Width / 2;
                xRect.Y = unsafeRect.Center.Y - ExitTexture.Height / 2;
                xRect.Width = ExitTexture.Width;
                xRect.Height = ExitTexture.Height;
                spriteBatch.Draw(ExitTexture, xRect, Color.White);

            }
            if (State == GameState.InitClient)
                {
                    //Draw the "splash screen" images
                    int ticksPerImage = 200;
                    int element = (transitionTicks-1) / ticksPerImage;
                    decimal per = (decimal)transitionTicks / ticksPerImage - element;

                    Rectangle rect = new Rectangle();
                    rect.X = unsafeRect.Center.X - IntroTextures[element].Width / 2;
                    rect.Y = unsafeRect.Center.Y - IntroTextures[element].Height / 2;
                    rect.Width = IntroTextures[element].Width;
                    rect.Height = IntroTextures[element].Height;

                    decimal op = 0;
                    if (per > .5m)
                        op = (1 - per) * 7;
                    else
                        op = per * 7;
                    
                    if (element == 0 && Guide.IsTrialMode==false)
                    transitionTicks = 1;
                    else
                    spriteBatch.Draw(IntroTextures[element], rect, Color.White * Math.Min((float)op,1f));

                }

            if (State == GameState.Game || State==GameState.PauseMenu || State==GameState.GameOver)
            {
                Board.Draw(spriteBatch, graphics.GraphicsDevice.Viewport.TitleSafeArea, .7);
                CurrentPlayer.Draw(gameTime, MenuFont, spriteBatch, Board, graphics.GraphicsDevice.Viewport.TitleSafeArea, .7);
            }

            if (State == GameState.MainMenu)
                MainMenu.Draw(MenuFont, spriteBatch, graphics.GraphicsDevice.Viewport.TitleSafeArea);
            
            if (State == GameState.SetupGame)
                SetupMenu.Draw(MenuFont, spriteBatch, graphics.GraphicsDevice.Viewport.TitleSafeArea);
            if (State == GameState.VariantsMenu)
            {
                string[] unsafeStrings = null;
                if (Guide.IsTrialMode) unsafeStrings = new string[] {"classic"};
                VariantsMenu.Draw(MenuFont, spriteBatch, graphics.GraphicsDevice.Viewport.TitleSafeArea,unsafeStrings);
                
            }
            if (State == GameState.About)
                AboutMenu.Draw(MenuFont, spriteBatch, graphics.GraphicsDevice.Viewport.TitleSafeArea);
            if (State == GameState.AIMenu)
                AIMenu.Draw(MenuFont, spriteBatch, graphics.GraphicsDevice.Viewport.TitleSafeArea);
            if (State == GameState.PauseMenu)
                PauseMenu.Draw(MenuFont, spriteBatch, graphics.GraphicsDevice.Viewport.TitleSafeArea);
            if (State == GameState.GameOver)
                GameOverMenu.Draw(MenuFont, spriteBatch, graphics.GraphicsDevice.Viewport.TitleSafeArea);
            if (State == GameState.Tutorial)
                TutorialMenu.Draw(MenuFont, spriteBatch, graphics.GraphicsDevice.Viewport.TitleSafeArea);

            if (CurrentError != Error.None)
            {
                Rectangle rect = new Rectangle();
                rect.Width = MarketplaceError.Width;
                rect.Height = MarketplaceError.Height;
                rect.X = graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X-MarketplaceError.Width/2;
                rect.Y = graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y - MarketplaceError.Height / 2;

                spriteBatch.Draw(MarketplaceError, rect, Color.White);
                }
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
