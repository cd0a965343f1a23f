/*
 * Update-to-map status values; RESET shares 0 with NotUpdated.
 */
namespace DBLayerDLL
{
    public enum DBOndemandStatusUpdateToMap
    {
        NotUpdated = 0,
        Updated,
        UpdateStart,
        ERROR,
        RESET = NotUpdated,
    }
}
