/*
 * Game base class that forwards each MonoGame lifecycle event to the state machine in g.mainFSM
 * and puts the graphics device, content manager and frame timing into the static g holder. Update
 * and Draw wrap Update2 and Draw2 so that the first three exceptions are reported and swallowed,
 * while a fourth ends the game. Subclasses hook construction through preConstructor and
 * postConstructor. They can render through the letterbox helpers, which draw the scene off-screen
 * at a size bounded by an aspect-ratio range or at a fixed 480x800. The helpers then composite it
 * centered on the window.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TordeNo.Networking;
using Snippets;

// MONOGAME

namespace TordeNo
{
    public class BaseXNAMain : Game
    {
	    /// <summary>
	    /// Set by the DeviceReset event and handled at the start of the next Draw2, so the state
	    /// machine sees the reset on the draw path.
	    /// </summary>
	    bool deviceResetFlag;
	    /// <summary>
	    /// Shared by Update and Draw and never reset, so the count covers the whole run.
	    /// </summary>
	    private int crashCount;

	    public GameTime xnaGameTime;
	    public int activations;
	    /// <summary>
	    /// In g.tordeNoTime milliseconds, taken at the most recent activation.
	    /// </summary>
	    public int lastActivationTimestamp;

        /// <summary>
        /// Off-screen target kept between frames by the letterbox helpers and recreated only when
        /// missing, disposed or, in the aspect-ratio helper, of the wrong size.
        /// </summary>
        protected RenderTarget2D rt2dLetterbox;

        // constructor base, per si si en diu diferent
	    public BaseXNAMain()
	    {
            // Runs first, before preInitialize and before the graphics device manager exists.
            preConstructor();

		    Initialization.preInitialize();
		    // init graphics device manager
		    g.graphics = new GraphicsDeviceManager(this);
            g.graphics.PreferMultiSampling = false;

            Content.RootDirectory = "Content";

            // Starts the back buffer at the window's current client size.
            g.graphics.PreferredBackBufferWidth = Window.ClientBounds.Width;
            g.graphics.PreferredBackBufferHeight = Window.ClientBounds.Height;

            // With a variable time step, TargetElapsedTime below doesn't pace Update; Update and
            // Draw run once per frame.
            IsFixedTimeStep = false;

            TargetElapsedTime = TimeSpan.FromSeconds(1.0/60.0);

            g.graphics.DeviceReset += new EventHandler<EventArgs>(OnDeviceReset);

            // Lets the state machine end the game by calling OnExiting on this instance.
            MainFSM.ExitFunction exitAction = () =>
            {
                OnExiting(this, null);
            };
		    g.mainFSM = new MainFSM(exitAction);

            // Runs once the manager and state machine exist but before ApplyChanges, so
            // back-buffer settings changed here take effect.
            postConstructor();

            g.graphics.ApplyChanges();
            

	    }

        public virtual void preConstructor() { }
        public virtual void postConstructor() { }

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
		{
		    g.mainFSM.Initialize();
			base.Initialize();
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
		    // The device only exists from this point on, so the state machine's LoadContent can
		    // rely on g.GraphicsDevice and g.Content.
		    g.GraphicsDevice = base.GraphicsDevice;
            g.Content = base.Content;
		    g.mainFSM.LoadContent();
		}

		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		protected override void UnloadContent()
		{
		}

		public void OnDeviceReset(object sender, EventArgs e)
		{
			deviceResetFlag = true;
		}

        protected override void OnActivated(object sender, EventArgs args)
		{
			activations++;
            lastActivationTimestamp = g.tordeNoTime.totalMilis;

		    g.mainFSM.OnActivated();

			// When more than 180 minutes have passed since g.sentHelloTimestamp, a hello is sent
			// and the advert counters reset.
			if (DateTime.Now.Subtract(g.sentHelloTimestamp).TotalMinutes > 180)
			{
				g.sentHelloTimestamp = DateTime.Now;
				NetSend.hello();
				if (g.intAdManager != null)
				{
                    g.intAdManager.resetAdvertCounters();
				}
			}		
			base.OnActivated(sender, args);
		}

		protected override void OnDeactivated(object sender, EventArgs args)
		{
		    g.mainFSM.OnDeactivated();
			base.OnDeactivated(sender, args);
		}

		protected override void OnExiting(object sender, EventArgs args)
		{
		    g.mainFSM.OnExiting();
			base.OnExiting(sender, args);
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{
			// est catch és per controlar les excepcions d'MonoGame (TargetInvocationException)
			try
			{
				Update2(gameTime);
			}
			catch (Exception ex)
			{
				// The first three exceptions are reported and the rest of that update is
				// abandoned; the fourth also asks the state machine to exit and is rethrown.
				crashCount++;
                CrashReportHelper.reportUnhandledException(ex, "", null);
				if (crashCount > 3)
				{
				    g.mainFSM.Exit();
					throw;
				}
			}
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw(GameTime gameTime)
		{
            // By default GUI coordinates map to the whole viewport; the letterbox helpers set
            // their own mapping before they call Draw2.
            CoordConv.setGUITransformationParameters(g.guiWidth, g.guiHeight, new Rectangle(0, 0, g.GraphicsDevice.Viewport.Width, g.GraphicsDevice.Viewport.Height));

			// est catch és per controlar les excepcions d'MonoGame (TargetInvocationException)
			try
			{
				Draw2(gameTime);
			}
			catch (Exception ex)
			{
				crashCount++;
                CrashReportHelper.reportUnhandledException(ex, "", null);
				if (crashCount > 3)
				{
				    g.mainFSM.Exit();
					throw;
				}
			}
		}

		void Update2(GameTime gameTime)
		{
			xnaGameTime = gameTime;
			// Update2 and Draw2 each refresh g.tordeNoTime from their own GameTime, passing true
			// here and false in Draw2.
			g.tordeNoTime.getDataFromTimespans(gameTime.ElapsedGameTime, gameTime.TotalGameTime, true);
            g.mainFSM.Update(g.tordeNoTime);
			base.Update(gameTime);
		}

		protected void Draw2(GameTime gameTime)
		{
			xnaGameTime = gameTime;
            g.lastViewport = g.GraphicsDevice.Viewport;
			if (deviceResetFlag)
			{
				deviceResetFlag = false;
                g.mainFSM.OnDeviceReset();
			}

            g.tordeNoTime.getDataFromTimespans(gameTime.ElapsedGameTime, gameTime.TotalGameTime, false);

            // Frames of 1 ms or less skip the state machine's drawing, though base.Draw still
            // runs.
            if (g.tordeNoTime.secondsThisFrame > 0.001f)
			{
				// només si el temps és prou gran
                g.mainFSM.Draw(g.tordeNoTime);
			}
			base.Draw(gameTime);
		}

        /// <summary>
        /// Keeps the drawn aspect ratio within [minAspectRatio, maxAspectRatio], swapped if given
        /// reversed, over the viewport less spaceForTopAdvert rows at the top. Inside that range
        /// the scene draws straight to the screen. Outside it, the scene goes into rt2dLetterbox,
        /// which is centered over a cleared screen and an optional background; a srcRect of width 0
        /// means the whole bgTex.
        /// </summary>
        protected void letterboxRenderHelper(GameTime gameTime, float minAspectRatio, float maxAspectRatio, 
            Texture2D bgTex, Rectangle srcRect, Microsoft.Xna.Framework.Color clearColor, int spaceForTopAdvert=0)
        {
	        int newWidth, newHeight;
	        bool letterBox = false;

	        if (srcRect.Width == 0 && bgTex != null)  // uses la imatge de fons sencera per defecte
	        {
		        srcRect = new Rectangle(0, 0, bgTex.Width, bgTex.Height);
	        }

	        if (maxAspectRatio < minAspectRatio)
	        {
		        Tools.swap(ref minAspectRatio, ref maxAspectRatio);
	        }

            Viewport v = g.GraphicsDevice.Viewport;
	        int windowWidth = v.Width;
	        int windowHeight = v.Height;
	        windowHeight -= spaceForTopAdvert;

	        float aspectRatio = (float)windowWidth / (float)windowHeight;
	        if (aspectRatio < minAspectRatio || aspectRatio > maxAspectRatio)
	        {
		        letterBox = true;
	        }

	        if (letterBox)
	        {
		        // Too wide: keep the full height and take the width from minAspectRatio, rounded
		        // up to a multiple of 4; 600 high with minAspectRatio 0.75 gives 450, then 452.
		        // Too narrow: keep the full width and derive the height from maxAspectRatio.
		        if (aspectRatio > maxAspectRatio)
		        {
			        newHeight = windowHeight;
			        newWidth = (int)(newHeight * minAspectRatio);
			        while (newWidth % 4 != 0)
			        {
				        newWidth++;
			        }
		        }
		        else
		        {
			        newWidth = windowWidth;
			        newHeight = (int)(newWidth / maxAspectRatio);
		        }

		        // recrea el bitmap de letterbox si fa falta
                if (rt2dLetterbox == null || rt2dLetterbox.IsDisposed || rt2dLetterbox.Width != newWidth || rt2dLetterbox.Height != newHeight)
		        {
                    if (rt2dLetterbox != null)
                    {
                        rt2dLetterbox.Dispose();
                    }
                    rt2dLetterbox = new RenderTarget2D(g.GraphicsDevice, newWidth, newHeight);
		        }

		        // Centers the target in the area below the advert space and maps GUI coordinates
		        // to that rectangle before Draw2, so input and drawing line up.
		        int x = (windowWidth - rt2dLetterbox.Width) / 2;
		        int y = (windowHeight - rt2dLetterbox.Height) / 2 + spaceForTopAdvert;
                CoordConv.setGUITransformationParameters(g.guiWidth, g.guiHeight, new Rectangle(x, y, rt2dLetterbox.Width, rt2dLetterbox.Height));

                // Draw2 renders into the target; the back buffer is then restored and cleared
                // before compositing.
                g.GraphicsDevice.SetRenderTarget(rt2dLetterbox);

				Draw2(gameTime);

                g.GraphicsDevice.SetRenderTarget(null);
                g.GraphicsDevice.Clear(clearColor);

                g.guiSpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null);

			    if (bgTex != null)
			    {
                    g.spriteBatch.Draw(bgTex, new Rectangle(0, 0, windowWidth, windowHeight), srcRect, Microsoft.Xna.Framework.Color.White);
			    }

                Rectangle dst = new Rectangle(x, y, rt2dLetterbox.Width, rt2dLetterbox.Height);
                g.spriteBatch.Draw(rt2dLetterbox, dst, Color.White);

                g.spriteBatch.End();
	        }
	        else
	        {
                // No letterbox: GUI coordinates map to the full width below the advert space.
                CoordConv.setGUITransformationParameters(g.guiWidth, g.guiHeight, new Rectangle(0, spaceForTopAdvert, windowWidth, windowHeight));
			    Draw2(gameTime);
	        }        
        }

        /// <summary>
        /// Draws the scene into a fixed 480x800 target and shows it centered below the advert
        /// space, scaled by the largest factor that fits both sides. A 1080x1920 viewport with no
        /// advert gives factors 2.25 and 2.4, so 2.25 is used: 1080x1800 at (0, 60).
        /// </summary>
        protected void letterboxRenderHelperPixelArt(GameTime gameTime, float minAspectRatio, float maxAspectRatio,
                Texture2D bgTex, Rectangle srcRect, Microsoft.Xna.Framework.Color clearColor, int spaceForTopAdvert = 0)
        {
            if (srcRect.Width == 0 && bgTex != null)  // uses la imatge de fons sencera per defecte
            {
                srcRect = new Rectangle(0, 0, bgTex.Width, bgTex.Height);
            }

            if (maxAspectRatio < minAspectRatio)
            {
                Tools.swap(ref minAspectRatio, ref maxAspectRatio);
            }

	        if (rt2dLetterbox == null || rt2dLetterbox.IsDisposed)
	        {
		        // Created once at 480x800 and never resized here, unlike in the aspect-ratio
		        // helper.
		        rt2dLetterbox = new RenderTarget2D(g.GraphicsDevice, 480, 800);
	        }

            int w, h, xx, yy ;

            Viewport v = g.GraphicsDevice.Viewport;
            int logicalScreenWidth = v.Width;
            int logicalScreenHeight = v.Height - spaceForTopAdvert;

            xx = yy = 0;

            float factorX = logicalScreenWidth / 480f;
            float factorY = logicalScreenHeight / 800f;
            float superFactor = Math.Min(factorX, factorY);

            w = (int)Math.Round(480 * superFactor);
            h = (int)Math.Round(800 * superFactor);
            xx = (logicalScreenWidth - w) / 2;
            yy = (logicalScreenHeight - h) / 2 + spaceForTopAdvert;

            CoordConv.setGUITransformationParameters(g.guiWidth, g.guiHeight, new Rectangle(xx, yy, w, h));

            g.GraphicsDevice.SetRenderTarget(rt2dLetterbox);

            Draw2(gameTime);

            g.GraphicsDevice.SetRenderTarget(null);
            g.GraphicsDevice.Clear(clearColor);

            g.guiSpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null);

            if (bgTex != null)
            {
                g.spriteBatch.Draw(bgTex, new Rectangle(0, 0, logicalScreenWidth, logicalScreenHeight), srcRect, Microsoft.Xna.Framework.Color.White);
            }

            Rectangle dst = new Rectangle(xx, yy, w, h);
            g.spriteBatch.Draw(rt2dLetterbox, dst, Color.White);

            g.spriteBatch.End();
        }
    }
}
