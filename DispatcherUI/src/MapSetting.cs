/*
 * Carries map zoom, latitude and longitude, all held as strings.
 */
namespace DispatcherUI
{
    public class MapSetting
    {
        public string zoom;
        public string lat;
        public string lon;
    }
}
