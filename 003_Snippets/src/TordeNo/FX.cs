/*
 * Keeps a fixed pool of 256 particle effects in g.fx, with positions and velocities held in 16.16
 * fixed point. addFx claims the first slot not in use, and addRandFx uses it to spray a burst of
 * coloured particles. liveAll advances each used slot once per call and frees it when its alpha
 * runs out. render draws one effect by type, shifting its position back to whole pixels.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;
using Snippets;

namespace TordeNo
{
	class FX
	{
		public bool used;
		int x;
		int y;
		int alpha;
		int vx;
		int vy;
		EffectType type;
		Color color;

		public static void initList()
		{
			g.fx = new FX[256];
			for (int i = 0; i < g.fx.Count(); i++)
			{
				g.fx[i] = new FX();
			}
		}

		public static int getFreeIndex()
		{
			for (int i = 0; i < g.fx.Count(); i++)
			{
				if (!g.fx[i].used)
				{
					return i;
				}
			}
			// Returned when all 256 slots are in use; addFx passes it on and the burst just drops
			// that particle.
			return -1;
		}



		public static void addRandFx(int x, int y, Color brickColor)
		{
			int i;
			int nfx;
			int dmaxnfx;
			int vx, vy;
			int index;

			dmaxnfx = 15;
			// Burst size is 8 plus fRand() scaled by 16 and truncated; for example, fRand() = 0.5
			// gives 16 particles.
			nfx = 8 + (int)(cpp.fRand() * (dmaxnfx + 1));
			for (i = 0; i < nfx; i++)
			{
				// Horizontal speed is up to 4 pixels per frame (65536 * 4) and is negated below so
				// particles fly left; vy is within half a pixel up or down.
				vx = (int)(cpp.fRand() * 65536 * 4);
				vy = (int)(32768 - cpp.fRand() * 65536);

				vx = -vx;
				// Shifting by 16 turns pixel coordinates into 16.16 fixed point.
				index = FX.addFx(EffectType.ClassicEffect, x << 16, y << 16, vx, vy, 255);
				if (index != -1)
				{
					g.fx[index].color = brickColor;
				}
			}
		}

		public static int addFx(EffectType et, int x, int y, int vx, int vy, int alpha)
		{
			int id;
			id = getFreeIndex();
			if (id == -1)
			{
				return -1;
			}

			g.fx[id].type = et;
			g.fx[id].used = true;
			g.fx[id].x = x;
			g.fx[id].y = y;
			g.fx[id].vx = vx;
			g.fx[id].vy = vy;
			g.fx[id].alpha = alpha;

			return id;
		}

		public static void liveAll()
		{
			for (int i = g.fx.Count() - 1; i >= 0; i--)
			{
				if (g.fx[i].used)
				{
					bool alive;
					alive = g.fx[i].live();
					if (!alive)
					{
						g.fx[i].used = false;
					}
				}
			}
		}

		public bool live()
		{
			switch (this.type)
			{
				case EffectType.ClassicEffect:
					x += vx;
					y += vy;
					// Starting from 255, alpha reaches -1 on the 32nd call, so a classic particle
					// lives 32 frames.
					alpha -= 8;
					// The remainder keeps each horizontal push under one pixel per frame in
					// magnitude.
					vx += cpp.rand() % 65536;
					if (alpha <= 0)
					{
						return false;
					}
					break;

				default:
					x += vx;
					y += vy;
					alpha -= 4;
					// Adds a quarter pixel per frame of downward speed, like gravity; with alpha
					// dropping by 4, these effects last 64 frames.
					vy += 16384;
					if (alpha <= 0)
					{
						return false;
					}
					break;
			}
			return true;
		}

		public void render()
		{
			switch (this.type)
			{
				case EffectType.ClassicEffect:
					SpriteEnum st;
					st = SpriteEnum.FX_1;
					Color color1;
					color1 = this.color;
					color1.A = (byte)this.alpha;
					bool smooth = true;
					if (g.pauseMode || g.pauseCountBack > 0.0f)
					{
						smooth = false;
					}
					g.spriteManager.blitSpriteAlphaColorize(x >> 16, y >> 16, st, color1, 64f, smooth);
					break;
				case EffectType.Debris1:
					g.game.renderDebris(0, x >> 16, y >> 16, this.color, 0);
					break;
				case EffectType.Debris2:
					g.game.renderDebris(1, x >> 16, y >> 16, this.color, 0);
					break;
				case EffectType.Debris3:
					g.game.renderDebris(2, x >> 16, y >> 16, this.color, 0);
					break;
			}
		}
	}
}
