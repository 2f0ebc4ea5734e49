/*
 * A point with X and Y coordinates plus the index of the stroke it belongs to.
 */
namespace PDollarGestureRecognizer
{
    public class Point
    {

        public float X, Y;
        public int StrokeID;
        public Point()
        {
        }
        public Point(float x, float y, int strokeId)  // constructor
        {
            X = x;
            Y = y;
            StrokeID = strokeId;
        }
    }
}
