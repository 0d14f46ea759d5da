namespace InsolationAnalysis
{
    public static class BrowserUtility
    {
        /// <summary>
        /// True while the host replays a journal.
        /// </summary>
        public static bool IsJournalReplaying()
        {
            return ExtComCall.Application != null && ExtComCall.Application.IsJournalPlaying();
        }
    }
}
