/*
 * Plain record of one minimap alert: event, target, position, text and countdowns.
 */
namespace GameCore.Data
{
	public class MinimapNotification
    {
        public MinimapEvent minimapEvent;
        public IMapObject target;
        public Point position;
        public float time;
        public float delay;
        public string text;
    }
}
