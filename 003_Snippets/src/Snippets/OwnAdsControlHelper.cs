/*
 * Base for full-screen advert screens. Update handles the back key and menu choices for the shown
 * ad and logs each outcome, while drawing, sound and hiding are left to subclasses. Every
 * dismissal first raises the Dismiss event and then calls the subclass's dismissAd.
 */
using System;
using Microsoft.Xna.Framework;
namespace Snippets
{
    internal abstract class OwnAdsControlHelper
    {
        public delegate void OnDismiss(OwnAdsControlHelper sender);
        protected AdElement ad;
        protected bool isExitAd;
        /// <summary>
        /// Static, so every ad screen shares it. Update uses it as the tracking label, and when it
        /// is 1 a back press also exits the main state machine.
        /// </summary>
        protected static int adShownCount;
        private OnDismiss onDismiss;
        public event OnDismiss Dismiss
        {
            add { onDismiss += value; }
            remove { onDismiss -= value; }
        }
        public virtual void Update(TordeNoTime gameTime)
        {
            string option;
            // The label is the shown count, or "exitAd" for exit adverts, and is attached to every
            // tracked event.
            string label = String.Format("{0}", adShownCount);
            if (this.isExitAd)
            {
                label = "exitAd";
            }
            if (TordeNo.g.backPressed)
            {
                playBackSound();
                // The flag is cleared here so that one back press is handled only once.
                TordeNo.g.backPressed = false;
                this.internalDismissAd();
                this.trackGameClick(ad, label, "skip");
                if (adShownCount == 1)
                {
                    TordeNo.g.mainFSM.Exit();
                }
            }
            if (TordeNo.Gui.MenuGenerator.RtUpdate(out option))
            {
                switch (option)
                {
                    case "back":
                        this.trackGameClick(ad, label, "skip");
                        playBackSound();
                        this.internalDismissAd();
                        break;
                    case "exit":
                        this.trackGameClick(ad, label, "skip");
                        TordeNo.g.mainFSM.Exit();
                        playBackSound();
                        break;
                    case "try":
                        playBackSound();
                        this.internalDismissAd();
                        TordeNo.TrackerManager.keepAlive("exited - tryGame " + ad.gameID);
                        this.trackGameClick(ad, label, "click");
                        this.tryGame();
                        break;
                    case "moreGames":
                        playBackSound();
                        this.internalDismissAd();
                        TordeNo.TrackerManager.keepAlive("exited - moreGames");
                        TordeNo.TrackerManager.trackEvent("fullAdvert", "moreGames", label);
                        Tools.openOurGames(0, TordeNo.g.cfg.onlineID, ad.gameLink1);
                        break;
                    // Options not known here go to processUnknownMenuOption, which does nothing
                    // unless a subclass overrides it.
                    default:
                        this.processUnknownMenuOption(option);
                        break;
                }
            }
        }
        protected virtual void processUnknownMenuOption(string option)
        {
        }
        protected abstract void playBackSound();
        private void internalDismissAd()
        {
            if (this.onDismiss != null)
            {
                this.onDismiss(this);
            }
            this.dismissAd();
        }
        private void trackGameClick(AdElement ad, string label, string status)
        {
            // Each outcome is reported three ways: per game, per media file with skip or click,
            // and as a network click log.
            TordeNo.TrackerManager.trackEvent("fullAdvert", "game_" + ad.gameID, label);
            TordeNo.TrackerManager.trackEvent("fullAdvertMediaType", ad.mediaFile, label + ":" + status);
            TordeNo.Networking.NetSend.logClick("INTERST", ad.gameID, label + ":" + status);
        }
        private void tryGame()
        {
            // Marking the game as clicked makes OwnAds skip it in every banner selection method.
            TordeNo.g.ownAds.addToClickedList(ad);
            // Links starting with http open in the browser; anything else goes to the marketplace.
            if (ad.gameLink1.StartsWith("http"))
            {
                Tools.openBrowser(ad.gameLink1);
            }
            else
            {
                Tools.openMarketplace(ad.gameLink1);
            }
        }
        protected abstract void dismissAd();
        public abstract void Draw(TordeNoTime gt);
    }
}
