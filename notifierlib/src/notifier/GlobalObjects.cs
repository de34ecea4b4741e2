namespace notifier
{
    /// <summary>
    /// State shared by the program, its forms and the Notifier engine: the switches of this
    /// launch (or of the message a later launch posted) and the outcome of the last Start.
    /// </summary>
    public static class GlobalObjects
    {
        public static notifierlib.Notifier notifier = null;

        /// <summary>
        /// -startup: show the offer whose next-run time has come.
        /// </summary>
        public static bool bCheckSchedules = false;

        /// <summary>
        /// -neweventtrigger: show the offer whose event source matches the recorded event.
        /// </summary>
        public static bool bCheckNewEventTrigger = false;

        /// <summary>
        /// -createschedule: create the schedules even when a check switch is given.
        /// </summary>
        public static bool bCreateSchedule = false;

        /// <summary>
        /// Set by Notifier.Start when it raised ShowOfferNotice.
        /// </summary>
        public static bool OfferFoundToShow = false;
    }
}
