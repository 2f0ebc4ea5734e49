/*
 * Scores a candidate gesture against each template by greedily pairing its points with a
 * template's points, nearest unpaired first, and summing weighted squared distances. Classify
 * calls GreedyCloudMatch once per template, which tries several start points in both directions
 * through CloudDistance and keeps the lowest sum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PDollarGestureRecognizer
{
    public class PointCloudRecognizer
    {
        public PointCloudRecognizer()
        {
        }

        public static List<Result> Classify(Gesture candidate, Gesture[] trainingSet)
        {
            List<Result> resultList = new List<Result>();
            // The first entry is a fixed "No match" with score 0, and the list is returned
            // unsorted.
            resultList.Add(new Result {PatternName = "No match", Score = 0.0f});
            foreach (Gesture template in trainingSet)
            {
                float dist = GreedyCloudMatch(candidate.Points, template.Points);
                // Score is 1 - dist/2 floored at 0: dist 0.5 gives 0.75, and dist 2 or more gives
                // 0.
                resultList.Add(new Result {PatternName = template.Name, Score = Mathf.Max((dist - 2.0f) / -2.0f, 0.0f)});
            }

            return resultList;
        }

        private static float GreedyCloudMatch(Point[] points1, Point[] points2)
        {
            int n = points1.Length;
            float eps = 0.5f;
            // Start points are spaced floor(sqrt(n)) apart: n = 32 gives step 5, so starts 0, 5,
            // ..., 30.
            int step = (int) System.Math.Floor(Math.Pow(n, 1.0f - eps));
            float min = float.MaxValue;
            for (int i = 0; i < n; i += step)
            {
                float dist1 = CloudDistance(points1, points2, i);
                float dist2 = CloudDistance(points2, points1, i);
                min = Math.Min(min, Math.Min(dist1, dist2));
            }

            return min;
        }

        private static float CloudDistance(Point[] points1, Point[] points2, int startIndex)
        {
            // Both arrays are indexed up to points1.Length, so both clouds need the same point
            // count.
            int n = points1.Length;
            bool[] matched = new bool[n];
            Array.Clear(matched, 0, n);
            float sum = 0;
            int i = startIndex;
            do
            {
                int index = -1;
                float min = float.MaxValue;
                for (int j = 0; j < n; j++)
                    if (!matched[j])
                    {
                        float dist = Geometry.SqrEuclideanDistance(points1[i], points2[j]);
                        if (dist < min)
                        {
                            min = dist;
                            index = j;
                        }
                    }

                if (index < matched.Length && index > -1)
                {
                    matched[index] = true;
                }

                // Weight falls with visiting order: n = 4 gives 1, 0.75, 0.5, 0.25, so early
                // matches count most.
                float weight = 1 - ((i - startIndex + n) % n) / (1.0f * n);
                sum += weight * min;
                i = (i + 1) % n;
            } while (i != startIndex);

            return sum;
        }


    }
}
