/*
 * Keeps a fixed-size stack of up to 16 menus and forwards Update and Draw only to the top one.
 * currentMenu counts the stacked menus, so the top sits at currentMenu - 1, and popped entries
 * stay in the array until overwritten. Pushing or replacing calls Initialize on the new menu.
 * Going back raises evtGoBackMenu before telling the newly exposed menu it regained focus.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
namespace Snippets
{
    class GenericMenuManager
    {
        private GenericMenu[] menuStack = new GenericMenu[MaxStackedMenus];

        private const int MaxStackedMenus = 16;

        private int currentMenu;

        public delegate void GoBackMenu();
        public GoBackMenu evtGoBackMenu;

        public void clear()
        {
            currentMenu = 0;
        }

        public void addMenu(GenericMenu menu)
        {
            // A push onto a full stack is dropped silently and the menu is not initialized.
            if (currentMenu >= MaxStackedMenus)
            {
                return;
            }

            menuStack[currentMenu++] = menu;
            menu.Initialize();
        }


        public void replaceMenu(GenericMenu menu)
        {
            if (currentMenu <= 0)
            {
                return;
            }

            // Overwrites the top slot; with an empty stack nothing happens.
            currentMenu--;
            menuStack[currentMenu++] = menu;
            menu.Initialize();
        }

        public void back()
        {
            if (currentMenu > 0)
            {
                currentMenu--;
                if (evtGoBackMenu != null)
                {
                    evtGoBackMenu();
                }
                if (currentMenu > 0)
                {
                    menuStack[currentMenu-1].gotFocusFromBack();
                }
                

            }
        }


        public GenericMenu getCurrentMenu()
        {
            if (currentMenu <= 0)
            {
                return null;
            }

            return menuStack[currentMenu - 1];    
        }


        public void Update(TordeNoTime gameTime)
        {
            if (currentMenu > 0)
            {
                menuStack[currentMenu - 1].Update(gameTime);
            }
        }
        
        public void Draw(TordeNoTime gameTime)
        {
            if (currentMenu > 0)
            {
                menuStack[currentMenu - 1].Draw(gameTime);
            }
        }
    }
}
