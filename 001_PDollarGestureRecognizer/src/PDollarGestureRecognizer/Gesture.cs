using System.Collections.Generic;

namespace PDollarGestureRecognizer
{
    /// <summary>
    /// A named point cloud, normalised on construction so clouds compare point by point: scaled to
    /// the unit box, centred on the origin and resampled to SAMPLING_RESOLUTION points along its
    /// strokes.
    /// </summary>
    public class Gesture
    {
        public Point[] Points = null;
        public string Name = "";
        private const int SAMPLING_RESOLUTION = 32;

        public Gesture(Point[] points, string gestureName = "")
        {
            this.Name = gestureName;
            this.Points = Scale(points);
            this.Points = TranslateTo(Points, Centroid(Points));
            this.Points = Resample(Points, SAMPLING_RESOLUTION);
        }

        /// <summary>
        /// Uniform scale by the larger side, so a line stays a line: a 200x50 box becomes 1x0.25.
        /// </summary>
        private Point[] Scale(Point[] points)
        {
            float minx = float.MaxValue, miny = float.MaxValue, maxx = float.MinValue, maxy = float.MinValue;
            for (int i = 0; i < points.Length; i++)
            {
                if (minx > points[i].X) minx = points[i].X;
                if (miny > points[i].Y) miny = points[i].Y;
                if (maxx < points[i].X) maxx = points[i].X;
                if (maxy < points[i].Y) maxy = points[i].Y;
            }

            Point[] newPoints = new Point[points.Length];
            float scale = System.Math.Max(maxx - minx, maxy - miny);
            for (int i = 0; i < points.Length; i++)
                newPoints[i] = new Point((points[i].X - minx) / scale, (points[i].Y - miny) / scale, points[i].StrokeID);
            return newPoints;
        }

        private Point[] TranslateTo(Point[] points, Point p)
        {
            Point[] newPoints = new Point[points.Length];
            for (int i = 0; i < points.Length; i++)
                newPoints[i] = new Point(points[i].X - p.X, points[i].Y - p.Y, points[i].StrokeID);
            return newPoints;
        }

        private Point Centroid(Point[] points)
        {
            float cx = 0, cy = 0;
            for (int i = 0; i < points.Length; i++)
            {
                cx += points[i].X;
                cy += points[i].Y;
            }
            return new Point(cx / points.Length, cy / points.Length, 0);
        }

        /// <summary>
        /// n points spaced evenly along the path; the gap between two strokes is not part of the
        /// path.
        /// </summary>
        private Point[] Resample(Point[] points, int n)
        {
            List<Point> source = new List<Point>(points);
            List<Point> newPoints = new List<Point> { new Point(points[0].X, points[0].Y, points[0].StrokeID) };
            float I = PathLength(points) / (n - 1);
            float D = 0;
            for (int i = 1; i < source.Count && newPoints.Count < n; i++)
            {
                if (source[i].StrokeID != source[i - 1].StrokeID) continue;
                float d = Geometry.EuclideanDistance(source[i - 1], source[i]);
                if (D + d >= I)
                {
                    Point first = source[i - 1];
                    float t = (I - D) / d;
                    Point q = new Point(first.X + t * (source[i].X - first.X), first.Y + t * (source[i].Y - first.Y), source[i].StrokeID);
                    newPoints.Add(q);
                    // q starts the next segment, so a long segment yields several points.
                    source.Insert(i, q);
                    D = 0;
                }
                else D += d;
            }

            // Rounding may leave the last point out.
            Point last = points[points.Length - 1];
            while (newPoints.Count < n)
                newPoints.Add(new Point(last.X, last.Y, last.StrokeID));
            return newPoints.ToArray();
        }

        private float PathLength(Point[] points)
        {
            float length = 0;
            for (int i = 1; i < points.Length; i++)
                if (points[i].StrokeID == points[i - 1].StrokeID)
                    length += Geometry.EuclideanDistance(points[i - 1], points[i]);
            return length;
        }
    }
}
