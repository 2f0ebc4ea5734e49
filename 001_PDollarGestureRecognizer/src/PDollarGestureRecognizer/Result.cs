namespace PDollarGestureRecognizer
{
    /// <summary>
    /// A template's name and how well the candidate matched it, 0 to 1.
    /// </summary>
    public class Result
    {
        public string PatternName;
        public float Score;
    }
}
