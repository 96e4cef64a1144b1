namespace SpeedBoat
{
    // Pure transitions of the extra speed levels — no game types, so the
    // logic is testable in isolation.
    public static class SpeedSteps
    {
        /// <summary>
        /// Speed levels on top of Full: +1, then +2.
        /// </summary>
        public const int MaxForward = 2;

        /// <summary>
        /// The extra level that marks fast reverse while in Back.
        /// </summary>
        public const int FastReverse = -1;

        /// <summary>
        /// Forward past Full steps up; from fast reverse it returns to normal reverse.
        /// </summary>
        public static bool Forward(Setting setting, ref int extra)
        {
            if (setting == Setting.Full && extra < MaxForward)
            {
                extra += 1;
                return true;
            }
            // From fast reverse, forward drops to plain reverse; only the next press reaches the
            // stock handler.
            if (setting == Setting.Back && extra < 0)
            {
                extra = 0;
                return true;
            }

            // At Full with extra already MaxForward this is still true, so the press is swallowed
            // and extra stays 2.
            return setting == Setting.Full;
        }

        /// <summary>
        /// Backward steps down out of an extra speed first, or into fast reverse from Back.
        /// </summary>
        public static bool Backward(Setting setting, ref int extra)
        {
            // Steps down one level at a time, +2 to +1 to 0, before backward reaches the stock
            // handler.
            if (setting == Setting.Full && extra > 0)
            {
                extra -= 1;
                return true;
            }
            // Backward in Back is always swallowed, so repeated presses keep -1.
            if (setting == Setting.Back)
            {
                extra = FastReverse;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Leaving Full ends any extra speed, and leaving Back ends fast reverse.
        /// </summary>
        public static int Settle(Setting setting, int extra)
        {
            // The setting can change without these methods, so a stale level reads as 0.
            if (extra > 0 && setting != Setting.Full)
            {
                return 0;
            }
            if (extra < 0 && setting != Setting.Back)
            {
                return 0;
            }
            return extra;
        }

        /// <summary>
        /// The badge shown beside the speed icon.
        /// </summary>
        public static string Label(int extra)
        {
            if (extra > 0)
            {
                return "+" + extra;
            }
            if (extra < 0)
            {
                return "fast";
            }

            // Empty means no badge; SetLabel hides it.
            return "";
        }
    }
}
