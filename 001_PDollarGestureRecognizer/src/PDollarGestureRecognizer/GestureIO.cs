/*
 * Turns an XML template into a Gesture. Every Point under each Stroke becomes a point tagged with
 * that stroke's index. The Gesture constructor then scales, centres and resamples the cloud.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace PDollarGestureRecognizer
{
    public class GestureIO
    {
        /// <summary>
        /// Reads a template: &lt;Gesture Name="..."&gt; with one &lt;Stroke&gt; a stroke, each holding
        /// &lt;Point X="..." Y="..."/&gt; in drawing order.
        /// </summary>
        public static Gesture ReadGestureFromXML(string xmlText)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xmlText);
            List<Point> points = new List<Point>();
            // Each Stroke element gets the next index, starting at 0. Points of different strokes
            // never share an index, so Resample never joins them.
            int strokeID = 0;
            foreach (XmlElement stroke in document.DocumentElement.GetElementsByTagName("Stroke"))
            {
                foreach (XmlElement point in stroke.GetElementsByTagName("Point"))
                {
                    // InvariantCulture reads "1.5" the same under any system locale; a missing or
                    // malformed attribute makes Parse throw.
                    points.Add(new Point(float.Parse(point.GetAttribute("X"), CultureInfo.InvariantCulture),
                        float.Parse(point.GetAttribute("Y"), CultureInfo.InvariantCulture), strokeID));
                }
                // Raised even for a Stroke with no points, so the indices may skip.
                strokeID++;
            }
            return new Gesture(points.ToArray(), document.DocumentElement.GetAttribute("Name"));
        }
    }
}
