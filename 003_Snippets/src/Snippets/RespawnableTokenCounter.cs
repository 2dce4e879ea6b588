/*
 * Tracks a stock of tokens that refills over time up to a maximum, with a subclass setting the
 * limits through setValues from configure, which the constructor calls. reloadTime marks the start
 * of the current refill interval. Reading tokens through getAvailableTokens credits every full
 * interval elapsed since then.
 */
using System;

namespace Snippets
{
    #region RespawnableTokenCounter
    public abstract class RespawnableTokenCounter
    {
        abstract protected void configure();

        int maxTokens;
        int minutesPerExtraToken;
        int tokenIncreaseAmount;

        public int currentTokens;
        public DateTime reloadTime;

        public RespawnableTokenCounter()
        {
            configure();
        }

        protected void setValues(int initialValue, int maxValue, int minutesPerExtraToken, int tokenIncreaseAmount = 1)
        {
            this.minutesPerExtraToken = minutesPerExtraToken;
            this.tokenIncreaseAmount = tokenIncreaseAmount;
            this.maxTokens = maxValue;
            this.currentTokens = initialValue;
        }


        private void updateTokens()
        {
            // Catches up several intervals at once: with 10 minutes per token, 1 of 5 tokens and
            // reloadTime 25 minutes ago, two passes give 3 tokens and leave reloadTime 5 minutes
            // back.
            while (currentTokens < maxTokens)
            {
                var timespan = DateTime.Now.Subtract(reloadTime);
                if (timespan.TotalMinutes >= minutesPerExtraToken)
                {
                    reloadTime = reloadTime.Add(new TimeSpan(0, minutesPerExtraToken, 0));
                    currentTokens = Math.Min(currentTokens + tokenIncreaseAmount, maxTokens);
                }
                else
                {
                    break;
                }
            }

        }



        public TimeSpan getTimeToNextToken()
        {
            if (currentTokens >= maxTokens)
            {
                return new TimeSpan(0, 0, 0, 0, 0);
            }

            var ret = ((reloadTime + new TimeSpan(0, minutesPerExtraToken, 0)).Subtract(DateTime.Now));

            return ret;
        }

        public int getAvailableTokens()
        {
            updateTokens();

            return currentTokens;
        }

        public bool consumeToken()
        {
            if (currentTokens <= 0)
            {
                return false;
            }

            // At the maximum no interval is running, so spending restarts the refill clock from
            // now.
            if (currentTokens == maxTokens)
            {
                reloadTime = DateTime.Now;
            }

            currentTokens--;
            return true;
        }
    }
        #endregion
}
