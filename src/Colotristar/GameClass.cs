/*
 * Runs a star-swapping puzzle game on the XNA game loop, with one board solo or two boards side by
 * side in duel mode. Initialize builds the HUD panels, the menus and both boards. Update sends pad
 * input each frame to whichever overlay is visible, or else to the players' cursors. Draw renders
 * the boards, then the HUD on top. Overlays hand control to one another only by switching their
 * Visible flags, and the static scores, timers and SplitScreen flag are shared with other classes.
 * Gamer services start on a worker thread and are attached on the main thread, and "stuck" checks
 * run in the background on cloned boards.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using GameLogic;
using XNAExtras;
using Colotristar.Huds;
using Colotristar.Entities;

using Colotristar.Content;

namespace Colotristar
{
    public class GameClass : Game
    {
        private const int screenWidth = 1280;
		private const int screenHeight = 720;
		
		/// <summary>
		/// 1280 / 720 ≈ 1.778, used for the full-screen projection; each split-screen half computes
		/// its own ratio in Draw.
		/// </summary>
		private const float aspectRatio = screenWidth / (float)screenHeight;

        /// <summary>
        /// Hard-wired to true; the shown code never reads it.
        /// </summary>
        public static bool XBOX360
        {
            get
            {
                return true;
            }
        }
		
		private SpriteBatch spriteBatch;
		private GraphicsDeviceManager graphics;
		
		private StarField starField;

		// HUDs
		private TextWriterImplementation textWriter;
		private PuzzleInfo panelPuzzleInfo;

		private Menu menuMain;
		/// <summary>
		/// Static so the static InGameMenuVisible property can read it, along with infoHelp2b.
		/// </summary>
		private static Menu menuInGame = null;

		private InfoText infoHelp;
		private InfoPicture infoHelp2;
		private static InfoPicture infoHelp2b = null;
		private BuyPicture buyPicture;
		private InfoText infoCredit;
		private InfoText infoMessage;

		// Puzzleing
		private static PuzzlePicker puzzlePicker = null;
		/// <summary>
		/// Its TimeLimit seeds both duel countdowns whenever SetupBoard runs.
		/// </summary>
		private TimeLimitPicker timeLimitPicker;

		
		// Intro of the game
		private Intro intro;

		// Score
		public static int Score = 0;
		/// <summary>
		/// Score counts player 1's board and Score2 player 2's; Update treats 81, the block count
		/// of the 9 by 9 boards built in SetupBoard, as a finished board.
		/// </summary>
		public static int Score2 = 0;
		/// <summary>
		/// Seconds left for each duel player; Update counts them down and clamps them at zero.
		/// </summary>
		public static float DualTimeLeft1 = 0f;
		public static float DualTimeLeft2 = 0f;
		/// <summary>
		/// Seconds played in the current match; it stops growing once Score reaches 81 and drives
		/// the 150-second trial cutoff.
		/// </summary>
		public static float ElapsedMatchTime = 0f;
		private Colotristar.Huds.Score panelScore;
		private Colotristar.Huds.Score2 panelScore2;

		// Split screen (duel) mode
		public static bool SplitScreen = false;

		/// <summary>
		/// True while duel mode waits for a second pad to press Start or A; while set, Update does
		/// not switch split screen off.
		/// </summary>
		private bool waitForOpponent = false;

		// Delayed initialize of GamerServiceComponent
		private ManagedThread threadInitialize = null;
		/// <summary>
		/// Deadline after which Update kills the gamer-service init thread; MaxValue keeps it from
		/// firing before InitializeGamerService sets it.
		/// </summary>
		private DateTime forceTerminateAt = DateTime.MaxValue;
        private GamerServicesComponent gamerServicesComponent;
		private static bool gamerServiceInitialized = false;
		/// <summary>
		/// Set by the worker thread's finished callback and consumed on the main thread, so that
		/// Components is only changed from Update.
		/// </summary>
		private bool callInitializeGamerServiceFinalize = false;

		// Things managed in background (threaded)
		internal static ManagedThread threadBackgroundTask = null;

		// Check for trial mode
		protected static bool isFullModeKnown = false;


		// Sound stuff
		private static bool firstMusic = true;
		/// <summary>
		/// Tracks the music state on this side, because SoundManager is only given a toggle after
		/// the first start.
		/// </summary>
		private static bool isMusicPlaying = false;
		private static AudioEngine audioEngine;
		private static WaveBank waveBank;
        private static SoundBank soundBank;

		// Camera
		private Vector3 cameraPosition = new Vector3(0f, -1500, 3000f);
		/// <summary>
		/// The camera looks from below and behind the origin, at (0, -1500, 3000), towards the
		/// board centre.
		/// </summary>
		private Vector3 cameraTarget = new Vector3(0f, 0f, 0f);

		// What trial mode did last frame
		// Used to re-character the Menu from trial to retail
		private bool wereInTrialLastFrame = false;

		// Stuck and move availability detection threading stuff
		private bool threadedBlockBoard1IsStuck = false;
		/// <summary>
		/// The four fields per board are written under tokenCheckBoard1IsStuck. The Working flag
		/// stops a second background check from being queued while one is still running.
		/// </summary>
		private bool threadedBlockBoard1IsStuckWorking = false;
		/// <summary>
		/// Cursor position and board clone captured on the main thread, so the background check
		/// never reads the live board.
		/// </summary>
		private int cursor1Row;
		private int cursor1Column;
		private GameLogic.BlockBoard clone1Board;

		private bool threadedBlockBoard2IsStuck = false;
		private bool threadedBlockBoard2IsStuckWorking = false;
		private int cursor2Row;
		private int cursor2Column;
		private GameLogic.BlockBoard clone2Board;


		BlockRenderer blockRenderer;
		GameLogic.BlockBoard blockBoard;
		GameLogic.Cursor cursor;
		/// <summary>
		/// Last stuck result seen by input handling; Draw passes it to the renderer.
		/// </summary>
		bool board1IsStuck;

		/// <summary>
		/// Latch that allows one swap per directional press while A is held; it resets once every
		/// direction is released or A is let go.
		/// </summary>
		private bool swapable1 = true;

		BlockRenderer blockRenderer2;
		GameLogic.BlockBoard blockBoard2;
		GameLogic.Cursor cursor2;
		bool board2IsStuck;

		private bool swapable2 = true;
		/// <summary>
		/// Lock objects that pair each main-thread check with the result written back by its
		/// background task.
		/// </summary>
		private object tokenCheckBoard1IsStuck = new object();
		private object tokenCheckBoard2IsStuck = new object();


		private Viewport viewport = new Viewport();

		// Time warning
		private TimeWarning timeWarning;

		public GameClass()
        {
			graphics = new GraphicsDeviceManager(this);
			// Manager is given the service container before any content is requested from it.
			Manager.Init(this.Services);

			// Only the preferred size is set here; Draw rebuilds every viewport from these same
			// values.
			graphics.PreferredBackBufferWidth = screenWidth;
			graphics.PreferredBackBufferHeight = screenHeight;
		}


		// Gamer Service Initialization
		public static bool GamerServiceInitialized
		{
			get
			{
				// Becomes true only once InitializeGamerService_Finalize has added the component
				// on the main thread.
				return gamerServiceInitialized;
			}
		}

		internal void InitializeGamerService()
		{
			// Any call after initialization has finished is a no-op.
			if(!gamerServiceInitialized)
			{
				threadInitialize = new ManagedThread(4);
				// The first delegate runs on the worker; the second runs when it completes and
				// only raises a flag.
				threadInitialize.AddTask(new ThreadTask(
					new BackgroundThreadTaskDelegate(this.InitializeGamerService_Background),
					new BackgroundThreadTaskDelegate(this.InitializeGamerService_Finished)));
				// Fifteen-second deadline checked by HandleGamerServiceInitialization.
				forceTerminateAt = DateTime.Now.AddSeconds(15.0d);
			}
		}

		internal void InitializeGamerService_Background(Dictionary<string, object> parameters)
		{
			gamerServicesComponent = new GamerServicesComponent(this);
		}

		internal void InitializeGamerService_Finished(Dictionary<string, object> parameters)
		{
			// Only a flag is set here, so that Components.Add happens later on the game thread in
			// Update.
			callInitializeGamerServiceFinalize = true;
		}

		internal void InitializeGamerService_Finalize()
		{
			callInitializeGamerServiceFinalize = false;
			// Adding the component is what makes it part of the game's component updates;
			// IsTrialMode reads Guide only after the flag below is set.
			Components.Add(gamerServicesComponent);
			gamerServiceInitialized = true;
		}

		private void HandleGamerServiceInitialization()
		{
			// The thread is killed at the deadline even after a successful finalize, because
			// threadInitialize is cleared only in that branch.
			if(threadInitialize != null)
			{
				if(callInitializeGamerServiceFinalize)
				{
					InitializeGamerService_Finalize();
				}
				if(forceTerminateAt < System.DateTime.Now)
				{
					threadInitialize.KillImmediately();
					threadInitialize = null;
				}
			}
		}

		protected override void Initialize()
		{
			// The font and sound managers must exist before base.Initialize, because the HUD
			// objects built below take textWriter.
			FontWrapper.Init(Content, GraphicsDevice);
			textWriter = new TextWriterImplementation();
			textWriter.AddFont("Arial28", FontWrapper.Font);

			SoundManager.Init(Content);			
			SoundManager.Instance.LoadMusicTrack("Content\\Audio\\music");

			// base.Initialize runs first, so LoadContent has set up HudPanel and the content
			// manager before the intro and HUD objects are built.
			base.Initialize();
			
			// Intro of the game
			intro = new Intro(graphics.GraphicsDevice);


			starField = new StarField(graphics);

			panelScore = new Score(textWriter);
			panelScore2 = new Score2(textWriter);
			panelPuzzleInfo = new PuzzleInfo(textWriter);

			
			// Create menus
			CreateRetailMenu();


			menuInGame = new Menu(textWriter);
			// The second argument is the id string that OnInGameMenu receives as sender.
			menuInGame.AddItem("Resume", "RESUME", OnInGameMenu);
			menuInGame.AddItem("Controls", "HELP2", OnInGameMenu);
			menuInGame.AddItem("Music / Silent", "MUSIC", OnInGameMenu);
			menuInGame.AddItem("Restart", "RESTART", OnInGameMenu);
			menuInGame.AddItem("Quit to menu", "TOMAIN", OnInGameMenu);
			menuInGame.Visible = false;

			infoHelp = new InfoText(textWriter);
			infoHelp.AddItem("INSTRUCTIONS");
			infoHelp.AddItem("Your goal is to remove as many stars from the");
			infoHelp.AddItem("grid as possible. You remove stars by combining");
			infoHelp.AddItem("them in groups of 3 or more. With a little luck");
			infoHelp.AddItem("you might get rid of all 81 of them. Change star");
			infoHelp.AddItem("with D-pad, to swap places between stars press");
			infoHelp.AddItem("and hold A + the direction in which you want");
			infoHelp.AddItem("to swap. Beware, you might get stuck. If you do");
			infoHelp.AddItem("or you run out of possible moves the stars turn");
			infoHelp.AddItem("grey. Try to leave as few stray stars behind");
			infoHelp.AddItem("as possible.... GOOD LUCK!");
			infoHelp.Visible = false;

			infoHelp2 = new InfoPicture(base.GraphicsDevice);
			infoHelp2.Visible = false;
			// A second copy of the controls picture for use from the in-game menu; HandleInfo2
			// returns from it to the in-game menu rather than the main menu.
			infoHelp2b = new InfoPicture(base.GraphicsDevice);
			infoHelp2b.Visible = false;

			buyPicture = new BuyPicture(base.GraphicsDevice);
			buyPicture.Visible = false;
			
			infoCredit = new InfoText(textWriter);
			infoCredit.AddItem("CREDITS");
			infoCredit.AddItem("");
			infoCredit.AddItem("Idea and implementation");
			infoCredit.AddItem("Lars Brandt");
			infoCredit.AddItem("");
			infoCredit.AddItem("Music");
			infoCredit.AddItem("Peter Sandqvist");
			infoCredit.AddItem("");
			infoCredit.AddItem("Special thanks to");
			infoCredit.AddItem("The XNA web community &");
			infoCredit.AddItem("MS XNA team");
			infoCredit.Visible = false;

			infoMessage = new InfoText(textWriter);
			infoMessage.Visible = false;

			puzzlePicker = new PuzzlePicker(textWriter);
			puzzlePicker.Visible = false;

			timeLimitPicker = new TimeLimitPicker(textWriter);
			timeLimitPicker.Visible = false;
			

			// Initialize save data from last session
			puzzlePicker.CurrentId = SaveData.Data.LastPuzzle;
			// These values are loaded again in OnDataLoaded once the intro ends and SaveData.Load
			// has run.
			DualTimeLeft1 = SaveData.Data.LastDualTimeLimit;
			DualTimeLeft2 = SaveData.Data.LastDualTimeLimit;
			timeLimitPicker.TimeLimit = SaveData.Data.LastDualTimeLimit;

			// Must be created before SetupBoard, which calls timeWarning.Init.
			timeWarning = new TimeWarning(graphics.GraphicsDevice);

			// Builds both boards up front, so blockRenderer and the cursors are non-null before
			// the first Update or Draw.
			SetupBoard(CurrentPuzzleId);

			// Sprites
			spriteBatch = new SpriteBatch(graphics.GraphicsDevice);

			// Gamer services
			InitializeGamerService();

			// Worker thread for the stuck checks; CheckBoard1IsStuck and CheckBoard2IsStuck queue
			// tasks on it.
			threadBackgroundTask = new ManagedThread(5);
		}
		
		/// <summary>
		/// Ids must match the strings tested in OnMainMenu.
		/// </summary>
		private void CreateRetailMenu()
		{
			menuMain = new Menu(textWriter);
			menuMain.AddItem("Start", "START", this.OnMainMenu);
			menuMain.AddItem("Solo / Duel", "PLAYERS", this.OnMainMenu);
			menuMain.AddItem("Music / Silent", "MUSIC", this.OnMainMenu);
			menuMain.AddItem("Instructions", "HELP", this.OnMainMenu);
			menuMain.AddItem("Controls", "HELP2", this.OnMainMenu);
			menuMain.AddItem("Credits", "CREDITS", this.OnMainMenu);
			menuMain.AddItem("Exit game", "QUIT", this.OnMainMenu);
		}

		/// <summary>
		/// Same as the retail menu plus a "BUY" entry that leads to TryToBuy.
		/// </summary>
		private void CreateTrialMenu()
		{
			menuMain = new Menu(textWriter);
			menuMain.AddItem("Start", "START", this.OnMainMenu);
			menuMain.AddItem("Solo / Duel", "PLAYERS", this.OnMainMenu);
			menuMain.AddItem("Music / Silent", "MUSIC", this.OnMainMenu);
			menuMain.AddItem("Purchase game", "BUY", this.OnMainMenu);
			menuMain.AddItem("Instructions", "HELP", this.OnMainMenu);
			menuMain.AddItem("Controls", "HELP2", this.OnMainMenu);
			menuMain.AddItem("Credits", "CREDITS", this.OnMainMenu);
			menuMain.AddItem("Exit game", "QUIT", this.OnMainMenu);
		}

		public static bool IsTrialMode
		{
			get
			{
				// Once retail mode is seen it is latched, so Guide is no longer queried.
				if(isFullModeKnown)
				{
					return false;
				}
				else
				{
					// Until gamer services are attached the game reports trial mode, so early
					// frames always behave as a trial.
					if(gamerServiceInitialized)
					{
						if(Guide.IsTrialMode)
						{
							return true;
						}

						isFullModeKnown = true;
						return false;
					}
					else
						return true;
				}
			}
		}

		public static bool CanPlayerBuyGame()
		{
			// Uses the pad picked during the intro; it must be set before this is called.
			return CanPlayerBuyGame(PadFacade.PrimaryPad.PlayerIndex);
		}

		public static bool CanPlayerBuyGame(PlayerIndex player)
		{
			// Any exception from the gamer lookup is treated as "cannot buy".
			try
			{
				if(!IsTrialMode)
					return false;

				SignedInGamer gamer = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player];
				if(gamer == null)
					return false;

				if(!gamer.IsSignedInToLive)
					return false;

				return gamer.Privileges.AllowPurchaseContent;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public static void PlaySound(string soundName)
		{
			// Sound names are relative to Content\Audio, e.g. "move" becomes Content\Audio\move.
			SoundManager.Instance.PlaySound("Content\\Audio\\" + soundName);
		}

		public static void PlayMusic()
		{
			if(!isMusicPlaying)
			{
				// The first play starts the track at volume 0.3. Later calls only toggle it back
				// on, relying on the track having been started once.
				if(firstMusic)
				{
					SoundManager.Instance.PlayMusic();
					SoundManager.Instance.SetMusicVolume(0.3f);
					firstMusic = false;
				}
				else
				{
					SoundManager.Instance.ToggleMusic();
				}
				isMusicPlaying = true;
			}
		}
		public static void MuteMusic()
		{
			if(isMusicPlaying)
			{
				// Pausing is a toggle, so the isMusicPlaying check keeps mute and play calls from
				// inverting the state.
				SoundManager.Instance.ToggleMusic();
				isMusicPlaying = false;
			}
		}
		public static bool IsMusicPlaying()
		{
			return isMusicPlaying;
		}

		protected override void LoadContent()
		{
			Manager.Instance.OnLoad();

			HudPanel.Init(graphics.GraphicsDevice);
		}

		protected override void UnloadContent()
		{
			Manager.Instance.OnUnload();
		}

		
		private void OnDataLoaded(object sender, EventArgs e)
		{
			// Copies the loaded puzzle id and duel time limit into the pickers and timers.
			// SetupBoard is not called here, so the current boards keep their old time values
			// until the next SetupBoard.
			puzzlePicker.CurrentId = SaveData.Data.LastPuzzle;
			DualTimeLeft1 = SaveData.Data.LastDualTimeLimit;
			DualTimeLeft2 = SaveData.Data.LastDualTimeLimit;
			timeLimitPicker.TimeLimit = SaveData.Data.LastDualTimeLimit;
		}

		protected override void Update(GameTime gameTime)
		{
			// Something has to check if the gamer service is initialized....
			HandleGamerServiceInitialization();

			Velvevo.GameInput.Instance.Update(gameTime);
			SaveDataDevice.Update();

			// Trial mode update
			if(IsTrialMode)
				this.wereInTrialLastFrame = true;
			// Detects the frame after a purchase: trial was seen earlier and is now gone, so the
			// retail menu replaces the trial menu.
			if(this.wereInTrialLastFrame && !IsTrialMode)		// Left trial mode
			{
				this.wereInTrialLastFrame = false;

				CreateRetailMenu();
			}

			if(intro.Active)
			{
				intro.Update(gameTime);
				// Each of the four pads can skip the intro, and whichever pressed Start or A
				// becomes PrimaryPad. If several press in the same frame, the highest-numbered pad
				// wins.
				if(intro.Interuptable)
				{
					if(Velvevo.GameInput.Instance.Pad1.ButtonPressed.Start || Velvevo.GameInput.Instance.Pad1.ButtonPressed.A)
					{
						PadFacade.PrimaryPad = Velvevo.GameInput.Instance.Pad1;
						intro.Active = false;
					}
					if(Velvevo.GameInput.Instance.Pad2.ButtonPressed.Start || Velvevo.GameInput.Instance.Pad2.ButtonPressed.A)
					{
						PadFacade.PrimaryPad = Velvevo.GameInput.Instance.Pad2;
						intro.Active = false;
					}
					if(Velvevo.GameInput.Instance.Pad3.ButtonPressed.Start || Velvevo.GameInput.Instance.Pad3.ButtonPressed.A)
					{
						PadFacade.PrimaryPad = Velvevo.GameInput.Instance.Pad3;
						intro.Active = false;
					}
					if(Velvevo.GameInput.Instance.Pad4.ButtonPressed.Start || Velvevo.GameInput.Instance.Pad4.ButtonPressed.A)
					{
						PadFacade.PrimaryPad = Velvevo.GameInput.Instance.Pad4;
						intro.Active = false;
					}

					// Save data is loaded only when a pad press ends the intro, after PrimaryPad
					// is known.
					if(!intro.Active)
					{
						// Load Saved Data
						SaveData.Load();
						OnDataLoaded(this, EventArgs.Empty);
						
					}

				}
				
				// Runs in the frame the intro ends. In trial mode it replaces the menu and shows
				// the purchase picture, whose two actions both return to the main menu.
				if(!intro.Active && IsTrialMode)
				{
					CreateTrialMenu();
					menuMain.Visible = false;
					buyPicture.Show(delegate() {
						buyPicture.Visible = false;
						menuMain.Visible = true;
					}
					, delegate() {
						buyPicture.Visible = false;
						menuMain.Visible = true;
					}, true);
				}
			}

			if(!intro.Active)
			{
				// Split screen camera check
				if(SplitScreen && !waitForOpponent && PadFacade.SecondaryPad == null)
				{
					SplitScreen = false;
				}

				starField.Update(gameTime);

				if(blockRenderer != null)
					blockRenderer.Update(gameTime);
				if(SplitScreen && blockRenderer2 != null)
					blockRenderer2.Update(gameTime);

				if(waitForOpponent)
				{
					// Pads 1 to 4 other than the primary are scanned. If PLAYERS already assigned
					// the only other connected pad, SecondaryPad is non-null and the wait ends at
					// once on this frame.
					for(int i = 1; i <= 4; i++)
					{
						if(!Velvevo.GameInput.Instance.Pad[i].Equals(PadFacade.PrimaryPad))
						{
							if(Velvevo.GameInput.Instance.Pad[i].ButtonPressed.Start || Velvevo.GameInput.Instance.Pad[i].ButtonPressed.A)
							{
								PadFacade.SecondaryPad = Velvevo.GameInput.Instance.Pad[i];
							}

							if(PadFacade.SecondaryPad != null)
							{
								waitForOpponent = false;
								menuMain.Visible = true;
								infoMessage.Visible = false;
							}
						}
					}
				}


				// While any overlay is visible the boards get no input and the timers do not
				// advance; each visible overlay handles its own buttons.
				if(menuMain.Visible || menuInGame.Visible || puzzlePicker.Visible || timeLimitPicker.Visible || infoHelp.Visible || infoHelp2.Visible || infoHelp2b.Visible || infoCredit.Visible || infoMessage.Visible || buyPicture.Visible)
				{
					if(menuMain.Visible)
						HandleMainMenuMove();
					if(menuInGame.Visible)
						HandleInGameMenuMove();
					if(puzzlePicker.Visible)
						HandlePuzzlePickerMove();
					if(timeLimitPicker.Visible)
						HandleTimeLimitPickerMove();
					if(infoHelp.Visible || infoHelp2.Visible || infoCredit.Visible || infoMessage.Visible)
						HandleInfo();
					if(infoHelp2b.Visible)
						HandleInfo2();
					if(buyPicture.Visible)
						HandleBuyPicture();

				}
				else if(PadFacade.PrimaryPad.ButtonPressed.Start)
				{
					// Saves, then opens the in-game menu, which also pauses the match because it
					// is now a visible overlay.
					SaveData.Save();
					menuInGame.Visible = true;
					PlaySound("move");
				}
				else
				{
					HandleInputPlayer1();
				
					// Trial constraint
					if(IsTrialMode && GameClass.ElapsedMatchTime > 150f)
					{
						buyPicture.Show(delegate() {
							buyPicture.Visible = false;
							menuMain.Visible = true;
						}
						, delegate() {
							buyPicture.Visible = false;
							menuMain.Visible = true;
						}, true);

						return;
					}

					if(Score < 81)
						ElapsedMatchTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
				
					if(SplitScreen)
					{
						HandleInputPlayer2();
				
						// Handle time mode
						bool timeOut = true;
						if(Score < 81)
						{
							timeOut = false;
							DualTimeLeft1 -= (float)gameTime.ElapsedGameTime.TotalSeconds;
						}
						if(Score2 < 81)
						{
							timeOut = false;
							DualTimeLeft2 -= (float)gameTime.ElapsedGameTime.TotalSeconds;
						}
						if(DualTimeLeft1 < 0f)
							DualTimeLeft1 = 0f;
						if(DualTimeLeft2 < 0f)
							DualTimeLeft2 = 0f;

						// Both remaining times go to the same warning.
						this.timeWarning.Check(TimeSpan.FromSeconds(DualTimeLeft1));
						this.timeWarning.Check(TimeSpan.FromSeconds(DualTimeLeft2));

						// Check for end of mode
						if(!blockRenderer.IsAnimating && !blockRenderer2.IsAnimating)
						{
							// The match ends on a full double clear, either clock at zero, or both
							// boards stuck. With both stuck, the heading becomes "MATCH ENDED"
							// instead of "TIME'S UP".
							if(timeOut || DualTimeLeft1 <= 0f || DualTimeLeft2 <= 0f || (board1IsStuck && board2IsStuck))
							{
								string message = "TIME'S UP";
								if(board1IsStuck && board2IsStuck)
									message = "MATCH ENDED";
								SaveData.Save();
								string info = string.Empty;
								if(Score == Score2)
								{
									// An 81–81 draw is broken by remaining time. For example, 40 s
									// left versus 35 s names the left player; equal times name the
									// right player.
									if(Score == 81)
									{
										info = message+"\n\nThe match is a draw";
										if(DualTimeLeft1 > DualTimeLeft2)
										{
											info += "\nbut left player finished in less time";
										}
										else
										{
											info += "\nbut right player finished in less time";
										}
									}
									else
										info = message+"\nThe match is a draw";
								}
								if(Score > Score2)
									info = string.Format(message+"\n\nLeft player won the match\n{0} - {1}", Score, Score2);
								if(Score < Score2)
									info = string.Format(message+"\n\nRight player won the match\n{0} - {1}", Score, Score2);

								// ShowMessage makes infoMessage visible, so from the next frame
								// the overlay branch runs instead of gameplay, until A or B
								// dismisses it to the main menu.
								ShowMessage(info);
							}
						}
					}
				}
			}

			base.Update (gameTime);
		}
		

		/// <summary>
		/// Returns the last finished background result, not a fresh one, so a stuck board shows up
		/// a frame or more after the move. Once true it stays true until SetupBoard clears it,
		/// because no new check is queued while the result is stuck.
		/// </summary>
		private bool CheckBoard1IsStuck()
		{
			bool result = false;
			lock(tokenCheckBoard1IsStuck)
			{
				// A check is queued only when none is running and the board is not already known
				// to be stuck.
				if(!threadedBlockBoard1IsStuckWorking && !threadedBlockBoard1IsStuck && cursor != null)
				{
					cursor1Row = cursor.CurrentBlock.RowIndex;
					cursor1Column = cursor.CurrentBlock.ColumnIndex;
					clone1Board = blockBoard.Clone();
					threadBackgroundTask.AddTask(new ThreadTask(new BackgroundThreadTaskDelegate(this.CheckBoard1IsStuck_Background)));
					threadedBlockBoard1IsStuckWorking = true;
				}
				result = threadedBlockBoard1IsStuck;
			}
			return result;
		}

		internal void CheckBoard1IsStuck_Background(Dictionary<string, object> parameters)
		{
			bool result = false;
			// If the cursor's block in the clone is not valid, the board is reported as not stuck.
			if(clone1Board.GetBlock(cursor1Row, cursor1Column).IsValid)
			{
				result = clone1Board.IsBoardStuck(cursor1Row, cursor1Column);
			}
			// The result and the cleared Working flag are published together under the lock, so
			// the main thread never sees a finished check without its result.
			lock(tokenCheckBoard1IsStuck)
			{
				threadedBlockBoard1IsStuck = result;
				threadedBlockBoard1IsStuckWorking = false;
			}
		}

		/// <summary>
		/// Mirror of CheckBoard1IsStuck for the right-hand board and cursor2.
		/// </summary>
		private bool CheckBoard2IsStuck()
		{
			bool result = false;
			lock(tokenCheckBoard2IsStuck)
			{
				if(!threadedBlockBoard2IsStuckWorking && !threadedBlockBoard2IsStuck && cursor2 != null)
				{
					cursor2Row = cursor2.CurrentBlock.RowIndex;
					cursor2Column = cursor2.CurrentBlock.ColumnIndex;
					clone2Board = blockBoard2.Clone();
					threadBackgroundTask.AddTask(new ThreadTask(new BackgroundThreadTaskDelegate(this.CheckBoard2IsStuck_Background)));
					threadedBlockBoard2IsStuckWorking = true;
				}
				result = threadedBlockBoard2IsStuck;
			}
			return result;
		}

		/// <summary>
		/// Mirror of CheckBoard1IsStuck_Background for the right-hand board.
		/// </summary>
		internal void CheckBoard2IsStuck_Background(Dictionary<string, object> parameters)
		{
			bool result = false;
			if(clone2Board.GetBlock(cursor2Row, cursor2Column).IsValid)
			{
				result = clone2Board.IsBoardStuck(cursor2Row, cursor2Column);
			}
			lock(tokenCheckBoard2IsStuck)
			{
				threadedBlockBoard2IsStuck = result;
				threadedBlockBoard2IsStuckWorking = false;
			}
		}
		
		public void HandleInputPlayer1()
		{
			// Handle different direction
			if(!blockRenderer.IsSwapping && !blockRenderer.IsRemoving && !blockRenderer.IsBoardEmpty && cursor != null)
			{
				// PopToValidBlock runs first, so the cursor and the snapshot taken for the stuck
				// check refer to a valid block.
				cursor.PopToValidBlock();
				board1IsStuck = CheckBoard1IsStuck();


				// Holding A turns directions into swaps with the neighbouring block. The D-pad
				// uses single presses while the stick uses repeats, but the swapable1 latch allows
				// only one swap until all directions are released.
				if(PadFacade.PrimaryPad.ButtonDown.A)	// Handle swap
				{
					if(swapable1)
					{
						if(PadFacade.PrimaryPad.ButtonPressed.DPadUp || PadFacade.PrimaryPad.ButtonRepeat.LeftStickUp) {
							swapable1 = false;
							blockBoard.Swap(cursor.CurrentBlock, cursor.CurrentBlock.Above); } 
						else if(PadFacade.PrimaryPad.ButtonPressed.DPadDown || PadFacade.PrimaryPad.ButtonRepeat.LeftStickDown) {
							swapable1 = false;
							blockBoard.Swap(cursor.CurrentBlock, cursor.CurrentBlock.Below); }
						else if(PadFacade.PrimaryPad.ButtonPressed.DPadRight || PadFacade.PrimaryPad.ButtonRepeat.LeftStickRight) {
							swapable1 = false;
							blockBoard.Swap(cursor.CurrentBlock, cursor.CurrentBlock.Right); } 
						else if(PadFacade.PrimaryPad.ButtonPressed.DPadLeft || PadFacade.PrimaryPad.ButtonRepeat.LeftStickLeft) {
							swapable1 = false;
							blockBoard.Swap(cursor.CurrentBlock, cursor.CurrentBlock.Left); }
					}
					else
					{
						if(PadFacade.PrimaryPad.ButtonUp.DPadUp && PadFacade.PrimaryPad.ButtonUp.DPadDown &&
							PadFacade.PrimaryPad.ButtonUp.DPadLeft && PadFacade.PrimaryPad.ButtonUp.DPadRight &&
							PadFacade.PrimaryPad.ButtonUp.LeftStickUp && PadFacade.PrimaryPad.ButtonUp.LeftStickDown &&
							PadFacade.PrimaryPad.ButtonUp.LeftStickLeft && PadFacade.PrimaryPad.ButtonUp.LeftStickRight)
							swapable1 = true;
					}
				}
				else	// Handle movement
				{
					// Releasing A re-arms swapping. Cursor movement uses repeat, so a held
					// direction keeps moving.
					swapable1 = true;

					if(PadFacade.PrimaryPad.ButtonRepeat.DPadUp || PadFacade.PrimaryPad.ButtonRepeat.LeftStickUp) { cursor.Up(); }
					else if(PadFacade.PrimaryPad.ButtonRepeat.DPadDown || PadFacade.PrimaryPad.ButtonRepeat.LeftStickDown) { cursor.Down(); }
					else if(PadFacade.PrimaryPad.ButtonRepeat.DPadRight || PadFacade.PrimaryPad.ButtonRepeat.LeftStickRight) { cursor.Right(); }
					else if(PadFacade.PrimaryPad.ButtonRepeat.DPadLeft || PadFacade.PrimaryPad.ButtonRepeat.LeftStickLeft) { cursor.Left(); }
				}
			}
		}

		/// <summary>
		/// Same scheme as HandleInputPlayer1 for the right-hand board, driven by SecondaryPad,
		/// which must be non-null in split screen.
		/// </summary>
		public void HandleInputPlayer2()
		{
			// Handle different direction
			if(!blockRenderer2.IsSwapping && !blockRenderer2.IsRemoving && !blockRenderer2.IsBoardEmpty && cursor2 != null)
			{
				cursor2.PopToValidBlock();
				board2IsStuck = CheckBoard2IsStuck();


				if(PadFacade.SecondaryPad.ButtonDown.A)	// Handle swap
				{
					if(swapable2)
					{
						if(PadFacade.SecondaryPad.ButtonPressed.DPadUp || PadFacade.SecondaryPad.ButtonRepeat.LeftStickUp) {
							swapable2 = false;
							blockBoard2.Swap(cursor2.CurrentBlock, cursor2.CurrentBlock.Above); }
						else if(PadFacade.SecondaryPad.ButtonPressed.DPadDown || PadFacade.SecondaryPad.ButtonRepeat.LeftStickDown) {
							swapable2 = false;
							blockBoard2.Swap(cursor2.CurrentBlock, cursor2.CurrentBlock.Below); }
						else if(PadFacade.SecondaryPad.ButtonPressed.DPadRight || PadFacade.SecondaryPad.ButtonRepeat.LeftStickRight) {
							swapable2 = false;
							blockBoard2.Swap(cursor2.CurrentBlock, cursor2.CurrentBlock.Right); }
						else if(PadFacade.SecondaryPad.ButtonPressed.DPadLeft || PadFacade.SecondaryPad.ButtonRepeat.LeftStickLeft) {
							swapable2 = false;
							blockBoard2.Swap(cursor2.CurrentBlock, cursor2.CurrentBlock.Left); }
					}
					else
					{
						if(PadFacade.SecondaryPad.ButtonUp.DPadUp && PadFacade.SecondaryPad.ButtonUp.DPadDown &&
							PadFacade.SecondaryPad.ButtonUp.DPadLeft && PadFacade.SecondaryPad.ButtonUp.DPadRight &&
							PadFacade.SecondaryPad.ButtonUp.LeftStickUp && PadFacade.SecondaryPad.ButtonUp.LeftStickDown &&
							PadFacade.SecondaryPad.ButtonUp.LeftStickLeft && PadFacade.SecondaryPad.ButtonUp.LeftStickRight)
							swapable2 = true;
					}
				}
				else	// Handle movement
				{
					swapable2 = true;

					if(PadFacade.SecondaryPad.ButtonRepeat.DPadUp || PadFacade.SecondaryPad.ButtonRepeat.LeftStickUp) { cursor2.Up(); }
					else if(PadFacade.SecondaryPad.ButtonRepeat.DPadDown || PadFacade.SecondaryPad.ButtonRepeat.LeftStickDown) { cursor2.Down(); }
					else if(PadFacade.SecondaryPad.ButtonRepeat.DPadRight || PadFacade.SecondaryPad.ButtonRepeat.LeftStickRight) { cursor2.Right(); }
					else if(PadFacade.SecondaryPad.ButtonRepeat.DPadLeft || PadFacade.SecondaryPad.ButtonRepeat.LeftStickLeft) { cursor2.Left(); }
				}
			}
		}
		
		protected override void Draw(GameTime gameTime)
		{
			if(intro.Active)
			{
				// The intro draws on its own, without the font batch or any 3D pass.
				graphics.GraphicsDevice.Clear(Color.White);
				intro.Draw();
				return;
			}

			// Text is collected between FontWrapper.Begin and End, so it renders after the 3D
			// boards and stays on top.
			FontWrapper.Begin();
			
			
			viewport.X = 0;
			viewport.Y = 0;
			viewport.MinDepth = 0f;
			viewport.MaxDepth = 1f;
			viewport.Width = graphics.PreferredBackBufferWidth;
			viewport.Height = graphics.PreferredBackBufferHeight;
			graphics.GraphicsDevice.Viewport = viewport;
			

			// Near plane 10 and far plane 15000 with a 45° field of view; the camera sits about
			// 3354 units from the target.
			int distanceNear = 10;
			int distanceFar = 15000;
			Matrix view = Matrix.CreateLookAt(cameraPosition, cameraTarget, Vector3.Up);
			Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio, distanceNear, distanceFar);


			graphics.GraphicsDevice.Clear(Color.Black);
			// Resets the depth and opaque blend states before the 3D pass, since SpriteBatch
			// drawing can change them.
			graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			graphics.GraphicsDevice.BlendState = BlendState.Opaque;

			// if NOT split screen
			if(!SplitScreen)
			{
				if(blockRenderer != null)
					blockRenderer.Draw(view, projection, board1IsStuck);
				starField.Draw(view, projection);
			} // ELSE (is split screen)
			else
			{
				// LEFT SCREEN
				viewport.X = 0;
				viewport.Y = 0;
				// Each half is 640 × 720, so its projection uses 640 / 720 ≈ 0.889 as its aspect
				// ratio instead of the full-screen value.
				viewport.Width = graphics.PreferredBackBufferWidth / 2;
				viewport.Height = graphics.PreferredBackBufferHeight;
				graphics.GraphicsDevice.Viewport = viewport;

				// In split screen the camera pulls back 1.3×, to (0, -1950, 3900), and aims 150
				// units higher, so the board fits the narrow half.
				view = Matrix.CreateLookAt(1.3f * cameraPosition, cameraTarget + new Vector3(0f, 150f, 0f), Vector3.Up);
				projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), viewport.Width / (float)viewport.Height, distanceNear, distanceFar);

				if(blockRenderer != null)
					blockRenderer.Draw(view, projection, board1IsStuck);
				starField.Draw(view, projection);

				// RIGHT SCREEN
				viewport.X = graphics.PreferredBackBufferWidth / 2;
				viewport.Y = 0;
				viewport.Width = graphics.PreferredBackBufferWidth / 2;
				viewport.Height = graphics.PreferredBackBufferHeight;
				graphics.GraphicsDevice.Viewport = viewport;

				view = Matrix.CreateLookAt(1.3f * cameraPosition, cameraTarget + new Vector3(0f, 150f, 0f), Vector3.Up);
				projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), viewport.Width / (float)viewport.Height, distanceNear, distanceFar);

				if(blockRenderer2 != null)
					blockRenderer2.Draw(view, projection, board2IsStuck);
				starField.Draw(view, projection);
			}

			// Restores the full-screen viewport before the HUD and overlays are drawn.
			viewport.X = 0;
			viewport.Y = 0;
			viewport.Width = graphics.PreferredBackBufferWidth;
			viewport.Height = graphics.PreferredBackBufferHeight;
			graphics.GraphicsDevice.Viewport = viewport;

			view = Matrix.CreateLookAt(cameraPosition, cameraTarget, Vector3.Up);
			projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio, distanceNear, distanceFar);
			


			panelScore.Draw();
			if(SplitScreen)
				panelScore2.Draw();

			if(SplitScreen)
			{
				spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

				// The splitter texture is drawn at x = 615, across the centre seam between the two
				// viewports.
				spriteBatch.Draw(Manager.Instance.Get<Texture2D>(Colotristar.Content.Definition.Texture.Splitter), new Vector2(615, 0), Color.White);

				spriteBatch.End();
			}

			if(SplitScreen)
				this.timeWarning.Draw(gameTime);

			panelPuzzleInfo.Draw();

			// Every overlay is drawn each frame; each is expected to skip itself when not Visible.
			menuMain.Draw();
			menuInGame.Draw();
			infoMessage.Draw();
			infoCredit.Draw();
			infoHelp.Draw();
			infoHelp2.Draw();
			infoHelp2b.Draw();
			buyPicture.Draw();
			
			puzzlePicker.Draw();
			timeLimitPicker.Draw();

			// Finialize all text rendering on top...
			FontWrapper.End();
		}
        #region Init

        /// <summary>
        /// Restarts a match. It records the seed as the last puzzle, resets the scores and both
        /// timers from the time-limit picker, and builds both 9 by 9 boards from the same seed, the
        /// second with the final flag set to true. Both boards are always built, even in solo mode.
        /// </summary>
        protected void SetupBoard(int seed)
		{
			SaveData.Data.LastPuzzle = seed;
			DualTimeLeft1 = timeLimitPicker.TimeLimit;
			DualTimeLeft2 = timeLimitPicker.TimeLimit;
			ElapsedMatchTime = 0f;
			Score = 0;
			Score2 = 0;
            
			// Setup board #1
			blockRenderer = new BlockRenderer(1);
			blockBoard = new BlockBoard();
			blockRenderer.AttachBoard(blockBoard);
			blockBoard.Setup(9, 9, seed, false);
			cursor = new Cursor(blockBoard, blockRenderer);
			// Clears the latched stuck state. A background check that is still running may still
			// write its result afterwards.
			board1IsStuck = false;
			threadedBlockBoard1IsStuck = false;
			threadedBlockBoard1IsStuckWorking = false;

			// Setup board #2
			blockRenderer2 = new BlockRenderer(2);
			blockBoard2 = new BlockBoard();
			blockRenderer2.AttachBoard(blockBoard2);
			blockBoard2.Setup(9, 9, seed, true);
			cursor2 = new Cursor(blockBoard2, blockRenderer2);
			board2IsStuck = false;
			threadedBlockBoard2IsStuck = false;
			threadedBlockBoard2IsStuckWorking = false;

			// Must come after the timers are reset, so the warning starts from the same limit.
			timeWarning.Init(TimeSpan.FromSeconds(timeLimitPicker.TimeLimit));
		}
        #endregion


        #region Puzzle

        public static int CurrentPuzzleId
		{
			get
			{
				// Static, but it reads the picker created in Initialize, so it fails if called
				// before then.
				return puzzlePicker.CurrentId;
			}
		}
        #endregion


        #region HandleMainMenuMove

        private void HandleMainMenuMove()
		{
			// The main menu moves on a single D-pad press or on stick repeat; A fires the selected
			// item's handler, OnMainMenu.
			if(PadFacade.PrimaryPad.ButtonPressed.DPadUp || PadFacade.PrimaryPad.ButtonRepeat.LeftStickUp)
			{
				menuMain.Up();
			}
			if(PadFacade.PrimaryPad.ButtonPressed.DPadDown || PadFacade.PrimaryPad.ButtonRepeat.LeftStickDown)
			{
				menuMain.Down();
			}
			if(PadFacade.PrimaryPad.ButtonPressed.A)
			{
				GameClass.PlaySound("move");
				menuMain.TriggerSelected();
			}
		}
        #endregion


        #region OnMainMenu

        private void OnMainMenu(object sender, EventArgs ea)
		{
			// The menu passes the selected item's id string as sender. Each id matches one of the
			// tests below.
			string itemId = (string)sender;

			if(itemId.Equals("QUIT"))
			{
				// Trial players are shown the purchase picture before quitting; its first action
				// exits and its second returns to the menu.
				if(IsTrialMode)
				{
					menuMain.Visible = false;

					buyPicture.Show(delegate() {
							buyPicture.Visible = false;
							this.Exit();
						}
						, delegate() {
							buyPicture.Visible = false;
							menuMain.Visible = true;
						});
				}
				else
					this.Exit();
			}
			if(itemId.Equals("START"))
			{
				// Trial mode skips the puzzle picker and starts puzzle 0 at once.
				if(IsTrialMode)
				{
					menuMain.Visible = false;
					SetupBoard(0);
				}
				else
				{
					menuMain.Visible = false;
					puzzlePicker.Visible = true;
				}
			}
			if(itemId.Equals("PLAYERS"))
			{
				if(IsTrialMode)
				{
					menuMain.Visible = false;
					buyPicture.Show(delegate() {
							buyPicture.Visible = false;
							menuMain.Visible = true;
						}
						, delegate() {
							buyPicture.Visible = false;
							menuMain.Visible = true;
						});
				}
				else
				{
					// Selecting PLAYERS in duel mode switches back to solo.
					if(SplitScreen)
					{
						SplitScreen = false;
					}
					else
					{
						bool twoGamerFound = false;
						bool moreThanTwoGamerFound = false;

						// Counts the connected pads other than the primary one. With one found, it
						// becomes SecondaryPad; with two or more, SecondaryPad is cleared, so
						// player 2 must identify themselves by pressing a button while
						// waitForOpponent is set.
						for(int i = 1; i <= 4; i++)
						{
							if(!Velvevo.GameInput.Instance.Pad[i].Equals(PadFacade.PrimaryPad) && Velvevo.GameInput.Instance.Pad[i].IsConnected)
							{
								if(twoGamerFound)
								{
									moreThanTwoGamerFound = true;
									PadFacade.SecondaryPad = null;
								}
								else
								{
									PadFacade.SecondaryPad = Velvevo.GameInput.Instance.Pad[i];
								}
								twoGamerFound = true;
							}
						}

						if(twoGamerFound)
						{
							menuMain.Visible = false;
							SplitScreen = true;
							waitForOpponent = true;
							if(moreThanTwoGamerFound)
							{
								ShowMessage("Player 2, please press start on your controller");
								PadFacade.SecondaryPad = null;
							}
						}
						else
						{
							menuMain.Visible = false;
							ShowMessage("Please connect / turn on\ngamepad for player 2");
						}
					}
				}
			}
			if(itemId.Equals("MUSIC"))
			{
				if(IsMusicPlaying())
					MuteMusic();
				else
					PlayMusic();
			}
			if(itemId.Equals("HELP"))
			{
				menuMain.Visible = false;
				infoHelp.Visible = true;
			}
			if(itemId.Equals("HELP2"))
			{
				menuMain.Visible = false;
				infoHelp2.Visible = true;
			}
			if(itemId.Equals("CREDITS"))
			{
				menuMain.Visible = false;
				infoCredit.Visible = true;
			}
			if(itemId.Equals("BUY"))
			{
				TryToBuy();
			}
		}

		private void TryToBuy()
		{
			try
			{
				// Opens the store only for a signed-in trial player with purchase rights. Any
				// other case, or an exception, shows a message instead.
				if(CanPlayerBuyGame())
				{
					Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(PadFacade.PrimaryPad.PlayerIndex);
				}
				else
				{
					menuMain.Visible = false;
					ShowMessage("Sorry, you are either not correctly\nsigned into Xbox Live or your profile\nsettings prevent you from purchasing\nitems from the Marketplace.");
				}
			}
			catch(Exception)
			{
				menuMain.Visible = false;
				ShowMessage("Sorry, we're unable to open\nXbox Live Marketplace. Instead, please try and\npurchase the game from the dashboard.");
			}
		}

        #endregion


        #region HandleInGameMenuMove

        public static bool InGameMenuVisible
		{
			get
			{
				// Also true while the in-game copy of the controls picture is open, since that
				// overlay comes from the in-game menu.
				return menuInGame.Visible || infoHelp2b.Visible;
			}
		}
		private void HandleInGameMenuMove()
		{
			if(PadFacade.PrimaryPad.ButtonPressed.DPadUp || PadFacade.PrimaryPad.ButtonRepeat.LeftStickUp)
			{
				menuInGame.Up();
			}
			if(PadFacade.PrimaryPad.ButtonPressed.DPadDown || PadFacade.PrimaryPad.ButtonRepeat.LeftStickDown)
			{
				menuInGame.Down();
			}
			if(PadFacade.PrimaryPad.ButtonPressed.A)
			{
				GameClass.PlaySound("move");
				menuInGame.TriggerSelected();
			}
			// B closes the in-game menu, which resumes play on the next frame.
			if(PadFacade.PrimaryPad.ButtonPressed.B)
			{
				GameClass.PlaySound("move");
				menuInGame.Visible = false;
			}
		}

		private void OnInGameMenu(object sender, EventArgs ea)
		{
			string itemId = (string)sender;

			// RESUME needs no action: the shared line at the end of this method hides the menu.
			if(itemId.Equals("RESUME"))
			{
				// Nothing needs to be done, the last line when closing the menu will make us resume the game automatically
			}
			if(itemId.Equals("RESTART"))
			{
				SetupBoard(CurrentPuzzleId);
			}
			// Hides the in-game menu and shows the main menu; the board under it stays as it was.
			if(itemId.Equals("TOMAIN"))
			{
				menuMain.Visible = true;
			}
			// Shows the in-game copy of the controls picture; closing it returns to the in-game
			// menu via HandleInfo2.
			if(itemId.Equals("HELP2"))
			{
				infoHelp2b.Visible = true;
			}
			if(itemId.Equals("MUSIC"))
			{
				if(IsMusicPlaying())
					MuteMusic();
				else
					PlayMusic();
				// Returns early, so the menu stays open after toggling music.
				return;
			}


			menuInGame.Visible = false;
		}

        #endregion



        #region HandlePuzzlePickerMove

        private void HandlePuzzlePickerMove()
		{
			// Up and down rebuild the board at once, so the boards behind the picker show the
			// newly picked puzzle; left and right move without rebuilding.
			if(PadFacade.PrimaryPad.ButtonPressed.DPadUp || PadFacade.PrimaryPad.ButtonPressed.LeftStickUp)
			{
				GameClass.PlaySound("move");
				puzzlePicker.MoveUp();
				SetupBoard(CurrentPuzzleId);
			}
			if(PadFacade.PrimaryPad.ButtonPressed.DPadDown || PadFacade.PrimaryPad.ButtonPressed.LeftStickDown)
			{
				GameClass.PlaySound("move");
				puzzlePicker.MoveDown();
				SetupBoard(CurrentPuzzleId);
			}
			if(PadFacade.PrimaryPad.ButtonPressed.DPadLeft || PadFacade.PrimaryPad.ButtonPressed.LeftStickLeft)
			{
				GameClass.PlaySound("move");
				puzzlePicker.MoveLeft();
			}
			if(PadFacade.PrimaryPad.ButtonPressed.DPadRight || PadFacade.PrimaryPad.ButtonPressed.LeftStickRight)
			{
				GameClass.PlaySound("move");
				puzzlePicker.MoveRight();
			}
			if(PadFacade.PrimaryPad.ButtonPressed.A)
			{
				GameClass.PlaySound("move");
				puzzlePicker.Visible = false;
				// Duel play continues to the time-limit picker; solo play starts the picked puzzle
				// straight away.
				if(SplitScreen)
				{
					timeLimitPicker.Visible = true;
				}
				else
				{
					SetupBoard(CurrentPuzzleId);
				}
			}
			if(PadFacade.PrimaryPad.ButtonPressed.B)
			{
				GameClass.PlaySound("move");
				puzzlePicker.Visible = false;
				menuMain.Visible = true;
			}
		}

		private void HandleTimeLimitPickerMove()
		{
			// Repeat input lets a held direction keep stepping the limit.
			if(PadFacade.PrimaryPad.ButtonRepeat.DPadUp || PadFacade.PrimaryPad.ButtonRepeat.LeftStickUp)
			{
				GameClass.PlaySound("move");
				timeLimitPicker.MoveUp();
			}
			if(PadFacade.PrimaryPad.ButtonRepeat.DPadDown || PadFacade.PrimaryPad.ButtonRepeat.LeftStickDown)
			{
				GameClass.PlaySound("move");
				timeLimitPicker.MoveDown();
			}
			if(PadFacade.PrimaryPad.ButtonPressed.A)
			{
				GameClass.PlaySound("move");
				timeLimitPicker.Visible = false;
				// Saves the limit before SetupBoard, which reads timeLimitPicker.TimeLimit into
				// both countdowns.
				SaveData.Data.LastDualTimeLimit = timeLimitPicker.TimeLimit;
				SetupBoard(CurrentPuzzleId);
			}
			if(PadFacade.PrimaryPad.ButtonPressed.B)
			{
				GameClass.PlaySound("move");
				timeLimitPicker.Visible = false;
				puzzlePicker.Visible = true;
			}
		}

        #endregion


        #region HandleInfo

        private void HandleInfo()
		{
			// Closes all four text and picture panels and returns to the main menu. Clearing
			// waitForOpponent here also cancels a duel that is waiting for player 2, and the
			// split-screen check in Update then turns SplitScreen off if SecondaryPad is still
			// null.
			if(PadFacade.PrimaryPad.ButtonPressed.A || PadFacade.PrimaryPad.ButtonPressed.B)
			{
				GameClass.PlaySound("move");
				infoHelp.Visible = false;
				infoHelp2.Visible = false;
				infoCredit.Visible = false;
				infoMessage.Visible = false;
				waitForOpponent = false;
				menuMain.Visible = true;
			}
		}
		private void HandleInfo2()
		{
			if(PadFacade.PrimaryPad.ButtonPressed.A || PadFacade.PrimaryPad.ButtonPressed.B)
			{
				GameClass.PlaySound("move");
				infoHelp2b.Visible = false;
				menuInGame.Visible = true;
			}
		}

		private void HandleBuyPicture()
		{
			// While DelayActions is set, the return ends the method, so a pressed A or X in the
			// same frame is ignored too.
			if(PadFacade.PrimaryPad.ButtonPressed.B)
			{
				if(buyPicture.DelayActions)
					return;

				GameClass.PlaySound("move");
				buyPicture.ExecuteActionB();
			}
			if(PadFacade.PrimaryPad.ButtonPressed.A)
			{
				if(buyPicture.DelayActions)
					return;

				GameClass.PlaySound("move");
				buyPicture.ExecuteActionA();
			}
			// X always attempts a purchase, even while DelayActions is set, and puts the main menu
			// back underneath.
			if(PadFacade.PrimaryPad.ButtonPressed.X)
			{
				GameClass.PlaySound("move");
				buyPicture.Visible = false;
				menuMain.Visible = true;
				TryToBuy();
			}
		}

		private void ShowMessage(string text)
		{
			// Clears the old text first, so each message replaces the previous one.
			infoMessage.Clear();
			infoMessage.AddItem(text);
			infoMessage.Visible = true;
		}
        #endregion
    }
}
