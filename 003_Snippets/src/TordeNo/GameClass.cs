using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Snippets;

namespace TordeNo
{
    class GameClass
    {
        public RasterizerState scissorState = new RasterizerState { ScissorTestEnable = true };

        public bool initGame() { throw new NotImplementedException(); }
        public void initGameTombstoned() { throw new NotImplementedException(); }
        public void update(TordeNoTime gameTime) { throw new NotImplementedException(); }
        public void render(TordeNoTime gameTime) { throw new NotImplementedException(); }
        public void setGameMode(GameStatus status) { throw new NotImplementedException(); }
        public void genBalls(int n) { throw new NotImplementedException(); }
        public void addAid(int x, int y, char type) { throw new NotImplementedException(); }
        public void addBullet(int x, int y) { throw new NotImplementedException(); }
        public void drawRectangle(Rectangle rect, Color color, int depth) { throw new NotImplementedException(); }
        public void renderDebris(int type, int x, int y, Color color, int depth) { throw new NotImplementedException(); }
        public string getTimeString(int milis) { throw new NotImplementedException(); }
        public void setupSpriteList() { throw new NotImplementedException(); }
    }
}
