/*
 * Base for a menu screen that owns an ordered list of widgets, draws them in list order and routes
 * this frame's gestures to them. Update reads the shared GestureManager.gestureList, so it sees
 * current input only after GestureManager.Update has refilled that list. Each gesture goes to
 * every widget whose region contains it, so overlapping widgets all receive it. Widgets are looked
 * up by id, and the first match wins.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using System;
using System.Collections.Generic;
using System.Linq;


namespace Snippets
{
    abstract class GenericMenu
    {
        public List<GMWidget> widgetList = new List<GMWidget>();

        public abstract void Initialize();
        public abstract void Draw(TordeNoTime gameTime);

        public virtual void gotFocusFromBack()
        {
        }

        public virtual void Update(TordeNoTime gameTime)
        {//Update in GenericMenu ins't for animating, but for Hit management
            for (int i = 0; i < widgetList.Count(); i++)
            {
                for (int j = 0; j < GestureManager.gestureList.Count(); j++)
                {
                    var gs = GestureManager.gestureList[j];                    

                    if (widgetList[i].hitInside(gs.Position.X, gs.Position.Y))
                    {
                        // Positions are truncated to int before receiveGesture makes them
                        // widget-relative.
                        widgetList[i].receiveGesture(gs.GestureType, (int)gs.Position.X, (int)gs.Position.Y);
                    }
                }

            }
        }

        protected void drawWidgets(TordeNoTime gameTime)
        {
            for (int i = 0; i < widgetList.Count(); i++)
            {
                widgetList[i].Draw(gameTime);
            }
        }


        protected void addWidget(GMWidget widget)
        {
            widgetList.Add(widget);
        }

        protected GMWidget getWidgetByName(string name)
        {
            for (int i = 0; i < widgetList.Count(); i++)
            {
                if (widgetList[i].getID() == name)
                {
                    return widgetList[i];
                }
            }

            return null;
        }

        protected int getWidgetIndexByName(string name)
        {
            for (int i = 0; i < widgetList.Count(); i++)
            {
                if (widgetList[i].getID() == name)
                {
                    return i;
                }
            }

            // -1 means no widget has that id; replaceWidgetByName relies on it.
            return -1;
        }


        protected bool replaceWidgetByName(string name, GMWidget widget)
        {
            int i = getWidgetIndexByName(name);
            if (i == -1)
            {
                return false;
            }

            // Replacing in place keeps the new widget at the old one's draw and hit-test position.
            widgetList[i] = widget;
            return true;
        }
    }
}
