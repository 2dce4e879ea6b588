namespace TelvoVan.Universal.Controls.Win.XAML.Tracking
{
    /// <summary>
    /// Possible states of TelvoVan tracking.
    /// </summary>
    public enum TelvoVanTrackingState { Idle, Running, DoneReporting }
}
