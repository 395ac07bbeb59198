// Stand-in for the AnyThink (TopOn) SDK's AnyThinkAds.Api.ATRect: an ad's position and size on screen.
namespace AnyThinkAds.Api
{
    public class ATRect
    {
        public int x, y, width, height;

        public ATRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
